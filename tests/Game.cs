// Drives MainCanvas as the window does: sizes it, runs init, and ticks with key states.
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
	public const int Enter = 0x1C, Cancel = 0x52, Up = 0x148, Down = 0x150, Left = 0x14B, Right = 0x14D, F1 = 0x3B, F2 = 0x3C, F3 = 0x3D;

	public static MainCanvas Start()
	{
		MainCanvas mc = new MainCanvas();
		mc._wm_size(480, 640);
		mc.init();
		return mc;
	}

	// A file of the examples folder.
	public static string Example(string name)
	{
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
