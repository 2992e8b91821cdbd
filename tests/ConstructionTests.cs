// Construction from the command menus, with keys, as the player does it.
using Xunit;

/// <summary>
/// Each test builds its game through Game, where one Right or Left press moves the cursor one cell
/// of 100 units (thirty presses lay the 3000-long rail of WithRail), and a command is confirmed by
/// Enter on the default answer of its yes/no question.
/// </summary>
public class ConstructionTests
{
	[Fact]
	public void LayingRailBuysItsLandAndPays()
	{
		// The starting fund is read from a separate fresh blank game, so that the rail game's fund
		// after building can be compared with it.
		long fund = Game.Blank2D(0, 0).m_la[1];
		MainCanvas mc = Game.WithRail();
		// After WithRail's two Cancel presses no command is active any more.
		Assert.Equal(0, mc.m_iCmdNow);
		Assert.NotNull(Rail.getAll_RZYX(80, 10000, 12500));
		// Cell (100, 120) is y 10000 and x 12000 divided by 100, a cell the rail crosses.
		Assert.Equal(6, mc.getMapTyp(100, 120));
		Assert.True(mc.m_la[1] < fund);
		// 8 * 8 * 3000 / 100 = 192000 / 100 = 1920.
		Assert.Equal(8 * 8 * 3000 / 100, mc.m_la[9]);
	}

	[Fact]
	public void RemovingAndChangingRailAskFirst()
	{
		MainCanvas mc = Game.WithRail();
		// WithRail leaves the cursor at cell x 130; cell x 100 puts it back on the rail's start,
		// and five Right presses then reach x 10500, past the piece at x 10200 checked below.
		mc.m_swa[5] = 100;
		Game.Menu(mc, 1, 7);	// 速度の変更
		Game.Press(mc, Game.F12);
		Game.Press(mc, Game.Enter);
		Game.Repeat(mc, Game.Right, 5);
		Game.Press(mc, Game.Enter);
		// The change waits for a yes/no answer; Enter on the default answer accepts it.
		Assert.Equal(1, mc.m_bYesNo);
		Game.Press(mc, Game.Enter);
		Assert.Equal(12, Rail.getSpd(Rail.getAll_RZYX(80, 10000, 10200)[0]));
		Game.Press(mc, Game.Cancel);
		mc.m_swa[5] = 100;
		Game.Menu(mc, 1, 6);	// 線路の撤去
		Game.Press(mc, Game.Enter);
		Game.Repeat(mc, Game.Right, 5);
		Game.Press(mc, Game.Enter);
		// Right moves to the no answer; accepting it keeps the rail, and two further Enter presses
		// end with it removed.
		Game.Press(mc, Game.Right);	// いいえ
		Game.Press(mc, Game.Enter);
		Assert.Equal(1, Rail.count());
		Game.Press(mc, Game.Enter);
		Game.Press(mc, Game.Enter);
		Assert.Equal(0, Rail.count());
	}

	[Fact]
	public void TunnelAndEmbankment()
	{
		MainCanvas mc = Game.Blank2D(10000, 10000);
		Game.Menu(mc, 1, 4);	// トンネル
		Game.Press(mc, Game.Enter);
		// Ten Up presses move the end 1000 along y, so the piece looked for at y 10500 lies
		// between the two ends.
		Game.Repeat(mc, Game.Up, 10);
		Game.Press(mc, Game.Enter);
		Game.Press(mc, Game.Enter);
		Assert.NotNull(Rail.getAll_RZYX(80, 10500, 10000));
		Game.Press(mc, Game.Cancel);
		Game.Menu(mc, 1, 5);	// 盛土
		Game.Press(mc, Game.Enter);
		Game.Repeat(mc, Game.Right, 10);
		Game.Press(mc, Game.Enter);
		Game.Press(mc, Game.Enter);
		Assert.NotNull(Rail.getAll_RZYX(80, 12000, 10500));
	}

	// On the sample map's hill: y 15000, ground 302 from x 1600 to 2300, 320 from 800 to 1500.
	static MainCanvas OnTheHill(int x)
	{
		// The sample map's three files are loaded, the fund is raised so that cost cannot stop the
		// building, and the cursor is set both in units and in cells of 100.
		MainCanvas mc = Game.NewGameWith(Game.Example("map.csv"), Game.Example("map.dxf"), Game.Example("map.xml"));
		mc.setFund(10000000L);
		mc.to2D();
		mc.m_sdwa[13] = 15000;
		mc.m_sdwa[14] = x;
		mc.m_swa[4] = 150;
		mc.m_swa[5] = (short)(x / 100);
		return mc;
	}

