// Replacement of the Windows API for Linux/Mono: gdi32/user32 drawing (GetDC, pens, fonts, text, pixels,
// memory DCs and bitmaps, BitBlt) through System.Drawing. Colours are COLORREF 0x00BBGGRR; text bytes are Shift-JIS.
// A memory DC draws into the bitmap selected into it. The window DC (GetDC) draws into a transparent ARGB overlay
// the size of the window; its dirty rectangle is put into the GL back buffer at the next glBegin/glCallList and in
// SwapBuffers before glXSwapBuffers (painter's order), and then cleared to transparent.
using System;
using System.Collections.Generic;
using System.Text;
using SD = System.Drawing;
using SDI = System.Drawing.Imaging;

// A device context. Window == 0: a memory DC; else the DC of that X window, drawing into Overlay.
sealed unsafe class W32DC
{
	public IntPtr Window;
	public W32Bitmap Overlay;
	public int Width, Height;	// window size the overlay was made for
	public SD.Rectangle Dirty;	// part of the overlay not yet composited
	public void* Bitmap, Pen, Font;	// selected objects (handles)
	public W32Bitmap SelBitmap;	// the bitmap object selected into a memory DC
	public uint TextColor = 0x000000, BkColor = 0xFFFFFF;
	public int BkMode = 2, X, Y;
	public W32Bitmap Target { get { return Window != IntPtr.Zero ? Overlay : SelBitmap; } }
}

sealed class W32Bitmap
{
	public SD.Bitmap Bmp;
	public int Selected;	// number of DCs it is selected into
	public bool Deleted;	// DeleteObject while selected: disposed when deselected
	SD.Graphics m_g;
	public W32Bitmap(int w, int h) { Bmp = new SD.Bitmap(System.Math.Max(w, 1), System.Math.Max(h, 1), SDI.PixelFormat.Format32bppArgb); G.Clear(SD.Color.Transparent); }
	public SD.Graphics G
	{
		get
		{
			if(m_g == null)
			{
				m_g = SD.Graphics.FromImage(Bmp);
				m_g.SmoothingMode = SD.Drawing2D.SmoothingMode.None;
				m_g.TextRenderingHint = SD.Text.TextRenderingHint.AntiAliasGridFit;
			}
			return m_g;
		}
	}
	public void Dispose() { if(m_g != null) m_g.Dispose(); Bmp.Dispose(); }
}

sealed class W32Pen { public SD.Pen Pen; public bool Null; }

unsafe static partial class Win32
{
	public const uint SRCCOPY = 0x00CC0020;

	internal static readonly object s_gdi = new object();	// one lock for all GDI objects and the compositing
	static Encoding s_sjis;
	internal static Encoding SJIS { get { return s_sjis ?? (s_sjis = Encoding.GetEncoding(932)); } }
	internal static string FromSJIS(sbyte* s) { return s == null ? null : SJIS.GetString((byte*)s, lstrlenA(s)); }
	static SD.Color Color(uint c) { return SD.Color.FromArgb(255, (int)(c & 0xFF), (int)((c >> 8) & 0xFF), (int)((c >> 16) & 0xFF)); }

	static readonly Dictionary<long, IntPtr> s_windowDC = new Dictionary<long, IntPtr>();
	static void* s_stockPen, s_stockFont, s_stockBitmap;
	static SD.StringFormat s_fmt;

	static void Stock()
	{
		if(s_stockPen != null) return;
		s_stockPen = W32Handles.Add(new W32Pen { Pen = new SD.Pen(SD.Color.Black, 1) });
		s_stockFont = Module1.CreateFontA(16, 0, 0, 0, 400, 0, 0, 0, 128, 0, 0, 0, 0, null);
		s_stockBitmap = W32Handles.Add(new W32Bitmap(1, 1) { Selected = 1 });
		s_fmt = (SD.StringFormat)SD.StringFormat.GenericTypographic.Clone();
		s_fmt.FormatFlags |= SD.StringFormatFlags.MeasureTrailingSpaces | SD.StringFormatFlags.NoWrap | SD.StringFormatFlags.NoClip;
	}

