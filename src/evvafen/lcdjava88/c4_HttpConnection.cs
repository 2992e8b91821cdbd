using System.IO;

unsafe partial class HttpConnection
{
	public static int POST=0;
	public void *m_hInternet;
	public void *m_hHttpSession;
	public void *m_hHttpRequest;
	public readonly DataOutputStream m_dos=new DataOutputStream();
	public readonly DataInputStream m_dis=new DataInputStream();
		/*constructor*/
		public HttpConnection(J_String url)
		{
			J_String p=new J_String(url);
			init(p);
		}
	public void setRequestMethod(int a){}
	public void setRequestProperty(sbyte *a,sbyte *b){}
	public InputStream openInputStream()
	{
		InputStream @is=m_dis;
		return @is;
	}

	public OutputStream openOutputStream()
	{
		OutputStream os=m_dos;
		return os;
	}

	public DataInputStream openDataInputStream()
	{
		DataInputStream dis=new DataInputStream(m_dis);
		return dis;
	}

	public DataOutputStream openDataOutputStream()
	{
		DataOutputStream ba=m_dos;
		DataOutputStream dos=ba;
		return dos;
	}

	public void close()
	{
		Win32.InternetCloseHandle(m_hHttpRequest);
		Win32.InternetCloseHandle(m_hHttpSession);
		Win32.InternetCloseHandle(m_hInternet);
	}

		/*constructor*/
		public HttpConnection(sbyte *url)
		{
			m_dos = new DataOutputStream(); m_dis = new DataInputStream();
			J_String p=null;
			p=new J_String(url);
			J_String cc=new J_String(p);
			if(init(cc)==0)throw new System.IO.IOException();
		}
}
