// Replacement of the Windows API for Linux/Mono: opengl32/glu32 (the real Mesa libGL.so.1/libGLU.so.1 under the
// same names and gl.h constants) and wgl (through GLX on the X11 window of the Windows Forms control).
// GDI is in Win32.Gdi.cs, kernel32 files in Win32.Files.cs, WinINet in Win32.Internet.cs.
using System;
using System.Runtime.InteropServices;
using System.Security;

[SuppressUnmanagedCodeSecurity]
unsafe static partial class Win32
{
	const string GL = "libGL.so.1", GLU = "libGLU.so.1", X11 = "libX11.so.6";

	// OpenGL (gl.h)
	[DllImport(GL)] public static extern void glAlphaFunc(uint func, float @ref);
	[DllImport(GL)] public static extern void glBindTexture(uint target, uint texture);
	[DllImport(GL)] public static extern void glBlendFunc(uint sfactor, uint dfactor);
	[DllImport(GL)] public static extern void glClear(uint mask);
	[DllImport(GL)] public static extern void glClearColor(float red, float green, float blue, float alpha);
	[DllImport(GL)] public static extern void glClearDepth(double depth);
	[DllImport(GL)] public static extern void glColor3f(float red, float green, float blue);
	[DllImport(GL)] public static extern void glColor4f(float red, float green, float blue, float alpha);
	[DllImport(GL)] public static extern void glDepthMask(byte flag);
	[DllImport(GL)] public static extern void glDisable(uint cap);
	[DllImport(GL)] public static extern void glEnable(uint cap);
	[DllImport(GL)] public static extern void glEnd();
	[DllImport(GL)] public static extern void glEndList();
	[DllImport(GL)] public static extern void glFlush();
	[DllImport(GL)] public static extern void glGenTextures(int n, [Out] uint[] textures);
	[DllImport(GL)] public static extern void glLightfv(uint light, uint pname, float[] @params);
	[DllImport(GL)] public static extern void glLineWidth(float width);
	[DllImport(GL)] public static extern void glLoadIdentity();
	[DllImport(GL)] public static extern void glMaterialfv(uint face, uint pname, float[] @params);
	[DllImport(GL)] public static extern void glMatrixMode(uint mode);
	[DllImport(GL)] public static extern void glNormal3f(float nx, float ny, float nz);
	[DllImport(GL)] public static extern void glOrtho(double left, double right, double bottom, double top, double zNear, double zFar);
	[DllImport(GL)] public static extern void glPopMatrix();
	[DllImport(GL)] public static extern void glPushMatrix();
	[DllImport(GL)] public static extern void glRotatef(float angle, float x, float y, float z);
	[DllImport(GL)] public static extern void glScalef(float x, float y, float z);
	[DllImport(GL)] public static extern void glTexCoord2f(float s, float t);
	[DllImport(GL)] public static extern void glTexImage2D(uint target, int level, int internalformat, int width, int height, int border, uint format, uint type, byte[] pixels);
	[DllImport(GL)] public static extern void glTexParameteri(uint target, uint pname, int param);
	[DllImport(GL)] public static extern void glTranslatef(float x, float y, float z);
	[DllImport(GL)] public static extern void glVertex3i(int x, int y, int z);
	[DllImport(GL)] public static extern void glViewport(int x, int y, int width, int height);
	[DllImport(GLU)] public static extern void gluLookAt(double eyeX, double eyeY, double eyeZ, double centerX, double centerY, double centerZ, double upX, double upY, double upZ);
	[DllImport(GLU)] public static extern void gluPerspective(double fovy, double aspect, double zNear, double zFar);

	// The two GL calls that start drawing first put the pending GDI overlay into the back buffer (painter's order).
	public static void glBegin(uint mode) { CompositeCurrent(); gl_Begin(mode); }
	public static void glCallList(uint list) { CompositeCurrent(); gl_CallList(list); }
	[DllImport(GL, EntryPoint = "glBegin")] static extern void gl_Begin(uint mode);
	[DllImport(GL, EntryPoint = "glCallList")] static extern void gl_CallList(uint list);

	public const int GL_LINES = 0x0001, GL_TRIANGLES = 0x0004, GL_QUADS = 0x0007, GL_POLYGON = 0x0009;
	public const int GL_DEPTH_BUFFER_BIT = 0x0100, GL_COLOR_BUFFER_BIT = 0x4000;
	public const int GL_GREATER = 0x0204, GL_SRC_ALPHA = 0x0302, GL_ONE_MINUS_SRC_ALPHA = 0x0303;
	public const int GL_FRONT_AND_BACK = 0x0408, GL_CULL_FACE = 0x0B44, GL_LIGHTING = 0x0B50, GL_DEPTH_TEST = 0x0B71;
	public const int GL_ALPHA_TEST = 0x0BC0, GL_BLEND = 0x0BE2, GL_TEXTURE_2D = 0x0DE1;
	public const int GL_AMBIENT = 0x1200, GL_DIFFUSE = 0x1201, GL_POSITION = 0x1203, GL_UNSIGNED_BYTE = 0x1401;
	public const int GL_AMBIENT_AND_DIFFUSE = 0x1602, GL_MODELVIEW = 0x1700, GL_PROJECTION = 0x1701, GL_RGBA = 0x1908;
	public const int GL_LINEAR = 0x2601, GL_TEXTURE_MAG_FILTER = 0x2800, GL_TEXTURE_MIN_FILTER = 0x2801;
	public const int GL_TEXTURE_WRAP_S = 0x2802, GL_TEXTURE_WRAP_T = 0x2803, GL_LIGHT0 = 0x4000, GL_CLAMP_TO_EDGE = 0x812F;

