class TUFile
{
public static void write(HttpConnection hc,sbyte[] b)
{
OutputStream w;
w=null;
w=hc.openOutputStream();
w.write(b);
w.close();
}
}
