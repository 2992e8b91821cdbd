/*
 * Checks, through the Game helper, a new generated map from the title menu, the scenario's first
 * state, running time with trains and across a month end, and what keys do to the cursor, the
 * clock, the time scale and the command menu. Each test builds its game from scratch with
 * Game.NewGame.
 */
using Xunit;

public class GameTests
{
	[Fact]
	public void TitleMenuStartsAGeneratedMap()
	{
		MainCanvas mc = Game.NewGame(0);
		Assert.Equal(15, mc.m_iState);
		int roads = 0, buildings = 0;
		// Every cell, m_swa[0] rows by m_swa[1] columns, is classed by type: 8 to 23 count as
		// roads, 25 to 48 as buildings.
		for (int y = 0; y < mc.m_swa[0]; y++)
			for (int x = 0; x < mc.m_swa[1]; x++)
			{
				int t = mc.getMapTyp(y, x);
				if (t >= 8 && t <= 23) roads++;
				if (t >= 25 && t <= 48) buildings++;
			}
		Assert.True(roads > 100);
		Assert.Equal(288, buildings);
		Assert.Equal(0, Rail.count());
	}
}

public class ScenarioTests
{
	[Fact]
	public void ScenarioStartsWithItsLineAndTrainAfterThePreRun()
	{
		MainCanvas mc = Game.NewGame(1);
		Assert.Equal(15, mc.m_iState);
		Assert.True(Rail.count() > 0);
		Assert.Equal(6, Station.count());
		Assert.Equal(6, Form.count());
		Assert.Equal(1, Train.count());
		Assert.Equal(1, Train.isArrange(0));
		// The clock must lie within one day (86400000 ms) after 7808400000 ms, which is 90 days
		// and 9 hours.
		Assert.True(mc.m_la[0] >= 7808400000L && mc.m_la[0] < 7808400000L + 86400000L);
		Assert.Equal(100000L, mc.m_la[1]);
	}
}

public class SimulationTests
{
	[Fact]
	public void TrainsRunAndPassengersPayFares()
	{
		MainCanvas mc = Game.NewGame(1);
		// Position and rail index are joined into one number, the index scaled by 10^12, so one
		// comparison shows whether the train moved.
		long y0 = Train.getRP(0, 0) + Train.getRI(0, 0) * 1000000000000L;
		// With 144 ten-minute slots a day, every sixth slot is one per hour.
		for (int i = 0; i < 144; i++) Form.m_DD[i] = (sbyte)(i % 6 == 0 ? 2 : 0);	// platform 0: a departure every hour
		long t0 = mc.m_la[0];
		// nextFrame is asked for 6 days 37 minutes of 8 ms ticks, (518400000 + 2220000) / 8 =
		// 65077500, and returns how many it ran.
		int ticks = mc.nextFrame((6 * 86400000 + 37 * 60000) / 8, 1);
		Assert.Equal(t0 + ticks * 8L, mc.m_la[0]);
		Assert.NotEqual(y0, Train.getRP(0, 0) + Train.getRI(0, 0) * 1000000000000L);
		int ptm = 0;
		for (int i = 0; i < Station.size(); i++) ptm += Station.m_PTM[i];
		Assert.Equal(0, Train.isTestRun(0));
		Assert.True(ptm > 0);
		Assert.True(mc.m_sdwa[1] > 0);
	}

	[Fact]
	public void MonthEndResetsTheMonthAndKeepsTheYear()
	{
		MainCanvas mc = Game.NewGame(1);
		// Two minutes later (120000 / 8 = 15000 ticks) the clock is past the month's end.
		mc.m_la[0] = 120L * 86400000 - 60000;	// 30 April 23:59
		mc.putDT();
		mc.m_sdwa[1] = 123;
		mc.m_sdwa[2] = 500;
		Station.m_PTM[0] = 9;
		mc.nextFrame(120000 / 8, 1);
		Assert.Equal(5, mc.m_iBeforeMonth);
		Assert.Equal(0, mc.m_sdwa[1]);
		Assert.Equal(500, mc.m_sdwa[2]);
		Assert.Equal(9, Station.m_PLM[0]);
		Assert.Equal(0, Station.m_PTM[0]);
		Assert.Equal(1, mc.m_bAccount);
		Assert.Equal(mc.getAssets(), mc.m_la[4] + mc.m_la[7] + mc.m_la[9] + mc.m_lAssetsT);
	}
}

public class InputTests
{
	[Fact]
	public void ArrowMovesTheCursorAndF1PausesTheClock()
	{
		MainCanvas mc = Game.NewGame(0);
		// Row and column are joined as y * 1000 + x, so one comparison covers both.
		int y = mc.m_swa[4] * 1000 + mc.m_swa[5];
		Game.Press(mc, Game.Up);
		Assert.NotEqual(y, mc.m_swa[4] * 1000 + mc.m_swa[5]);
		Game.Press(mc, Game.F1);
		Assert.Equal(1, mc.m_sba[2] & 1);
		long t = mc.m_la[0];
		mc.wm_timer(1000);
		Assert.Equal(t, mc.m_la[0]);
		Game.Press(mc, Game.F1);
		mc.m_dwLastRefresh = Module1.timeGetTime();
		mc.wm_timer(1000);
		Assert.True(mc.m_la[0] > t);
	}

	[Fact]
	public void SpeedKeysChangeTheTimeScaleWithinItsRange()
	{
		MainCanvas mc = Game.NewGame(2);
		Assert.Equal(8, mc.m_sba[3]);
		Game.Press(mc, Game.F3);
		Assert.Equal(9, mc.m_sba[3]);
		for (int i = 0; i < 20; i++) Game.Press(mc, Game.F2);
		// Twenty F2 presses would go below 1, where the time scale stops.
		Assert.Equal(1, mc.m_sba[3]);
	}

	[Fact]
	public void CommandMenuOpensTheOverviewMapAndCancelLeavesIt()
	{
		MainCanvas mc = Game.NewGame(2);
		Game.Press(mc, Game.Enter);
		Assert.Equal(1, mc.m_bCmd);
		// Six Down presses select the command menu's seventh item.
		for (int i = 0; i < 6; i++) Game.Press(mc, Game.Down);
		Game.Press(mc, Game.Enter);
		Assert.Equal(1, mc.m_bPutMap);
		Game.Press(mc, Game.Cancel);
		Assert.Equal(0, mc.m_bPutMap);
		Assert.Equal(0, mc.m_bCmd);
	}
}
