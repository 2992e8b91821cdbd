/*
 * Turns the per-frame input state held in MainCanvas fields (the key arrays m_sbaKey and m_swaKey,
 * mouse buttons, pointer movement and accumulated wheel ticks) into changes to the view, driving,
 * list cursors and dialog choices, and sets m_bRepaint whenever something visible changed.
 * checkFunctionKey handles the global keys and branches on whether m_bDrive is set. Each
 * check...Key method drives one window: it moves a highlighted row by swapping text colours and
 * returns nonzero once the user confirms or cancels. Every wheel loop runs until m_iMouseWheel
 * reaches zero, so one call uses up all pending ticks. The construct methods apply a planned span
 * from the F point to the N point and charge m_sqwCost to funds.
 */
using System.Windows.Forms;

partial class MainCanvas : Canvas
{
	public void checkFunctionKey(int ms)
	{
		// A test for exactly 1 does not fire for the values 2 or 3, unlike the (m_sbaKey[i] & 3)
		// != 0 tests below, which accept any value with either low bit set.
		if (m_sbaKey[11] == 1)
		{
			changeStop();
		}
		// GetKeyState sets the high bit while the key is down, so the short is negative while
		// Shift is held. With Shift, a pending m_iMouseM toggles changeStop; without Shift the
		// non-drive branch sends it to change3D instead.
		if (m_iMouseM > 0 && (short)Module1.GetKeyState((int)Keys.ShiftKey) < 0)
		{
			m_iMouseM = 0;
			changeStop();
		}
		if (m_sbaKey[12] == 1)
		{
			downSpeed();
		}
		if (m_sbaKey[13] == 1)
		{
			upSpeed();
		}
		while (((short)Module1.GetKeyState((int)Keys.ShiftKey) < 0) && (m_iMouseWheel > 0))
		{
			m_iMouseWheel--;
			downSpeed();
		}
		while (((short)Module1.GetKeyState((int)Keys.ShiftKey) < 0) && (m_iMouseWheel < 0))
		{
			m_iMouseWheel++;
			upSpeed();
		}
		if ((m_sbaKey[14] & 3) != 0)
		{
			// The loop body is empty because all the work is in the condition. renewBlockSize is
			// retried until it returns nonzero or m_swa[2] is no longer above 3. When m_sba[5] is
			// 2 or more, exactly one call is made.
			while (m_swa[2] > 3 && renewBlockSize(-1) == 0 && m_sba[5] < 2)
			{
			}
			m_bRepaint = 1;
		}
		if ((m_sbaKey[15] & 3) != 0)
		{
			while (renewBlockSize(1) == 0 && m_sba[5] < 2)
			{
			}
			m_bRepaint = 1;
		}
		// Without Shift, each wheel tick resizes in proportion to the current size, by
		// m_swa[2]/8+1. For example, 40 gives a step of 6.
		while (m_iMouseWheel > 0 && ((short)Module1.GetKeyState((int)Keys.ShiftKey) >= 0))
		{
			m_iMouseWheel--;
			while (m_swa[2] > 3 && renewBlockSize(-(m_swa[2] / 8 + 1)) == 0 && m_sba[5] < 2)
			{
			}
			m_bRepaint = 1;
		}
		while (m_iMouseWheel < 0 && ((short)Module1.GetKeyState((int)Keys.ShiftKey) >= 0))
		{
			m_iMouseWheel++;
			while (renewBlockSize(m_swa[2] / 8 + 1) == 0 && m_sba[5] < 2)
			{
			}
			m_bRepaint = 1;
		}
		if ((m_sbaKey[6] & 3) != 0 && m_bRailTyp == 0)
		{
			m_iVA += 100;
			m_bRepaint = 1;
		}
		// m_iVA is lowered only while it is above 100, so this key never takes a positive value to
		// 0 or below. For example, 150 becomes 50 and then stays at 50.
		if ((m_sbaKey[7] & 3) != 0 && m_bRailTyp == 0)
		{
			if (m_iVA > 100)
			{
				m_iVA -= 100;
			}
			m_bRepaint = 1;
		}
		if (m_iTrainView > 0 || m_bTravelerView != 0 || m_bCarView != 0)
		{
			if ((m_sbaKey[0] & 3) != 0)
			{
				m_iVV++;
				m_bRepaint = 1;
			}
			// The m_iVV > 2 guard keeps it from going below 2 through this key.
			if ((m_sbaKey[1] & 3) != 0 && m_iVV > 2)
			{
				m_iVV--;
				m_bRepaint = 1;
			}
			if ((m_sbaKey[2] & 3) != 0)
			{
				m_iVH--;
				m_bRepaint = 1;
			}
			if ((m_sbaKey[3] & 3) != 0)
			{
				m_iVH++;
				m_bRepaint = 1;
			}
			if ((m_sbaKey[18] & 3) != 0)
			{
				int oldRotation = m_iVR;
				m_iVR++;
				// The wrap test reads the value from before the increment. A value of 360 or more
				// is reset to 0 on that press.
				if (oldRotation >= 360)
				{
					m_iVR = 0;
				}
				m_bRepaint = 1;
			}
			if ((m_sbaKey[19] & 3) != 0)
			{
				int oldRotation = m_iVR;
				m_iVR--;
				// From 0 the value becomes -1, and adding 360 gives 359.
				if (oldRotation == 0)
				{
					m_iVR += 360;
				}
				m_bRepaint = 1;
			}
		}

		if (m_bDrive != 0)
		{
			// ms is multiplied by timeScale, so every rate below is per scaled millisecond.
			int speedScale = pow_2(m_sba[17] - 1);
			int timeScale = pow_2(m_sba[3] - 1);
			ms *= timeScale;
			if ((m_sbaKey[0] & 3) != 0)
			{
				m_iDriveMaxSpeed += ms;
				m_bRepaint = 1;
			}
			if ((m_sbaKey[1] & 3) != 0)
			{
				m_iDriveMaxSpeed -= ms;
				if (m_iDriveMaxSpeed < 0)
				{
					m_iDriveMaxSpeed = 0;
				}
				m_bRepaint = 1;
			}
			// Held steering keys move m_iDriveHandle by 2*ms per call, clamped to
			// ±speedScale*2000. With neither key held, it returns toward 0 by at most ms and never
			// crosses zero. For example, with ms 16 a handle of 30 becomes 14, and a handle of 10
			// becomes 0.
			if (m_swaKey[2] > 0)
			{
				m_iDriveHandle += ms * 2;
				m_iDriveHandle = ((m_iDriveHandle < speedScale * 2000) ? (m_iDriveHandle) : (speedScale * 2000));
			}
			else
			{
				if (m_swaKey[3] > 0)
				{
					m_iDriveHandle -= ms * 2;
					m_iDriveHandle = ((m_iDriveHandle > speedScale * -2000) ? (m_iDriveHandle) : (speedScale * -2000));
				}
				else
				{
					int limit;
					limit = ((ms < abs(m_iDriveHandle)) ? (ms) : abs(m_iDriveHandle));
					int step;
					step = limit;
					m_iDriveHandle -= step * getSign(m_iDriveHandle);
				}
			}
			// Only at full deflection, in either direction, does the speed bleed off by ms. It is
			// floored at speedScale*100.
			if (abs(m_iDriveHandle) == speedScale * 2000 && m_iDriveSpeed > speedScale * 100)
			{
				m_iDriveSpeed -= ms;
				m_iDriveSpeed = ((m_iDriveSpeed > speedScale * 100) ? (m_iDriveSpeed) : (speedScale * 100));
			}
			if ((m_sbaKey[18] & 3) != 0)
			{
				int oldRotation = m_iVR;
				m_iVR++;
				if (oldRotation >= 360)
				{
					m_iVR = 0;
				}
				m_bRepaint = 1;
			}
			if ((m_sbaKey[19] & 3) != 0)
			{
				int oldRotation = m_iVR;
				m_iVR--;
				if (oldRotation == 0)
				{
					m_iVR += 360;
				}
				m_bRepaint = 1;
			}
			if (m_swaKey[4] > 0)
			{
				// Braking costs 4*ms per call and is floored at 0.
				m_iDriveSpeed -= ms * 4;
				m_iDriveSpeed = ((m_iDriveSpeed > 0) ? (m_iDriveSpeed) : (0));
			}
		}
		else {
			// Outside drive mode, keys 18 and 19 turn m_swa[3] in steps of 1, or 45 when m_sba[5]
			// is 2. A single subtraction or addition of 360 keeps a value already in 0..359 in
			// range. For example, 330+45 gives 375, which becomes 15.
			int rotStep;
			rotStep = 1;
			if (m_sba[5] == 2)
			{
				rotStep = 45;
			}
			if ((m_sbaKey[18] & 3) != 0)
			{
				m_swa[3] += (short)rotStep;
				if (m_swa[3] >= 360)
				{
					m_swa[3] -= 360;
				}
				m_bRepaint = 1;
			}
			if ((m_sbaKey[19] & 3) != 0)
			{
				m_swa[3] -= (short)rotStep;
				if (m_swa[3] < 0)
				{
					m_swa[3] += 360;
				}
				m_bRepaint = 1;
			}
			if (m_sbaKey[16] == 1)
			{
				change3D();
			}
			if (m_iMouseM > 0 && (short)Module1.GetKeyState((int)Keys.ShiftKey) >= 0)
			{
				m_iMouseM = 0;
				change3D();
			}
		}
	}

