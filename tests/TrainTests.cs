// Trains from the train menu and the train dialog, with keys.
using Xunit;

public class TrainTests
{
	/// <summary>
	/// Buys one train through the menu with three Enters and closes the list, so each test starts
	/// with train 0 unplaced.
	/// </summary>
	static MainCanvas WithTrain()
	{
		MainCanvas mc = Game.WithRail();
		Game.Menu(mc, 4, 2);	// 列車 → 列車を買う
		Game.Press(mc, Game.Enter);	// the first type
		Game.Press(mc, Game.Enter);	// its cars and colour
		Game.Press(mc, Game.Enter);	// はい
		Game.Press(mc, Game.Cancel);	// close the list
		return mc;
	}

	static void OpenDialog(MainCanvas mc)
	{
		Game.Menu(mc, 4, 1);	// 列車の一覧
		Game.Press(mc, Game.Enter);	// number 1
	}

	[Fact]
	public void BuyPlaceWithdrawAndSell()
	{
		MainCanvas mc = WithTrain();
		Assert.Equal(1, Train.count());
		OpenDialog(mc);
		Assert.Equal(1, mc.m_bTrainCmd);
		// While the train dialog is open, bit 2 of m_sba[2] must be set; once the train is sold,
		// the whole byte must be 0 again.
		Assert.Equal(2, mc.m_sba[2] & 2);
		Game.Choose(mc, mc.m_iWndTrainCmd, 1);	// 配置
		// y 10000, x 11000 is put in m_sdwa[13] and m_sdwa[14] as the place for the train, which
		// the next two Enters confirm.
		mc.m_sdwa[13] = 10000;
		mc.m_sdwa[14] = 11000;
		Game.Press(mc, Game.Enter);
		Game.Press(mc, Game.Enter);
		Assert.Equal(1, Train.isArrange(0));
		Game.Press(mc, Game.Cancel);
		mc.nextFrame(30000 / 8, 1);
		Assert.True(Train.m_SP[0] > 0);
		OpenDialog(mc);
		// Item 1 that placed the train now withdraws it, since the train is already placed.
		Game.Choose(mc, mc.m_iWndTrainCmd, 1);	// 撤去
		Assert.Equal(1, Train.isNonPlacement(0));
		int rs = Train.m_rs[0];
		Game.Choose(mc, mc.m_iWndTrainCmd, 7);	// 売る
		Game.Press(mc, Game.Enter);
		Assert.Equal(0, Train.count());
		// After the sale, the train's entry in Train_rs.m_ac, at rs × 2, must become -2.
		Assert.Equal(-2, Train_rs.m_ac[rs * 2]);
		Assert.Equal(0, mc.m_sba[2]);
	}

	[Fact]
	public void APurchaseWithoutMoneyIsRefused()
	{
		MainCanvas mc = Game.WithRail();
		// With the fund negative, the three Enters of a purchase must add no train, show a message
		// and leave the fund untouched.
		mc.m_la[1] = -100000000;
		Game.Menu(mc, 4, 2);
		Game.Repeat(mc, Game.Enter, 3);
		Assert.Equal(0, Train.count());
		Assert.True(mc.m_iMsgWait > 0);
		Assert.Equal(-100000000, mc.m_la[1]);
	}

	[Fact]
	public void BuyingWhenEveryNumberIsTakenCostsNothing()
	{
		MainCanvas mc = Game.WithRail();
		mc.setFund(100000000L);
		// Every number from 0 to m_max - 1 is taken directly, so a purchase through the menu must
		// neither add a train nor charge for one.
		for (int n = 0; n < Train.m_max; n++) mc.buyTrain_main(0, 1, n);
		long fund = mc.m_la[1];
		Game.Menu(mc, 4, 2);	// 列車を買う
		Game.Repeat(mc, Game.Enter, 3);
		Assert.Equal(Train.m_max, Train.count());
		Assert.Equal(fund, mc.m_la[1]);
	}

	[Fact]
	public void ATrainAtAPlatformWithNoDepartureWaitsThereAndTheGameGoesOn()
	{
		MainCanvas mc = Game.NewGame(1);
		for (int i = 0; i < Form.m_DD.Length; i++) Form.m_DD[i] = 0;	// 発車なし all day
		// Running the hour on a background thread with a 60 s Join makes a hang fail the test
		// instead of blocking it, and a stuck thread cannot keep the process alive.
		System.Threading.Thread t = new System.Threading.Thread(() => mc.nextFrame(3600000 / 8, 1));
		t.IsBackground = true;
		t.Start();
		Assert.True(t.Join(60000));
		int stopped = 0;
		for (int i = 0; i < Train.size(); i++) stopped += Train.isStopStation(i);
		Assert.True(stopped > 0);
	}

	[Fact]
	public unsafe void RenameAndDrive()
	{
		MainCanvas mc = WithTrain();
		OpenDialog(mc);
		Game.Choose(mc, mc.m_iWndTrainCmd, 3);	// 名前を変える
		J_String s = mc.toJ_String("快速\0");
		// The new name is passed as a NUL-terminated string, and the timer tick that follows lets
		// the dialog take it before Enter confirms it.
		fixed (sbyte* p = s.getBytes()) Canvas.callbackIME(p);
		mc.wm_timer(16);
		Game.Press(mc, Game.Enter);
		Assert.Equal(mc.toJ_String("快速").getBytes(), Train.getName(0, 0).getBytes());
		Game.Choose(mc, mc.m_iWndTrainCmd, 1);	// 配置
		mc.m_sdwa[13] = 10000;
		mc.m_sdwa[14] = 11000;
		Game.Press(mc, Game.Enter);
		Game.Press(mc, Game.Enter);
		Game.Press(mc, Game.Cancel);
		OpenDialog(mc);
		Game.Choose(mc, mc.m_iWndTrainCmd, 6);	// 運転する
		Assert.Equal(1, mc.m_bDrive);
		// Holding Left through 20 ticks must raise the handle above 0, and the speed that results
		// must stay within the train's maximum.
		mc.m_btaKey[Game.Left] = 1;
		for (int i = 0; i < 20; i++) mc.wm_timer(50);
		mc.m_btaKey[Game.Left] = 0;
		Assert.True(mc.m_iDriveHandle > 0);
		mc.nextFrame(1000, 1);
		Assert.True(mc.m_iDriveSpeed > 0);
		Assert.True(mc.m_iDriveSpeed <= Train.getMaxSP_km(0));
		mc.m_iVR = 1;
		Game.Press(mc, 0x43);	// F9 turns the view left by the train view's step, then by the driver's from 0
		Assert.Equal(359, mc.m_iVR);
		Game.Press(mc, Game.Cancel);
		Assert.Equal(0, mc.m_bDrive);
	}
}
