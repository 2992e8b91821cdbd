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

			if(m_ca==null)_ReadFile();
			return m_ca;
		}
	public int m_iPos;
}