	/// <summary>
	/// m_iTrainS is the first train shown and m_iTrainC is the highlighted row within the window.
	/// rt is the low 12 bits of m_iaVW divided by 13, and it serves as the page size; for example,
	/// 260 gives 20. The method returns 1 on confirm, -1 on cancel and 0 otherwise.
	/// </summary>
	public int checkTrainListKey()
	{
		int rt;
		int trainCount = Train.m_max;
		rt = (TUWnd2.m_iaVW[m_iWndTrainList] & 4095) / 13;
		if ((m_sbaKey[0] & 3) != 0)
		{
			// The old row's colour is swapped before the move and the new row's after it, so the
			// highlight follows the cursor.
			TUW_Text.swapColor(TUWnd.getText(m_iWndTrainList, m_iTrainC));
			int oldCursor = m_iTrainC;
			m_iTrainC--;
			// At the top row the cursor stays at 0, and the list scrolls up and is rebuilt
			// instead.
			if (oldCursor == 0)
			{
				m_iTrainC = 0;
				if (m_iTrainS > 0)
				{
					m_iTrainS--;
					putTrainList();
				}
			}
			TUWnd.swapTextColor(m_iWndTrainList, m_iTrainC);
			m_bRepaint = 1;
		}
		if ((m_sbaKey[1] & 3) != 0)
		{
			TUW_Text.swapColor(TUWnd.getText(m_iWndTrainList, m_iTrainC));
			m_iTrainC++;
			// getText returns -1 past the last shown row. The cursor steps back and the list
			// scrolls while S+C is still before the last train.
			if (TUWnd.getText(m_iWndTrainList, m_iTrainC) == -1)
			{
				m_iTrainC--;
				if (m_iTrainS + m_iTrainC < trainCount - 1)
				{
					m_iTrainS++;
					putTrainList();
				}
			}
			TUWnd.swapTextColor(m_iWndTrainList, m_iTrainC);
			m_bRepaint = 1;
		}
		if ((m_sbaKey[2] & 3) != 0)
		{
			// Paging moves by rt rows, clamped to 0..trainCount-rt. For example, with 50 trains,
			// rt 20 and S 25, a page down gives min(30, 30) = 30.
			m_iTrainS = ((0 > m_iTrainS - rt) ? (0) : (m_iTrainS - rt));
			putTrainList();
			m_bRepaint = 1;
		}
		if ((m_sbaKey[3] & 3) != 0)
		{
			m_iTrainS = (((trainCount - rt < m_iTrainS + rt) ? (trainCount - rt) : (m_iTrainS + rt)));
			putTrainList();
			m_bRepaint = 1;
		}
		// Confirm and cancel return before hover and wheel input are handled, so those inputs wait
		// for a later call.
		if (m_sbaKey[4] == 1 || isMouseClickL() != 0)
		{
			return 1;
		}
		if (m_sbaKey[5] == 1 || m_iMouseR == 1)
		{
			return -1;
		}
		if (m_bMouseMove != 0)
		{
			int wndY = TUWnd.m_iaY[m_iWndTrainList];
			int wndX = TUWnd.m_iaX[m_iWndTrainList];
			int wndWidth = TUWnd.m_iaV[m_iWndTrainList];
			if (wndX < m_iMouseX && m_iMouseX < wndX + wndWidth)
			{
				int row;
				// The row height is fontSize*13/12 below a top margin of fontSize/6. For example,
				// with font 12 and the mouse 50 px below the window top: (50-2)/13 = 3.
				row = (m_iMouseY - wndY - getFontSize() / 6) / (getFontSize() * 13 / 12);
				if (TUWnd.getText(m_iWndTrainList, row) != -1)
				{
					TUW_Text.swapColor(TUWnd.getText(m_iWndTrainList, m_iTrainC));
					m_iTrainC = row;
					TUW_Text.swapColor(TUWnd.getText(m_iWndTrainList, m_iTrainC));
					m_bRepaint = 1;
				}
			}
		}

		while (m_iMouseWheel > 0)
		{
			m_iMouseWheel--;
			if (m_iTrainS > 0)
			{
				m_iTrainS--;
				putTrainList();
			}
			m_bRepaint = 1;
		}
		while (m_iMouseWheel < 0)
		{
			m_iMouseWheel++;
			if (m_iTrainS < trainCount - rt)
			{
				m_iTrainS++;
				putTrainList();
			}
			m_bRepaint = 1;
		}
		return 0;
	}

