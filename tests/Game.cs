// Drives MainCanvas as the window does: sizes it, runs init, and ticks with key states.
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests run one at a time (see the assembly attribute) because games share static state such as
/// Canvas.m_this, Rail and Transfer.
/// </summary>
static class Game
{
	public const int Enter = 0x1C, Cancel = 0x52, Up = 0x148, Down = 0x150, Left = 0x14B, Right = 0x14D, F1 = 0x3B, F2 = 0x3C, F3 = 0x3D, F12 = 0x58;

	public static MainCanvas Start()
	{
		MainCanvas mc = new MainCanvas();
		Canvas.m_this = mc;
		mc._wm_size(480, 640);
		mc.init();
		return mc;
	}

	// A file of the examples folder.
	public static string Example(string name)
	{
		// Climbs four folders from the test assembly's folder, so a change to the build output
		// depth breaks every example path.
		return System.IO.Path.GetFullPath(System.IO.Path.GetDirectoryName(typeof(Game).Assembly.Location) + "/../../../../examples/" + name);
	}

	// One key press as the window delivers it: down for a tick, then up for a tick.
	public static void Press(MainCanvas mc, int scan)
	{
		mc.m_btaKey[scan] = 1;
		mc.wm_timer(16);
		mc.m_btaKey[scan] = 0;
		mc.wm_timer(16);
	}

	// The command menu's item, then the items of its sub-menus (1 = the first item).
	public static void Menu(MainCanvas mc, params int[] items)
	{
		Press(mc, Cancel);	// on the map, cancel opens the command menu (OK opens what is under the cursor)
		// Once a sub-menu is open (m_iSubCmdPos non-zero), the next item is chosen there;
		// otherwise it is chosen in the top command window.
		foreach (int k in items) Choose(mc, mc.m_iSubCmdPos != 0 ? mc.m_iSubCmdPos : mc.m_iWndCmd, k);
	}

	public static void Choose(MainCanvas mc, int wnd, int k)
	{
		// m_ia2Pos is zero-based, hence k - 1. After 30 tries Enter is pressed on whatever item is
		// selected.
		for (int i = 0; i < 30 && TUWnd2.m_ia2Pos[wnd] != k - 1; i++) Press(mc, Down);
		Press(mc, Enter);
	}

	// A blank 2D game with a ground rail from (10000,10000) to (10000,13000).
	public static MainCanvas WithRail()
	{
		MainCanvas mc = Blank2D(10000, 10000);
		Menu(mc, 1, 1, 1);	// 線路 → 地上の線路 → 地形に沿う
		Press(mc, Enter);
		Repeat(mc, Right, 30);
		Press(mc, Enter);
		Press(mc, Cancel);
		Press(mc, Cancel);
		return mc;
	}

	public static void Repeat(MainCanvas mc, int scan, int n)
	{
		for (int i = 0; i < n; i++) Press(mc, scan);
	}

	// A blank-map game in the 2D view with the cursor at (y, x).
	public static MainCanvas Blank2D(int y, int x)
	{
		MainCanvas mc = NewGame(2);
		mc.to2D();
		mc.m_sdwa[13] = y;
		mc.m_sdwa[14] = x;
		mc.m_swa[4] = (short)(y / 100);
		mc.m_swa[5] = (short)(x / 100);
		return mc;
	}

	// The title menu → new game → item of the new-game menu (0 standard, 1 scenario, 2 blank map).
	public static MainCanvas NewGame(int item)
	{
		return NewGame(Start(), item);
	}

	public static MainCanvas NewGame(MainCanvas mc, int item)
	{
		Press(mc, Enter);
		for (int i = 0; i < item; i++) Press(mc, Down);
		Press(mc, Enter);
		mc.wm_timer(16);
		return mc;
	}

	// The program started with map files (as the command line hands them over), then a new standard map.
	public static unsafe MainCanvas NewGameWith(string csv, string dxf, string xml)
	{
		MainCanvas mc = Start();
		mc.setStartFile(mc.toJ_String(csv)._toCP(), mc.toJ_String(dxf)._toCP(), mc.toJ_String(xml)._toCP());
		return NewGame(mc, 0);
	}
}
