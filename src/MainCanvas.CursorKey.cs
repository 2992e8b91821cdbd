internal partial class MainCanvas : Canvas
{
  /// <summary>
  /// Reads the direction keys, mouse and wheel once per frame. It moves the cursor either cell by
  /// cell (m_sba[5] below 2) or freely along the view vector (m_sba[5] of 2 or more), keeping
  /// m_swa[4]/[5], m_la[15..18] and m_sdwa[13..16] in step. Returns 1 when key 4 or a left click
  /// confirms, -1 when key 5 or a right click cancels, and 0 otherwise after handing control to
  /// checkFunctionKey. A click used by the rail-speed window also returns 0.
  /// </summary>
  public int checkCursorKeyM(int ms)
  {
    int dx;
    int dy;
    int leftAccel;
    int backwardAccel;
    int forwardAccel;
    int rightAccel;
    // Held-key speed scales with m_swa[2] and doubles when m_sba[23] is 1. Each direction below
    // turns it into a cell count as step*ms/384: e.g. m_swa[2]=16, m_sba[23]=0 and ms=48 give
    // 16*48/384 = 2 cells.
    int step = m_swa[2] * (m_sba[23] + 1);
    forwardAccel = 0;
    // A value of exactly 1 in m_sbaKey gives a single-cell move. Otherwise only a key whose
    // m_swaKey count has reached 160 moves by the time-scaled amount, so short holds do nothing.
    if (m_sbaKey[0] == 1)
      forwardAccel = 1;
    else if (m_swaKey[0] >= 160)
      forwardAccel = step * ms / 384;
    // Bit value 2 in m_sbaKey forces at least one cell, since (m_sbaKey & 2)/2 is 1 when set and 0
    // otherwise. This also covers a step*ms/384 that truncated to 0.
    if (forwardAccel < (m_sbaKey[0] & 2) / 2)
      forwardAccel = (m_sbaKey[0] & 2) / 2;
    // Caps the move so m_swa[4] ends no higher than m_swa[0]-1: e.g. m_swa[0]=100 and m_swa[4]=98
    // allow at most 1.
    if (forwardAccel > m_swa[0] - m_swa[4] - 1)
      forwardAccel = m_swa[0] - m_swa[4] - 1;
    backwardAccel = 0;
    if (m_sbaKey[1] == 1)
      backwardAccel = 1;
    else if (m_swaKey[1] >= 160)
      backwardAccel = step * ms / 384;
    if (backwardAccel < (m_sbaKey[1] & 2) / 2)
      backwardAccel = (m_sbaKey[1] & 2) / 2;
    // Limits the backward move to m_swa[4] so the row stops at 0 rather than going negative.
    if (backwardAccel > m_swa[4])
      backwardAccel = m_swa[4];
    leftAccel = 0;
    if (m_sbaKey[2] == 1)
      leftAccel = 1;
    else if (m_swaKey[2] >= 160)
      leftAccel = step * ms / 384;
    if (leftAccel < (m_sbaKey[2] & 2) / 2)
      leftAccel = (m_sbaKey[2] & 2) / 2;
    // Same bound on the column: m_swa[5] stops at 0 here, and the right move below stops at
    // m_swa[1]-1.
    if (leftAccel > m_swa[5])
      leftAccel = m_swa[5];
    rightAccel = 0;
    if (m_sbaKey[3] == 1)
      rightAccel = 1;
    else if (m_swaKey[3] >= 160)
      rightAccel = step * ms / 384;
    if (rightAccel < (m_sbaKey[3] & 2) / 2)
      rightAccel = (m_sbaKey[3] & 2) / 2;
    if (rightAccel > m_swa[1] - m_swa[5] - 1)
      rightAccel = m_swa[1] - m_swa[5] - 1;
    // Cell mode moves m_swa[4]/m_swa[5] by whole cells. The view offset m_sdwa[15]/[16] follows by
    // the same distance times m_swa[6] only once the cursor's screen position passes a margin.
    if (this.m_sba[5] < 2)
    {
      if (forwardAccel > 0)
      {
        this.m_swa[4] += (short) forwardAccel;
        // The bottom margin lies one font height plus one block inside Frame.getHeight(). Once the
        // cursor reaches it, the view follows by forwardAccel*m_swa[6].
        if (this.getCursorY(this.m_swa[4]) >= Frame.getHeight() - this.getFontSize() - this.m_iBlockSize)
          this.m_sdwa[15] += forwardAccel * this.m_swa[6];
        this.m_iMsgWait = 0;
        this.m_bRepaint = 1;
      }
      if (backwardAccel > 0)
      {
        this.m_swa[4] -= (short) backwardAccel;
        // The top margin grows by two font heights per value 0..3 in the low two bits of m_sba[4]:
        // e.g. value 2 with font size 12 gives 48, so the view scrolls while the cursor is below
        // 60.
        int num4 = (this.m_sba[4] & 3) * (this.getFontSize() * 2);
        if (this.getCursorY(this.m_swa[4]) < num4 + this.getFontSize())
          this.m_sdwa[15] -= backwardAccel * this.m_swa[6];
        this.m_iMsgWait = 0;
        this.m_bRepaint = 1;
      }
      if (leftAccel > 0)
      {
        this.m_swa[5] -= (short) leftAccel;
        // The left margin is one block; the right margin checked further down is two blocks inside
        // the frame width.
        if (this.getCursorX(this.m_swa[5]) < this.m_iBlockSize)
          this.m_sdwa[16] -= leftAccel * this.m_swa[6];
        this.m_iMsgWait = 0;
        this.m_bRepaint = 1;
      }
      if (rightAccel > 0)
      {
        this.m_swa[5] += (short) rightAccel;
        if (this.getCursorX(this.m_swa[5]) > Frame.getWidth() - this.m_iBlockSize * 2)
          this.m_sdwa[16] += rightAccel * this.m_swa[6];
        this.m_iMsgWait = 0;
        this.m_bRepaint = 1;
      }
      // A mouse move jumps the cursor to the cell under the pointer. The Y conversion first flips
      // the screen coordinate with Frame.getHeight()-m_iMouseY-1, and both results are then
      // bounded to 0..Map.m_my and 0..Map.m_mx.
      if (this.m_bMouseMove != 0)
      {
        if (this.m_sba[5] < 2)
        {
          this.m_bMouseMove = 0;
          this.m_swa[4] = (short) this.getMYfromSY(Frame.getHeight() - this.m_iMouseY - 1);
          this.m_swa[5] = (short) this.getMXfromSX(this.m_iMouseX);
          int num4 = this.m_swa[4] <= 0 ? 0 : this.m_swa[4];
          this.m_swa[4] = (short) num4;
          int num5 = this.m_swa[5] <= 0 ? 0 : this.m_swa[5];
          this.m_swa[5] = (short) num5;
          int cy2;
          if (this.m_swa[4] < (int) (short) Map.m_my)
            cy2 = this.m_swa[4];
          else
            cy2 = (int) (short) Map.m_my;
          this.m_swa[4] = (short) cy2;
          int cx5;
          if (this.m_swa[5] < (int) (short) Map.m_mx)
            cx5 = this.m_swa[5];
          else
            cx5 = (int) (short) Map.m_mx;
          this.m_swa[5] = (short) cx5;
        }
        this.m_bRepaint = 1;
      }
      // Resyncs the fine position used by free mode: m_la[15]/[16] and their copies m_la[17]/[18]
      // hold cell*m_swa[6]*1000 (cell 5 with m_swa[6]=16 gives 80000). Free mode therefore
      // continues from the current cell.
      this.m_la[15] = (long) this.m_swa[4] * (long) this.m_swa[6] * 1000L;
      this.m_la[17] = this.m_la[15];
      this.m_la[16] = (long) this.m_swa[5] * (long) this.m_swa[6] * 1000L;
      this.m_la[18] = this.m_la[16];
      // m_sdwa[13]/[14] receive the same position without the factor 1000.
      this.m_sdwa[13] = this.m_swa[4] * this.m_swa[6];
      this.m_sdwa[14] = this.m_swa[5] * this.m_swa[6];
    }
    else
    {
      // Free mode: num4/num5 add up the step in m_la units, which are 1000 per unit of m_sdwa.
      int num4 = 0;
      int num5 = 0;
      if (this.m_sba[5] == 2)
      {
        // In mode 2 with m_swa[3] a multiple of 90, the step follows the view vector from
        // get3DVY/get3DVX scaled by m_swa[6]*1000. Forward subtracts the vector and backward adds
        // it; left and right use the perpendiculars (-vx, vy) and (vx, -vy).
        if (this.m_swa[3] % 90 == 0)
        {
          int num6 = this.m_swa[6] * 1000;
          int dy1 = (int) ((double) (float) num6 * this.get3DVY());
          int dx1 = (int) ((double) (float) num6 * this.get3DVX());
          int dx2 = num4 + -dy1 * forwardAccel;
          int dy2 = num5 + -dx1 * forwardAccel;
          int dx3 = dx2 + dy1 * backwardAccel;
          int dy3 = dy2 + dx1 * backwardAccel;
          int dx4 = dx3 + -dx1 * leftAccel;
          int dy4 = dy3 + dy1 * leftAccel;
          dx = dx4 + dx1 * rightAccel;
          dy = dy4 + -dy1 * rightAccel;
        }
        else
        {
          // At other angles each axis moves by a fixed m_swa[6]*500, signed by the view vector
          // component, so the step is diagonal. E.g. m_swa[6]=16 with vy<0 and vx>=0 gives
          // num6=-8000 and num7=8000, and forward moves by (+8000, -8000).
          int num6 = get3DVY() >= 0.0 ? this.m_swa[6] * 500 : -this.m_swa[6] * 500;
          int num7 = get3DVX() >= 0.0 ? this.m_swa[6] * 500 : -this.m_swa[6] * 500;
          int dx1 = ((num4 + -num6 * forwardAccel + num6 * backwardAccel) + -num7 * leftAccel) + num7 * rightAccel;
          dy = ((num5 + -num7 * forwardAccel + num7 * backwardAccel) + num6 * leftAccel) + -num6 * rightAccel;
          dx = dx1;
        }
      }
      else
      {
        // Other modes move continuously while any direction key count is positive, ignoring the
        // cell counts above. The distance is m_swa[2]*ms*200*(m_sba[23]+1) along the view vector:
        // e.g. 16*48*200 = 153600 before the vector factor.
        int num6 = this.m_swa[2] * ms * 200 * (this.m_sba[23] + 1);
        int dy1 = (int) ((double) (float) num6 * this.get3DVY());
        int dx1 = (int) ((double) (float) num6 * this.get3DVX());
        if (MainCanvas.m_swaKey[0] > 0)
        {
          num4 += -dy1;
          num5 += -dx1;
        }
        if (MainCanvas.m_swaKey[1] > 0)
        {
          num4 += dy1;
          num5 += dx1;
        }
        if (MainCanvas.m_swaKey[2] > 0)
        {
          num4 += -dx1;
          num5 += dy1;
        }
        if (MainCanvas.m_swaKey[3] > 0)
        {
          num4 += dx1;
          num5 += -dy1;
        }
        dx = num4;
        dy = num5;
      }
      // Keys 6 and 7 change m_iVA by 100 only while no rail type is active; with a rail type they
      // change the rail speed further down instead. The decrease applies only while m_iVA is above
      // 100.
      if ((MainCanvas.m_sbaKey[6] & 3) != 0 && (int) this.m_bRailTyp == 0)
      {
        this.m_iVA += 100;
        this.m_bRepaint = 1;
      }
      if ((MainCanvas.m_sbaKey[7] & 3) != 0 && (int) this.m_bRailTyp == 0)
      {
        if ((int) this.m_iVA > 100)
          this.m_iVA -= 100;
        this.m_bRepaint = 1;
      }
      // Applies the step to m_la[17]/[18] and bounds each to 0..map size*m_swa[6]^2*10. Every
      // coarser position is then derived from the result so all of them agree.
      if ((int) dx != 0 || (int) dy != 0)
      {
        this.m_la[17] += (long) dx;
        this.m_la[18] += (long) dy;
        long clampY;
        // For example, Map.m_my=64 with m_swa[6]=16 gives an upper limit of 64*16*16*10 = 163840.
        if ((long) (Map.m_my * this.m_swa[6] * this.m_swa[6] * 10) < this.m_la[17])
          clampY = (long) (Map.m_my * this.m_swa[6] * this.m_swa[6] * 10);
        else
          clampY = this.m_la[17];
        this.m_la[17] = clampY;
        long clampX;
        if ((long) (Map.m_mx * this.m_swa[6] * this.m_swa[6] * 10) < this.m_la[18])
          clampX = (long) (Map.m_mx * this.m_swa[6] * this.m_swa[6] * 10);
        else
          clampX = this.m_la[18];
        this.m_la[18] = clampX;
        long num6 = this.m_la[17] <= 0L ? 0L : this.m_la[17];
        this.m_la[17] = num6;
        long num7 = this.m_la[18] <= 0L ? 0L : this.m_la[18];
        this.m_la[18] = num7;
        this.m_la[15] = this.m_la[17];
        this.m_la[16] = this.m_la[18];
        // m_sdwa[15]/[16] take the position divided by 1000. m_swa[4]/[5] take the cell by also
        // dividing by m_swa[6], both truncating.
        this.m_sdwa[15] = (int) (this.m_la[15] / 1000L);
        this.m_sdwa[16] = (int) (this.m_la[16] / 1000L);
        this.m_swa[4] = (short) (this.m_la[15] / (long) this.m_swa[6] / 1000L);
        this.m_swa[5] = (short) (this.m_la[16] / (long) this.m_swa[6] / 1000L);
        // Rounds to the nearest multiple of m_swa[7]: m_la[15]=12345000 with m_swa[7]=10 gives
        // (12345+5)/10*10 = 12350.
        this.m_sdwa[13] = (int) ((this.m_la[15] / 1000L + (long) this.m_swa[7] / 2L) / (long) this.m_swa[7] * (long) this.m_swa[7]);
        this.m_sdwa[14] = (int) ((this.m_la[16] / 1000L + (long) this.m_swa[7] / 2L) / (long) this.m_swa[7] * (long) this.m_swa[7]);
        // m_lMCZ is the map height at the new cell, scaled by m_swa[6]*10 and floored at 0.
        this.m_lMCZ = Map.getZ(this.m_swa[4], this.m_swa[5]) * this.m_swa[6] * 10;
        long num8 = this.m_lMCZ <= 0L ? 0L : this.m_lMCZ;
        this.m_lMCZ = num8;
        this.m_iMsgWait = 0;
        this.m_bRepaint = 1;
      }
      if (this.m_bMouseMove != 0)
        this.m_bRepaint = 1;
    }
    // A left-button drag over the map in cell mode pans the view from the anchor
    // m_iMouseLRCY/m_iMouseLRCX. The pointer's pixel distance from the press point is scaled by
    // m_swa[6]/m_iBlockSize, and the X term is reversed so dragging right lowers m_sdwa[16]. E.g.
    // 64 px with m_swa[6]=16 and block 32 pans 32.
    if (this.m_iMouseL > 1 && this.m_bCursorMap != 0 && this.m_sba[5] < 2)
    {
      int dragY;
      int dragX;
      // While GetKeyState(16) is negative the drag pans five times as far: 160 instead of 32 in
      // the example above.
      if (Module1.GetKeyState(16) < 0)
      {
        dragY = this.m_iMouseLRCY + (this.m_iMouseY - this.m_iMouseLY) * 5 * this.m_swa[6] / this.m_iBlockSize;
        dragX = this.m_iMouseLRCX + (this.m_iMouseLX - this.m_iMouseX) * 5 * this.m_swa[6] / this.m_iBlockSize;
      }
      else
      {
        dragY = this.m_iMouseLRCY + (this.m_iMouseY - this.m_iMouseLY) * this.m_swa[6] / this.m_iBlockSize;
        dragX = this.m_iMouseLRCX + (this.m_iMouseLX - this.m_iMouseX) * this.m_swa[6] / this.m_iBlockSize;
      }
      // Repaints only when the pan actually changed.
      if (this.m_sdwa[15] != dragY || this.m_sdwa[16] != dragX)
      {
        this.m_sdwa[15] = dragY;
        this.m_sdwa[16] = dragX;
        this.m_bRepaint = 1;
      }
    }
    // Each positive wheel notch calls renewBlockSize with -(m_swa[2]/8+1), e.g. -3 at 16. The
    // inner loop retries while the call returns 0 in cell mode and m_swa[2] stays above 3. Notches
    // are left untouched while key 16 is held.
    while (this.m_iMouseWheel > 0 && Module1.GetKeyState(16) >= 0)
    {
      --this.m_iMouseWheel;
      while (this.m_swa[2] > 3 && this.renewBlockSize(-(this.m_swa[2] / 8 + 1)) == 0 && this.m_sba[5] < 2)
        ;
      this.m_bRepaint = 1;
    }
    // Negative notches pass +(m_swa[2]/8+1) with no check on m_swa[2]. In mode 2 or above, each
    // notch makes a single call.
    while (this.m_iMouseWheel < 0 && Module1.GetKeyState(16) >= 0)
    {
      ++this.m_iMouseWheel;
      while (this.renewBlockSize(this.m_swa[2] / 8 + 1) == 0 && this.m_sba[5] < 2)
        ;
      this.m_bRepaint = 1;
    }
    // With a rail type active, keys 6/7 step the rail speed by -1/+1. A left click on entry 0 or 1
    // of the rail-type window does the same and returns 0 at once, so that click is not also read
    // as a confirm below.
    if ((int) this.m_bRailTyp != 0)
    {
      int ret;
      if ((MainCanvas.m_sbaKey[6] & 3) != 0)
      {
        this.addRailSpd(-1);
        this.m_bRepaint = 1;
      }
      if ((MainCanvas.m_sbaKey[7] & 3) != 0)
      {
        this.addRailSpd(1);
        this.m_bRepaint = 1;
      }
      if (this.isMouseClickL() != 0)
      {
        ret = TUWnd2.searchTextIndex(this.m_iWndRailTyp, this.m_iMouseY, this.m_iMouseX);
        if (ret == 0)
        {
          this.addRailSpd(-1);
          this.m_bRepaint = 1;
          return 0;
        }
        if (ret == 1)
        {
          this.addRailSpd(1);
          this.m_bRepaint = 1;
          return 0;
        }
      }
    }
    int ret1;
    // Confirm is checked before cancel, so pressing both in one frame yields 1.
    if (MainCanvas.m_sbaKey[4] == 1 || this.isMouseClickL() != 0)
    {
      this.m_iMsgWait = 0;
      ret1 = 1;
    }
    else if (MainCanvas.m_sbaKey[5] == 1 || this.m_iMouseR == 1)
    {
      this.m_iMsgWait = 0;
      ret1 = -1;
    }
    else
    {
      // Function keys are handled only on frames with neither confirm nor cancel.
      this.checkFunctionKey(ms);
      ret1 = 0;
    }
    return ret1;
  }

  /// <summary>
  /// Like checkCursorKeyM, but in cell mode moves m_sdwa[13]/[14] in steps of m_swa[7], bounded by
  /// Map.getRYMax/getRXMax, and derives the cell m_swa[4]/[5] from them. Free mode uses m_swa[7] as
  /// its unit. Each call also refreshes m_sdwa[12] with the height at the rounded position, and the
  /// return value follows the same rule.
  /// </summary>
  public int checkCursorKeyR(int ms)
  {
    int step = this.m_swa[2] * (this.m_sba[23] + 1);

    // Cell counts are computed as in checkCursorKeyM but carry no upper bound here. The bounds are
    // applied to the distance in each branch below.
    int forwardAccel = 0;
    if (MainCanvas.m_sbaKey[0] == 1)
      forwardAccel = 1;
    else if (MainCanvas.m_swaKey[0] >= 160)
      forwardAccel = step * ms / 384;
    if (forwardAccel < (MainCanvas.m_sbaKey[0] & 2) / 2)
      forwardAccel = (MainCanvas.m_sbaKey[0] & 2) / 2;

    int backwardAccel = 0;
    if (MainCanvas.m_sbaKey[1] == 1)
      backwardAccel = 1;
    else if (MainCanvas.m_swaKey[1] >= 160)
      backwardAccel = step * ms / 384;
    if (backwardAccel < (MainCanvas.m_sbaKey[1] & 2) / 2)
      backwardAccel = (MainCanvas.m_sbaKey[1] & 2) / 2;

    int leftAccel = 0;
    if (MainCanvas.m_sbaKey[2] == 1)
      leftAccel = 1;
    else if (MainCanvas.m_swaKey[2] >= 160)
      leftAccel = step * ms / 384;
    if (leftAccel < (MainCanvas.m_sbaKey[2] & 2) / 2)
      leftAccel = (MainCanvas.m_sbaKey[2] & 2) / 2;

    int rightAccel = 0;
    if (MainCanvas.m_sbaKey[3] == 1)
      rightAccel = 1;
    else if (MainCanvas.m_swaKey[3] >= 160)
      rightAccel = step * ms / 384;
    if (rightAccel < (MainCanvas.m_sbaKey[3] & 2) / 2)
      rightAccel = (MainCanvas.m_sbaKey[3] & 2) / 2;
    // num4 keeps the signed vertical move and num8 the signed horizontal move, so the fine
    // positions are resynced only when one happened.
    if (this.m_sba[5] < 2)
    {
      int cx4 = 0;
      int cy1 = 0;
      int num1;
      // Forward moves forwardAccel*m_swa[7] but not past Map.getRYMax(). E.g. m_swa[7]=4,
      // forwardAccel 3, m_sdwa[13]=90 and a maximum of 96 give a move of 6 instead of 12.
      if (forwardAccel > 0 && this.m_sdwa[13] < Map.getRYMax())
      {
        int num2 = forwardAccel * this.m_swa[7];
        int cy2;
        if (num2 < Map.getRYMax() - this.m_sdwa[13])
          cy2 = num2;
        else
          cy2 = Map.getRYMax() - this.m_sdwa[13];
        int num3 = cy2;
        this.m_sdwa[13] += num3;
        // The view scrolls by the same distance once the new screen Y reaches one font height plus
        // one block inside Frame.getHeight().
        if (this.getSYfromRY(this.m_sdwa[13]) >= Frame.getHeight() - this.getFontSize() - this.m_iBlockSize)
          this.m_sdwa[15] += num3;
        this.m_iMsgWait = 0;
        this.m_bRepaint = 1;
        num1 = num3;
      }
      else
        num1 = cx4;
      int num4 = num1;
      // Backward is limited to the current m_sdwa[13] so it stops at 0; num4 becomes the negative
      // distance.
      if (backwardAccel > 0 && this.m_sdwa[13] > 0)
      {
        int num2 = backwardAccel * this.m_swa[7];
        int cy2;
        if (num2 < this.m_sdwa[13])
          cy2 = num2;
        else
          cy2 = this.m_sdwa[13];
        num4 = -cy2;
        this.m_sdwa[13] += num4;
        int num3 = (this.m_sba[4] & 3) * (this.getFontSize() * 2);
        // The top margin here is 13/12 of two font heights per m_sba[4] low-bit value, plus one
        // font height: 48 becomes 52, so the threshold is 64 at font size 12.
        int num6 = num3 * 13 / 12;
        if (this.getSYfromRY(this.m_sdwa[13]) < num6 + this.getFontSize())
          this.m_sdwa[15] += num4;
        this.m_iMsgWait = 0;
        this.m_bRepaint = 1;
      }
      int num7;
      if (leftAccel > 0 && this.m_sdwa[14] > 0)
      {
        int num2 = leftAccel * this.m_swa[7];
        int cy2;
        if (num2 < this.m_sdwa[14])
          cy2 = num2;
        else
          cy2 = this.m_sdwa[14];
        num7 = -cy2;
        this.m_sdwa[14] += num7;
        if (this.getSXfromRX(this.m_sdwa[14]) < this.m_iBlockSize)
          this.m_sdwa[16] += num7;
        this.m_iMsgWait = 0;
        this.m_bRepaint = 1;
      }
      else
        num7 = cy1;
      // num8 starts from the left move and is replaced by the right move if one happens.
      int num8 = num7;
      if (rightAccel > 0 && this.m_sdwa[14] < Map.getRXMax())
      {
        int num2 = rightAccel * this.m_swa[7];
        int cy2;
        if (num2 < Map.getRXMax() - this.m_sdwa[14])
          cy2 = num2;
        else
          cy2 = Map.getRXMax() - this.m_sdwa[14];
        int num3 = cy2;
        num8 = num3;
        this.m_sdwa[14] += num3;
        if (this.getSXfromRX(this.m_sdwa[14]) > Frame.getWidth() - this.m_iBlockSize * 2)
          this.m_sdwa[16] += num3;
        this.m_iMsgWait = 0;
        this.m_bRepaint = 1;
      }
      // A mouse move converts the pointer to fine coordinates and rounds each to the nearest
      // multiple of m_swa[7]: 37 with m_swa[7]=8 gives (37+4)/8*8 = 40. Both are then bounded to
      // 0..getRYMax/getRXMax.
      if ((int) this.m_bMouseMove != 0 && this.m_sba[5] < 2)
      {
        this.m_bMouseMove = 0;
        int cx5 = this.getRYfromSY(Frame.getHeight() - this.m_iMouseY - 1);
        int cy2 = this.getRXfromSX(this.m_iMouseX);
        this.m_sdwa[13] = (cx5 + this.m_swa[7] / 2) / this.m_swa[7] * this.m_swa[7];
        this.m_sdwa[14] = (cy2 + this.m_swa[7] / 2) / this.m_swa[7] * this.m_swa[7];
        int cy3 = this.m_sdwa[13] <= 0 ? 0 : this.m_sdwa[13];
        this.m_sdwa[13] = cy3;
        int cy4 = this.m_sdwa[14] <= 0 ? 0 : this.m_sdwa[14];
        this.m_sdwa[14] = cy4;
        int cx6;
        if (this.m_sdwa[13] < Map.getRYMax())
          cx6 = this.m_sdwa[13];
        else
          cx6 = Map.getRYMax();
        this.m_sdwa[13] = cx6;
        int cx7;
        if (this.m_sdwa[14] < Map.getRXMax())
          cx7 = this.m_sdwa[14];
        else
          cx7 = Map.getRXMax();
        this.m_sdwa[14] = cx7;
        this.m_bRepaint = 1;
      }
      // The cell comes from truncating division by m_swa[6].
      this.m_swa[4] = (short) (this.m_sdwa[13] / this.m_swa[6]);
      this.m_swa[5] = (short) (this.m_sdwa[14] / this.m_swa[6]);
      // The m_la resync starts from the cell, so any part of m_sdwa[13]/[14] below one m_swa[6] is
      // dropped from m_la.
      if (num4 != 0 || num8 != 0)
      {
        this.m_la[15] = (long) this.m_swa[4] * (long) this.m_swa[6] * 1000L;
        this.m_la[17] = this.m_la[15];
        this.m_la[16] = (long) this.m_swa[5] * (long) this.m_swa[6] * 1000L;
        this.m_la[18] = this.m_la[16];
      }
    }
    else
    {
      int ry = 0;
      int cy1 = 0;
      // Mode 2 uses m_swa[7] instead of m_swa[6] for both the vector step and the 500 diagonal
      // step. The forward/back/left/right combination is then applied once to whichever pair was
      // chosen.
      if (this.m_sba[5] == 2)
      {
        int num1;
        int num2;
        if (this.m_swa[3] % 90 == 0)
        {
          int num3 = this.m_swa[7] * 1000;
          int num4 = (int) ((double) (float) num3 * this.get3DVY());
          int num5 = (int) ((double) (float) num3 * this.get3DVX());
          num1 = num4;
          num2 = num5;
        }
        else
        {
          if (this.get3DVY() < 0.0)
            num1 = -this.m_swa[7] * 500;
          else
            num1 = this.m_swa[7] * 500;
          if (this.get3DVX() < 0.0)
            num2 = -this.m_swa[7] * 500;
          else
            num2 = this.m_swa[7] * 500;
        }
        int ry2 = ry + -num1 * forwardAccel;
        int cy2 = cy1 + -num2 * forwardAccel;
        int ry3 = ry2 + num1 * backwardAccel;
        int cy3 = cy2 + num2 * backwardAccel;
        int ry4 = ry3 + -num2 * leftAccel;
        int cy4 = cy3 + num1 * leftAccel;
        ry = ry4 + num2 * rightAccel;
        cy1 = cy4 + -num1 * rightAccel;
      }
      else
      {
        int num1 = this.m_swa[2] * ms * 200 * (this.m_sba[23] + 1);
        int num2 = (int) ((double) (float) num1 * this.get3DVY());
        int num3 = (int) ((double) (float) num1 * this.get3DVX());
        if (MainCanvas.m_swaKey[0] > 0)
        {
          ry += -num2;
          cy1 += -num3;
        }
        if (MainCanvas.m_swaKey[1] > 0)
        {
          ry += num2;
          cy1 += num3;
        }
        if (MainCanvas.m_swaKey[2] > 0)
        {
          ry += -num3;
          cy1 += num2;
        }
        if (MainCanvas.m_swaKey[3] > 0)
        {
          ry += num3;
          cy1 += -num2;
        }
      }
      if ((MainCanvas.m_sbaKey[6] & 3) != 0 && (int) this.m_bRailTyp == 0)
      {
        this.m_iVA += 100;
        this.m_bRepaint = 1;
      }
      if ((MainCanvas.m_sbaKey[7] & 3) != 0 && (int) this.m_bRailTyp == 0)
      {
        if ((int) this.m_iVA > 100)
          this.m_iVA -= 100;
        this.m_bRepaint = 1;
      }
      if ((int) ry != 0 || (int) cy1 != 0)
      {
        this.m_la[17] += (long) ry;
        this.m_la[18] += (long) cy1;
        // At right-angle views in mode 2, the position is truncated down to a multiple of
        // m_swa[7]*1000: with m_swa[7]=4, 10500 becomes 8000, keeping the cursor on the m_swa[7]
        // grid.
        if (this.m_sba[5] == 2 && this.m_swa[3] % 90 == 0)
        {
          int num1 = this.m_swa[7] * 1000;
          this.m_la[17] = this.m_la[17] / (long) num1;
          this.m_la[17] *= (long) num1;
          this.m_la[18] = this.m_la[18] / (long) num1;
          this.m_la[18] *= (long) num1;
        }
        long cy2;
        if ((long) (Map.m_my * this.m_swa[6] * this.m_swa[6] * 10) < this.m_la[17])
          cy2 = (long) (Map.m_my * this.m_swa[6] * this.m_swa[6] * 10);
        else
          cy2 = this.m_la[17];
        this.m_la[17] = cy2;
        long num2;
        if ((long) (Map.m_mx * this.m_swa[6] * this.m_swa[6] * 10) < this.m_la[18])
          num2 = (long) (Map.m_mx * this.m_swa[6] * this.m_swa[6] * 10);
        else
          num2 = this.m_la[18];
        this.m_la[18] = num2;
        long num3 = this.m_la[17] <= 0L ? 0L : this.m_la[17];
        this.m_la[17] = num3;
        long num4 = this.m_la[18] <= 0L ? 0L : this.m_la[18];
        this.m_la[18] = num4;
        this.m_la[15] = this.m_la[17];
        this.m_la[16] = this.m_la[18];
        this.m_sdwa[15] = (int) (this.m_la[15] / 1000L);
        this.m_sdwa[16] = (int) (this.m_la[16] / 1000L);
        this.m_swa[4] = (short) (this.m_la[15] / (long) this.m_swa[6] / 1000L);
        this.m_swa[5] = (short) (this.m_la[16] / (long) this.m_swa[6] / 1000L);
        this.m_sdwa[13] = (int) ((this.m_la[15] / 1000L + (long) this.m_swa[7] / 2L) / (long) this.m_swa[7] * (long) this.m_swa[7]);
        this.m_sdwa[14] = (int) ((this.m_la[16] / 1000L + (long) this.m_swa[7] / 2L) / (long) this.m_swa[7] * (long) this.m_swa[7]);
        this.m_lMCZ = Map.getZ(this.m_swa[4], this.m_swa[5]) * this.m_swa[6] * 10;
        long num5 = this.m_lMCZ <= 0L ? 0L : this.m_lMCZ;
        this.m_lMCZ = num5;
        this.m_iMsgWait = 0;
        this.m_bRepaint = 1;
      }
      if ((int) this.m_bMouseMove != 0)
        this.m_bRepaint = 1;
      if (this.m_sba[5] < 2)
      {
        long cy2 = 0L <= this.m_la[15] ? this.m_la[15] : 0L;
        this.m_la[15] = cy2;
        long num1 = 0L <= this.m_la[16] ? this.m_la[16] : 0L;
        this.m_la[16] = num1;
        long num2;
        if ((long) this.m_swa[0] * (long) this.m_swa[6] * 1000L - 1L < this.m_la[15])
          num2 = (long) this.m_swa[0] * (long) this.m_swa[6] * 1000L - 1L;
        else
          num2 = this.m_la[15];
        this.m_la[15] = num2;
        long num3;
        if ((long) this.m_swa[1] * (long) this.m_swa[6] * 1000L - 1L < this.m_la[16])
          num3 = (long) this.m_swa[1] * (long) this.m_swa[6] * 1000L - 1L;
        else
          num3 = this.m_la[16];
        this.m_la[16] = num3;
        this.m_swa[4] = (short) (this.m_la[15] / (long) this.m_swa[6] / 1000L);
        this.m_swa[5] = (short) (this.m_la[16] / (long) this.m_swa[6] / 1000L);
        this.m_sdwa[13] = (int) ((this.m_la[15] / 10L / (long) this.m_swa[6] + (long) this.m_swa[6] / 2L) / (long) this.m_swa[6] * (long) this.m_swa[6]);
        this.m_sdwa[14] = (int) ((this.m_la[16] / 10L / (long) this.m_swa[6] + (long) this.m_swa[6] / 2L) / (long) this.m_swa[6] * (long) this.m_swa[6]);
      }
    }
    // Drag panning and the wheel loops below work as in checkCursorKeyM.
    if (this.m_iMouseL > 1 && this.m_bCursorMap != 0 && this.m_sba[5] < 2)
    {
      int dragY;
      int dragX;
      if (Module1.GetKeyState(16) < 0)
      {
        dragY = this.m_iMouseLRCY + (this.m_iMouseY - this.m_iMouseLY) * 5 * this.m_swa[6] / this.m_iBlockSize;
        dragX = this.m_iMouseLRCX + (this.m_iMouseLX - this.m_iMouseX) * 5 * this.m_swa[6] / this.m_iBlockSize;
      }
      else
      {
        dragY = this.m_iMouseLRCY + (this.m_iMouseY - this.m_iMouseLY) * this.m_swa[6] / this.m_iBlockSize;
        dragX = this.m_iMouseLRCX + (this.m_iMouseLX - this.m_iMouseX) * this.m_swa[6] / this.m_iBlockSize;
      }
      if (this.m_sdwa[15] != dragY || this.m_sdwa[16] != dragX)
      {
        this.m_sdwa[15] = dragY;
        this.m_sdwa[16] = dragX;
        this.m_bRepaint = 1;
      }
    }
    while (this.m_iMouseWheel > 0 && Module1.GetKeyState(16) >= 0)
    {
      --this.m_iMouseWheel;
      while (this.m_swa[2] > 3 && this.renewBlockSize(-(this.m_swa[2] / 8 + 1)) == 0 && this.m_sba[5] < 2)
        ;
      this.m_bRepaint = 1;
    }
    while (this.m_iMouseWheel < 0 && Module1.GetKeyState(16) >= 0)
    {
      ++this.m_iMouseWheel;
      while (this.renewBlockSize(this.m_swa[2] / 8 + 1) == 0 && this.m_sba[5] < 2)
        ;
      this.m_bRepaint = 1;
    }
    // Runs in every mode after movement, so m_sdwa[12] matches the height at the current
    // m_sdwa[13]/[14].
    this.m_sdwa[12] = (int) (double) Map.getZ_RYX(this.m_sdwa[13], this.m_sdwa[14]);
    if ((int) this.m_bRailTyp != 0)
    {
      int ret;
      if ((MainCanvas.m_sbaKey[6] & 3) != 0)
      {
        this.addRailSpd(-1);
        this.m_bRepaint = 1;
      }
      if ((MainCanvas.m_sbaKey[7] & 3) != 0)
      {
        this.addRailSpd(1);
        this.m_bRepaint = 1;
      }
      if (this.isMouseClickL() != 0)
      {
        ret = TUWnd2.searchTextIndex(this.m_iWndRailTyp, this.m_iMouseY, this.m_iMouseX);
        if (ret == 0)
        {
          this.addRailSpd(-1);
          this.m_bRepaint = 1;
          return 0;
        }
        if (ret == 1)
        {
          this.addRailSpd(1);
          this.m_bRepaint = 1;
          return 0;
        }
      }
    }
    int ret1;
    // Same result rule as checkCursorKeyM: 1 for confirm, -1 for cancel, otherwise function keys
    // and 0.
    if (MainCanvas.m_sbaKey[4] == 1 || this.isMouseClickL() != 0)
    {
      this.m_iMsgWait = 0;
      ret1 = 1;
    }
    else if (MainCanvas.m_sbaKey[5] == 1 || this.m_iMouseR == 1)
    {
      this.m_iMsgWait = 0;
      ret1 = -1;
    }
    else
    {
      this.checkFunctionKey(ms);
      ret1 = 0;
    }
    return ret1;
  }
} //cl Maincanvas