	/// <summary>
	/// m_iBuyTrainP ranges over 0..5. Row 0 sets the composition count, rows 1–3 adjust one byte
	/// each of m_BuyColor, and rows 4 and 5 act as confirm and cancel.
	/// </summary>
	public int checkBuyTrainPrmKey()
	{
		if ((m_sbaKey[0] & 3) != 0 && m_iBuyTrainP > 0)
		{
			TUW_Text.swapColor(TUWnd.getText(m_iWndBuyTrainPrm, m_iBuyTrainP));
			m_iBuyTrainP--;
			TUW_Text.swapColor(TUWnd.getText(m_iWndBuyTrainPrm, m_iBuyTrainP));
			m_bRepaint = 1;
		}
		if ((m_sbaKey[1] & 3) != 0 && m_iBuyTrainP < 5)
		{
			TUW_Text.swapColor(TUWnd.getText(m_iWndBuyTrainPrm, m_iBuyTrainP));
			m_iBuyTrainP++;
			TUW_Text.swapColor(TUWnd.getText(m_iWndBuyTrainPrm, m_iBuyTrainP));
			m_bRepaint = 1;
		}
		int row;
		int wndY = TUWnd.m_iaY[m_iWndBuyTrainPrm];
		int wndX = TUWnd.m_iaX[m_iWndBuyTrainPrm];
		// row is computed even without mouse movement because the arrow-click test below reuses
		// it.
		row = (m_iMouseY - wndY - getFontSize() / 6) / (getFontSize() * 13 / 12);
		if (m_bMouseMove != 0 && wndX < m_iMouseX && m_iMouseX < wndX + getFontSize() * 50 / 6)
		{
			if (row >= 0 && row < 4)
			{
				TUW_Text.swapColor(TUWnd.getText(m_iWndBuyTrainPrm, m_iBuyTrainP));
				m_iBuyTrainP = row;
				TUW_Text.swapColor(TUWnd.getText(m_iWndBuyTrainPrm, m_iBuyTrainP));
				m_bRepaint = 1;
			}
			else
			{
				// Below the four value rows, hover is resolved by text hit-testing, and only items
				// 4 and 5 are accepted.
				row = TUWnd2.searchTextIndex(m_iWndBuyTrainPrm, m_iMouseY, m_iMouseX);
				if (row == 4 || row == 5)
				{
					TUW_Text.swapColor(TUWnd.getText(m_iWndBuyTrainPrm, m_iBuyTrainP));
					m_iBuyTrainP = row;
					TUW_Text.swapColor(TUWnd.getText(m_iWndBuyTrainPrm, m_iBuyTrainP));
					m_bRepaint = 1;
				}
			}
		}
		if (row >= 0 && row < 4)
		{
			// A click on column 4 or 7 of a value row is turned into key 2 or key 3, so the same
			// adjustment code below applies it.
			if (m_iMouseL == 1 || m_iMouseL > 200)
			{
				int col;
				col = (m_iMouseX - wndX - getFontSize() / 6) / getFontSize();
				if (col == 4)
				{
					m_sbaKey[2] = 1;
				}
				if (col == 7)
				{
					m_sbaKey[3] = 1;
				}
			}
		}
		int trainIndex;
		int channel;
		trainIndex = m_iBuyTrainS + m_iBuyTrainC;
		channel = Train.m_BuyColor[trainIndex];
		int shift;
		// The byte for row P sits at bit (3-P)*8. For row 1, the value is shifted right by 16 and
		// masked to 0..255. The 0 and 255 guards keep each add or subtract of 1<<shift from
		// carrying into a neighbouring byte.
		shift = (3 - m_iBuyTrainP) * 8;
		channel >>= shift;
		channel &= (1 << 8) - 1;
		if ((m_sbaKey[2] & 3) != 0)
		{
			if (m_iBuyTrainP == 0)
			{
				if (m_iBuyTrainCom > 0)
				{
					m_iBuyTrainCom--;
				}
			}
			else
			{
				if (m_iBuyTrainP < 4 && channel > 0)
				{
					Train.m_BuyColor[trainIndex] -= 1 << shift;
				}
			}
			putBuyTrainPrm();
			m_bRepaint = 1;
		}
		if ((m_sbaKey[3] & 3) != 0)
		{
			if (m_iBuyTrainP == 0)
			{
				// The composition count stays within 0..getMaxCompose()-1.
				if (m_iBuyTrainCom < getMaxCompose() - 1)
				{
					m_iBuyTrainCom++;
				}
			}
			else
			{
				if (m_iBuyTrainP < 4 && channel < (1 << 8) - 1)
				{
					Train.m_BuyColor[trainIndex] += 1 << shift;
				}
			}
			m_bRepaint = 1;
		}
		if (m_sbaKey[4] == 1 || (isMouseClickL() != 0 && m_iBuyTrainP == 4))
		{
			// Key 4 on row 5 counts as cancel. A left click confirms only on row 4.
			return ((m_iBuyTrainP == 5) ? -1 : 1);
		}
		else
		{
			if (m_sbaKey[5] == 1 || m_iMouseR == 1 || (isMouseClickL() != 0 && m_iBuyTrainP == 5))
			{
				return -1;
			}
		}
		return 0;
	}
	/// <summary>
	/// This follows the same cursor and scroll scheme as checkTrainListKey, over Train.m_sSpecName
	/// entries. Keys 2 and 3 only request a repaint. Wheel scrolling stops at specCount-6.
	/// </summary>
	public int checkBuyTrainListKey()
	{
		int row;
		int specCount = Train.m_sSpecName.Length;
		if ((m_sbaKey[0] & 3) != 0)
		{
			TUW_Text.swapColor(TUWnd.getText(m_iWndBuyTrainList, m_iBuyTrainC));
			int oldCursor = m_iBuyTrainC;
			m_iBuyTrainC--;
			if (oldCursor == 0)
			{
				m_iBuyTrainC = 0;
				if (m_iBuyTrainS > 0)
				{
					m_iBuyTrainS--;
					putBuyTrainList();
				}
			}
			TUWnd.swapTextColor(m_iWndBuyTrainList, m_iBuyTrainC);
			m_bRepaint = 1;
		}
		if ((m_sbaKey[1] & 3) != 0)
		{
			TUW_Text.swapColor(TUWnd.getText(m_iWndBuyTrainList, m_iBuyTrainC));
			m_iBuyTrainC++;
			if (TUWnd.getText(m_iWndBuyTrainList, m_iBuyTrainC) == -1)
			{
				m_iBuyTrainC--;
				if (m_iBuyTrainS + m_iBuyTrainC < specCount - 1)
				{
					m_iBuyTrainS++;
					putBuyTrainList();
				}
			}
			TUWnd.swapTextColor(m_iWndBuyTrainList, m_iBuyTrainC);
			m_bRepaint = 1;
		}
		if ((m_sbaKey[2] & 3) != 0)
		{
			m_bRepaint = 1;
		}
		if ((m_sbaKey[3] & 3) != 0)
		{
			m_bRepaint = 1;
		}
		if (m_sbaKey[4] == 1 || isMouseClickL() != 0)
		{
			return 1;
		}
		if (m_sbaKey[5] == 1 || m_iMouseR == 1)
		{
			return -1;
		}
		if (m_bMouseMove != 0)
		{
			int wndY = TUWnd.m_iaY[m_iWndBuyTrainList];
			int wndX = TUWnd.m_iaX[m_iWndBuyTrainList];
			if (wndX < m_iMouseX && m_iMouseX < wndX + getFontSize() * 58 / 6)
			{
				row = (m_iMouseY - wndY - getFontSize() / 6) / (getFontSize() * 13 / 12);
				if (TUWnd.getText(m_iWndBuyTrainList, row) != -1)
				{
					TUW_Text.swapColor(TUWnd.getText(m_iWndBuyTrainList, m_iBuyTrainC));
					m_iBuyTrainC = row;
					TUW_Text.swapColor(TUWnd.getText(m_iWndBuyTrainList, m_iBuyTrainC));
					m_bRepaint = 1;
				}
			}
		}
		while (m_iMouseWheel > 0)
		{
			m_iMouseWheel--;
			if (m_iBuyTrainS > 0)
			{
				m_iBuyTrainS--;
				putBuyTrainList();
			}
			m_bRepaint = 1;
		}
		while (m_iMouseWheel < 0)
		{
			m_iMouseWheel++;
			if (m_iBuyTrainS < specCount - 6)
			{
				m_iBuyTrainS++;
				putBuyTrainList();
			}
			m_bRepaint = 1;
		}
		return 0;
	}