	[Fact]
	public void ALevelRailStopsBeforeHigherGroundAndATunnelGoesOnWithItsSlope()
	{
		MainCanvas mc = OnTheHill(2000);
		Game.Menu(mc, 1, 1, 2);	// 線路 → 地上の線路 → 水平
		Game.Press(mc, Game.Enter);
		Game.Repeat(mc, Game.Left, 5);
		Game.Press(mc, Game.Enter);
		// From x 2000 five Left presses aim for x 1500, where the ground is at 320; the level rail
		// at 302 reaches x 1700 but nothing is laid at x 1500.
		Assert.NotNull(Rail.getAll_RZYX(302, 15000, 1700));
		Assert.Null(Rail.getAll_RZYX(302, 15000, 1500));
		mc = OnTheHill(2300);
		Game.Menu(mc, 1, 4);	// トンネル from 302 to 320
		Game.Press(mc, Game.Enter);
		Game.Repeat(mc, Game.Left, 10);
		Game.Press(mc, Game.Enter);
		// Enter is held for one tick and the cursor read before release: the tunnel went from x
		// 2300 to 1300 and from z 302 to 320, so the next end is 1000 further left and 18 higher,
		// x 300 and z 338.
		mc.m_btaKey[Game.Enter] = 1;	// はい: the cursor goes on by the same step
		mc.wm_timer(16);
		int z = mc.m_sdwa[12], x = mc.m_sdwa[14];
		mc.m_btaKey[Game.Enter] = 0;
		mc.wm_timer(16);
		Assert.Equal(300, x);
		Assert.Equal(320 + 18, z);
	}

	[Fact]
	public void TunnelAndEmbankmentEndingWhereTheyStartAreRefused()
	{
		MainCanvas mc = Game.Blank2D(10000, 10000);
		// Nothing moves between the two Enter presses, so each command ends where it starts.
		long fund = mc.m_la[1];
		Game.Menu(mc, 1, 4);	// トンネル
		Game.Press(mc, Game.Enter);
		Game.Press(mc, Game.Enter);
		// No yes/no question is asked; a message is shown instead.
		Assert.Equal(0, mc.m_bYesNo);
		Assert.True(mc.m_iMsgWait > 0);
		Game.Press(mc, Game.Cancel);
		Game.Menu(mc, 1, 5);	// 盛土
		Game.Press(mc, Game.Enter);
		Game.Press(mc, Game.Enter);
		Assert.Equal(0, mc.m_bYesNo);
		Assert.Equal(fund, mc.m_la[1]);
		Assert.Equal(0, Rail.size());
		// Dividing a zero-length stretch returns its two identical end points unchanged.
		Assert.Equal(new[] { 80, 10000, 10000, 80, 10000, 10000 }, Sub.divisionMesh(80, 10000, 10000, 80, 10000, 10000));
	}

	[Fact]
	public void PlatformYardAndStationBuilding()
	{
		MainCanvas mc = Game.WithRail();
		// Row 102 is off the rail, which runs along row 100.
		mc.m_swa[4] = 102;
		Game.Menu(mc, 2, 4);	// 車庫を作る: a start off the rail is refused
		Game.Press(mc, Game.Enter);
		Assert.Equal(-1, mc.m_iFY);
		Assert.True(mc.m_iMsgWait > 0);
		Game.Press(mc, Game.Cancel);
		mc.m_swa[4] = 100;
		mc.m_swa[5] = 105;
		Game.Menu(mc, 2, 3);	// ホームを作る
		Game.Press(mc, Game.Enter);
		Game.Repeat(mc, Game.Right, 8);
		Game.Press(mc, Game.Enter);
		Game.Press(mc, Game.Enter);
		// From cell x 105 eight Right presses take the end to x 113, giving one platform.
		Assert.Equal(1, Form.count());
		Game.Press(mc, Game.Cancel);
		mc.m_swa[4] = 101;
		mc.m_swa[5] = 108;
		Game.Menu(mc, 2, 1);	// 駅舎を建てる
		Game.Press(mc, Game.Enter);
		Game.Press(mc, Game.Enter);
		Assert.Equal(24, mc.getMapTyp(101, 108));
		Assert.Equal(1, Station.count());
	}

