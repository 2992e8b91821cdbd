unsafe partial class OutputStream
{
	public void* m_h;
	public sbyte[] m_ca;
		public void write(short[]dt){write(dt,0,dt.Length);}
		public void write(sbyte[]dt){write(dt,0,dt.Length);}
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