	// The window's device context (one per window, as with CS_OWNDC).
	public static HDC__* GetDC(HWND__* hWnd)
	{
		if(hWnd == null || Display() == IntPtr.Zero) return null;
		lock(s_gdi)
		{
			Stock();
			IntPtr h;
			if(!s_windowDC.TryGetValue((long)hWnd, out h))
			{
				W32DC dc = new W32DC { Window = (IntPtr)hWnd, Pen = s_stockPen, Font = s_stockFont };
				int w, ht;
				WindowSize(dc.Window, out w, out ht);
				ResizeOverlay(dc, w, ht);
				h = (IntPtr)W32Handles.Add(dc);
				s_windowDC[(long)hWnd] = h;
			}
			return (HDC__*)h;
		}
	}

	internal static void ResizeOverlay(W32DC dc, int w, int h)
	{
		lock(s_gdi)
		{
			if(dc.Overlay != null) dc.Overlay.Dispose();
			dc.Overlay = new W32Bitmap(w, h);
			dc.Width = w; dc.Height = h;
			dc.Dirty = SD.Rectangle.Empty;
		}
	}

	static void MarkDirty(W32DC dc, SD.Rectangle r)
	{
		if(dc.Window == IntPtr.Zero) return;
		r.Intersect(new SD.Rectangle(0, 0, dc.Overlay.Bmp.Width, dc.Overlay.Bmp.Height));
		if(r.Width <= 0 || r.Height <= 0) return;
		dc.Dirty = dc.Dirty.IsEmpty ? r : SD.Rectangle.Union(dc.Dirty, r);
	}

	static void CompositeCurrent()
	{
		W32DC dc = s_curDCObj;
		if(dc != null && !dc.Dirty.IsEmpty) Composite(dc, dc.Height);
	}

	// Draws the dirty part of the overlay into the current GL draw buffer (window height winH) and clears it.
	static void Composite(W32DC dc, int winH)
	{
		lock(s_gdi)
		{
			SD.Rectangle r = dc.Dirty;
			if(r.IsEmpty || dc.Window == IntPtr.Zero) return;
			int list = 0;
			glGetIntegerv(0x0B33/*GL_LIST_INDEX*/, &list);
			if(list != 0) return;	// compiling a display list: not now
			SD.Bitmap bmp = dc.Overlay.Bmp;
			SDI.BitmapData bd = LockAll(bmp, SDI.ImageLockMode.ReadOnly);
			try
			{
				glPushAttrib(0x000FFFFF/*GL_ALL_ATTRIB_BITS*/);
				glPushClientAttrib(0x00000001/*GL_CLIENT_PIXEL_STORE_BIT*/);
				glDisable(GL_DEPTH_TEST); glDisable(GL_TEXTURE_2D); glDisable(GL_LIGHTING); glDisable(GL_ALPHA_TEST);
				glDisable(0x0B60/*GL_FOG*/); glDisable(0x0B90/*GL_STENCIL_TEST*/); glDisable(0x0C11/*GL_SCISSOR_TEST*/);
				glEnable(GL_BLEND);
				glBlendFunc(GL_SRC_ALPHA, GL_ONE_MINUS_SRC_ALPHA);
				glPixelStorei(0x0CF0/*GL_UNPACK_SWAP_BYTES*/, 0);
				glPixelStorei(0x0CF1/*GL_UNPACK_LSB_FIRST*/, 0);
				glPixelStorei(0x0CF5/*GL_UNPACK_ALIGNMENT*/, 4);
				glPixelStorei(0x0CF2/*GL_UNPACK_ROW_LENGTH*/, bd.Stride / 4);
				glPixelStorei(0x0CF4/*GL_UNPACK_SKIP_PIXELS*/, r.X);
				glPixelStorei(0x0CF3/*GL_UNPACK_SKIP_ROWS*/, r.Y);
				glWindowPos2i(r.X, winH - r.Y);
				glPixelZoom(1, -1);
				glDrawPixels(r.Width, r.Height, 0x80E1/*GL_BGRA*/, GL_UNSIGNED_BYTE, bd.Scan0);
				glPopClientAttrib();
				glPopAttrib();
			}
			finally { bmp.UnlockBits(bd); }
			SD.Graphics g = dc.Overlay.G;
			g.SetClip(r);
			g.Clear(SD.Color.Transparent);
			g.ResetClip();
			dc.Dirty = SD.Rectangle.Empty;
		}
	}