	/// <summary>
	/// m_iDiaPos moves in steps of m_iDiaPS over 144 positions. With step 1, left from 0 wraps to
	/// 143, and right to 144 wraps to 0 only when m_iDiaPF is -1. With a larger step, a move that
	/// would leave m_iDiaPF..m_iDiaPF+143 is undone. For example, with PF 20 and PS 6, a move from
	/// 158 to 164 is reverted. The method finishes through checkWndKey with dia set.
	/// </summary>
	public int checkDiaKey(int iWnd)
	{
		if ((m_sbaKey[2] & 3) != 0)
		{
			m_iDiaPos -= m_iDiaPS;
			if (m_iDiaPS > 1 && m_iDiaPos < m_iDiaPF)
			{
				m_iDiaPos += m_iDiaPS;
			}
            if (m_iDiaPS == 1 && m_iDiaPos < 0)
			{
				m_iDiaPos = 12 * 12 - 1;
			}
			m_bRepaint = 1;
		}
		if ((m_sbaKey[3] & 3) != 0)
		{
			m_iDiaPos += m_iDiaPS;
            if (m_iDiaPF == -1 && m_iDiaPos == 144)
			{
				m_iDiaPos = 0;
			}
            if (m_iDiaPS > 1 && m_iDiaPF != -1 && m_iDiaPF <= m_iDiaPos - 144)
			{
				m_iDiaPos -= m_iDiaPS;
			}
            if (m_iDiaPF >= 0 && m_iDiaPF + 12 * 12 - 1 < m_iDiaPos)
			{
				m_iDiaPos -= m_iDiaPS;
			}
			m_bRepaint = 1;
		}
		if (m_bMouseMove != 0)
		{
			int mousePos;
			mousePos = getDiaPos_Mouse();
			if (mousePos >= 0)
			{
				int delta;
				// The distance is truncated toward zero to a multiple of the step. For example,
				// with mouse 17, pos 4 and PS 6: 13 becomes 12, giving 16.
				delta = mousePos - m_iDiaPos;
				delta = delta / m_iDiaPS * m_iDiaPS;
				m_iDiaPos += delta;
				m_bRepaint = 1;
			}
		}
		int result;
		result = checkWndKey(iWnd, 1);
		return result;
	}

