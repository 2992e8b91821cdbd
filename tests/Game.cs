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
		MainCanvas mc = Start();
		Press(mc, Enter);
		for (int i = 0; i < item; i++) Press(mc, Down);
		Press(mc, Enter);
		mc.wm_timer(16);
		return mc;
	}
}
