// The start of the program: what WinMain and WndProc did, with a Windows Forms window.
using System.Windows.Forms;

unsafe partial class Module1
{
	/// <summary>
	/// The GL rendering context that start() creates from the view's device context.
	/// </summary>
	public static HGLRC__* g_hRC;

	[System.STAThread]
	public static void Main(string[] args)
	{
		// Each argument is sorted by extension: .csv goes to slot 0, .dxf to slot 1 and anything
		// else to slot 2. A later argument of the same kind replaces an earlier one, and a kind
		// with no argument stays "".
		string[] f = { "", "", "" };	// CSV, DXF, XML
		foreach (string a in args)
		{
			string e = System.IO.Path.GetExtension(a).ToLowerInvariant();
			f[e == ".csv" ? 0 : e == ".dxf" ? 1 : 2] = a;
		}
		Application.Run(new MainWindow(f));
	}
}

// The game's window: the GL surface, the keys and the mouse, the timer.
class MainWindow : System.Windows.Forms.Form
{
	class View : Control
	{
		public View()
		{
			// The game draws everything, and Opaque skips erasing the background. IsInputKey
			// returning true lets arrows and Tab reach KeyDown.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.Opaque | ControlStyles.Selectable, true);
		}
		protected override bool IsInputKey(Keys k) { return true; }
	}

	readonly View m_view = new View();
	readonly Timer m_timer = new Timer();
	readonly string[] m_saFile;
	MainCanvas m_mc;
	uint m_dwLast;
	string m_sTyped = "";	// text typed since the last tick, handed to the game as the IME did
	readonly System.Collections.Generic.List<int> m_listRelease = new System.Collections.Generic.List<int>();	// keys released since the last tick

	public MainWindow(string[] files)
	{
		m_saFile = files;
		Text = "Program";
		ClientSize = new System.Drawing.Size(960, 720);
		StartPosition = FormStartPosition.Manual;
		Location = new System.Drawing.Point(0, 0);
		m_view.Dock = DockStyle.Fill;
		Controls.Add(m_view);
		// start needs the view's handle for its device context, so it waits for HandleCreated.
		m_view.HandleCreated += (o, e) => start();
		// Until start has run, m_mc is null and the handlers do nothing.
		m_view.Paint += (o, e) => { if (m_mc != null) m_mc.paint(m_mc.getGraphics()); };
		m_view.Resize += (o, e) => resize();
		m_view.KeyDown += (o, e) => key(e, 1);
		m_view.KeyUp += (o, e) => key(e, 0);
		m_view.KeyPress += (o, e) => { if (!char.IsControl(e.KeyChar)) m_sTyped += e.KeyChar; };
		m_view.MouseMove += (o, e) => { if (m_mc != null) { m_mc.m_iMouseY = e.Y; m_mc.m_iMouseX = e.X; m_mc.m_bMouseMove = 1; } };
		m_view.MouseDown += (o, e) => mouse(e, 1);
		m_view.MouseUp += (o, e) => mouse(e, 0);
		m_view.MouseWheel += (o, e) => { if (m_mc != null) m_mc.m_iMouseWheel += e.Delta / 120; };
		// The timer fires about every 16 ms, and tick itself skips any call under 8 ms after the
		// last one.
		m_timer.Interval = 16;
		m_timer.Tick += (o, e) => tick();
	}

	/// <summary>
	/// Order matters: the GL context is made current before MainCanvas exists, and the size and
	/// start files are set before init. The timer starts last.
	/// </summary>
	unsafe void start()
	{
		HWND__* w = (HWND__*)m_view.Handle;
		HDC__* dc = Win32.GetDC(w);
		Module1.g_hRC = (HGLRC__*)Win32.wglCreateContext(dc);
		Module1.wglMakeCurrent(dc, Module1.g_hRC);
		m_mc = new MainCanvas();
		Canvas.m_this = m_mc;
		m_mc.m_hWnd = w;
		m_mc.m_gl.m_hDC = m_mc.m_gl.m_hDCO = dc;
		m_mc.m_g.m_hDC = m_mc.m_g.m_hDCO = dc;
		m_mc._wm_size(m_view.ClientSize.Height, m_view.ClientSize.Width);
		J_String csv = m_mc.toJ_String(m_saFile[0]), dxf = m_mc.toJ_String(m_saFile[1]), xml = m_mc.toJ_String(m_saFile[2]);
		m_mc.setStartFile(csv._toCP(), dxf._toCP(), xml._toCP());
		m_mc.init();
		m_dwLast = Module1.timeGetTime();
		m_timer.Start();
		m_view.Focus();
	}

