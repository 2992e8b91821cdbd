/// <summary>
/// Keeps a growing list of placed entries, each an id, a z, an angle and a y/x stored as short
/// offsets from the base m_bry/m_brx that init sets; getRY/getRX add the base back. Every add
/// clears m_bDL, and glGenNew opens a new GL display list for compiling and sets m_bDL to 1.
/// </summary>
class PutObj {
	public int m_bry;
	public int m_brx;
	public short[] m_id;
	public short[] m_z;
	public short[] m_y;
	public short[] m_x;
	public float[] m_a;
	public uint m_uiDL;
	public byte m_bDL;

	public PutObj() {
		init();
	}

	public void add(int id,int z,int y,int x,float a) {
		m_id = TUJLib.arrayadd(m_id,(short) id);
		m_z = TUJLib.arrayadd(m_z,(short) z);
		// The offset is cast to short, so y 7 with base 5 stores 2, and offsets outside the short
		// range wrap.
		m_y = TUJLib.arrayadd(m_y,(short)(y - m_bry));
		m_x = TUJLib.arrayadd(m_x,(short)(x - m_brx));
		m_a = TUJLib.arrayadd(m_a,a);

		clearDL();
	}

	public void clearDL() {m_bDL = 0;}

	public void delDL() {Module1.glDeleteLists(m_uiDL,1);}

	public int getRZ(int n) {return m_z[n];}

	public int getRY(int n) {return m_y[n] + m_bry;}

	public int getRX(int n) {return m_x[n] + m_brx;}

	public void glGenNew() {
		m_uiDL = Module1.glGenLists(1);
		Module1.glNewList(m_uiDL,Module1.GL_COMPILE);
		m_bDL = 1;
	}

	public void init(int ry,int rx) {
		m_bry = ry;
		m_brx = rx;

		m_id = new short[0];
		m_z = null;
		m_y = null;
		m_x = null;
		m_a = null;

		clearDL();
	}

	public void init() {init(-1,-1);}

	public byte isRYX(int ry,int rx) {return (byte)((ry == m_bry && rx == m_brx) ? 1 : 0);}

	public int size() {return m_id.Length;}
}