	[Fact]
	public void SignalsAndRoads()
	{
		MainCanvas mc = Game.WithRail();
		// Cell x 110 is on the rail, at the point (80, 10000, 11000) where the signal is looked
		// for.
		mc.m_swa[5] = 110;
		Game.Menu(mc, 3, 1);	// 信号を置く
		Game.Press(mc, Game.Enter);
		Game.Press(mc, Game.Enter);
		Assert.Equal(3, Antenna.getType(Antenna.searchIndex(80, 10000, 11000)));
		Game.Press(mc, Game.Cancel);
		mc.m_swa[4] = 50;
		mc.m_swa[5] = 50;
		Game.Menu(mc, 6, 1);	// 道路を造る
		Game.Press(mc, Game.Enter);
		Game.Press(mc, Game.Enter);
		Assert.Equal(1, mc.isRoad(50, 50));
	}

	[Fact]
	public void ABlockNumberUsedAgainCarriesNoOldSignals()
	{
		MainCanvas mc = Game.WithRail();
		mc.m_swa[5] = 110;
		Game.Menu(mc, 3, 1);	// 信号を置く
		Game.Press(mc, Game.Enter);
		Game.Press(mc, Game.Enter);
		Game.Press(mc, Game.Cancel);
		// Removing the signal joins the two blocks; the separate rail laid next then gets block
		// number 1, and both its signal entries must be -1.
		Game.Menu(mc, 3, 2);	// 信号を外す: the two blocks become one
		Game.Press(mc, Game.Enter);
		Game.Press(mc, Game.Enter);
		mc.addRail(0, 8, 80, 20000, 10000, 80, 20000, 13000);
		int hs = Rail.getHS(Rail.getAll_RZYX(80, 20000, 11000)[0]);
		Assert.Equal(1, hs);
		Assert.Equal(-1, Heisoku.m_si0[hs]);
		Assert.Equal(-1, Heisoku.m_si1[hs]);
	}

	[Fact]
	public void LandAndBuildingsAndTheirRefusal()
	{
		MainCanvas mc = Game.Blank2D(5000, 5000);
		Game.Menu(mc, 5, 1);	// 土地を買う
		Game.Press(mc, Game.Enter);
		Game.Repeat(mc, Game.Right, 2);
		Game.Press(mc, Game.Enter);
		Game.Press(mc, Game.Enter);
		Assert.Equal(2, mc.getMapTyp(50, 52));
		Game.Press(mc, Game.Cancel);
		Game.Menu(mc, 5, 3, 2);	// 住宅を建てる → 2
		Game.Press(mc, Game.Enter);
		Game.Press(mc, Game.Enter);
		Assert.Equal(26, mc.getMapTyp(50, 52));
		// The fund is set far below zero, so the next house is refused and the fund must stay the
		// same.
		long fund = mc.m_la[1] = -100000000;
		// One Left press from cell x 52, where the house stands, moves to cell 51, still bare land
		// of type 2.
		Game.Press(mc, Game.Left);
		Game.Press(mc, Game.Enter);
		Assert.Equal(0, mc.m_bYesNo);
		Assert.Equal(2, mc.getMapTyp(50, 51));
		Assert.Equal(fund, mc.m_la[1]);
	}

	[Fact]
	public void RemovingABuildingWhereThereIsNoneIsRefused()
	{
		MainCanvas mc = Game.Blank2D(5000, 5000);
		Game.Menu(mc, 5, 1);	// 土地を買う
		// Three Enter presses buy land at the cursor cell alone.
		Game.Repeat(mc, Game.Enter, 3);
		Game.Press(mc, Game.Cancel);
		Game.Menu(mc, 5, 5);	// 建物を壊す on the bare land bought
		Game.Press(mc, Game.Enter);
		Assert.Equal(0, mc.m_bYesNo);
		Assert.Equal(2, mc.getMapTyp(50, 50));
		// Calling the removal directly on the bare cell also leaves no building.
		Building.remove(50, 50);
		Assert.Equal(0, Building.count());
	}
}
