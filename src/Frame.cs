#if PC
using Microsoft.VisualC;
#endif


class Frame
{
	static public int SOFT_KEY_1=0;
	static public int SOFT_KEY_2=1;
	static public int m_iSizeY;
	static public int m_iSizeX;
    static public int getWidth()		//<! 
    {
        return m_iSizeX;
    }
    static public int getHeight()		//<! 
    {
        return m_iSizeY;
    }

    unsafe static public void setSoftLabel(int key, sbyte* label)		//<! 
    {
    }
}