	// Always the whole bitmap: libgdiplus 6.1 writes a locked sub-rectangle back at (0,0) on UnlockBits once the
	// bitmap has a Graphics (seen with ReadOnly too).
	static SDI.BitmapData LockAll(SD.Bitmap b, SDI.ImageLockMode mode)
	{
		return b.LockBits(new SD.Rectangle(0, 0, b.Width, b.Height), mode, SDI.PixelFormat.Format32bppArgb);
	}

	public static HDC__* CreateCompatibleDC(HDC__* hdc)
	{
		lock(s_gdi)
		{
			Stock();
			W32Bitmap b = W32Handles.Get<W32Bitmap>(s_stockBitmap);
			return (HDC__*)W32Handles.Add(new W32DC { Bitmap = s_stockBitmap, SelBitmap = b, Pen = s_stockPen, Font = s_stockFont });
		}
	}

	// An ARGB bitmap that starts fully transparent (so a memory DC copied onto the window DC keeps GL visible).
	public static HBITMAP__* CreateCompatibleBitmap(HDC__* hdc, int w, int h)
	{
		lock(s_gdi) return (HBITMAP__*)W32Handles.Add(new W32Bitmap(w, h));
	}

	public static int DeleteDC(HDC__* hdc)
	{
		lock(s_gdi)
		{
			W32DC dc = W32Handles.Get<W32DC>(hdc);
			if(dc == null || dc.Window != IntPtr.Zero) return 0;
			W32Handles.Remove(hdc);
			Deselect(dc.SelBitmap);
			return 1;
		}
	}

	static void Deselect(W32Bitmap b)
	{
		if(b != null && --b.Selected <= 0 && b.Deleted) b.Dispose();
	}

	public static void* CreatePen(int style, int width, uint color)
	{
		lock(s_gdi) return W32Handles.Add(new W32Pen { Pen = new SD.Pen(Color(color), System.Math.Max(width, 1)), Null = style == 5/*PS_NULL*/ });
	}

	public static void* SelectObject(HDC__* hdc, void* obj)
	{
		lock(s_gdi)
		{
			W32DC dc = W32Handles.Get<W32DC>(hdc);
			object o = W32Handles.Get(obj);
			void* old = null;
			if(dc == null || o == null) return null;
			if(o is W32Pen) { old = dc.Pen; dc.Pen = obj; }
			else if(o is SD.Font) { old = dc.Font; dc.Font = obj; }
			else if(o is W32Bitmap && dc.Window == IntPtr.Zero)
			{
				W32Bitmap b = (W32Bitmap)o;
				old = dc.Bitmap;
				if(b != dc.SelBitmap) { Deselect(dc.SelBitmap); b.Selected++; dc.SelBitmap = b; }
				dc.Bitmap = obj;
			}
			return old;
		}
	}

	public static int DeleteObject(void* obj)
	{
		lock(s_gdi)
		{
			object o = W32Handles.Get(obj);
			if(!(o is W32Pen || o is SD.Font || o is W32Bitmap)) return 0;
			if(obj == s_stockPen || obj == s_stockFont || obj == s_stockBitmap) return 1;
			W32Handles.Remove(obj);
			if(o is W32Pen) ((W32Pen)o).Pen.Dispose();
			else if(o is SD.Font) ((SD.Font)o).Dispose();
			else if(o is W32Bitmap) { W32Bitmap b = (W32Bitmap)o; if(b.Selected > 0) b.Deleted = true; else b.Dispose(); }
			return 1;
		}
	}

