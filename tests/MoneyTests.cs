// The info menu and the monthly account (J29), the function menu (J30).
using System.Globalization;
using Xunit;

public class MoneyTests
{
	static string Text(int w, int r)
	{
		// Decodes row r of window w from code page 932 and drops trailing NUL padding, so Contains
		// compares plain text.
		return System.Text.Encoding.GetEncoding(932).GetString((byte[])(object)TUW_Text.m_sa[TUWnd.getText(w, r)].getBytes()).TrimEnd('\0');
	}

	static string Yen(long l)
	{
		// Formats with invariant comma grouping, for example 1234567 becomes "1,234,567円", to
		// match the text in the windows.
		return l.ToString("#,0", CultureInfo.InvariantCulture) + "円";
	}

	[Fact]
	public void AMonthOfFaresShowsInTheAccountAndTheInfoWindows()
	{
		MainCanvas mc = Game.NewGame(1);
		for (int i = 0; i < 144; i++) Form.m_DD[i] = (sbyte)(i % 6 == 0 ? 2 : 0);	// platform 0: a departure every hour
		mc.nextFrame((int)((120L * 86400000 - 60000 - mc.m_la[0]) / 8), 1);	// to 30 April 23:59
		// Read just before the two-minute step that crosses the month end; the account it opens
		// must show these same sums.
		long income = mc.m_sdwa[1], expense = mc.m_sdwa[7];
		Assert.True(income > 0);
		mc.nextFrame(120000 / 8, 1);
		Assert.Contains("4月の決算", Text(mc.m_iWndAccount, 0));
		Assert.Contains(Yen(income), Text(mc.m_iWndAccount, 1));
		Assert.Contains(Yen(expense), Text(mc.m_iWndAccount, 2));
		Assert.Contains(Yen(mc.getAssets()), Text(mc.m_iWndAccount, 4));
		// A long timer tick must start the account's wait countdown before the Enter that closes
		// it.
		mc.wm_timer(4000);
		Assert.True(mc.m_iAccountWait > 0);
		Game.Press(mc, Game.Enter);	// closes the account, opens nothing
		Assert.Equal(0, mc.m_iAccountWait);
		Assert.Equal(0, mc.m_bCmd);
		Game.Menu(mc, 9);	// 情報
		Assert.Equal(mc.m_iWndCInfo, mc.m_iSubCmdPos);
		// With the fund at minus 85 % of assets, row 5 of the assets window must show m_la[1]
		// coloured 0xFFFF00.
		mc.setFund(-mc.getAssets() * 85 / 100);	// equity 15 %
		mc.putInfo();	// as paint does
		Assert.Contains(Yen(mc.m_la[4]), Text(mc.m_iWndAssets, 0));
		Assert.Contains(Yen(mc.m_la[1]), Text(mc.m_iWndAssets, 5));
		Assert.Equal(0xFFFF00, TUW_Text.m_iaFC[TUWnd.getText(mc.m_iWndAssets, 5)]);
		Assert.Equal(Yen(mc.m_sdwa[2]), Text(mc.m_iWndIncome, 15).Trim());
		Assert.Equal(Yen(Train.m_IncomeY[0] / 300000), Text(mc.m_iWndIncome, 17).Trim());
		Game.Press(mc, Game.Enter);
		Assert.Equal(0, mc.m_bCmd);
	}

	[Fact]
	public void FunctionMenuChangesWhatIsDrawn()
	{
		MainCanvas mc = Game.NewGame(2);
		// Width of the command window before the text size changes, since medium text must make it
		// wider.
		int w = TUWnd.m_iaV[mc.m_iWndCmd];
		Game.Menu(mc, 8, 2, 2);	// 機能 → 文字の大きさ → 中
		Assert.Equal(1, mc.m_sba[16]);
		Assert.True(TUWnd.m_iaV[mc.m_iWndCmd] > w);
		Assert.Equal(mc.m_iWndCFunc, mc.m_iSubCmdPos);
		Game.Choose(mc, mc.m_iWndCFunc, 6);	// 線路の色
		Game.Choose(mc, mc.m_iWndCFCPut, 3);	// 列車で色分け
		Assert.Equal(1, mc.m_sba[12]);
		Assert.Equal(0, mc.m_sba[14]);
		// The 3D view is entered before its light option is chosen, and choosing to light nothing
		// must leave m_bBuNorNow at 0.
		mc.to3D();
		Game.Choose(mc, mc.m_iWndCFunc, 5);	// 3Dの光
		Game.Choose(mc, mc.m_iWndCFC3D, 1);	// 光を当てない
		Assert.Equal(0, mc.m_bBuNorNow);
	}
}