    public int getDiaPos_Mouse()
	{
		int row;
		int pos;
		int col;
		int left;
		// The grid has 72 columns and starts three cells right of and one font height plus one
		// cell below the window corner. Rows 3–9 and anything outside rows 0–12 give -1. row/10*72
		// maps rows 0–2 to col and rows 10–12 to 72+col; for example, row 11, col 5 gives 77.
		int top = TUWnd.m_iaY[m_iWndDiaM] + m_fontM.getHeight() + m_iDiaSizeY;
		left = TUWnd.m_iaX[m_iWndDiaM] + m_iDiaSizeX * 3;
		row = (m_iMouseY - top) / m_iDiaSizeY;
		col = (m_iMouseX - left) / m_iDiaSizeX;
		if (col < 0 || col >= 72)
		{
			pos = -1;
		}
		else
		{
			if (row < 0 || row > 12)
			{
				pos = -1;
			}
			else
			{
				if (row > 2 && row < 10)
				{
					pos = -1;
				}
				else
				{
					pos = row / 10 * 72 + col;
				}
			}
		}
		return pos;
	}

	public byte isMouseClickL()
	{
		byte clicked;
		// A click counts only when m_iMouseL is -1, none has been consumed yet, and the pointer is
		// exactly at the stored m_iMouseLY/m_iMouseLX. checkWndKey sets m_bMouseClick so the same
		// click is not reported twice.
		if (m_iMouseL == -1 && m_bMouseClick == 0 && m_iMouseLY == m_iMouseY && m_iMouseLX == m_iMouseX)
		{
			clicked = 1;
		}
		else
		{
			clicked = 0;
		}
		return clicked;
	}