	public static int MoveToEx(HDC__* hdc, int x, int y, tagPOINT* old)
	{
		lock(s_gdi)
		{
			W32DC dc = W32Handles.Get<W32DC>(hdc);
			if(dc == null) return 0;
			dc.X = x; dc.Y = y;
			return 1;
		}
	}

	public static int LineTo(HDC__* hdc, int x, int y)
	{
		lock(s_gdi)
		{
			W32DC dc = W32Handles.Get<W32DC>(hdc);
			if(dc == null) return 0;
			W32Pen p = W32Handles.Get<W32Pen>(dc.Pen) ?? W32Handles.Get<W32Pen>(s_stockPen);
			if(!p.Null)
			{
				dc.Target.G.DrawLine(p.Pen, dc.X, dc.Y, x, y);
				int d = (int)p.Pen.Width + 1;
				MarkDirty(dc, SD.Rectangle.FromLTRB(System.Math.Min(dc.X, x) - d, System.Math.Min(dc.Y, y) - d, System.Math.Max(dc.X, x) + d + 1, System.Math.Max(dc.Y, y) + d + 1));
			}
			dc.X = x; dc.Y = y;
			return 1;
		}
	}

	public static uint SetTextColor(HDC__* hdc, uint color)
	{
		lock(s_gdi)
		{
			W32DC dc = W32Handles.Get<W32DC>(hdc);
			if(dc == null) return 0xFFFFFFFF;
			uint old = dc.TextColor;
			dc.TextColor = color;
			return old;
		}
	}

	// 1 = TRANSPARENT, 2 = OPAQUE (the text box is filled with the background colour, white).
	public static int SetBkMode(HDC__* hdc, int mode)
	{
		lock(s_gdi)
		{
			W32DC dc = W32Handles.Get<W32DC>(hdc);
			if(dc == null || (mode != 1 && mode != 2)) return 0;
			int old = dc.BkMode;
			dc.BkMode = mode;
			return old;
		}
	}

	// (x,y) is the top-left of the text cell (TA_TOP|TA_LEFT).
	public static int TextOutA(HDC__* hdc, int x, int y, sbyte* s, int len)
	{
		if(s == null || len < 0) return 0;
		string text = len == 0 ? "" : SJIS.GetString((byte*)s, len);
		lock(s_gdi)
		{
			W32DC dc = W32Handles.Get<W32DC>(hdc);
			if(dc == null) return 0;
			if(len == 0) return 1;
			SD.Font f = W32Handles.Get<SD.Font>(dc.Font) ?? W32Handles.Get<SD.Font>(s_stockFont);
			SD.Graphics g = dc.Target.G;
			SD.SizeF sz = g.MeasureString(text, f, SD.PointF.Empty, s_fmt);
			int w = (int)System.Math.Ceiling(sz.Width), h = (int)System.Math.Ceiling(System.Math.Max(sz.Height, f.GetHeight(g)));
			if(dc.BkMode == 2)
				using(SD.SolidBrush bk = new SD.SolidBrush(Color(dc.BkColor))) g.FillRectangle(bk, x, y, w, h);
			using(SD.SolidBrush b = new SD.SolidBrush(Color(dc.TextColor))) g.DrawString(text, f, b, x, y, s_fmt);
			MarkDirty(dc, new SD.Rectangle(x - 2, y - 2, w + 4, h + 4));
			return 1;
		}
	}

