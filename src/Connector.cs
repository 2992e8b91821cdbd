unsafe partial class Connector
{
	public static int READ_WRITE=0;
	/// <summary>
	/// Builds the connection from the URL alone; the HttpConnection constructor throws IOException
	/// when the URL is not absolute.
	/// </summary>
	public static HttpConnection open(sbyte *url,int mode,byte timeouts)
	{
		HttpConnection c=new HttpConnection(url);
		return c;
	}
	public static DataOutputStream openDataOutputStream(sbyte *s)
	{
		DataOutputStream dos=null;
		dos=new DataOutputStream();
		// The handle is set, so every write goes straight to the file, and any existing file is
		// replaced.
		dos.m_h=CreateFile_write(s+20);
		return dos;
	}
	public static DataInputStream openDataInputStream(sbyte *s)
	{
		InputStream @is=new InputStream();
		//GENERIC_READ, OPEN_EXISTING, FILE_ATTRIBUTE_NORMAL
		@is.m_h=Module1.CreateFileA(s+20,0x80000000,1,null,3,128,null);
		// Nothing is read yet; the file's bytes load on the first read through _getPtr.
		return new DataInputStream(@is);
	}
	public static void *CreateFile_write(sbyte *name)
	{
		//GENERIC_WRITE, CREATE_ALWAYS, FILE_ATTRIBUTE_NORMAL
		return Module1.CreateFileA(name,0x40000000,0,null,2,128,null);
	}
}
