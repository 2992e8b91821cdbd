// What is under the cursor: the choice window and the dialogs it opens, with keys.
using Xunit;

public class InfoTests
{
	// A scenario game with the cursor on its first platform's station building.
	static MainCanvas AtStation()
	{
		MainCanvas mc = Game.NewGame(1);
		mc.to2D();
		// The first station building linked to platform 0 is found, and its centre divided by 100
		// becomes the cursor cell.
		int fb = FoBuild.searchFoBuild_Form(0)[0];
		mc.m_swa[4] = (short)(FoBuild.getCY(fb) / 100);
		mc.m_swa[5] = (short)(FoBuild.getCX(fb) / 100);
		return mc;
	}

	[Fact]
	public void ThePlatformDialogEditsItsTimetableOverARangeAndStep()
	{
		MainCanvas mc = AtStation();
		Game.Press(mc, Game.Enter);
		Assert.Equal(1, mc.m_bWndChoice);
		// The index of window number 2 in m_iaChoiceWnd, halved and plus one, is taken as the item
		// to choose.
		Game.Choose(mc, mc.m_iWndChoice, 1 + System.Array.IndexOf(mc.m_iaChoiceWnd, 2) / 2);
		Assert.Equal(1, mc.m_bFormCmd);
		Assert.Equal(2, mc.m_sba[2] & 2);
		int fo = mc.m_iIdx, p = mc.m_iDiaPos;
		Game.Choose(mc, mc.m_iWndFormCmd, 3);	// 間隔 → 20 minutes
		Game.Choose(mc, mc.m_iWndFormCmd, 2);	// 範囲で変える
		// With a 20-minute step over 10-minute slots, two Right presses widen the range to slots
		// p, p + 2 and p + 4, so p + 1 is left as it was.
		Game.Repeat(mc, Game.Right, 2);
		Game.Choose(mc, mc.m_iWndFormDia, 5);	// 通過
		Assert.Equal(4, Form.m_DD[fo * 144 + p]);
		Assert.Equal(4, Form.m_DD[fo * 144 + p + 4]);
		Assert.NotEqual(4, Form.m_DD[fo * 144 + p + 1]);
		// Cancel closes the dialog and clears bit 1 of m_sba[2], which opening it had set.
		Game.Press(mc, Game.Cancel);
		Assert.Equal(0, mc.m_bFormCmd);
		Assert.Equal(0, mc.m_sba[2] & 2);
	}

	[Fact]
	public unsafe void TheStationDialogRenamesTheStation()
	{
		MainCanvas mc = AtStation();
		Game.Press(mc, Game.Enter);
		Game.Choose(mc, mc.m_iWndChoice, 1 + System.Array.IndexOf(mc.m_iaChoiceWnd, 3) / 2);
		Assert.Equal(1, mc.m_bStation);
		int st = mc.m_iIdx;
		Game.Choose(mc, mc.m_iWndStationCmd, 3);
		// The new name goes in as bytes ending in a zero, through the IME callback; a tick takes
		// it in and Enter confirms.
		J_String s = mc.toJ_String("新駅\0");
		fixed (sbyte* q = s.getBytes()) Canvas.callbackIME(q);
		mc.wm_timer(16);
		Game.Press(mc, Game.Enter);
		Assert.Equal(mc.toJ_String("新駅").getBytes(), Station.getName(st).getBytes());
	}

	[Fact]
	public void TheBranchDialogSendsTrainsTheOtherWay()
	{
		MainCanvas mc = Game.Blank2D(10000, 10000);
		// The second rail leaves the first at x 12000, which makes branch 0; the cursor is put on
		// its cell.
		mc.addRail(0, 8, 80, 10000, 10000, 80, 10000, 14000);
		mc.addRail(0, 8, 80, 10000, 12000, 80, 12000, 14000);
		mc.m_swa[4] = Bunki.m_my[0];
		mc.m_swa[5] = Bunki.m_mx[0];
		Game.Press(mc, Game.Enter);
		Assert.Equal(1, mc.m_bBunkiCmd);
		int slot = mc.m_iDiaPos;
		Assert.Equal(1, Bunki.isStraight(0, slot));
		Game.Choose(mc, mc.m_iWndPointCmd, 1);
		Game.Choose(mc, mc.m_iWndPointDia, 2);	// 分かれる
		Assert.Equal(0, Bunki.isStraight(0, slot));
	}

	[Fact]
	public void ATravellerCanBeFollowed()
	{
		MainCanvas mc = AtStation();
		// An hourly departure from platform 0 and a day of play put travellers on the map.
		for (int i = 0; i < 144; i++) Form.m_DD[i] = (sbyte)(i % 6 == 0 ? 2 : 0);
		mc.nextFrame(86400000 / 8, 1);
		int[] ryx = Traveler.getRYX(Traveler.searchIndex(0, 0, 1 << 30)[0]);
		mc.m_swa[4] = (short)(ryx[0] / 100);
		mc.m_swa[5] = (short)(ryx[1] / 100);
		Game.Press(mc, Game.Enter);
		// If a choice window opened instead, the entry for window 5 is picked from it.
		if (mc.m_bWndChoice != 0) Game.Choose(mc, mc.m_iWndChoice, 1 + System.Array.IndexOf(mc.m_iaChoiceWnd, 5) / 2);
		Assert.Equal(1, mc.m_bTravelerCmd);
		Game.Choose(mc, mc.m_iWndTravelerCmd, 1);
		Assert.Equal(1, mc.m_bTravelerLock);
		Assert.Equal(0, mc.m_bTravelerCmd);
	}
}
