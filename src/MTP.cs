/// <summary>
/// Holds one typed array plus a name; size reports the byte length of the first non-null array
/// among sb, sw, sdw and sqw, or -1 if all are null.
/// </summary>
class MTP
{
public sbyte[] sb;
public short[] sw;
public int[] sdw;
public long[] sqw;
public J_String m_sName;
public int size()
{
int len;
if(sb!=null){len=sb.Length;}
else if(sw!=null){len=sw.Length<<1;}
else if(sdw!=null){len=sdw.Length<<2;}
else if(sqw!=null){len=sqw.Length<<3;}
else{len=-1;}
return len;
}
}
