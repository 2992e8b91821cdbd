internal partial class MainCanvas : Canvas
{
    /// <summary>
    /// Advances the simulation by up to `ft` ticks and stops early at the first sub-step in which
    /// any train finishes a wait or reports an event from `Train.advance`. It returns an array
    /// whose element 0 is the number of ticks actually consumed and whose remaining elements are
    /// the indices of the trains that triggered the stop. Each train appears at most once, because
    /// recording only happens in the final pass.
    /// </summary>
    public int[] advanceTrain_nextCount(int ft)
    {
        int count = 0;
        int[] resultArray = new int[Train.size() + 1];
        // A non-positive `ft` skips the loop entirely, and the caller gets the one-element array
        // `{0}`.
        while (ft > 0)
        {
            // `Train.researchNextCount` decides how many ticks this pass covers. Every per-train
            // update below is scaled by `step`, so a pass behaves like `step` single ticks applied
            // at once.
            int step = Train.researchNextCount(ft);
            ft = ft - step;
            // `m_la[0]` grows by 8 per tick, while `resultArray[0]` counts raw ticks. If passes of
            // 3 and then 2 ticks run before a stop, they hold 40 and 5.
            m_la[0] = m_la[0] + step * 8;
            resultArray[0] = resultArray[0] + step;

            for (int train = 0; train < Train.size(); train++)
            {
                // Trains for which `Train.isArrange` returns 0 are left untouched: no counter,
                // speed or cost changes.
                if (Train.isArrange(train) == 0)
                {
                    continue;
                }

                Train.m_iNextCount[train] = Train.m_iNextCount[train] - step;
                int speed = Train.m_SP[train];

                // A negative `m_SP` is a countdown rather than a speed. It counts up by `step`
                // each pass, and the train does not move until it reaches zero.
                if (speed < 0)
                {
                    // While counting down outside a yard, the train is charged 8 per tick, both in
                    // `m_la[2]` and in its daily, monthly and yearly income counters.
                    if (Train.isYard(train) == 0)
                    {
                        m_la[2] = m_la[2] + step * 8;
                        Train.m_IncomeD[train] = Train.m_IncomeD[train] - step * 8;
                        Train.m_IncomeM[train] = Train.m_IncomeM[train] - step * 8;
                        Train.m_IncomeY[train] = Train.m_IncomeY[train] - step * 8;
                    }
                    Train.m_SP[train] = Train.m_SP[train] + step;
                    // On reaching zero or beyond (for example -2 plus a step of 3 gives 1), the
                    // value is clamped to 0 and the train is recorded as a stopping event.
                    if (Train.m_SP[train] >= 0)
                    {
                        Train.m_SP[train] = 0;
                        if (Train.m_NF[train] >= 0)
                        {
                            // `leave` is only called when `m_NF` is non-negative. If this is the
                            // train held in `m_iTrainIdx`, `m_bPutTrainStC` is cleared as well.
                            Train.leave(train, getDiaRecordTime());
                            if (train == m_iTrainIdx)
                            {
                                m_bPutTrainStC = 0;
                            }
                        }
                        count++;
                        resultArray[count] = train;
                    }
                    // The `continue` skips movement and running cost for a train that is still
                    // counting down, or that only just finished.
                    continue;
                }

                int accel = 0;
                // Base running cost per tick, using integer division. A maximum of 120 with `m_rc`
                // 6 gives 120*8/512 = 1, and it is doubled later while the train accelerates.
                int cost = Train.getMaxSP_km(train) * (Train.m_rc[train] + 2) / 512;

                // State 5 in `m_ac` brakes: there is no running cost, the acceleration is negated,
                // and the speed is floored at 0. The distance below still uses the speed from
                // before braking.
                if (Train.m_ac[train] == 5)
                {
                    cost = 0;
                    accel = -Train.getAcceleration(train);
                    Train.m_SP[train] = Train.m_SP[train] + accel * step;
                    if (Train.m_SP[train] < 0)
                    {
                        Train.m_SP[train] = 0;
                    }
                }
                else
                {
                    int maxSpeed = Train.getMaxSP_um(train);
                    int speedDiff = maxSpeed - speed;
                    // A speed above the current maximum is cut down to that maximum. The local
                    // `speed` still holds the old value, and that old value is what the distance
                    // formula below uses.
                    if (speedDiff < 0)
                    {
                        Train.m_SP[train] = maxSpeed;
                    }

                    // Acceleration happens only below maximum speed and outside state 4. State 2
                    // is turned into state 1 as soon as acceleration starts.
                    if (speedDiff > 0 && Train.m_ac[train] != 4)
                    {
                        if (Train.m_ac[train] == 2)
                        {
                            Train.m_ac[train] = 1;
                        }
                        accel = Train.getAcceleration(train);
                        cost = cost * 2;

                        int newSpeed;
                        // The new speed is capped at the maximum. From 90 with accel 4 over 3
                        // ticks it would be 102, so against a maximum of 100 it becomes 100.
                        if (maxSpeed < speed + accel * step)
                        {
                            newSpeed = maxSpeed;
                        }
                        else
                        {
                            newSpeed = speed + accel * step;
                        }

                        Train.m_SP[train] = newSpeed;
                        // Hitting the maximum exactly moves `m_ac` one state on. When that lands
                        // on state 4, the form lookups run and acceleration stops in later passes.
                        if (Train.m_SP[train] == maxSpeed)
                        {
                            Train.m_ac[train] = (sbyte)(Train.m_ac[train] + 1);
                            if (Train.m_ac[train] == 4)
                            {
                                Train.searchForm_setNP(train, Train.m_NF[train]);
                                Train.searchForm_checkBD(train, 0);
                            }
                        }
                    }
                }

                // The distance follows s = v*t + a*t²/2, computed in long to avoid int overflow.
                // With speed 100, accel 4 and 3 ticks it is 300 + 36/2 = 318; with braking accel
                // -4 it is 282. A non-zero return from `Train.advance` records the train.
                if (Train.advance(train, (long)speed * (long)step + (long)accel * (long)step * (long)step / 2L) != 0)
                {
                    count++;
                    resultArray[count] = train;
                }

                // The cost is charged per tick, times 8, to `m_la[2]` and deducted from all three
                // income periods. A cost of 1 doubled to 2 over 3 ticks takes 48 from each.
                m_la[2] = m_la[2] + cost * step * 8;
                Train.m_IncomeD[train] = Train.m_IncomeD[train] - cost * step * 8;
                Train.m_IncomeM[train] = Train.m_IncomeM[train] - cost * step * 8;
                Train.m_IncomeY[train] = Train.m_IncomeY[train] - cost * step * 8;
            }

            // Any recorded train ends the loop, so the remaining `ft` is left for a later call.
            if (count > 0)
            {
                break;
            }
        }

        // The result is trimmed to the tick total plus `count` train indices.
        return TUJLib.arrayresize(resultArray, count + 1);
    }

    /// <summary>
    /// Returns one of two constants divided by `speed`, chosen by the lowest bit of `kind`. A speed
    /// of 1000 gives 814 for an odd kind and 576 for an even one. A speed of 0 throws
    /// `DivideByZeroException`.
    /// </summary>
    public int advanceTrain_timeRequired(int kind, int speed)
    {
        if ((kind & 1) == 1)
        {
            return 814587 / speed;
        }
        return 576000 / speed;
    }

    /// <summary>
    /// Builds the cursor, arrow, selection and grid primitives that are used for drawing. Every
    /// vertex is stored as an x, y, z triple. The M-cursor parts and the selection square are sized
    /// from `m_swa[6]`, so that value must be set before this method is called.
    /// </summary>
    public void setPrimitiveCursor()
    {
        int[] raVertices = null;
        int[] rbVertices = null;
        int[] rwVertices = null;
        int[] rwColors = null;
        int[] maVertices = null;
        int[] mbVertices = null;
        int[] mwVertices = null;
        int[] mwColors = null;
        int[] mouseVertices = null;
        int[] arrowVertices = null;
        int[] regionVertices = null;
        int[] gridVertices = null;
        int[] gridColors = null;

        // Four vertical rectangles, each 100 wide and rising from z 0 to 8000. The first two lie
        // in the planes y=0 and x=0 and cross at the origin.
        m_prCursorRA = new Primitive(4, 2048, 4);
        m_prCursorRA.getColorArray()[0] = 16768290;
        m_prCursorRA.getColorArray()[1] = 16768290;
        m_prCursorRA.getColorArray()[2] = 16768290;
        m_prCursorRA.getColorArray()[3] = 16768290;
        raVertices = m_prCursorRA.getVertexArray();
        raVertices[0] = -50; raVertices[1] = 0; raVertices[2] = 0;
        raVertices[3] = 50; raVertices[4] = 0; raVertices[5] = 0;
        raVertices[6] = 50; raVertices[7] = 0; raVertices[8] = 8000;
        raVertices[9] = -50; raVertices[10] = 0; raVertices[11] = 8000;
        raVertices[12] = 0; raVertices[13] = -50; raVertices[14] = 0;
        raVertices[15] = 0; raVertices[16] = 50; raVertices[17] = 0;
        raVertices[18] = 0; raVertices[19] = 50; raVertices[20] = 8000;
        raVertices[21] = 0; raVertices[22] = -50; raVertices[23] = 8000;
        // The last two rectangles repeat the first two planes with their vertices in the opposite
        // order.
        raVertices[24] = 50; raVertices[25] = 0; raVertices[26] = 0;
        raVertices[27] = -50; raVertices[28] = 0; raVertices[29] = 0;
        raVertices[30] = -50; raVertices[31] = 0; raVertices[32] = 8000;
        raVertices[33] = 50; raVertices[34] = 0; raVertices[35] = 8000;
        raVertices[36] = 0; raVertices[37] = 50; raVertices[38] = 0;
        raVertices[39] = 0; raVertices[40] = -50; raVertices[41] = 0;
        raVertices[42] = 0; raVertices[43] = -50; raVertices[44] = 8000;
        raVertices[45] = 0; raVertices[46] = 50; raVertices[47] = 8000;

        // The translucent quads use blend mode 32 and transparency 25, the same settings applied
        // to the M-cursor walls.
        m_prCursorRA.setBlendMode(32);
        m_prCursorRA.setTransparency(25f);
        // A single line from the origin straight up to z 8000.
        m_prCursorRB = new Primitive(2, 1024, 1);
        m_prCursorRB.getColorArray()[0] = 16777011;
        rbVertices = m_prCursorRB.getVertexArray();
        rbVertices[0] = 0; rbVertices[1] = 0; rbVertices[2] = 0;
        rbVertices[3] = 0; rbVertices[4] = 0; rbVertices[5] = 8000;

        // Twelve line segments forming three concentric squares at z 1, with half-sizes 9, 6 and
        // 3. Each square takes 4 segments, or 8 vertices.
        m_prCursorRW = new Primitive(2, 2048, 12);
        rwVertices = m_prCursorRW.getVertexArray();
        int r1 = -9, r2 = 9;
        rwVertices[0] = r1; rwVertices[1] = r1; rwVertices[2] = 1;
        rwVertices[3] = r2; rwVertices[4] = r1; rwVertices[5] = 1;
        rwVertices[6] = r2; rwVertices[7] = r1; rwVertices[8] = 1;
        rwVertices[9] = r2; rwVertices[10] = r2; rwVertices[11] = 1;
        rwVertices[12] = r2; rwVertices[13] = r2; rwVertices[14] = 1;
        rwVertices[15] = r1; rwVertices[16] = r2; rwVertices[17] = 1;
        rwVertices[18] = r1; rwVertices[19] = r2; rwVertices[20] = 1;
        rwVertices[21] = r1; rwVertices[22] = r1; rwVertices[23] = 1;
        int r3 = -6, r4 = 6;
        rwVertices[24] = r3; rwVertices[25] = r3; rwVertices[26] = 1;
        rwVertices[27] = r4; rwVertices[28] = r3; rwVertices[29] = 1;
        rwVertices[30] = r4; rwVertices[31] = r3; rwVertices[32] = 1;
        rwVertices[33] = r4; rwVertices[34] = r4; rwVertices[35] = 1;
        rwVertices[36] = r4; rwVertices[37] = r4; rwVertices[38] = 1;
        rwVertices[39] = r3; rwVertices[40] = r4; rwVertices[41] = 1;
        rwVertices[42] = r3; rwVertices[43] = r4; rwVertices[44] = 1;
        rwVertices[45] = r3; rwVertices[46] = r3; rwVertices[47] = 1;
        int r5 = -3, r6 = 3;
        rwVertices[48] = r5; rwVertices[49] = r5; rwVertices[50] = 1;
        rwVertices[51] = r6; rwVertices[52] = r5; rwVertices[53] = 1;
        rwVertices[54] = r6; rwVertices[55] = r5; rwVertices[56] = 1;
        rwVertices[57] = r6; rwVertices[58] = r6; rwVertices[59] = 1;
        rwVertices[60] = r6; rwVertices[61] = r6; rwVertices[62] = 1;
        rwVertices[63] = r5; rwVertices[64] = r6; rwVertices[65] = 1;
        rwVertices[66] = r5; rwVertices[67] = r6; rwVertices[68] = 1;
        rwVertices[69] = r5; rwVertices[70] = r5; rwVertices[71] = 1;

        // There is one color per segment: the outer and inner squares share one value, and the
        // middle square uses 0.
        rwColors = m_prCursorRW.getColorArray();
        rwColors[0] = 16777215; rwColors[1] = 16777215; rwColors[2] = 16777215; rwColors[3] = 16777215;
        rwColors[4] = 0; rwColors[5] = 0; rwColors[6] = 0; rwColors[7] = 0;
        rwColors[8] = 16777215; rwColors[9] = 16777215; rwColors[10] = 16777215; rwColors[11] = 16777215;

        // The three R parts are grouped so they can be handled together as one cursor.
        m_grCursorR = new Group();
        m_grCursorR.addElement(m_prCursorRA);
        m_grCursorR.addElement(m_prCursorRB);
        m_grCursorR.addElement(m_prCursorRW);

        // Four walls of an open box, `m_swa[6]` wide and 8000 tall, centered on the origin. With
        // `m_swa[6]` = 20, each wall runs from -10 to 10.
        m_prCursorMA = new Primitive(4, 2048, 4);
        m_prCursorMA.getColorArray()[0] = 16768290;
        m_prCursorMA.getColorArray()[1] = 16768290;
        m_prCursorMA.getColorArray()[2] = 16768290;
        m_prCursorMA.getColorArray()[3] = 16768290;
        int maHalf = m_swa[6] / 2;
        maVertices = m_prCursorMA.getVertexArray();
        maVertices[0] = -maHalf; maVertices[1] = -maHalf; maVertices[2] = 0;
        maVertices[3] = maHalf; maVertices[4] = -maHalf; maVertices[5] = 0;
        maVertices[6] = maHalf; maVertices[7] = -maHalf; maVertices[8] = 8000;
        maVertices[9] = -maHalf; maVertices[10] = -maHalf; maVertices[11] = 8000;
        maVertices[12] = maHalf; maVertices[13] = -maHalf; maVertices[14] = 0;
        maVertices[15] = maHalf; maVertices[16] = maHalf; maVertices[17] = 0;
        maVertices[18] = maHalf; maVertices[19] = maHalf; maVertices[20] = 8000;
        maVertices[21] = maHalf; maVertices[22] = -maHalf; maVertices[23] = 8000;
        maVertices[24] = maHalf; maVertices[25] = maHalf; maVertices[26] = 0;
        maVertices[27] = -maHalf; maVertices[28] = maHalf; maVertices[29] = 0;
        maVertices[30] = -maHalf; maVertices[31] = maHalf; maVertices[32] = 8000;
        maVertices[33] = maHalf; maVertices[34] = maHalf; maVertices[35] = 8000;
        maVertices[36] = -maHalf; maVertices[37] = maHalf; maVertices[38] = 0;
        maVertices[39] = -maHalf; maVertices[40] = -maHalf; maVertices[41] = 0;
        maVertices[42] = -maHalf; maVertices[43] = -maHalf; maVertices[44] = 8000;
        maVertices[45] = -maHalf; maVertices[46] = maHalf; maVertices[47] = 8000;

        m_prCursorMA.setBlendMode(32);
        m_prCursorMA.setTransparency(25f);
        // Four vertical lines at the corners of the same box.
        m_prCursorMB = new Primitive(2, 1024, 4);
        m_prCursorMB.getColorArray()[0] = 16777011;
        mbVertices = m_prCursorMB.getVertexArray();
        int mbHalf = m_swa[6] / 2;
        mbVertices[0] = -mbHalf; mbVertices[1] = -mbHalf; mbVertices[2] = 0;
        mbVertices[3] = -mbHalf; mbVertices[4] = -mbHalf; mbVertices[5] = 8000;
        mbVertices[6] = mbHalf; mbVertices[7] = -mbHalf; mbVertices[8] = 0;
        mbVertices[9] = mbHalf; mbVertices[10] = -mbHalf; mbVertices[11] = 8000;
        mbVertices[12] = mbHalf; mbVertices[13] = mbHalf; mbVertices[14] = 0;
        mbVertices[15] = mbHalf; mbVertices[16] = mbHalf; mbVertices[17] = 8000;
        mbVertices[18] = -mbHalf; mbVertices[19] = mbHalf; mbVertices[20] = 0;
        mbVertices[21] = -mbHalf; mbVertices[22] = mbHalf; mbVertices[23] = 8000;

        // Three concentric squares at z 1 whose half-sizes are offset by 3 from half of
        // `m_swa[6]`. With 20 they are 13, 10 and 7. Below 6, the inner square collapses or flips.
        m_prCursorMW = new Primitive(2, 2048, 12);
        int outerHalf = m_swa[6] / 2 + 3;
        int middleHalf = m_swa[6] / 2;
        int innerHalf = m_swa[6] / 2 - 3;
        mwVertices = m_prCursorMW.getVertexArray();
        mwVertices[0] = -outerHalf; mwVertices[1] = -outerHalf; mwVertices[2] = 1;
        mwVertices[3] = outerHalf; mwVertices[4] = -outerHalf; mwVertices[5] = 1;
        mwVertices[6] = outerHalf; mwVertices[7] = -outerHalf; mwVertices[8] = 1;
        mwVertices[9] = outerHalf; mwVertices[10] = outerHalf; mwVertices[11] = 1;
        mwVertices[12] = outerHalf; mwVertices[13] = outerHalf; mwVertices[14] = 1;
        mwVertices[15] = -outerHalf; mwVertices[16] = outerHalf; mwVertices[17] = 1;
        mwVertices[18] = -outerHalf; mwVertices[19] = outerHalf; mwVertices[20] = 1;
        mwVertices[21] = -outerHalf; mwVertices[22] = -outerHalf; mwVertices[23] = 1;
        mwVertices[24] = -middleHalf; mwVertices[25] = -middleHalf; mwVertices[26] = 1;
        mwVertices[27] = middleHalf; mwVertices[28] = -middleHalf; mwVertices[29] = 1;
        mwVertices[30] = middleHalf; mwVertices[31] = -middleHalf; mwVertices[32] = 1;
        mwVertices[33] = middleHalf; mwVertices[34] = middleHalf; mwVertices[35] = 1;
        mwVertices[36] = middleHalf; mwVertices[37] = middleHalf; mwVertices[38] = 1;
        mwVertices[39] = -middleHalf; mwVertices[40] = middleHalf; mwVertices[41] = 1;
        mwVertices[42] = -middleHalf; mwVertices[43] = middleHalf; mwVertices[44] = 1;
        mwVertices[45] = -middleHalf; mwVertices[46] = -middleHalf; mwVertices[47] = 1;
        mwVertices[48] = -innerHalf; mwVertices[49] = -innerHalf; mwVertices[50] = 1;
        mwVertices[51] = innerHalf; mwVertices[52] = -innerHalf; mwVertices[53] = 1;
        mwVertices[54] = innerHalf; mwVertices[55] = -innerHalf; mwVertices[56] = 1;
        mwVertices[57] = innerHalf; mwVertices[58] = innerHalf; mwVertices[59] = 1;
        mwVertices[60] = innerHalf; mwVertices[61] = innerHalf; mwVertices[62] = 1;
        mwVertices[63] = -innerHalf; mwVertices[64] = innerHalf; mwVertices[65] = 1;
        mwVertices[66] = -innerHalf; mwVertices[67] = innerHalf; mwVertices[68] = 1;
        mwVertices[69] = -innerHalf; mwVertices[70] = -innerHalf; mwVertices[71] = 1;

        mwColors = m_prCursorMW.getColorArray();
        mwColors[0] = 16777215; mwColors[1] = 16777215; mwColors[2] = 16777215; mwColors[3] = 16777215;
        mwColors[4] = 0; mwColors[5] = 0; mwColors[6] = 0; mwColors[7] = 0;
        mwColors[8] = 16777215; mwColors[9] = 16777215; mwColors[10] = 16777215; mwColors[11] = 16777215;

        // The M parts are grouped the same way as the R cursor.
        m_grCursorM = new Group();
        m_grCursorM.addElement(m_prCursorMA);
        m_grCursorM.addElement(m_prCursorMB);
        m_grCursorM.addElement(m_prCursorMW);

        // A single vertical line from the origin to z 8000, in its own color.
        m_prCursorMouse = new Primitive(2, 1024, 1);
        m_prCursorMouse.getColorArray()[0] = 16737843;
        mouseVertices = m_prCursorMouse.getVertexArray();
        mouseVertices[0] = 0; mouseVertices[1] = 0; mouseVertices[2] = 0;
        mouseVertices[3] = 0; mouseVertices[4] = 0; mouseVertices[5] = 8000;

        // A flat triangle at z 60 whose tip is at x 100 and whose base spans y -40 to 40 at x -50,
        // so it points along +x.
        m_prArrow = new Primitive(3, 1024, 1);
        m_prArrow.getColorArray()[0] = 16711680;
        arrowVertices = m_prArrow.getVertexArray();
        arrowVertices[0] = 100; arrowVertices[1] = 0; arrowVertices[2] = 60;
        arrowVertices[3] = -50; arrowVertices[4] = 40; arrowVertices[5] = 60;
        arrowVertices[6] = -50; arrowVertices[7] = -40; arrowVertices[8] = 60;

        // A square outline of side `m_swa[6]` with one corner at the origin rather than centered,
        // drawn at z 1.
        m_prSelectRegion = new Primitive(2, 1024, 4);
        m_prSelectRegion.getColorArray()[0] = 6710886;
        regionVertices = m_prSelectRegion.getVertexArray();
        regionVertices[0] = 0; regionVertices[1] = 0; regionVertices[2] = 1;
        regionVertices[3] = m_swa[6]; regionVertices[4] = 0; regionVertices[5] = 1;
        regionVertices[6] = m_swa[6]; regionVertices[7] = 0; regionVertices[8] = 1;
        regionVertices[9] = m_swa[6]; regionVertices[10] = m_swa[6]; regionVertices[11] = 1;
        regionVertices[12] = m_swa[6]; regionVertices[13] = m_swa[6]; regionVertices[14] = 1;
        regionVertices[15] = 0; regionVertices[16] = m_swa[6]; regionVertices[17] = 1;
        regionVertices[18] = 0; regionVertices[19] = m_swa[6]; regionVertices[20] = 1;
        regionVertices[21] = 0; regionVertices[22] = 0; regionVertices[23] = 1;

        // A single 4-by-4 quad centered on the origin at z 0.
        m_prGrid = new Primitive(4, 2048, 1);
        gridVertices = m_prGrid.getVertexArray();
        gridVertices[0] = -2; gridVertices[1] = -2; gridVertices[2] = 0;
        gridVertices[3] = 2; gridVertices[4] = -2; gridVertices[5] = 0;
        gridVertices[6] = 2; gridVertices[7] = 2; gridVertices[8] = 0;
        gridVertices[9] = -2; gridVertices[10] = 2; gridVertices[11] = 0;
        gridColors = m_prGrid.getColorArray();
        gridColors[0] = 16711680;
    }

    /// <summary>
    /// `am` holds flat (y, x) cell pairs. Each non-road cell is retyped to 7 when `hori` is
    /// non-zero, or to 6 otherwise, and its price is paid. An odd-length array throws
    /// `IndexOutOfRangeException` on its final element. The same array is returned.
    /// </summary>
    public int[] buyTochi(int[] am, byte hori)
    {
        for (int idx = 0; idx < am.Length; idx += 2)
        {
            int cellY = am[idx];
            int cellX = am[idx + 1];
            // Road cells are skipped completely, so their type and the accounts are unchanged.
            if (Map.isRoad(cellY, cellX) != 0)
            {
                continue;
            }
            // The price is read before `setMapTyp` changes the cell, so the cell's previous type
            // is what gets priced.
            long price = getPrice(cellY, cellX);
            if (hori != 0)
            {
                setMapTyp(cellY, cellX, 7, -1);
            }
            else
            {
                setMapTyp(cellY, cellX, 6, -1);
            }
            // A zero-priced cell is still retyped, but nothing is booked for it.
            if (price == 0L)
            {
                continue;
            }
            // The land value goes to `m_la[7]` and the premium over it to `m_la[12]`. A price of
            // 1000 on land worth 800 books 800 and 200, and takes 1000 from funds.
            long landValue = getLandValue_myx(cellY, cellX);
            m_la[7] = m_la[7] + landValue;
            m_la[12] = m_la[12] + (price - landValue);
            addFund(-price);
        }
        return am;
    }

    /// <summary>
    /// Applies `selectRegion` in mode 2 around the view center (`m_swa[4]`, `m_swa[5]`) and books
    /// the land value it returns against the total in `m_sqwCost`. The split works like the
    /// per-cell overload above.
    /// </summary>
    public void buyTochi()
    {
        long landValue = selectRegion(m_iFY, m_iFX, m_swa[4], m_swa[5], 2);
        m_la[7] = m_la[7] + landValue;
        m_la[12] = m_la[12] + (m_sqwCost - landValue);
        addFund(-m_sqwCost);
    }

    /// <summary>
    /// Applies `selectRegion` in mode -3 and ignores its return value. The whole of `m_sqwCost` is
    /// removed from `m_la[7]`, and 95 percent of it is paid out.
    /// </summary>
    public void sellTochi()
    {
        selectRegion(m_iFY, m_iFX, m_swa[4], m_swa[5], -3);
        m_la[7] = m_la[7] - m_sqwCost;
        // Integer arithmetic is used. A cost of 1000 gives 950 with 50 booked to `m_la[12]`, and
        // 999 gives 949 with 50.
        long proceeds = m_sqwCost * 95L / 100L;
        m_la[12] = m_la[12] + (m_sqwCost - proceeds);
        addFund(proceeds);
    }

    /// <summary>
    /// The type is the sum of two selection fields, the car count is the zero-based
    /// `m_iBuyTrainCom` plus one, and the train slot is the sum of `m_iTrainC` and `m_iTrainS`.
    /// </summary>
    public byte buyTrain()
    {
        return buyTrain_main(m_iBuyTrainS + m_iBuyTrainC, m_iBuyTrainCom + 1, m_iTrainC + m_iTrainS);
    }

    /// <summary>
    /// Returns 1 when the train was added and paid for. It returns 0 when `m_la[1]` plus assets is
    /// below the price, or when `Train.add` returns a negative value; in both cases nothing is
    /// charged.
    /// </summary>
    public byte buyTrain_main(int typ, int com, int num)
    {
        // The unit price is widened to long before multiplying, so large prices times car counts
        // cannot overflow int. For example, 5000 times 3 cars is 15000.
        long price = (long)Train.getPrice(typ) * (long)com;
        byte added;
        byte result;
        if (m_la[1] + getAssets() < price)
        {
            result = 0;
        }
        else
        {
            // Money only moves once `Train.add` succeeds. The price is added to `m_lAssetsT` and
            // taken from funds.
            if (Train.add(num, typ, com, getYM()) >= 0)
            {
                m_lAssetsT = m_lAssetsT + price;
                addFund(-price);
                added = 1;
            }
            else
            {
                added = 0;
            }
            result = added;
        }
        return result;
    }

    /// <summary>
    /// Moves `amount` from funds into `m_la[7]`.
    /// </summary>
    public void buyAssetsL(long amount)
    {
        m_la[7] = m_la[7] + amount;
        addFund(-amount);
    }

    /// <summary>
    /// A running month count that assumes `m_iBeforeMonth` starts at 1. Year 3, month 1 gives 36,
    /// and month 12 of the same year gives 47.
    /// </summary>
    public int getYM()
    {
        int ym = m_iBeforeYear * 12 + m_iBeforeMonth - 1;
        return ym;
    }

    /// <summary>
    /// Sells the train at `index` for 80 percent of its current value. The full value leaves
    /// `m_lAssetsT`, and the 20 percent shortfall is booked to `m_la[12]`.
    /// </summary>
    public void sellTrain(int index)
    {
        // The value is read before `Train.sell`, which must run last so that the train still
        // exists when it is priced.
        long value = Train.getValue(index, getYM());
        m_lAssetsT = m_lAssetsT - value;
        // Integer arithmetic is used: a value of 1005 pays out 804 and books 201 as the shortfall.
        addFund(value * 8L / 10L);
        m_la[12] = m_la[12] + (value - value * 8L / 10L);
        Train.sell(index);
    }

    /// <summary>
    /// Adds the same amount to each of `m_sdwa[6]`, `m_sdwa[7]` and `m_sdwa[8]`.
    /// </summary>
    public void appropriateExpense(int amount)
    {
        m_sdwa[6] = m_sdwa[6] + amount;
        m_sdwa[7] = m_sdwa[7] + amount;
        m_sdwa[8] = m_sdwa[8] + amount;
    }

    /// <summary>
    /// Any arrow key or wheel notch moves the arrow to the next position in the list, so every
    /// direction steps forward. The method then returns 1 for key slot 4 or a left click, -1 for
    /// key slot 5 or the right button, and 0 otherwise.
    /// </summary>
    public int checkArrowKey()
    {
        int[] positions = null;
        int index;
        if (m_sbaKey[0] == 1 || m_sbaKey[1] == 1 || m_sbaKey[2] == 1 || m_sbaKey[3] == 1 || m_iMouseWheel != 0)
        {
            // Exactly one wheel notch is consumed per call, moving `m_iMouseWheel` toward zero: 3
            // becomes 2, and -2 becomes -1.
            m_iMouseWheel = m_iMouseWheel - getSign(m_iMouseWheel);
            // The candidate positions come from rail `m_iArrowR` when that is set, or otherwise
            // from the location in `m_sdwa[12..14]`. They are flat (y, x) pairs.
            if (m_iArrowR >= 0)
            {
                positions = Rail.getAllDVYX(m_iArrowR);
            }
            else
            {
                positions = Rail.getAllDVYX(m_sdwa[12], m_sdwa[13], m_sdwa[14]);
            }
            // Adding 2 to the index of the current pair moves to the next pair.
            index = TUJLib.searchIndex2(positions, m_iArrowY, m_iArrowX) + 2;
            // Stepping past the last pair wraps around to the first one.
            if (index == positions.Length)
            {
                index = 0;
            }
            m_iArrowY = positions[index];
            m_iArrowX = positions[index + 1];
            m_bRepaint = 1;
        }
        int result;
        if (m_sbaKey[4] == 1 || isMouseClickL() != 0)
        {
            result = 1;
        }
        else if (m_sbaKey[5] == 1 || m_iMouseR == 1)
        {
            result = -1;
        }
        else
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// The number of whole blocks that fit the frame height, with integer division: 600 / 16 gives
    /// 37.
    /// </summary>
    public int getPutSizeY()
    {
        int size = Frame.getHeight() / m_iBlockSize;
        return size;
    }

    public int getPutSizeX()
    {
        int size = Frame.getWidth() / m_iBlockSize;
        return size;
    }

    /// <summary>
    /// Steps `m_iRailSpd` around the cycle 4, 6, 8, 12, 24 and wraps at both ends. Any in-between
    /// result snaps to the next value in the direction of travel.
    /// </summary>
    public void addRailSpd(int delta)
    {
        int minSpd;
        int maxSpd = 24;
        minSpd = 4;
        m_iRailSpd = m_iRailSpd + delta;
        // Going down, 4 minus 1 gives 3, which wraps to 24, and 12 minus 1 gives 11, which snaps
        // to 8.
        if (delta < 0)
        {
            if (m_iRailSpd < minSpd)
            {
                m_iRailSpd = maxSpd;
            }
            else if (m_iRailSpd < 6)
            {
                m_iRailSpd = 4;
            }
            else if (m_iRailSpd < 8)
            {
                m_iRailSpd = 6;
            }
            else if (m_iRailSpd < 12)
            {
                m_iRailSpd = 8;
            }
            else if (m_iRailSpd < 24)
            {
                m_iRailSpd = 12;
            }
        }
        else if (m_iRailSpd > maxSpd)
        {
            // Going up, 24 plus 1 wraps to 4, and 8 plus 1 gives 9, which snaps to 12. A delta of
            // 0 also takes this path, so 10 snaps up to 12.
            m_iRailSpd = minSpd;
        }
        else if (m_iRailSpd > 12)
        {
            m_iRailSpd = 24;
        }
        else if (m_iRailSpd > 8)
        {
            m_iRailSpd = 12;
        }
        else if (m_iRailSpd > 6)
        {
            m_iRailSpd = 8;
        }
        else if (m_iRailSpd > 4)
        {
            m_iRailSpd = 6;
        }
    }

    /// <summary>
    /// Handles the map-view keys. Cursor keys scroll the view center (`m_swa[4]`, `m_swa[5]`) by
    /// half a screen, and the derived positions are refreshed. The method returns 1 or -1 like
    /// `checkArrowKey`; only when it returns 0 does it also handle pause, speed, zoom, 3D and
    /// `m_sba[4]` keys.
    /// </summary>
    public int checkCursorKeyS(int ms)
    {
        short halfX;
        short halfY = (short)(getPutSizeY() / 2);
        halfX = (short)(getPutSizeX() / 2);
        int result;
        short rightX;
        short leftX;
        short downY;
        // Cursor keys test the low two state bits, so any non-zero value in those bits scrolls.
        // The action keys below require a state of exactly 1.
        if ((m_sbaKey[0] & 3) != 0)
        {
            m_swa[4] = (short)(m_swa[4] + (halfY + 1));
            short upY;
            // Each press moves half a screen plus one block, clamped to [half, `Map.m_my` - half].
            // With half 15 and `m_my` 100, moving from 80 by 16 gives 96, which is clamped to 85.
            if (m_swa[4] < (short)(Map.m_my - halfY))
            {
                upY = m_swa[4];
            }
            else
            {
                upY = (short)(Map.m_my - halfY);
            }
            m_swa[4] = upY;
            m_bRepaint = 1;
        }
        if ((m_sbaKey[1] & 3) != 0)
        {
            m_swa[4] = (short)(m_swa[4] - (halfY + 1));
            if (m_swa[4] > halfY)
            {
                downY = m_swa[4];
            }
            else
            {
                downY = halfY;
            }
            m_swa[4] = downY;
            m_bRepaint = 1;
        }
        if ((m_sbaKey[2] & 3) != 0)
        {
            m_swa[5] = (short)(m_swa[5] - (halfX + 1));
            if (m_swa[5] > halfX)
            {
                leftX = m_swa[5];
            }
            else
            {
                leftX = halfX;
            }
            m_swa[5] = leftX;
            m_bRepaint = 1;
        }
        if ((m_sbaKey[3] & 3) != 0)
        {
            m_swa[5] = (short)(m_swa[5] + (halfX + 1));
            if (m_swa[5] < (short)(Map.m_mx - halfX))
            {
                rightX = m_swa[5];
            }
            else
            {
                rightX = (short)(Map.m_mx - halfX);
            }
            m_swa[5] = rightX;
            m_bRepaint = 1;
        }
        // The positions are the block center times `m_swa[6]`, scaled by 1000 in long so that the
        // products cannot overflow int. Slots 15 and 16 are given the same values as 17 and 18.
        m_la[17] = (long)m_swa[4] * (long)m_swa[6] * 1000L;
        m_la[15] = m_la[17];
        m_la[18] = (long)m_swa[5] * (long)m_swa[6] * 1000L;
        m_la[16] = m_la[18];
        m_sdwa[13] = m_swa[4] * m_swa[6];
        m_sdwa[14] = m_swa[5] * m_swa[6];
        // When the method returns 1 or -1, the wheel notches and the other keys are left
        // unprocessed for this call.
        if (m_sbaKey[4] == 1 || isMouseClickL() != 0)
        {
            result = 1;
        }
        else if (m_sbaKey[5] == 1 || m_iMouseR == 1)
        {
            result = -1;
        }
        else
        {
            if (m_sbaKey[11] == 1)
            {
                changeStop();
            }
            // `GetKeyState(16)` being negative follows the Win32 convention for the Shift key
            // being held. Middle click with Shift toggles the stop state, and without Shift it
            // switches 3D; either way `m_iMouseM` is consumed.
            if (m_iMouseM > 0 && Module1.GetKeyState(16) < 0)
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
            // With Shift held, every wheel notch is spent on speed instead of zoom: positive
            // notches lower it and negative notches raise it.
            while (Module1.GetKeyState(16) < 0 && m_iMouseWheel > 0)
            {
                m_iMouseWheel = m_iMouseWheel - 1;
                downSpeed();
            }
            while (Module1.GetKeyState(16) < 0 && m_iMouseWheel < 0)
            {
                m_iMouseWheel = m_iMouseWheel + 1;
                upSpeed();
            }
            if ((m_sbaKey[14] & 3) != 0)
            {
                // `renewBlockSize` is retried until it returns non-zero or `m_sba[5]` reaches 2.
                // Shrinking is also only allowed while `m_swa[2]` is above 3.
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
            while (m_iMouseWheel > 0 && Module1.GetKeyState(16) >= 0)
            {
                m_iMouseWheel = m_iMouseWheel - 1;
                // Without Shift, each notch zooms by `m_swa[2]`/8 + 1 blocks: 24 gives 4 and 7
                // gives 1. The same retry rule applies as for the zoom keys.
                while (m_swa[2] > 3 && renewBlockSize(-(m_swa[2] / 8 + 1)) == 0 && m_sba[5] < 2)
                {
                }
                m_bRepaint = 1;
            }
            while (m_iMouseWheel < 0 && Module1.GetKeyState(16) >= 0)
            {
                m_iMouseWheel = m_iMouseWheel + 1;
                while (renewBlockSize(m_swa[2] / 8 + 1) == 0 && m_sba[5] < 2)
                {
                }
                m_bRepaint = 1;
            }
            if (m_sbaKey[16] == 1)
            {
                change3D();
            }
            if (m_iMouseM > 0 && Module1.GetKeyState(16) >= 0)
            {
                m_iMouseM = 0;
                change3D();
            }
            if (m_sbaKey[17] == 1)
            {
                // Key slot 17 cycles `m_sba[4]` through 0, 1, 2 and 3 before returning to 0.
                m_sba[4] = (sbyte)(m_sba[4] + 1);
                if (m_sba[4] == 4)
                {
                    m_sba[4] = 0;
                }
                m_bRepaint = 1;
            }
            result = 0;
        }
        return result;
    }
}
