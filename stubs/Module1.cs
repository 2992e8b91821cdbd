// Replacement of the Windows API for Linux/Mono: the Windows and C runtime functions the C++/CLI program called
// through Module1 (user32 GetKeyState/InvalidateRect, winmm timeGetTime, kernel32 Sleep/files/lstrlenA,
// gdi32 CreateFontA/DeleteObject, the CRT math and string functions (atoi, atof, strchr, strstr, strncmp), display lists and wglMakeCurrent).
// The global g_hRC is declared by the program itself (src/), in another part of this partial class.
using System.Diagnostics;
using System.Runtime.InteropServices;

unsafe static partial class Module1
{
	// The keyboard state GetKeyState answers from, indexed by virtual-key code (System.Windows.Forms.Keys values
	// 0..255). The window's own key handling sets an entry to unchecked((short)0x8000) (negative) on KeyDown and
	// to 0 on KeyUp.
	public static short[] m_saKeyState = new short[256];

	public static short GetKeyState(int vk)
	{
		return m_saKeyState[vk & 0xFF];
	}

	static readonly Stopwatch s_clock = Stopwatch.StartNew();
	public static uint timeGetTime() { return (uint)s_clock.ElapsedMilliseconds; }
	public static void Sleep(uint ms) { System.Threading.Thread.Sleep((int)ms); }

	public static int InvalidateRect(HWND__* hWnd, tagRECT* rect, int erase)
	{
		System.Windows.Forms.Control c = System.Windows.Forms.Control.FromHandle((System.IntPtr)hWnd);
		if(c == null) return 0;
		c.Invalidate();
		return 1;
	}

	// GENERIC_READ 0x80000000 / GENERIC_WRITE 0x40000000; CREATE_ALWAYS 2, OPEN_EXISTING 3 (1, 4, 5 too).
	// Returns INVALID_HANDLE_VALUE ((void*)-1) when the file can't be opened.
	public static void* CreateFileA(sbyte* name, uint access, uint share, _SECURITY_ATTRIBUTES* sa, uint disposition, uint flags, void* template)
	{
		return Win32.CreateFile(name, access, share, disposition);
	}
	public static uint GetFileSize(void* h, uint* high) { return Win32.GetFileSize(h, high); }
	public static int CloseHandle(void* h) { return Win32.CloseHandle(h); }

	// A System.Drawing.Font of that pixel height; face NULL -> IPAGothic (else the generic sans serif); weight >= 700 bold.
	public static HFONT__* CreateFontA(int h, int w, int esc, int orient, int weight, uint italic, uint underline, uint strike,
		uint charset, uint outPrec, uint clipPrec, uint quality, uint pitchFamily, sbyte* face)
	{
		return (HFONT__*)Win32.CreateFont(h, weight, italic != 0, underline != 0, strike != 0, Win32.FromSJIS(face));
	}
	public static int DeleteObject(void* obj) { return Win32.DeleteObject(obj); }
	public static int lstrlenA(sbyte* s) { return Win32.lstrlenA(s); }

	// C runtime
	public static int atoi(sbyte* s)
	{
		if(s == null) return 0;
		while(*s == ' ' || (*s >= 9 && *s <= 13)) s++;
		bool neg = *s == '-';
		if(*s == '-' || *s == '+') s++;
		long n = 0;
		while(*s >= '0' && *s <= '9' && n <= int.MaxValue + 1L) n = n * 10 + (*s++ - '0');
		return unchecked((int)(neg ? -n : n));
	}

	public static sbyte* strchr(sbyte* s, int c)
	{
		for(sbyte ch = (sbyte)c; ; s++)
		{
			if(*s == ch) return s;
			if(*s == 0) return null;
		}
	}

	public static double atof(sbyte* s)
	{
		if(s == null) return 0;
		while(*s == ' ' || (*s >= 9 && *s <= 13)) s++;
		int n = 0;
		while(s[n] == '-' || s[n] == '+' || s[n] == '.' || s[n] == 'e' || s[n] == 'E' || (s[n] >= '0' && s[n] <= '9')) n++;
		double d;
		double.TryParse(new string(s, 0, n), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d);
		return d;
	}

	// strstr and strncmp with the searched text given as a C# string (ASCII), as the program's literals are.
	public static sbyte* strstr(sbyte* s, string t)
	{
		for(; *s != 0; s++)
			if(strncmp(s, t, t.Length) == 0) return s;
		return null;
	}

	public static int strncmp(sbyte* s, string t, int n)
	{
		for(int i = 0; i < n; i++)
		{
			int c = i < t.Length ? t[i] : 0;
			if(s[i] != c) return s[i] - c;
			if(c == 0) return 0;
		}
		return 0;
	}

	public static float sqrt(float x) { return (float)System.Math.Sqrt(x); }
	public static double sin(double x) { return System.Math.Sin(x); }
	public static double cos(double x) { return System.Math.Cos(x); }
	public static float acosf(float x) { return (float)System.Math.Acos(x); }
	public static float asinf(float x) { return (float)System.Math.Asin(x); }
	public static float atan2f(float y, float x) { return (float)System.Math.Atan2(y, x); }

	// OpenGL display lists and wgl
	public const int GL_COMPILE = 0x1300;
	[DllImport("libGL.so.1")] public static extern uint glGenLists(int range);
	[DllImport("libGL.so.1")] public static extern void glNewList(uint list, uint mode);
	[DllImport("libGL.so.1")] public static extern void glDeleteLists(uint list, int range);
	public static int wglMakeCurrent(HDC__* hdc, HGLRC__* hglrc) { return Win32.wglMakeCurrent(hdc, hglrc); }
}