	void resize()
	{
		if (m_mc == null || m_view.ClientSize.Height == 0) return;
		Win32.glViewport(0, 0, m_view.ClientSize.Width, m_view.ClientSize.Height);
		m_mc._wm_size(m_view.ClientSize.Height, m_view.ClientSize.Width);
		m_mc.initFont();
		m_mc.wm_size();
		m_mc.renewBlockSize(0);
		m_mc.m_bRepaint = 1;
	}

	unsafe void tick()
	{
		uint now = Module1.timeGetTime();
		// Unsigned subtraction keeps the difference correct across the counter's wrap.
		int ms = (int)(now - m_dwLast);
		if (ms < 8) return;
		m_dwLast = now;
		// The state is read before wm_timer runs, because wm_timer may change it.
		int state = m_mc.m_iState;
		if (m_sTyped.Length > 0) Canvas.callbackIME(m_mc.toJ_String(m_sTyped)._toCP());
		m_sTyped = "";
		m_mc.wm_timer(ms);
		if (state == 14) m_dwLast = Module1.timeGetTime();	// the time making the map took is not the game's (startGame_main2 restarts m_dwLastRefresh too)
		// Keys released during the tick are cleared only after wm_timer has seen them set.
		foreach (int k in m_listRelease) m_mc.m_btaKey[k] = 0;
		m_listRelease.Clear();
	}

	// Keys.* to the PC scan code (+0x100 for extended keys), as Canvas.getKeypadState reads them.
	static readonly int[] s_iaKey = {
		(int)Keys.Up, 0x148, (int)Keys.Down, 0x150, (int)Keys.Left, 0x14B, (int)Keys.Right, 0x14D,
		(int)Keys.Return, 0x1C, (int)Keys.Divide, 0x135, (int)Keys.Multiply, 0x37, (int)Keys.Subtract, 0x4A,
		(int)Keys.Add, 0x4E, (int)Keys.Oem7, 0x28, (int)Keys.D3, 0x04,
		(int)Keys.NumPad0, 0x52, (int)Keys.NumPad1, 0x4F, (int)Keys.NumPad2, 0x50, (int)Keys.NumPad3, 0x51,
		(int)Keys.NumPad4, 0x4B, (int)Keys.NumPad5, 0x4C, (int)Keys.NumPad6, 0x4D, (int)Keys.NumPad7, 0x47,
		(int)Keys.NumPad8, 0x48, (int)Keys.NumPad9, 0x49,
		(int)Keys.F1, 0x3B, (int)Keys.F2, 0x3C, (int)Keys.F3, 0x3D, (int)Keys.F4, 0x3E, (int)Keys.F5, 0x3F,
		(int)Keys.F6, 0x40, (int)Keys.F7, 0x41, (int)Keys.F8, 0x42, (int)Keys.F9, 0x43, (int)Keys.F11, 0x57, (int)Keys.F12, 0x58,
	};

	void key(KeyEventArgs e, byte down)
	{
		// Indexed by the low byte of the key code, so modifier flags are dropped.
		Module1.m_saKeyState[(int)e.KeyCode & 255] = (short)(down != 0 ? -32768 : 0);
		if (m_mc == null) return;
		// s_iaKey holds key and scan-code pairs; only the listed keys reach m_btaKey.
		for (int i = 0; i < s_iaKey.Length; i += 2)
			if (s_iaKey[i] == (int)e.KeyCode)
			{
				if (down != 0) m_mc.m_btaKey[s_iaKey[i + 1]] = 1;
				else m_listRelease.Add(s_iaKey[i + 1]);	// a press shorter than a tick still counts once
			}
		e.Handled = true;
	}

	void mouse(MouseEventArgs e, int down)
	{
		if (m_mc == null) return;
		m_view.Focus();
		m_mc.m_iMouseY = e.Y;
		m_mc.m_iMouseX = e.X;
		if (e.Button == MouseButtons.Left)
		{
			if (down != 0)
			{
				m_mc.m_iMouseL = 1;
				m_mc.m_iMouseLY = e.Y;
				m_mc.m_iMouseLX = e.X;
				// m_sdwa[15] and m_sdwa[16] are stored along with the press point.
				m_mc.m_iMouseLRCY = m_mc.m_sdwa[15];
				m_mc.m_iMouseLRCX = m_mc.m_sdwa[16];
				m_mc.m_bMouseClick = 0;
			}
			else m_mc.m_iMouseL = -1;
		}
		// The right and middle buttons record only presses.
		if (e.Button == MouseButtons.Right && down != 0) m_mc.m_iMouseR = 1;
		if (e.Button == MouseButtons.Middle && down != 0) m_mc.m_iMouseM = 1;
	}
}
