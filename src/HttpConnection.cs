/*
 * Sends one POST request with WinINet. The constructor parses the URL and opens the session,
 * connection and request handles. Callers write the body into the output stream, connect sends it
 * and buffers the whole response in the input stream, and close releases the handles. Neither
 * stream holds a file handle, so writes and reads stay in memory.
 */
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
	//http://server[:port]/object
	public int init(J_String url)
	{
		// Decodes the bytes with code page 932; a string that isn't an absolute URI returns 0 and
		// opens nothing.
		string s=System.Text.Encoding.GetEncoding(932).GetString((byte[])(System.Array)url.getBytes());
		System.Uri u;
		if(!System.Uri.TryCreate(s,System.UriKind.Absolute,out u))return 0;
		J_String host=new J_String(),path=new J_String(),post=new J_String();
		host.op_Assign(u.Host);
		path.op_Assign(u.PathAndQuery);
		post.op_Assign("POST");
		sbyte *h=host._toCP(),p=path._toCP(),v=post._toCP();
		m_hInternet=Win32.InternetOpenA(null,0,null,null,0);
		// Uri supplies the scheme's default port when the URL gives none, such as 80 for http.
		m_hHttpSession=Win32.InternetConnectA(m_hInternet,h,(ushort)u.Port,null,null,3,0,null);
		m_hHttpRequest=Win32.HttpOpenRequestA(m_hHttpSession,v,p,null,null,null,0,null);
		// Returns 1 only when the request handle was opened.
		return m_hHttpRequest==null?0:1;
	}
	public void connect()
	{
		// An empty body is sent when nothing was written.
		sbyte[]body=m_dos.m_ca==null?new sbyte[0]:m_dos.m_ca;
		sbyte[]buf=new sbyte[4096];
		uint n=1;
		m_dis.m_ca=new sbyte[0];
		m_dis.m_iPos=0;
		fixed(sbyte *b=body)if(Win32.HttpSendRequestA(m_hHttpRequest,null,0,b,(uint)body.Length)==0)throw new IOException();
		// Reads in chunks of up to 4096 bytes, appending each one, until a read fails or returns
		// zero bytes.
		fixed(sbyte *b=buf)while(Win32.InternetReadFile(m_hHttpRequest,b,(uint)buf.Length,&n)!=0&&n>0)
		{
			int l=m_dis.m_ca.Length;
			m_dis.m_ca=TUJLib.arrayresize(m_dis.m_ca,l+(int)n);
			System.Array.Copy(buf,0,m_dis.m_ca,l,(int)n);
		}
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
		return m_dos;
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
			if(init(p)==0)throw new IOException();
		}
}
