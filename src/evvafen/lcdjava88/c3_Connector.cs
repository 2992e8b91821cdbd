unsafe partial class Connector
{
	public static int READ_WRITE=0;
	public static HttpConnection open(sbyte *url,int mode,byte timeouts)
	{
		HttpConnection c=new HttpConnection(url);
		return c;
	}
	public static DataOutputStream openDataOutputStream(sbyte *s)
	{
		DataOutputStream dos=null;
		dos=new DataOutputStream();
		dos.m_h=CreateFile_write(s+20);
		return dos;
	}
}
