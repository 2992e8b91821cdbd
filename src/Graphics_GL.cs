/*
 * Replaces the GDI drawing of Graphics with OpenGL. Each shape resets to a window-sized
 * orthographic projection and flips y, so window coordinates still grow downward. Each shape is
 * drawn one depth step nearer than the last, counting up from -500 after every lock or unlock.
 * unlock flushes and swaps the buffers of the current GL device context.
 */
using System.Drawing;

unsafe class Graphics_GL:Graphics
{
	public static uint []m_glia=new uint[65535];
	public int m_iDSCnt;
	public int toGLColor(int c)
	{
		int r,g,b;

		b=c>>16;
		g=(c>>8)&0xff;
		r=c&0xff;
		// Swaps red and blue so a GDI-order colour suits Graphics3D.m_glColor3f: 0x0000FF becomes
		// 0xFF0000.
		return (r<<16)|(g<<8)|b;
	}
	/*constructor*/
	public Graphics_GL(){}

	//2d-graphics
	//high-level
    public override void drawLine(int x1,int y1,int x2,int y2)
    {
        Win32.glMatrixMode(Win32.GL_PROJECTION);
        Win32.glLoadIdentity();
        Win32.glOrtho(0,m_iSizeX-1,0,m_iSizeY-1,0,32767.0);
        Win32.glMatrixMode(Win32.GL_MODELVIEW);
        Win32.glLoadIdentity();
        // Window row 0 becomes GL row m_iSizeY, the top of the orthographic view.
        y1=m_iSizeY-y1;
        y2=m_iSizeY-y2;

        Graphics3D.m_glColor3f(toGLColor(m_iColor));
        Win32.glBegin(Win32.GL_LINES);
        // Later shapes sit nearer the viewer, so the depth test lets them cover earlier ones.
        // Depths above 0 fall beyond the projection's near plane.
        int z=m_iDSCnt++;
        Win32.glVertex3i(x1 , y1, z);
        Win32.glVertex3i(x2 , y2, z);
        Win32.glEnd();
    }
	
	public override void drawRect(int x,int y,int width,int height)
	{
		drawLine(x,y,x+width,y);
		drawLine(x,y,x,y+height);
		drawLine(x+width,y,x+width,y+height);
		drawLine(x,y+height,x+width,y+height);
	}
	
	public override void fillRect(int x,int y,int width,int height)
	{
        Win32.glMatrixMode(Win32.GL_PROJECTION);
        Win32.glLoadIdentity();
		Win32.glOrtho(0,m_iSizeX-1,0,m_iSizeY-1,0,32767.0);
		Win32.glMatrixMode(Win32.GL_MODELVIEW);
		Win32.glLoadIdentity();
		y=m_iSizeY-y;
		// The negated height makes the quad extend downward from the flipped top edge.
		height=-height;

		Graphics3D.m_glColor3f(toGLColor(m_iColor));
		Win32.glBegin(Win32.GL_QUADS);
		int z=m_iDSCnt++;
		Win32.glVertex3i(x      , y       , z);
		Win32.glVertex3i(x      , y+height, z);
		Win32.glVertex3i(x+width, y+height, z);
		Win32.glVertex3i(x+width, y       , z);
		Win32.glEnd();
	}

	public override void fillPolygon(int []xPoints,int []yPoints,int nPoints)
	{
		Win32.glMatrixMode(Win32.GL_PROJECTION);
		Win32.glLoadIdentity();
		Win32.glOrtho(0,m_iSizeX-1,0,m_iSizeY-1,0,32767.0);
		Win32.glMatrixMode(Win32.GL_MODELVIEW);
		Win32.glLoadIdentity();

		Graphics3D.m_glColor3f(toGLColor(m_iColor));
		Win32.glBegin(Win32.GL_POLYGON);
		int z=m_iDSCnt++;
		for(int i=0;i<nPoints;i++)Win32.glVertex3i(xPoints[i],m_iSizeY-yPoints[i],z);
		Win32.glEnd();
	}

	/*virtual*/ public override void @lock()
	{
		m_iDSCnt=-500;
	}

	public override void unlock(byte a)
	{
		Win32.glFlush();
		Win32.SwapBuffers(Win32.wglGetCurrentDC());
		m_iDSCnt=-500;
	}
}
