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
	public static void *CreateFile_write(sbyte *name)
	{
		//GENERIC_WRITE, CREATE_ALWAYS, FILE_ATTRIBUTE_NORMAL
		return Module1.CreateFileA(name,0x40000000,0,null,2,128,null);
	}
}
