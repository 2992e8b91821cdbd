unsafe partial class InputStream
{
	public void* m_h;
	public sbyte[] m_ca;
	public void close()
	{
		if(m_h!=null)Win32.CloseHandle(m_h);
	}

	/*copy constructor*/
	public InputStream(InputStream obj)
	{
	}

		/*constructor*/
		public InputStream()
		{

		}			/*field*/
		public sbyte[] _getPtr(){

			// Loads the whole file on first access; a buffer that is already set, as with
			// HttpConnection or ByteArrayInputStream, is used as it is.
			if(m_ca==null)_ReadFile();
			return m_ca;
		}
	public int m_iPos;
	public void _ReadFile()
	{
		uint n=Module1.GetFileSize(m_h,null);
		// An all-ones size is treated as failure.
		if(n==0xFFFFFFFF)throw new IOException();
		m_ca=new sbyte[n];
		fixed(sbyte *p=m_ca)Win32.ReadFile(m_h,p,(uint)m_ca.Length,&n,null);
		m_iPos=0;
	}
	public int read(sbyte[]b)
	{
		sbyte[]ca=_getPtr();
		// Copies what remains, up to b.Length: 10 bytes at position 8 into a 4-byte array gives 2.
		// At the end it returns -1.
		int n=System.Math.Min(b.Length,ca.Length-m_iPos);
		if(n<=0)return -1;
		System.Array.Copy(ca,m_iPos,b,0,n);
		m_iPos+=n;
		return n;
	}
}
