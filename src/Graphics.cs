/*
 * Draws 2D shapes through GDI, with an optional off-screen copy of the window. lock builds a
 * memory DC and bitmap at the window's size and points m_hDC at it; unlock copies the result back
 * and restores the window DC. _wm_size drops the copy so the next lock rebuilds it at the new
 * size. Lines, rectangles and filled shapes all end in drawLine, which creates and frees a pen in
 * the current colour on each call.
 */
using System.Drawing;

unsafe partial class Graphics
{
	public HDC__ *m_hDC;
	public HDC__ *m_hDCC;
	public HDC__ *m_hDCO;
	public HBITMAP__ *m_hBMP;
	public int m_iColor;
	public DJFont m_font;
	public int m_iSizeY;
	public int m_iSizeX;
	/*copy constructor*/
	public Graphics(Graphics obj)
	{
		m_hDC=obj.m_hDC;
		m_hDCC=obj.m_hDCC;
		m_hDCO=obj.m_hDCO;
		m_hBMP=obj.m_hBMP;
		m_iColor=obj.m_iColor;
		m_font=obj.m_font;
		m_iSizeY=obj.m_iSizeY;
		m_iSizeX=obj.m_iSizeX;
	}

	/*constructor*/
	public Graphics(){}

	/*assignment*/
	public void op_Assign(Graphics obj)
	{
		m_hDC=obj.m_hDC;
		m_hDCC=obj.m_hDCC;
		m_hDCO=obj.m_hDCO;
		m_hBMP=obj.m_hBMP;
		m_iColor=obj.m_iColor;
		m_font=obj.m_font;
		m_iSizeY=obj.m_iSizeY;
		m_iSizeX=obj.m_iSizeX;
	}

	public virtual void drawLine(int x1,int y1,int x2,int y2,int d)
	{
		void *p,old;
		p=Win32.CreatePen(0,d,(uint)m_iColor);
		old=Win32.SelectObject(m_hDC,p);
		Win32.MoveToEx(m_hDC,x1,y1,null);
		Win32.LineTo(m_hDC,x2,y2);
		Win32.LineTo(m_hDC,x1,y1);
		// The previous pen goes back in before ours is deleted, so the DC never holds a freed
		// object.
		Win32.SelectObject(m_hDC,old);
		Win32.DeleteObject(p);
	}

	public virtual void drawLine(int x1,int y1,int x2,int y2)
	{
		drawLine(x1,y1,x2,y2,1);
	}

	public virtual void drawString(sbyte *str,int x,int y)
	{
		void *pfont_old;
		Win32.SetTextColor(m_hDC,(uint)m_iColor);
		pfont_old=Win32.SelectObject(m_hDC,m_font.m_hf);
		Win32.SetBkMode(m_hDC,1);
		Win32.TextOutA(m_hDC,x,y,str,Win32.lstrlenA(str));
		Win32.SelectObject(m_hDC,pfont_old);
	}

	public virtual void drawString(J_String str,int x,int y)
	{
		// One extra zero byte terminates the copy, because the pointer overload measures the
		// string with lstrlenA.
		sbyte[] sz=new sbyte[str.getBytes().Length+1];
		System.Array.Copy(str.getBytes(),sz,sz.Length-1);
		fixed(sbyte *p=sz)drawString(p,x,y);
	}

	public virtual void drawRect(int x,int y,int width,int height)
	{
		drawPolyline(new int[]{x,x+width,x+width,x,x},new int[]{y,y,y+height,y+height,y},5);
	}

	public virtual void fillRect(int x,int y,int width,int height)
	{
		// Draws one horizontal line per row, with the right end at x+width-1; a zero or negative
		// height draws nothing.
		for(int i=0;i<height;i++)drawLine(x,y+i,x+width-1,y+i);
	}

	public virtual void drawPolyline(int []xPoints,int []yPoints,int nPoints)
	{
		for(int i=1;i<nPoints;i++)drawLine(xPoints[i-1],yPoints[i-1],xPoints[i],yPoints[i]);
	}

	public virtual void fillPolygon(int []xPoints,int []yPoints,int nPoints)
	{
		int top=int.MaxValue,bottom=int.MinValue;
		for(int i=0;i<nPoints;i++){top=System.Math.Min(top,yPoints[i]);bottom=System.Math.Max(bottom,yPoints[i]);}
		// Scanline fill: each row is drawn as a single span from the leftmost to the rightmost
		// edge crossing.
		for(int y=top;y<=bottom;y++)
		{
			int l=int.MaxValue,r=int.MinValue;
			for(int i=0,j=nPoints-1;i<nPoints;j=i++)
			{
				// Skips edges lying wholly above or below the row, keeping only those that cross
				// it or end on it.
				if((yPoints[i]<=y)==(yPoints[j]<=y)&&yPoints[i]!=y)continue;
				// A horizontal edge takes its endpoint x, which avoids dividing by zero. Other
				// edges are interpolated: edge (0,0)-(10,10) at y=5 gives x=5.
				int x=yPoints[i]==yPoints[j]?xPoints[i]:xPoints[j]+(y-yPoints[j])*(xPoints[i]-xPoints[j])/(yPoints[i]-yPoints[j]);
				l=System.Math.Min(l,x);r=System.Math.Max(r,x);
			}
			if(l<=r)drawLine(l,y,r,y);
		}
	}

	public static int getColorOfRGB(int r,int g,int b)
	{
		// Packs red into the low byte and blue into the high one, so (255,0,0) gives 0x0000FF.
		int col=(byte)r|(byte)g<<8|(byte)b<<16;
		return col;
	}

	public virtual void @lock()
	{
		if(m_hDCC==null)
		{
			m_hDCC=Win32.CreateCompatibleDC(m_hDCO);
			m_hBMP=Win32.CreateCompatibleBitmap(m_hDCO,m_iSizeX,m_iSizeY);
			Win32.SelectObject(m_hDCC,m_hBMP);
			// Seeds the off-screen bitmap with what the window shows, so new drawing is layered
			// over the current picture.
			Win32.BitBlt(m_hDCC,0,0,m_iSizeX,m_iSizeY,m_hDC,0,0,Win32.SRCCOPY);
		}
		m_hDC=m_hDCC;
	}

	public virtual void unlock(byte forced)
	{
		Win32.BitBlt(m_hDCO,0,0,m_iSizeX,m_iSizeY,m_hDC,0,0,Win32.SRCCOPY);
		m_hDC=m_hDCO;
	}

	public void setColor(int c){m_iColor=c;}
	public virtual void setFont(DJFont f){m_font=f;}
	public virtual void setPixel(int x,int y,int color)
	{
		Win32.SetPixel(m_hDC,x,y,(uint)color);
	}

	public virtual void setPixel(int x,int y)
	{
		Win32.SetPixel(m_hDC,x,y,(uint)m_iColor);
	}

	public void _wm_size(int y,int x)
	{
		m_iSizeY=y;
		m_iSizeX=x;
		_deleteDCC();
	}

	public void _deleteDCC()
	{
		if(m_hDCC!=null)
		{
			Win32.DeleteDC(m_hDCC);
			Win32.DeleteObject(m_hBMP);
			m_hDCC=null;
		}
	}

}
