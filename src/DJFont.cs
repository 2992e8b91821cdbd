#if PC
using System;
using System.Runtime.InteropServices;
#else
#endif

class DJFont : System.IDisposable
{
    private int m_iSize;
    public static int FACE_SYSTEM=0;
    public static int STYLE_PLAIN=1880096768;
    public static int STYLE_BOLD=1880162304;
    public static int SIZE_MEDIUM=1879048704;
    public static int SIZE_SMALL=1879048448;
    public static int SIZE_TINY=1879049216;
    unsafe public HFONT__* m_hf;

    unsafe public DJFont(DJFont obj)		//<! 
    {
        m_iSize = obj.m_iSize;
        if (obj.m_hf != null) DJFont_main2(m_iSize);
    }

	public DJFont(int type, int wi, int he)		//<! 
	{
		int		ss;
		if(Frame.getHeight()*wi/he<Frame.getWidth())
			ss=Frame.getHeight()*wi/he;
		else
			ss=Frame.getWidth();
		DJFont_main(type,ss);
	}

	public DJFont(int type)		//<! 
	{
		int		ss;
		if(Frame.getHeight()<Frame.getWidth())
			ss=Frame.getHeight();
		else
			ss=Frame.getWidth();
		DJFont_main(type,ss);
	}
    public DJFont()
    {
    }
    public void DJFont_main(int type, int ss)
    {
		int		type2=type>>8&0xFF;
		switch(type2){
		case 1:
			DJFont_main2(ss/30*2);
			break;
		case 2:
			DJFont_main2(ss/20*2);
			break;
		default:
			DJFont_main2(ss/40*2);
			break;
		}
    }
    unsafe public void DJFont_main2(int size)
    {
        m_iSize = size;
        int size1 = m_iSize;
        int fw = 0;
        if (m_iSize >= 14 && m_iSize < 24)
        {
            size1 = size1 - 2;
            fw = 700;
        }
        // 128: SHIFTJIS_CHARSET
        m_hf = Module1.CreateFontA(size1, 0, 0, 0, fw, 0, 0, 0, 128, 0, 0, 0, 1, null);
    }
    // dispose
    unsafe private void disposeFont()
    {
        if (m_hf != null)
        {
            Module1.DeleteObject(m_hf);
            m_hf = null;
        }
    }
    // finalize
    unsafe private void finalizeFont()
    {
        if (m_hf != null)
        {
            Module1.DeleteObject(m_hf);
            m_hf = null;
        }
    }
    // Assign
    [System.Runtime.CompilerServices.SpecialName]
    unsafe public void op_Assign(DJFont f)		//<! 
    {
        using (DJFont c = new DJFont(f))
        {
            HFONT__* h = m_hf;
            m_iSize = c.m_iSize;
            m_hf = c.m_hf;
            c.m_hf = h;
        }
    }
	static public int getAscent()		//<! 
	{
		int		w=0;
		return w;
	}
	static public DJFont getFont(int type, int wi, int he)		//<! 
	{
		DJFont	w=null;
		w=new DJFont(type,wi,he);
		return w;
	}
	static public DJFont getFont(int type)		//<! 
	{
		DJFont	w=null;
		w=new DJFont(type);
		return w;
	}
	public int getHeight()		//<! 
	{
		int		w=m_iSize;
		return w;
	}
    protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bDisposing)
    {
        if (bDisposing)
        {
            disposeFont();
        }
        else
            finalizeFont();
    }


    // Finalizeを呼ばない
    public void Dispose()
    {
        this.Dispose(true);
        System.GC.SuppressFinalize(this);
    }
}
