/// <summary>
/// Reads big-endian values from a buffer, loading the file on first use and throwing EOFException
/// past the end. It takes over the wrapped stream's handle and buffer, while its own read position
/// starts at zero.
/// </summary>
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


	public sbyte readByte()
	{
		sbyte[]ca=_getPtr();
		if(m_iPos>=ca.Length)throw new EOFException();
		return ca[m_iPos++];
	}
	public long readLong(int n)
	{
		long v=0;
		// Bytes are taken most significant first, and the byte cast stops a negative byte from
		// sign-extending: 0x01, 0xFF gives 0x01FF = 511.
		for(int i=0;i<n;i++)v=v<<8|(byte)readByte();
		return v;
	}
	public int readInt(){return (int)readLong(4);}
	public long readLong(){return readLong(8);}
	public int read(short[]v)
	{
		for(int i=0;i<v.Length;i++)v[i]=(short)readLong(2);
		return v.Length*2;
	}

		/*constructor*/
		public DataInputStream()
		{

		}}
