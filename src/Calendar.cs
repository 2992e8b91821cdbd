/// <summary>
/// Holds a time as milliseconds after the Unix epoch and returns one calendar field per get call,
/// chosen by the static index constants.
/// </summary>
class Calendar
{
public static int YEAR=1;
public static int MONTH=2;
public static int DATE=3;
public static int HOUR_OF_DAY=4;
public static int MINUTE=5;
public static int SECOND=6;
public static int MILLISECOND=7;
public long m_i64MS;
public Calendar(Calendar obj):base()
{
m_i64MS=obj.m_i64MS;
}
public Calendar():base()
{
}
public static Calendar getInstance()
{
Calendar r;
r=new Calendar();
// DateTime.Now is local time, so the stored count is local wall-clock time rather than UTC.
r.setTimeInMillis((long)(System.DateTime.Now-new System.DateTime(1970,1,1)).TotalMilliseconds);
return r;
}
public int get(int field)
{
System.DateTime t=new System.DateTime(1970,1,1).AddMilliseconds(m_i64MS);
// Index 0 is a placeholder so fields 1 to 7 match the constants; MONTH is zero-based, and any
// other index throws IndexOutOfRangeException.
int[] v={0,t.Year,t.Month-1,t.Day,t.Hour,t.Minute,t.Second,t.Millisecond};
return v[field];
}
public void setTimeInMillis(long millis)
{
m_i64MS=millis;
}
}
