unsafe class DataOutputStream:OutputStream
{
	public void close()
	{
		Win32.CloseHandle(m_h);
		m_h=null;
	}

	/*copy constructor*/
	public DataOutputStream(DataOutputStream obj)
	{
		m_h=obj.m_h;
		m_ca=obj.m_ca;
	}


		/*constructor*/
		public DataOutputStream(){}}