	/// <summary>
	/// The method returns m_ia2Pos+1 on confirm and its negation on cancel, so 0 always means no
	/// decision. When dia is nonzero, hover handling is skipped and m_bMouseMove is left set.
	/// </summary>
	public int checkWndKey(int iWnd, byte dia)
	{
		int result;
		if (m_sbaKey[1] == 1)
		{
			TUWnd2.cmdDown(iWnd);
			m_bRepaint = 1;
		}
		if (m_sbaKey[0] == 1)
		{
			TUWnd2.cmdUp(iWnd);
			m_bRepaint = 1;
		}
		if (m_bMouseMove != 0 && dia == 0)
		{
			m_bMouseMove = 0;
			if (TUWnd2.cmdSet(iWnd, m_iMouseY, m_iMouseX) != 0)
			{
				m_bRepaint = 1;
			}
		}
		while (m_iMouseWheel > 0)
		{
			m_iMouseWheel--;
			TUWnd2.cmdUp(iWnd);
			m_bRepaint = 1;
		}
		while (m_iMouseWheel < 0)
		{
			m_iMouseWheel++;
			TUWnd2.cmdDown(iWnd);
			m_bRepaint = 1;
		}
		if (m_sbaKey[4] == 1 || isMouseClickL() != 0)
		{
			if (isMouseClickL() != 0)
			{
				m_bMouseClick = 1;
				// If the click moves the cursor to a different item, it only selects that item and
				// returns 0.
				if (TUWnd2.cmdSet(iWnd, m_iMouseY, m_iMouseX) != 0)
				{
					m_bRepaint = 1;
					return 0;
				}
			}
			result = TUWnd2.m_ia2Pos[iWnd] + 1;
		}
		else
		{
			if (m_sbaKey[5] == 1 || m_iMouseR == 1)
			{
				result = -TUWnd2.m_ia2Pos[iWnd] - 1;
			}
			else
			{
				result = 0;
			}
		}
		return result;
	}

	public int checkWndKey(int iWnd)
	{
		int result;
		result = checkWndKey(iWnd, 0);
		return result;
	}

