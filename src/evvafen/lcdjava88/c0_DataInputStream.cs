unsafe class DataInputStream:InputStream
{
	public void close()
	{
		Win32.CloseHandle(m_h);
	}

	/*copy constructor*/
	public DataInputStream(DataInputStream obj)
	{
		m_h=obj.m_h;
		m_ca=obj.m_ca;
	}

	/*copy constructor*/
	public DataInputStream(InputStream @in)
	{
		m_h=@in.m_h;
		m_ca=@in.m_ca;
	}


		/*constructor*/
		public DataInputStream()
		{

		}}
