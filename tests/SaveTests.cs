// Saving and loading through the menus: to the file, back from the title, and to the stand-in server.
using System.IO;
using Xunit;

public class SaveTests
{
	static string Dir = Path.GetDirectoryName(typeof(MainCanvas).Assembly.Location);

	// Copies of the 111 saved arrays (compressed as the save writes them).
	static object[] Saved(MainCanvas mc)
	{
		Map.compress(); Block.compress(); Destination.compress(); Transfer.compress();
		// Each saved array has one of sb, sw, sdw or sqw set. Clone keeps the copy from changing
		// when the game later writes into the same arrays.
		return System.Array.ConvertAll(mc.getSaveAry(0), m => ((System.Array)m.sb ?? (System.Array)m.sw ?? (System.Array)m.sdw ?? m.sqw).Clone());
	}

	// Command menu → システム → item (the menus keep the item chosen last).
	static void SystemMenu(MainCanvas mc, int item)
	{
		Game.Press(mc, Game.Cancel);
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
		// State is 15 after a load from the title; a refused load leaves 0, as the next test
		// expects.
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
		// Half a file is a damaged save. The load must be refused and every array left as it was.
		System.Array.Resize(ref b, b.Length / 2);
		File.WriteAllBytes(Dir + "/save.dat", b);
		object[] before = Saved(mc);
		// Cleared so the check proves that the refused load put up a message.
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

	[Fact]
	public unsafe void LoggedInFromTheTitleTheGameSavesToTheServer()
	{
		string folder = Path.Combine(Path.GetTempPath(), "server" + System.Guid.NewGuid());
		Directory.CreateDirectory(folder);
		File.WriteAllText(folder + "/accounts", "tetsu himitsu\n");
		// Port 0 lets the system choose a free port. The listener stops so the server can bind
		// that port.
		var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		l.Start();
		int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		var server = System.Diagnostics.Process.Start("python3", Dir + "/server.py " + port + " " + folder);
		try
		{
			for (int i = 0; i < 100; i++)
				try { new System.Net.Sockets.TcpClient("127.0.0.1", port).Close(); break; } catch (System.Exception) { System.Threading.Thread.Sleep(50); }
			System.Environment.SetEnvironmentVariable("PROGRAM_SERVER", "http://127.0.0.1:" + port + "/");
			MainCanvas mc = Game.Start();
			Canvas.m_this = mc;
			Game.Press(mc, Game.Down);
			Game.Press(mc, Game.Down);
			Game.Press(mc, Game.Enter);
			foreach (string s in new[] { "tetsu", "himitsu" })
			{
				Canvas.callbackIME(mc.toJ_String(s)._toCP());
				mc.wm_timer(16);
				Game.Press(mc, Game.Enter);
			}
			Assert.Equal(0, mc.m_iState);
			Game.Press(mc, Game.Up);
			Game.Press(mc, Game.Up);
			Game.Press(mc, Game.Enter);
			Game.Press(mc, Game.Enter);
			mc.wm_timer(16);
			Game.Press(mc, Game.F1);
			SystemMenu(mc, 2);
			SystemMenu(mc, 0);
			// The server's copy must hold the same bytes as the local save written just after it.
			Assert.Equal(File.ReadAllBytes(Dir + "/save.dat"), File.ReadAllBytes(folder + "/tetsu.sav"));
		}
		finally
		{
			// The server is stopped and its folder removed even when an assertion fails.
			server.Kill();
			Directory.Delete(folder, true);
		}
	}
}