	/// <summary>
	/// m_iYesNoY of 0 puts focus on the two-choice pair in m_iWndYesNo, where m_ia2Pos is 0 or 1.
	/// The values -1 and -2 focus text rows 5 and 4 of iWnd. Moving focus off the pair gives its
	/// unchosen option one setTextFC value, and returning focus gives it another.
	/// </summary>
	public int checkYesNoKey(int iWnd, int bSub)
	{
		int result;
		if ((iWnd != 0 && (m_sbaKey[0] & 3) != 0) || (m_sbaKey[1] & 3) != 0)
		{
			if (m_iYesNoY == 0)
			{
				TUWnd.swapTextColor(m_iWndYesNo, TUWnd2.m_ia2Pos[m_iWndYesNo]);
				TUWnd.setTextFC(m_iWndYesNo, 1 - TUWnd2.m_ia2Pos[m_iWndYesNo], 6710886);
			}
			else
			{
				TUWnd.swapTextColor(iWnd, m_iYesNoY + 6);
			}
			if ((m_sbaKey[0] & 3) != 0)
			{
				if (m_iYesNoY > -2)
				{
					m_iYesNoY--;
				}
			}
			else
			{
				if (m_iYesNoY < 0)
				{
					m_iYesNoY++;
				}
			}
			if (m_iYesNoY == 0)
			{
				TUWnd.setTextFC(m_iWndYesNo, 1 - TUWnd2.m_ia2Pos[m_iWndYesNo], 16777215);
				TUWnd.swapTextColor(m_iWndYesNo, TUWnd2.m_ia2Pos[m_iWndYesNo]);
			}
			else
			{
				TUWnd.swapTextColor(iWnd, m_iYesNoY + 6);
			}
			m_bRepaint = 1;
		}
		if ((m_sbaKey[2] & 3) != 0 || (m_sbaKey[3] & 3) != 0)
		{
			if (m_iYesNoY == 0)
			{
				TUWnd.swapTextColor(m_iWndYesNo, TUWnd2.m_ia2Pos[m_iWndYesNo]);
				TUWnd2.m_ia2Pos[m_iWndYesNo] = 1 - TUWnd2.m_ia2Pos[m_iWndYesNo];
				TUWnd.swapTextColor(m_iWndYesNo, TUWnd2.m_ia2Pos[m_iWndYesNo]);
			}
			m_bRepaint = 1;
		}
		if (m_bMouseMove != 0)
		{
			m_bMouseMove = 0;
			if (iWnd != 0)
			{
				if (m_iYesNoY < 0)
				{
					TUWnd.swapTextColor(iWnd, m_iYesNoY + 6);
				}
				else
				{
					TUWnd.swapTextColor(m_iWndYesNo, TUWnd2.m_ia2Pos[m_iWndYesNo]);
				}
				int hitIndex = TUWnd2.searchTextIndex(iWnd, m_iMouseY, m_iMouseX);
				// Hit items 4 and 5 map to focus -2 and -1. Any lower hit falls back to the pair.
				if (hitIndex >= 4)
				{
					m_iYesNoY = hitIndex - 6;
				}
				else
				{
					m_iYesNoY = 0;
					hitIndex = TUWnd2.searchTextIndex(m_iWndYesNo, m_iMouseY, m_iMouseX);
					if (hitIndex == 0)
					{
						TUWnd2.m_ia2Pos[m_iWndYesNo] = 0;
					}
					if (hitIndex == 1)
					{
						TUWnd2.m_ia2Pos[m_iWndYesNo] = 1;
					}
				}
				if (m_iYesNoY < 0)
				{
					TUWnd.swapTextColor(iWnd, m_iYesNoY + 6);
				}
				else
				{
					TUWnd.swapTextColor(m_iWndYesNo, TUWnd2.m_ia2Pos[m_iWndYesNo]);
				}
				m_bRepaint = 1;
			}
			else
			{
				if (TUWnd2.cmdSet(m_iWndYesNo, m_iMouseY, m_iMouseX) != 0)
				{
					m_bRepaint = 1;
				}
			}
		}
		if (m_sbaKey[4] == 1 || isMouseClickL() != 0)
		{
			if (m_iYesNoY == 0)
			{
				TUWnd.swapTextColor(m_iWndYesNo, TUWnd2.m_ia2Pos[m_iWndYesNo]);
			}
			else
			{
				// When a row has focus, bSub 0 returns at once and leaves m_bYesNo set. With bSub
				// nonzero, a pair position of 1 returns 0 and keeps the dialog open. Position 0
				// returns focus to the pair and completes with result 1.
				if (bSub == 0)
				{
					return TUWnd2.m_ia2Pos[m_iWndYesNo] + 1;
				}
				else
				{
					TUWnd.swapTextColor(iWnd, m_iYesNoY + 6);
					if (TUWnd2.m_ia2Pos[m_iWndYesNo] != 0)
					{
						return 0;
					}
					else
					{
						TUWnd.setTextFC(m_iWndYesNo, 1 - TUWnd2.m_ia2Pos[m_iWndYesNo], 16777215);
						m_iYesNoY = 0;
					}
				}
			}
			m_bYesNo = 0;
			result = TUWnd2.m_ia2Pos[m_iWndYesNo] + 1;
		}
		else
		{
			if (m_sbaKey[5] == 1 || m_iMouseR == 1)
			{
				if (m_iYesNoY == 0)
				{
					TUWnd.swapTextColor(m_iWndYesNo, TUWnd2.m_ia2Pos[m_iWndYesNo]);
				}
				else
				{
					TUWnd.swapTextColor(iWnd, m_iYesNoY + 6);
					TUWnd.setTextFC(m_iWndYesNo, 1 - TUWnd2.m_ia2Pos[m_iWndYesNo], 16777215);
					if (bSub != 0)
					{
						m_iYesNoY = 0;
					}
				}
				m_bYesNo = 0;
				result = -TUWnd2.m_ia2Pos[m_iWndYesNo] - 1;
			}
			else
			{
				result = 0;
			}
		}
		return result;
	}