	public static uint SetPixel(HDC__* hdc, int x, int y, uint color)
	{
		lock(s_gdi)
		{
			W32DC dc = W32Handles.Get<W32DC>(hdc);
			if(dc == null) return 0xFFFFFFFF;
			SD.Bitmap b = dc.Target.Bmp;
			if(x < 0 || y < 0 || x >= b.Width || y >= b.Height) return 0xFFFFFFFF;
			b.SetPixel(x, y, Color(color));
			MarkDirty(dc, new SD.Rectangle(x, y, 1, 1));
			return color & 0xFFFFFF;
		}
	}

	// Only SRCCOPY: the pixels (alpha included) are copied.
	public static int BitBlt(HDC__* dst, int x, int y, int w, int h, HDC__* src, int sx, int sy, uint rop)
	{
		if(rop != SRCCOPY) return 0;
		lock(s_gdi)
		{
			W32DC dd = W32Handles.Get<W32DC>(dst), sd = W32Handles.Get<W32DC>(src);
			if(dd == null || sd == null) return 0;
			SD.Bitmap db = dd.Target.Bmp, sb = sd.Target.Bmp;
			// clip to both bitmaps
			if(sx < 0) { x -= sx; w += sx; sx = 0; }
			if(sy < 0) { y -= sy; h += sy; sy = 0; }
			if(x < 0) { sx -= x; w += x; x = 0; }
			if(y < 0) { sy -= y; h += y; y = 0; }
			w = System.Math.Min(w, System.Math.Min(sb.Width - sx, db.Width - x));
			h = System.Math.Min(h, System.Math.Min(sb.Height - sy, db.Height - y));
			if(w <= 0 || h <= 0) return 1;
			int[] buf = new int[w * h];
			SDI.BitmapData bd = LockAll(sb, SDI.ImageLockMode.ReadOnly);
			for(int j = 0; j < h; j++) System.Runtime.InteropServices.Marshal.Copy(bd.Scan0 + (sy + j) * bd.Stride + sx * 4, buf, j * w, w);
			sb.UnlockBits(bd);
			bd = LockAll(db, SDI.ImageLockMode.ReadWrite);
			for(int j = 0; j < h; j++) System.Runtime.InteropServices.Marshal.Copy(buf, j * w, bd.Scan0 + (y + j) * bd.Stride + x * 4, w);
			db.UnlockBits(bd);
			MarkDirty(dd, new SD.Rectangle(x, y, w, h));
			return 1;
		}
	}

	public static int lstrlenA(sbyte* s)
	{
		int n = 0;
		if(s != null) while(s[n] != 0) n++;
		return n;
	}

	// The font of CreateFontA: a System.Drawing.Font of that pixel height (em size |height|, as with MS Gothic whose
	// cell is its em square: a half-width byte is height/2 wide). height 0: 12 px.
	internal static void* CreateFont(int height, int weight, bool italic, bool underline, bool strike, string face)
	{
		SD.FontFamily fam = Family(face) ?? Family("IPAGothic") ?? SD.FontFamily.GenericSansSerif;
		SD.FontStyle st = (weight >= 700 ? SD.FontStyle.Bold : 0) | (italic ? SD.FontStyle.Italic : 0)
			| (underline ? SD.FontStyle.Underline : 0) | (strike ? SD.FontStyle.Strikeout : 0);
		float em = height == 0 ? 12 : System.Math.Abs(height);
		lock(s_gdi) return W32Handles.Add(new SD.Font(fam, em, st, SD.GraphicsUnit.Pixel));
	}

	static readonly Dictionary<string, SD.FontFamily> s_families = new Dictionary<string, SD.FontFamily>();
	static SD.FontFamily Family(string name)
	{
		if(string.IsNullOrEmpty(name)) return null;
		lock(s_families)
		{
			SD.FontFamily f;
			if(!s_families.TryGetValue(name, out f))
			{
				try { f = new SD.FontFamily(name); if(!string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)) f = null; }
				catch(System.Exception) { f = null; }
				s_families[name] = f;
			}
			return f;
		}
	}
}
