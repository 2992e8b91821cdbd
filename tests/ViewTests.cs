// The views: F6 (change3D) cycles them in the code's order, the quarter view turns in 45° steps, a view from a
// train follows it and leaving it gives the map back, the player's own cursor move ends following; the 3D paint runs in each of them.
using Xunit;

public class ViewTests
{
	const int F6 = 0x40, F8 = 0x42, F9 = 0x43;

	[Fact]
	public void F6CyclesTheViewsInTheCodesOrder()
	{
		MainCanvas mc = Game.NewGame(1);
		Assert.Equal(2, mc.m_sba[5]);	// the game starts in the quarter view
		int[] next = { 4, 0, 1, 2 };	// toQV2 → to3D → to2DH → to2D → toQV2
		foreach (int v in next)
		{
			Game.Press(mc, F6);
			Assert.Equal(v, mc.m_sba[5]);
		}
	}

	[Fact]
	public void TheQuarterViewTurnsIn45DegreeSteps()
	{
		MainCanvas mc = Game.NewGame(1);
		// The quarter view starts at 315°. F8 adds 45 and wraps, so 315 + 45 = 360 becomes 0.
		Assert.Equal(315, mc.m_swa[3]);
		Game.Press(mc, F8);
		Assert.Equal(0, mc.m_swa[3]);
		Game.Press(mc, F8);
		Assert.Equal(45, mc.m_swa[3]);
	}

	[Fact]
	public void LeavingTheViewFromATrainGivesTheMapCentredOnTheTrain()
	{
		MainCanvas mc = Game.NewGame(1);
		mc.m_iTrainIdx = 0;
		mc.startTrainView(1);
		Assert.Equal(1, mc.isVehicleView());
		Assert.Equal(4, mc.m_sba[5]);
		mc.wm_timer(16);	// the follow lock puts the camera on the train
		// The camera keeps thousandths, so its position is the train's coordinate times 1000.
		Assert.Equal(Train.getRCY(0, 0) * 1000L, mc.m_la[15]);
		Assert.Equal(Train.getRCX(0, 0) * 1000L, mc.m_la[16]);
		Game.Press(mc, F9);	// turned left from 0
		Assert.Equal(359, mc.m_iVR);
		mc.change3D();
		Assert.Equal(0, mc.isVehicleView());
		Assert.Equal(0, mc.m_sba[5]);	// the 2D map (to2DH), on the train's mesh
		Assert.Equal(mc.m_swa[6] * mc.m_swa[4], mc.m_sdwa[15]);
		Assert.Equal(Train.getRCY(0, 0) / mc.m_swa[6], mc.m_swa[4]);
		Assert.Equal(Train.getRCX(0, 0) / mc.m_swa[6], mc.m_swa[5]);
		// The views go 0 → 1 → 2 → 4, following the cycle above.
		mc.change3D();
		mc.change3D();
		mc.change3D();
		Assert.Equal(4, mc.m_sba[5]);
		mc.change3D();	// still locked: 3D leads into the train's view again
		Assert.Equal(1, mc.isVehicleView());
		Game.Press(mc, Game.Up);	// the eye, not the cursor: still following
		Assert.Equal(1, mc.m_bTrainLock);
		mc.change3D();
		short mx = mc.m_swa[5];
		Game.Press(mc, Game.Right);	// the player moves the cursor: following ends
		Assert.Equal(0, mc.m_bTrainLock);
		Assert.NotEqual(mx, mc.m_swa[5]);
		// With following ended, passing through 3D no longer enters the train's view.
		mc.change3D();
		mc.change3D();
		mc.change3D();
		mc.change3D();
		Assert.Equal(0, mc.isVehicleView());
	}

	[Fact]
	public void The3DPaintRunsInEachViewAndGivesTheTrainItsCars()
	{
		MainCanvas mc = Game.NewGame(1);
		for (int i = 0; i < 5; i++) Assert.True(mc.m_praTrain[i].size() >= 5);
		mc.prePaint();
		mc.paint(mc.getGraphics());	// quarter view
		// The camera position is taken to coordinates (/ 1000), to mesh (/ m_swa[6]) and to blocks
		// of 8, then row times Map.m_pux plus column. After a paint the ground table holds that
		// block in slot pi % 2401.
		int pi = (int)(mc.m_la[15] / 1000 / mc.m_swa[6] / 8) * Map.m_pux + (int)(mc.m_la[16] / 1000 / mc.m_swa[6] / 8);
		Assert.Equal(pi, mc.m_iaGroundID[pi % 2401]);
		Game.Press(mc, F6);
		mc.paint(mc.getGraphics());	// 3D
		Assert.Equal(1, mc.m_bBuNorNow);
		mc.m_iTrainIdx = 0;
		mc.startTrainView(1);
		mc.wm_timer(16);
		mc.paint(mc.getGraphics());	// from the train
		// m_bPaint is back to 0 once the paint from the train has finished.
		Assert.Equal(0, mc.m_bPaint);
	}
}