	/// <summary>
	/// Walks from the F point to the N point in steps of m_swa[7] along the longer axis,
	/// interpolating z, y and x. changeSeaLevel runs on entering each new m_swa[6] block and at the
	/// last step. For example, dx 1000, dy 300 and step 100 give 10 steps, with step 3 at FX+300.
	/// Rail building and cost follow.
	/// </summary>
	public void constructMorido()
	{
		int step, z;
		int y, steps, dx, dy, blockY, x, lastBlockX, lastBlockY;
		int blockX;
		int dz = m_iNZ - m_iFZ;
		dy = m_iNY - m_iFY;
		dx = m_iNX - m_iFX;
		if (abs(dx) < abs(dy))
		{
			steps = abs(dy) / m_swa[7];
		}
		else
		{
			steps = abs(dx) / m_swa[7];
		}
		lastBlockY = -1;
		lastBlockX = -1;
		for (step = 0; step <= steps; step++)
		{
			z = m_iFZ + dz * step / steps;
			y = m_iFY + dy * step / steps;
			x = m_iFX + dx * step / steps;
			blockY = y / m_swa[6];
			blockX = x / m_swa[6];
			if (lastBlockY != blockY || lastBlockX != blockX || step == steps)
			{
				lastBlockY = blockY;
				lastBlockX = blockX;
				changeSeaLevel(z, y, x);
			}
		}
		constructRail();
	}
	public void constructTunnel()
	{
		int i;
		int[] mesh = null;
		mesh = Sub.divisionMesh(m_iFZ, m_iFY, m_iFX, m_iNZ, m_iNY, m_iNX);
		// The mesh is flat z,y,x triples, and each pair of consecutive points is one piece. A
		// piece is type 2 when the ground at either end is less than 50 above that point's z, and
		// type 3 otherwise.
		for (i = 0; i < mesh.Length - 3; i += 3)
		{
			int tx, ty;
			int tz, fx, fy, fz;
			int railType;
			fz = mesh[i];
			fy = mesh[i + 1];
			fx = mesh[i + 2];
			tz = mesh[i + 3];
			ty = mesh[i + 4];
			tx = mesh[i + 5];
			railType = 3;
			if (Map.getZ_RYX(fy, fx) < fz + 50 || Map.getZ_RYX(ty, tx) < tz + 50)
			{
				railType = 2;
			}
			addRail(railType, m_iRailSpd, fz, fy, fx, tz, ty, tx);
		}
		int dz;
		int dy;
		int dx;
		dz = m_iNZ - m_iFZ;
		dy = m_iNY - m_iFY;
		dx = m_iNX - m_iFX;
		m_iFZ = m_iNZ;
		m_iFY = m_iNY;
		m_iFX = m_iNX;
		// The next target continues past N by the same offset. It is then clamped in y and x to
		// m_swa[6]..map size*m_swa[6], upper bound first.
		m_sdwa[12] = m_iNZ + dz;
		m_sdwa[13] = m_iNY + dy;
		m_sdwa[14] = m_iNX + dx;
		m_sdwa[15] = m_sdwa[15] + dy;
		m_sdwa[16] = m_sdwa[16] + dx;
		int clamped;
		clamped = ((m_sdwa[13] < Map.m_my * m_swa[6]) ? (m_sdwa[13]) : (Map.m_my * m_swa[6]));
		m_sdwa[13] = clamped;
		clamped = ((m_sdwa[14] < Map.m_mx * m_swa[6]) ? (m_sdwa[14]) : (Map.m_mx * m_swa[6]));
		m_sdwa[14] = clamped;
		clamped = ((m_sdwa[13] > m_swa[6]) ? (m_sdwa[13]) : (m_swa[6]));
		m_sdwa[13] = clamped;
		clamped = ((m_sdwa[14] > m_swa[6]) ? (m_sdwa[14]) : (m_swa[6]));
		m_sdwa[14] = clamped;
		clamped = ((m_sdwa[15] < Map.m_my * m_swa[6]) ? (m_sdwa[15]) : (Map.m_my * m_swa[6]));
		m_sdwa[15] = clamped;
		clamped = ((m_sdwa[16] < Map.m_mx * m_swa[6]) ? (m_sdwa[16]) : (Map.m_mx * m_swa[6]));
		m_sdwa[16] = clamped;
		clamped = ((m_sdwa[15] > m_swa[6]) ? (m_sdwa[15]) : (m_swa[6]));
		m_sdwa[15] = clamped;
		clamped = ((m_sdwa[16] > m_swa[6]) ? (m_sdwa[16]) : (m_swa[6]));
		m_sdwa[16] = clamped;
		m_iPutRailFZ = m_iFZ;
		m_iPutRailFY = m_iFY;
		m_iPutRailFX = m_iFX;
		m_iPutRailTZ = m_sdwa[12];
		m_iPutRailTY = m_sdwa[13];
		m_iPutRailTX = m_sdwa[14];
		// The previous m_la[15..16] are kept in m_lSCY/m_lSCX before both advance by the offset
		// times m_swa[6]*10.
		m_lSCY = m_la[15];
		m_lSCX = m_la[16];
		m_la[15] = m_la[15] + dy * m_swa[6] * 10;
		m_la[16] = m_la[16] + dx * m_swa[6] * 10;
		// m_la[9] accumulates every cost charged, matching the addFund deduction.
		m_la[9] = m_la[9] + m_sqwCost;
		addFund(-m_sqwCost);
	}

	public void changeSeaLevel(int z, int y, int x)
	{
		int blockY;
		int blockX;

		// Each block from the one holding the point, whose start lies below the coordinate plus
		// 100, is set to z. For example, with block 200 and y 350, rows 1 and 2 qualify and row 3
		// does not.
		blockY = y / m_swa[6];
    	while (blockY * m_swa[6] < y + 100)
    	{
			blockX = x / m_swa[6];
			while (blockX * m_swa[6] < x + 100)
			{
                Map.setSLv(blockY, blockX, (short)z);
				blockX++;
			}
			blockY++;
		}
	}

	public void constructRail(int typ, int spd, int fz, int fy, int fx, int tz, int ty, int tx)
	{
		addRail(typ, spd, fz, fy, fx, tz, ty, tx);
		m_iFY = - 1;
	}

	public void constructRail()
	{
		// The cost is booked both in m_la[9] and as a deduction through addFund, as
		// constructTunnel does.
		extendRail(1, m_iFT);
		m_la[9] = m_la[9] + m_sqwCost;
		addFund(-m_sqwCost);
	}
}
