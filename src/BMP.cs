/// <summary>
/// Reads a BMP file held in a signed byte array. Header fields sit at fixed offsets of the standard
/// layout and are little-endian; palette entries are stored blue, green, red from offset 54.
/// setPalette edits that same array in place, so later reads see the change.
/// </summary>
class BMP
{
	public BMP(sbyte[]sba)
	{
		m_sba=sba;
	}

	public int toUnsigned(int idx)
	{
		int i=m_sba[idx];
		// Maps a signed byte to 0..255, so -1 becomes 255.
		if(i<0)i+=256;
		return i;
	}

	public int toInt(int offset)
	{
		int i;
		i=toUnsigned(offset++);
		i+=toUnsigned(offset++)*256;
		i+=toUnsigned(offset++)*65536;
		i+=m_sba[offset++]*16777216;
		return i;
	}

	public short toShort(int offset)
	{
		short n;
		n=(short)toUnsigned(offset++);
		n+=(short)(m_sba[offset++]*256);
		return n;
	}

	public int getWidth(){return toInt(18);}
	public int getHeight(){return toInt(22);}
	public int getBitsPixel(){return toShort(28);}
	public int getClrUsed(){return toInt(46);}
	public int getPalette(int n,int t){return toUnsigned(n*4+54+t);}
	public void setPalette(int n,int c)
	{
		m_sba[n*4+54]=(sbyte)(c&0xff);
		m_sba[n*4+55]=(sbyte)(c>>8&0xff);
		m_sba[n*4+56]=(sbyte)(c>>16);
	}
 /*field*/
	public sbyte[]m_sba;
}
