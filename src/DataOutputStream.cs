/// <summary>
/// Encodes integers big-endian through OutputStream.write, which writes to the file when a handle
/// is set and otherwise appends to the in-memory buffer.
/// </summary>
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


	public void writeLong(long v,int n)
	{
		sbyte[]b=new sbyte[n];
		// The most significant byte comes first, so writeShort(0x1234) emits 0x12 then 0x34.
		for(int i=0;i<n;i++)b[i]=(sbyte)(v>>(n-1-i)*8);
		write(b,0,n);
	}
	public void writeByte(int v){writeLong(v,1);}
	public void writeShort(int v){writeLong(v,2);}
	public void writeInt(int v){writeLong(v,4);}
	public void writeLong(long v){writeLong(v,8);}

		/*constructor*/
		public DataOutputStream(){}}
