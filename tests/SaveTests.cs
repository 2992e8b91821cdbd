// Saving and loading through the menus: to the file and back from the title or the game.
using System.IO;
using Xunit;

public class SaveTests
{
	static string Dir = Path.GetDirectoryName(typeof(MainCanvas).Assembly.Location);

	// Copies of the 111 saved arrays (compressed as the save writes them).
	static object[] Saved(MainCanvas mc)
	{
		Map.compress(); Block.compress(); Destination.compress(); Transfer.compress();
		return System.Array.ConvertAll(mc.getSaveAry(0), m => ((System.Array)m.sb ?? (System.Array)m.sw ?? (System.Array)m.sdw ?? m.sqw).Clone());
	}

	// Command menu → システム → item (the menus keep the item chosen last).
	static void SystemMenu(MainCanvas mc, int item)
	{
		Game.Press(mc, Game.Enter);
		while (TUWnd2.m_ia2Pos[mc.m_iWndCmd] != 9) Game.Press(mc, Game.Up);
		Game.Press(mc, Game.Enter);
		while (TUWnd2.m_ia2Pos[mc.m_iWndSystem] != item) Game.Press(mc, Game.Down);
		Game.Press(mc, Game.Enter);
	}

	[Fact]
	public void AGameSavedLoadsBackFromTheTitleWithEverySavedArray()
	{
		MainCanvas mc = Game.NewGame(1);
		mc.nextFrame(86400000 / 8, 1);
		Game.Press(mc, Game.F1);
		SystemMenu(mc, 0);
		object[] before = Saved(mc);
		Assert.True(Traveler.count() > 0 && Train.count() > 0);
		mc = Game.Start();
		Game.Press(mc, Game.Down);
		Game.Press(mc, Game.Enter);
		Assert.Equal(15, mc.m_iState);
		object[] after = Saved(mc);
		for (int i = 0; i < 111; i++) Assert.Equal(before[i], after[i]);
		mc.nextFrame(86400000 / 8, 1);	// what is not saved was rebuilt: the trains and travellers go on
	}

	[Fact]
	public void ADamagedOrMissingSaveIsRefusedAndTheGameGoesOn()
	{
		MainCanvas mc = Game.NewGame(1);
		Game.Press(mc, Game.F1);
		SystemMenu(mc, 0);
		byte[] b = File.ReadAllBytes(Dir + "/save.dat");
		System.Array.Resize(ref b, b.Length / 2);
		File.WriteAllBytes(Dir + "/save.dat", b);
		object[] before = Saved(mc);
		mc.m_iMsgWait = 0;
		SystemMenu(mc, 1);
		Assert.True(mc.m_iMsgWait > 0);
		object[] after = Saved(mc);
		for (int i = 0; i < 111; i++) Assert.Equal(before[i], after[i]);
		File.Delete(Dir + "/save.dat");
		mc = Game.Start();
		Game.Press(mc, Game.Down);
		Game.Press(mc, Game.Enter);
		Assert.Equal(0, mc.m_iState);
		Assert.True(mc.m_iMsgWait > 0);
	}
}