	// wgl through GLX
	[ThreadStatic] static void* s_curDC;	// wglGetCurrentDC
	[ThreadStatic] static W32DC s_curDCObj;	// its object, for the cheap check in glBegin
	static IntPtr s_dpy;	// our own X connection, opened once

	internal static IntPtr Display()
	{
		if(s_dpy == IntPtr.Zero) s_dpy = XOpenDisplay(IntPtr.Zero);
		return s_dpy;
	}

	sealed class W32GLContext { public IntPtr Ctx; }

	public static void* wglCreateContext(HDC__* hdc)
	{
		IntPtr dpy = Display();
		if(dpy == IntPtr.Zero) return null;
		// The visual is fixed (RGBA, double-buffered, 24-bit depth, default screen) and the DC
		// argument is never used, unlike wglCreateContext, which takes the pixel format set on
		// that DC.
		int[] attr = { 4/*GLX_RGBA*/, 5/*GLX_DOUBLEBUFFER*/, 12/*GLX_DEPTH_SIZE*/, 24, 0 };
		IntPtr vi = glXChooseVisual(dpy, XDefaultScreen(dpy), attr);
		if(vi == IntPtr.Zero) return null;
		IntPtr ctx = glXCreateContext(dpy, vi, IntPtr.Zero, 1);
		XFree(vi);
		return ctx == IntPtr.Zero ? null : W32Handles.Add(new W32GLContext { Ctx = ctx });
	}

	public static int wglMakeCurrent(HDC__* hdc, void* hglrc)
	{
		IntPtr dpy = Display();
		if(dpy == IntPtr.Zero) return 0;
		W32DC dc = W32Handles.Get<W32DC>(hdc);
		W32GLContext rc = W32Handles.Get<W32GLContext>(hglrc);
		if(rc == null || dc == null || dc.Window == IntPtr.Zero)
		{
			// A non-null context with a memory DC fails here, so drawing into a bitmap is not
			// available, unlike Windows, where a DC whose pixel format has PFD_DRAW_TO_BITMAP can
			// take a context.
			if(hglrc != null) return 0;
			glXMakeCurrent(dpy, IntPtr.Zero, IntPtr.Zero);	// wglMakeCurrent(x, NULL): release the context
			s_curDC = null; s_curDCObj = null;
			return 1;
		}
		if(glXMakeCurrent(dpy, dc.Window, rc.Ctx) == 0) return 0;
		s_curDC = hdc; s_curDCObj = dc;
		return 1;
	}

	public static HDC__* wglGetCurrentDC() { return (HDC__*)s_curDC; }

	public static int SwapBuffers(HDC__* hdc)
	{
		W32DC dc = W32Handles.Get<W32DC>(hdc);
		if(dc == null || dc.Window == IntPtr.Zero) return 0;
		int w, h;
		WindowSize(dc.Window, out w, out h);
		if(hdc == s_curDC) Composite(dc, h);
		glXSwapBuffers(Display(), dc.Window);
		if(w != dc.Width || h != dc.Height) ResizeOverlay(dc, w, h);
		return 1;
	}

	internal static void WindowSize(IntPtr window, out int w, out int h)
	{
		IntPtr root; int x, y; uint uw = 0, uh = 0, border, depth;
		XGetGeometry(Display(), window, out root, out x, out y, out uw, out uh, out border, out depth);
		w = (int)uw; h = (int)uh;
	}

	[DllImport(X11)] static extern IntPtr XOpenDisplay(IntPtr name);
	[DllImport(X11)] static extern int XDefaultScreen(IntPtr dpy);
	[DllImport(X11)] static extern int XFree(IntPtr p);
	[DllImport(X11)] static extern int XGetGeometry(IntPtr dpy, IntPtr drawable, out IntPtr root, out int x, out int y, out uint width, out uint height, out uint border, out uint depth);
	[DllImport(GL)] static extern IntPtr glXChooseVisual(IntPtr dpy, int screen, int[] attribList);
	[DllImport(GL)] static extern IntPtr glXCreateContext(IntPtr dpy, IntPtr vis, IntPtr shareList, int direct);
	[DllImport(GL)] static extern int glXMakeCurrent(IntPtr dpy, IntPtr drawable, IntPtr ctx);
	[DllImport(GL)] static extern void glXSwapBuffers(IntPtr dpy, IntPtr drawable);

	// What the overlay compositing (Win32.Gdi.cs) needs from GL.
	[DllImport(GL)] static extern void glGetIntegerv(uint pname, int* data);
	[DllImport(GL)] static extern void glPushAttrib(uint mask);
	[DllImport(GL)] static extern void glPopAttrib();
	[DllImport(GL)] static extern void glPushClientAttrib(uint mask);
	[DllImport(GL)] static extern void glPopClientAttrib();
	[DllImport(GL)] static extern void glPixelStorei(uint pname, int param);
	[DllImport(GL)] static extern void glPixelZoom(float xfactor, float yfactor);
	[DllImport(GL)] static extern void glWindowPos2i(int x, int y);
	[DllImport(GL)] static extern void glDrawPixels(int width, int height, uint format, uint type, IntPtr pixels);
}
