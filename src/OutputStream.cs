unsafe partial class OutputStream
{
	public void* m_h;
	public sbyte[] m_ca;
		public void write(short[]dt){write(dt,0,dt.Length);}
		public void write(sbyte[]dt){write(dt,0,dt.Length);}
		public void write(short[]dt,int off,int len)
		{
			sbyte[]b=new sbyte[len*2];
			// Writes the high byte first, so 0x1234 becomes 0x12, 0x34.
			for(int i=0;i<len;i++){b[i*2]=(sbyte)(dt[off+i]>>8);b[i*2+1]=(sbyte)dt[off+i];}
			write(b,0,b.Length);
		}
		public void write(sbyte[]dt,int off,int len)
		{
			if(m_h!=null)
			{
				uint n=0;
				// A failed or short write throws IOException.
				fixed(sbyte *p=dt)if(Win32.WriteFile(m_h,p+off,(uint)len,&n,null)==0||n!=(uint)len)throw new IOException();
				return;
			}
			// Without a handle, bytes are appended to the memory buffer, which
			// HttpConnection.connect sends as the request body.
			int l=m_ca==null?0:m_ca.Length;
			m_ca=TUJLib.arrayresize(m_ca,l+len);
			System.Array.Copy(dt,off,m_ca,l,len);
		}
	public void close()
	{
	}

	/*copy constructor*/
	public OutputStream(OutputStream obj)
	{
	}

		/*constructor*/
		public OutputStream()
		{

		}
}
