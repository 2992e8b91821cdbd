/*
 * Draws the whole-map view pixel by pixel, draws rails and signals on the 2D screen, paints the
 * 144-slot dia bands, and fills window text rows for trains, travelers, stations and forms. It
 * also reads size-prefixed arrays from a DataInputStream, changes rail speeds, and removes rails
 * and forms. Most drawing sets a color on m_tug and then draws through m_tug or g, so each color
 * must be set before its draw call. Shared state includes the m_sba display flags, the m_swa scale
 * and cursor values, m_iBlockSize and the window handles. putDiaMain lays out the dia window and
 * putDiaData then paints over it, and createTrainList must build the list rows before putTrainList
 * fills them.
 */
using System;

/// <summary>
/// 全体図、2Dの線路と信号、ダイヤ、ウィンドウの表示と撤去。
/// </summary>
internal partial class MainCanvas : Canvas {

    // 全体図に表示

    /// <summary>
    /// 全体図を表示する。
    /// </summary>
    public void putMapS(Graphics g) {
        // Clears the whole frame with a fixed background color before the map is centered on it.
        m_tug.setColor(102);
        g.fillRect(0, 0, Frame.getWidth(), Frame.getHeight());

        int i, j, k, i2, x, y, rc, yBase, xBase, size;
        //地図の下地
        yBase = Frame.getHeight() / 2 - Map.m_my / 2;
        // xBase and yBase center the Map.m_mx by Map.m_my map in the frame, one pixel per map
        // cell.
        xBase = Frame.getWidth() / 2 - Map.m_mx / 2;
        m_tug.setColor(2250001);
        g.fillRect(xBase, yBase, Map.m_mx, Map.m_my);
        // y is the screen row of map row 0, so rows are drawn bottom-up as y - i. In other words
        // the map's Y axis points up the screen.
        y = yBase + Map.m_my - 1;
        //地形の部分
        for (i = 0; i < Map.m_my; i++) {
            for (j = 0; j < Map.m_mx; j++) {
                // The switch works on typ - 1, so case n covers map type n + 1. rc stays -1 for
                // unlisted types, and those cells are left showing the ground fill.
                int typ = getMapTyp(i, j);
                rc = -1;
                switch (typ - 1) {
                    case 0:
                        rc = 10092543;
                        break;
                    case 1:
                        rc = 14535782;
                        break;
                    case 2:
                        rc = 11180339;
                        break;
                    case 3:
                        break;
                    case 4:
                        rc = 1131554;
                        break;
                    case 5:
                        // Type 6 cells keep a FoBuild index in the map index grid, or -1 when
                        // empty. Both a missing index and an invalid form fall to the fixed color
                        // at the else branch.
                        k = getMapIdx(i, j);
                        if (k != -1 && FoBuild.isValid(k) != 0) {
                            if (FoBuild.m_typ[k] == 0) {
                                rc = 11193548;
                            } else {
                                // For a form whose m_typ is nonzero, the color depends on the
                                // station it belongs to (through Form.m_st).
                                i2 = Form.m_st[(int)FoBuild.m_fo[k]];
                                int sumSt;
                                // sumSt is the smaller of the station's two development values
                                // (m_PDH and m_PDO).
                                if (Station.m_PDH[i2] < Station.m_PDO[i2]) {
                                    sumSt = Station.m_PDH[i2];
                                } else {
                                    sumSt = Station.m_PDO[i2];
                                }
                                if ((sumSt) >= 0) {
                                    rc = 13421772;
                                } else {
                                    // A negative minimum shifts the color down by 513 per unit.
                                    // For example, sumSt = -1 gives 16777088 - 513 = 16776575.
                                    rc = (sumSt) * 513 + 16777088;
                                }
                            }
                        } else {
                            rc = 12630160;
                        }
                        break;
                    case 6:
                        break;
                    case 7:
                        break;
                    case 8:
                        break;
                    case 9:
                        break;
                    case 10:
                        break;
                    case 11:
                        break;
                    case 12:
                        break;
                    case 13:
                        break;
                    case 14:
                        break;
                    case 15:
                        break;
                    case 16:
                        break;
                    case 17:
                        break;
                    case 18:
                        break;
                    case 19:
                        break;
                    case 20:
                        break;
                    case 21:
                        break;
                    case 22:
                        break;
                    case 23:
                        // Cases 24–35 and 36–47 are type ranges 25–36 and 37–48, and each range
                        // shares one color.
                        rc = 16777215;
                        break;
                    case 24:
                    case 25:
                    case 26:
                    case 27:
                    case 28:
                    case 29:
                    case 30:
                    case 31:
                    case 32:
                    case 33:
                    case 34:
                    case 35:
                        rc = 12303359;
                        break;
                    case 36:
                    case 37:
                    case 38:
                    case 39:
                    case 40:
                    case 41:
                    case 42:
                    case 43:
                    case 44:
                    case 45:
                    case 46:
                    case 47:
                        rc = 16759739;
                        break;
                }
                // A single pixel per map cell. Cells whose rc stayed -1 are not drawn.
                if (rc >= 0) {
                    m_tug.setPixel(xBase + j, y - i, rc);
                }
            }
        }
        //線路
        int r;
        for (r = 0; r < Rail.size(); r++) {
            if (Rail.isValid(r) == 0) {
                continue;
            }
            // The color priority is as follows. A block occupied by a train (when m_sba[12] is
            // set) takes the train color, then speed coloring (m_sba[14]), then elevated rails,
            // then the default.
            if (m_sba[12] != 0 && Heisoku.m_ti[(int)Rail.m_iHS[r]] >= 0) {
                rc = Train.m_Clr[(int)Heisoku.m_ti[(int)Rail.m_iHS[r]]];
            } else if (m_sba[14] != 0) {
                rc = getRailColor(r);
            } else if (Rail.isElevated(r) != 0) {
                rc = 16772846;
            } else {
                rc = 16777215;
            }
            m_tug.setColor(rc);
            // Rail endpoints are in rail units, and dividing by m_swa[6] brings them to map-cell
            // pixels. This is the same scale used for the terrain above.
            g.drawLine(xBase + Rail.m_iFX[r] / m_swa[6], y - Rail.m_iFY[r] / m_swa[6], xBase + Rail.m_iTX[r] / m_swa[6], y - Rail.m_iTY[r] / m_swa[6]);
        }
        //列車
        int t, m;
        if (m_sba[12] != 0) {
            for (t = 0; t < Train.size(); t++) {
                if (Train.isArrange(t) == 0) {
                    continue;
                }
                m_tug.setColor(Train.m_Clr[t]);
                // Each car position returned by getRCY/getRCX becomes one pixel. The loop ends at
                // the first m whose getRSIndex is negative.
                for (m = 0; Train.getRSIndex(t, m) >= 0; m++) {
                    m_tug.setPixel(xBase + Train.getRCX(t, m) / m_swa[6], y - Train.getRCY(t, m) / m_swa[6]);
                }
            }
        }
        //設置予定の範囲
        size = getPutSizeY();
        x = getPutSizeX();
        m_tug.setColor(16777215);
        // Outlines the planned placement area, width getPutSizeX and height getPutSizeY, centered
        // on the cursor cell m_swa[5], m_swa[4].
        g.drawRect(xBase + m_swa[5] - x / 2, y - m_swa[4] - size / 2, x, size);
    }

    /// <summary>
    /// 設置予定を更新する。
    /// </summary>
    public void renewPutObj(int ig, int ry, int rx) {
        int i, j, mx, my, typ, num;
        // Resets the planned object list ig at the rail position, then scans a block of map cells
        // starting at the cell holding (ry, rx).
        m_poa[ig].init(ry, rx);
        my = getMYfromRY(ry);
        mx = getMXfromRX(rx);
        // The scan size is how many map cells 800 rail units cover on each axis, walked from the
        // far corner back to (my, mx).
        for (i = getMYfromRY(800) - 1; i >= 0; i--) {
            for (j = getMXfromRX(800) - 1; j >= 0; j--) {
                int y = my + i;
                int x = mx + j;
                num = Map.getTyp(y, x);
                // Only type 4 cells for which Map.isHorizontal is nonzero get an object.
                if (num == 4 && Map.isHorizontal(y, x) != 0) {
                    // The angle comes from the cell parity. Even x gives 0 and odd x gives 90, and
                    // odd y then turns it to 270 - typ. For example, x = 3 and y = 5 gives 90,
                    // then 180.
                    typ = (x & 1) * 90;
                    if ((y & 1) != 0) {
                        typ = 270 - typ;
                    }
                    // Adds an object of kind 24 at the cell's height, positioned at the cell
                    // center in rail units (cell * m_swa[6] + half a cell).
                    m_poa[ig].add(24, Map.getAZ(y, x), y * m_swa[6] + m_swa[6] / 2, x * m_swa[6] + m_swa[6] / 2, typ);
                }
            }
        }
    }

    /// <summary>
    /// 3Dの背景の近くの位置Y
    /// </summary>
    public float get3DPosY() {
        // Point on a circle of radius 13856 at angle m_swa[3]. get3DVY and get3DVX return the unit
        // direction for the same angle.
        return (float)(FastMath.sin(m_swa[3]) * 13856d);
    }

    /// <summary>
    /// 3Dの背景の近くの位置X
    /// </summary>
    public float get3DPosX() {
        return (float)(FastMath.cos(m_swa[3]) * 13856d);
    }

    /// <summary>
    /// 3Dの背景の近くのベクトルY
    /// </summary>
    public float get3DVY() {
        return FastMath.sin(m_swa[3]);
    }

    /// <summary>
    /// 3Dの背景の近くのベクトルX
    /// </summary>
    public float get3DVX() {
        return FastMath.cos(m_swa[3]);
    }

    /// <summary>
    /// 線路の色
    /// </summary>
    public int getRailColor(int rn) {
        return getRailColor_spd(Rail.m_spd[rn]);
    }

    /// <summary>
    /// 速度の色を求める。
    /// </summary>
    public int getRailColor_spd(int spd) {
        int ret;
        // The OR constant forces fixed bits on every result, while the masked term varies with
        // spd. For spd = 0 the term is 1998335 & 8355839 = 1998335, and ORing gives 10419711.
        int sum = 8421376;
        sum |= spd * 198672 + 1998335 & 8355839;
        ret = sum;
        return ret;
    }

    /// <summary>
    /// 線路の色をセットする。
    /// </summary>
    public void setRailColor(int c) {
        // Overwrites only the first entry of m_prRail2's color array.
        m_prRail2.getColorArray()[0] = c;
    }

    //msg
    /// <summary>
    /// 表示する。
    /// </summary>
    public unsafe void putMsg(sbyte* s, int t) {
        J_String jstr = null;
        // Wraps the raw byte string in a J_String, copies it, and passes the copy to the J_String
        // overload.
        jstr = new J_String(s);
        J_String s2 = new J_String(jstr);
        putMsg(s2, t);
    }

    public void putMsg(J_String s, int t) {
        // Stores its own copy in row 0 of the message window, and keeps t in m_iMsgWait.
        J_String jstr = new J_String(s);
        TUWnd.setString(m_iWndMsg, 0, jstr);
        m_iMsgWait = t;
    }

    //dia
    /// <summary>
    /// ダイヤの範囲を二段に分けて描画。
    /// </summary>
    public void putDiaData_plan(int y, int x, int f, int t) {

        // The 144 slots are drawn as two rows of 72, so a range crossing slot 72 is split at the
        // row break. For example, f = 70 and t = 75 becomes 70–71 and 72–75.
        if (f < 72 && t >= 72) {
            putDiaData_plan_main(y, x, f, 71);
            putDiaData_plan_main(y, x, 72, t);
        } else {
            putDiaData_plan_main(y, x, f, t);
        }
    }

    /// <summary>
    /// ダイヤの範囲を描画。
    /// </summary>
    public void putDiaData_plan_main(int y, int x, int f, int t) {
        // Slots 72 and up go to the second row, placed 10 cells lower, with indices rebased to 0.
        // The caller must keep f and t on the same row.
        if (f >= 72) {
            f = f - 72;
            t = t - 72;
            y = y + m_iDiaSizeY * 10;
        }
        // Fills slots f..t inclusive, 3 cells tall, inset one pixel on each side so neighboring
        // runs stay visually separate.
        m_tug.m_g.fillRect(x + f * m_iDiaSizeX + 1, y + 1, m_iDiaSizeX * (t - f + 1) - 2, m_iDiaSizeY * 3 - 2);
    }

    /// <summary>
    /// ダイヤの目盛りの作成
    /// </summary>
    public void putDiaGraduation() {
        int i, j;
        // tmp is the grid's left edge, three slot widths in from the window. putDiaData uses the
        // same origin, so the bands line up with this grid.
        int tmp = TUWnd.m_iaX[m_iWndDiaM] + m_iDiaSizeX * 3;
        m_tug.setColor(16777215);
        int y, x;
        // Draws one grid per row of 72 slots. The second grid is 10 cells lower, matching
        // putDiaData_plan_main.
        for (i = 0; i < 2; i++) {
            y = TUWnd.m_iaY[m_iWndDiaM] + m_fontM.getHeight() + m_iDiaSizeY + m_iDiaSizeY * i * 10;
            // Here x is a vertical offset and takes only the values 0 and 4 cells, giving a top
            // and bottom line.
            for (x = 0; x <= m_iDiaSizeY * 4; x = x + m_iDiaSizeY * 4) {
                m_tug.m_g.drawLine(tmp, y + x, tmp + m_iDiaSizeX * 72, y + x);
            }
            // A tick every 3 slots makes 25 ticks across 72 slots. Every 12 slots a second line
            // one pixel to the right thickens the tick.
            for (j = 0; j <= m_iDiaSizeX * 72; j = j + m_iDiaSizeX * 3) {
                m_tug.m_g.drawLine(tmp + j, y, tmp + j, y + m_iDiaSizeY * 4);
                if (j % (m_iDiaSizeX * 3 * 4) == 0) {
                    m_tug.m_g.drawLine(tmp + j + 1, y, tmp + j + 1, y + m_iDiaSizeY * 4);
                }
            }
        }
    }

    /// <summary>
    /// ダイヤの表の作成
    /// </summary>
    public void putDiaMain() {
        //hyou
        for (int rep = 0; rep < 7; rep++) {
            // Positions 14 text items, indexed as station * 7 + rep. The vertical step uses
            // m_iDiaSizeX times 12 per rep.
            for (int station = 0; station < 2; station++) {
                int y = m_iDiaSizeX * rep * 12 + 3;
                // Items in the first column with rep below 5 are lowered by a quarter of the small
                // font height.
                if (station == 0 && rep < 5) {
                    y = y + m_fontS.getHeight() / 4;
                }
                TUWnd.setTextX(m_iWndDiaM, station * 7 + rep, y);
            }
        }
        // The window is drawn with the small font, then the font from getDJFont is restored for
        // later drawing.
        m_tug.setFont(m_fontS);
        TUWnd2.put(m_iWndDiaM);
        m_tug.setFont(getDJFont());
        //hoshi
        putDiaGraduation();
    }

    /// <summary>
    /// 分岐点のダイヤ・状態の更新
    /// </summary>
    public void putPointDia() {

        putDiaMain();
        // Takes the 18-entry slice of Bunki.m_sbaDia for the selected point (offset m_iIdx * 18).
        // putDiaData reads 144 entries from offset 0 of the converted array.
        putDiaData(toASBFromABit(Bunki.m_sbaDia, m_iIdx * 18, 18), 0);
        // The bottom window depends on m_bBunkiDia: zero shows the command window, nonzero shows
        // the dia window.
        if (m_bBunkiDia == 0) {
            TUWnd2.put(m_iWndPointCmd);
        } else {
            TUWnd2.put(m_iWndPointDia);
        }
    }

    /// <summary>
    /// ホームのダイヤ・状態の更新
    /// </summary>
    public void putFormDia() {
        putDiaMain();
        // Each form owns 144 entries in Form.m_DD, so the selected form starts at m_iIdx * 144.
        putDiaData(Form.m_DD, m_iIdx * 144);
        // Fills the text rows before the windows are drawn, so each window shows current values.
        putStationState(m_iWndStationNameS, Form.m_st[m_iIdx]);
        putFormState();
        TUWnd2.put(m_iWndStationNameS);
        TUWnd2.put(m_iWndForm_p);
        if (m_bFormDia == 0) {
            TUWnd2.put(m_iWndFormCmd);
        } else {
            TUWnd2.put(m_iWndFormDia);
        }
    }

    /// <summary>
    /// 駅のウィンドウの表示
    /// </summary>
    public void putStation() {
        // Fills the station name window first, then draws it together with the station panel and
        // command windows.
        putStationState(m_iWndStationName, searchStationIndex());
        TUWnd2.put(m_iWndStationName);
        TUWnd2.put(m_iWndStation_p);
        TUWnd2.put(m_iWndStationCmd);
    }

    /// <summary>
    /// その座標が画面内かどうか。
    /// </summary>
    public byte isScreen(int y, int x) {
        byte ret;
        // Returns 1 only when 0 <= y < frame height and 0 <= x < frame width.
        if (y < 0) {
            ret = 0;
        } else if (y >= Frame.getHeight()) {
            ret = 0;
        } else if (x < 0) {
            ret = 0;
        } else if (x >= Frame.getWidth()) {
            ret = 0;
        } else {
            ret = 1;
        }
        return ret;
    }

    /// <summary>
    /// 線路を太目に置く。
    /// </summary>
    public void putRail(int fz, int fy, int fx, int tz, int ty, int tx, int c, byte el) {
        // Display modes 0 and 1 draw at once in 2D. Mode 0 uses the fixed thin style (hs = 1), and
        // mode 1 uses the block-scaled style (hs = 0).
        if (m_sba[5] < 2) {
            byte hs;
            if (m_sba[5] == 0) {
                hs = 1;
            } else {
                hs = 0;
            }
            putRail2D(fy, fx, ty, tx, c, el, hs);
            putRailGrid2D(fy, fx, ty, tx);
        } else {
            // In other modes nothing is drawn here. The endpoints and color are stored, and
            // m_bPutRail3D is set so the 3D path can draw them; el is not stored.
            m_bPutRail3D = 1;
            m_iPutRailFZ = fz;
            m_iPutRailFY = fy;
            m_iPutRailFX = fx;
            m_iPutRailTZ = tz;
            m_iPutRailTY = ty;
            m_iPutRailTX = tx;
            m_iPutRailCol = c;
        }
    }

    /// <summary>
    /// 線路を2D画面で太目に置く。
    /// </summary>
    public void putRail2D(int rn, int c, byte el, byte hs) {
        putRail2D_main(rn, c, el, hs);
        // putRail2D_main does not draw the grid marks, so this wrapper adds them from the rail's
        // endpoints.
        putRailGrid2D(Rail.m_iFY[rn], Rail.m_iFX[rn], Rail.m_iTY[rn], Rail.m_iTX[rn]);
    }

    /// <summary>
    /// 線路を2D画面で太目に置く。
    /// </summary>
    public void putRail2D(int fy, int fx, int ty, int tx, int c, byte el, byte hs) {
        int fpy, fsx, tpy, tsx;
        // Rail coordinates are converted to screen coordinates once and shared by every stroke
        // below.
        fpy = getPYfromRY(fy);
        fsx = getSXfromRX(fx);
        tpy = getPYfromRY(ty);
        tsx = getSXfromRX(tx);
        if (hs != 0) {
            // The elevated style is drawn as nested strokes. A 13-wide color-0 stroke, then a
            // 9-wide color stroke, then a 7-wide color-0 stroke leave two thin colored edges, and
            // the 3-wide center line follows.
            if (el != 0) {
                m_tug.setColor(0);
                m_tug.drawLineD(fsx, fpy, tsx, tpy, 13f);
                m_tug.setColor(c);
                m_tug.drawLineD(fsx, fpy, tsx, tpy, 9f);
                m_tug.setColor(0);
                m_tug.drawLineD(fsx, fpy, tsx, tpy, 7f);
            }
            m_tug.setColor(c);
            m_tug.drawLineD(fsx, fpy, tsx, tpy, 3f);
        } else {
            int whsz, insz, elsz;
            if (el != 0) {
                m_tug.setColor(11158562);
                // Widths scale with m_iBlockSize within fixed limits. The elevated band is max(6,
                // bs*2/3) capped at 28, the body is max(4, bs*3/5) capped at 24, and the center is
                // max(3, bs*3/10) capped at 12. For example, bs = 20 gives 13, 12 and 6.
                if (28 < (((6 > (m_iBlockSize * 2 / 3)) ? 6 : (m_iBlockSize * 2 / 3))))
                    elsz = 28;
                else
                    elsz = ((6 > (m_iBlockSize * 2 / 3)) ? 6 : (m_iBlockSize * 2 / 3));
                m_tug.drawLineD(fsx, fpy, tsx, tpy, elsz);
            }

            m_tug.setColor(c);
            if (24 < (((4 > (m_iBlockSize * 3 / 5)) ? 4 : (m_iBlockSize * 3 / 5))))
                insz = 24;
            else
                insz = ((4 > (m_iBlockSize * 3 / 5)) ? 4 : (m_iBlockSize * 3 / 5));
            m_tug.drawLineD(fsx, fpy, tsx, tpy, insz);

            m_tug.setColor(0);
            if (12 < (((3 > (m_iBlockSize * 3 / 10)) ? 3 : (m_iBlockSize * 3 / 10))))
                whsz = 12;
            else
                whsz = ((3 > (m_iBlockSize * 3 / 10)) ? 3 : (m_iBlockSize * 3 / 10));
            m_tug.drawLineD(fsx, fpy, tsx, tpy, whsz);
        }
    }

    /// <summary>
    /// 線路を2D画面で太目に置く。(置くリストから)
    /// </summary>
    public void putRail2D(int idx) {
        // Reads one put-list entry at offsets 0, 1, 2, 4, 5, 7 and 8 from idx. These are passed as
        // el, rt, hi, fy, fx, ty, tx to the seven-int putRail2D_main. Offsets 3 and 6 are not
        // used.
        putRail2D_main(Rail.m_iaPutList[idx], Rail.m_iaPutList[idx + 1], Rail.m_iaPutList[idx + 2], Rail.m_iaPutList[idx + 4], Rail.m_iaPutList[idx + 5], Rail.m_iaPutList[idx + 7], Rail.m_iaPutList[idx + 8]);
    }

    /// <summary>
    /// 線路を2D画面で太目に置く。
    /// </summary>
    public void putRail2D_main(int rn, int c, byte el, byte hs) {
        if (Rail.isValid(rn) == 0)
            return;

        // Speed coloring only replaces the default color 16777215, so a caller-chosen color is
        // kept.
        if (m_sba[14] != 0 && c == 16777215) {
            c = getRailColor(rn);
        }

        int insz;
        if (hs != 0) {
            // In the thin style an occupied block recolors the whole rail with the train color.
            if (m_sba[12] != 0) {
                int ti;
                ti = Heisoku.m_ti[(int)Rail.m_iHS[rn]];
                if (ti >= 0) {
                    c = Train.m_Clr[ti];
                }
            }
            putRail2D(Rail.m_iFY[rn], Rail.m_iFX[rn], Rail.m_iTY[rn], Rail.m_iTX[rn], c, el, hs);
        } else {
            // In the block-scaled style the rail is drawn normally, then a train-colored core is
            // laid on top if its block holds a train.
            putRail2D(Rail.m_iFY[rn], Rail.m_iFX[rn], Rail.m_iTY[rn], Rail.m_iTX[rn], c, el, hs);
            if (m_sba[12] == 0)
                return;
            int ti = Heisoku.m_ti[(int)Rail.m_iHS[rn]];
            if (ti < 0)
                return;
            m_tug.setColor(Train.m_Clr[ti]);
            // The core width is max(2, bs*3/10), with no upper cap, unlike the capped center
            // stroke in putRail2D.
            if (2 <= (m_iBlockSize * 3 / 10)) {
                insz = m_iBlockSize * 3 / 10;
            } else {
                insz = 2;
            }
            m_tug.drawLineD(getSXfromRX(Rail.m_iFX[rn]), getPYfromRY(Rail.m_iFY[rn]),
                getSXfromRX(Rail.m_iTX[rn]), getPYfromRY(Rail.m_iTY[rn]), insz);
        }
    }

    /// <summary>
    /// 線路を2D画面で太目に置く。
    /// </summary>
    public void putRail2D_main(int el, int rt, int hi, int fy, int fx, int ty, int tx) {
        int fpy, fsx, tpy, tsx, wc, rc, inc;
        fpy = getPYfromRY(fy);
        fsx = getSXfromRX(fx);
        tpy = getPYfromRY(ty);
        tsx = getSXfromRX(tx);
        int wsz, insz, elsz;
        // Uses the same two styles as putRail2D, but takes the speed (rt) and block index (hi)
        // directly instead of reading them from a rail. A hi below 0 means no block, and Heisoku
        // is not consulted.
        if (m_sba[5] == 0) {
            wc = 16777215;
            if (m_sba[14] != 0)
                wc = getRailColor_spd(rt);
            if (m_sba[12] != 0 && hi >= 0) {
                int ti;
                ti = Heisoku.m_ti[(int)hi];
                if (ti >= 0) {
                    wc = Train.m_Clr[ti];
                }
            }
            if (el > 0) {
                m_tug.setColor(0);
                m_tug.drawLineD(fsx, fpy, tsx, tpy, 13f);
                m_tug.setColor(wc);
                m_tug.drawLineD(fsx, fpy, tsx, tpy, 9f);
                m_tug.setColor(0);
                m_tug.drawLineD(fsx, fpy, tsx, tpy, 7f);
            }
            m_tug.setColor(wc);
            m_tug.drawLineD(fsx, fpy, tsx, tpy, 3f);
            putRailGrid2D(fy, fx, ty, tx);
        } else {
            if (el > 0) {
                m_tug.setColor(11158562);
                if (28 < (((6 > (m_iBlockSize * 2 / 3)) ? 6 : (m_iBlockSize * 2 / 3))))
                    elsz = 28;
                else
                    elsz = ((6 > (m_iBlockSize * 2 / 3)) ? 6 : (m_iBlockSize * 2 / 3));
                m_tug.drawLineD(fsx, fpy, tsx, tpy, elsz);
            }

            // The body color is the default or the speed color. Only the center stroke shows the
            // occupying train.
            rc = 16777215;
            if (m_sba[14] != 0) {
                rc = getRailColor_spd(rt);
            }

            m_tug.setColor(rc);
            if (24 < (((4 > (m_iBlockSize * 3 / 5)) ? 4 : (m_iBlockSize * 3 / 5))))
                insz = 24;
            else
                insz = ((4 > (m_iBlockSize * 3 / 5)) ? 4 : (m_iBlockSize * 3 / 5));
            m_tug.drawLineD(fsx, fpy, tsx, tpy, insz);

            // Without an occupying train the center stroke uses color 0.
            inc = 0;
            if (m_sba[12] != 0 && hi >= 0) {
                int ti;
                ti = Heisoku.m_ti[(int)hi];
                if (ti >= 0) {
                    inc = Train.m_Clr[ti];
                }
            }
            m_tug.setColor(inc);
            if (12 < (((3 > (m_iBlockSize * 3 / 10)) ? 3 : (m_iBlockSize * 3 / 10))))
                wsz = 12;
            else
                wsz = ((3 > (m_iBlockSize * 3 / 10)) ? 3 : (m_iBlockSize * 3 / 10));
            m_tug.drawLineD(fsx, fpy, tsx, tpy, wsz);
            putRailGrid2D(fy, fx, ty, tx);
        }
    }

    /// <summary>
    /// 線路（作成中）のグリッドラインを2D画面で太目に置く。
    /// </summary>
    public void putRailGrid2D(int fy, int fx, int ty, int tx) {
        // Grid marks are only drawn when m_bRailGrid is set.
        if (m_bRailGrid == 0)
            return;
        int k, j, sx, y, x, yc, xc, gcd;
        yc = ty - fy;
        xc = tx - fx;
        // Dividing the span by the GCD of its two differences gives the smallest integer step
        // along the line. For example, (0,0) to (40,60) has GCD 20, giving a step of (2,3) and 21
        // points. The loop stops only when a point lands exactly on (ty, tx).
        gcd = TUJLib.getGCD(yc, xc);
        int blocky, blockx;
        blocky = yc / gcd;
        blockx = xc / gcd;
        m_tug.setColor(16711680);
        for (k = 0; ; k++) {
            y = fy + blocky * k;
            x = fx + blockx * k;
            // A point is marked only when both coordinates are multiples of m_swa[7]. The mark is
            // two nested squares, 5 and 3 pixels wide.
            if (y / m_swa[7] * m_swa[7] == y && x / m_swa[7] * m_swa[7] == x) {
                j = getPYfromRY(y);
                sx = getSXfromRX(x);
                m_tug.m_g.drawRect(sx - 2, j - 2, 5, 5);
                m_tug.m_g.drawRect(sx - 1, j - 1, 3, 3);
            }
            if (y == ty && x == tx) {
                break;
            }
        }
    }

    /// <summary>
    /// 信号を2D画面に置く。
    /// </summary>
    public void putSignal2D(int rn) {
        int[] c = null;
        int i, type;
        int sig = Rail.getSignal(rn);
        // Rails without a signal (getSignal returns -1) draw nothing.
        if (sig == -1)
            return;
        c = Rail.getStartRYX(rn);

        // Converts the rail angle to i = 360 - angle and moves bs/8 from the start point in that
        // direction.
        i = 360 - (int)(double)(Rail.getAngle(rn));
        c[0] = getPYfromRY(c[0]) + (int)((double)FastMath.sin(i) * (double)(float)m_iBlockSize / 8d);
        c[1] = getSXfromRX(c[1]) + (int)((double)FastMath.cos(i) * (double)(float)m_iBlockSize / 8d);
        // Turns 270 degrees from that direction and moves bs/5 sideways, so the lamp sits beside
        // the track.
        i = (i + 270) % 360;
        c[0] = c[0] + (int)((double)FastMath.sin(i) * (double)(float)m_iBlockSize / 5d);
        c[1] = c[1] + (int)((double)FastMath.cos(i) * (double)(float)m_iBlockSize / 5d);
        type = Signal.m_st[sig];
        // Only states 0 and 5 set a color. Any other state draws with whatever color m_tug already
        // holds.
        switch (type) {
            case 0:
                m_tug.setColor(16711680);
                break;
            case 5:
                m_tug.setColor(65280);
                break;
        }
        // The lamp is a square of side max(1, bs/6), offset by bs/10 up and left from the computed
        // point.
        m_tug.m_g.fillRect(c[1] - m_iBlockSize / 10, c[0] - m_iBlockSize / 10, ((1 > (m_iBlockSize / 6)) ? 1 : (m_iBlockSize / 6)), ((1 > (m_iBlockSize / 6)) ? 1 : (m_iBlockSize / 6)));
    }

    /// <summary>
    /// 列車一覧の窓を画面の高さに合わせて作る。
    /// </summary>
    public void createTrainList() {
        // A nonzero handle means an old list window exists, and it is erased before a new one is
        // made.
        if (m_iWndTrainList != 0) {
            TUWnd2.erase(m_iWndTrainList);
        }
        // The row count fits the frame height at 13 units per row, and is clamped to between 1 and
        // Train.m_max. For example, height 600 with font size 12 gives (600 - 60) / 13 = 41.
        int rt = (Frame.getHeight() * 12 / getFontSize() - 60) / 13;
        if (rt > Train.m_max) {
            rt = Train.m_max;
        }
        if (rt < 1) {
            rt = 1;
        }
        m_iWndTrainList = TUWnd2.add(0x2000 | 14, 0x2000 | 4, 0x2000 | (rt * 13 + 4), 0x2000 | 268, 0);
        TUWnd2.m_iaF[m_iWndTrainList] = 16777215;
        // Adds one text row per visible line. putTrainList later fills them, stopping at the first
        // missing row.
        for (int r = 0; r < rt; r++) {
            TUWnd2.addText(m_iWndTrainList, 0x2000 | (r * 13 + 2), 0x2000 | 2, 16777215, 0, toJ_String(""));
        }
        // Keeps the cursor row inside the new row count, and pulls the scroll start back so the
        // last page is full. Since rt is at most m_max, m_iTrainS is never set below zero here.
        if (m_iTrainC >= rt) {
            m_iTrainC = rt - 1;
        }
        if (m_iTrainS > Train.m_max - rt) {
            m_iTrainS = Train.m_max - rt;
        }
        // Marks the cursor row by swapping its text color.
        TUWnd.swapTextColor(m_iWndTrainList, m_iTrainC);
    }

    /// <summary>
    /// 列車一覧の各行（番号・名前・状態・今日の収支）。空き番号は購入に使う。
    /// </summary>
    public void putTrainList() {
        J_String a = null;
        for (int r = 0; TUWnd.getText(m_iWndTrainList, r) != -1; r++) {
            // Each row shows train number m_iTrainS + r, starting from 1. Numbers with no train
            // show the empty label.
            int no = m_iTrainS + r;
            int ti = Train.toIndex(no);
            IntToString(ref a, no + 1, 2, 48);
            a.op_AdditionAssignment(" ");
            if (ti < 0) {
                a.op_AdditionAssignment("（空き）");
            } else {
                J_String b = Train.getName(ti, 0);
                a.op_AdditionAssignment(b);
                // Pads the name to Dia.LSZ by its encoded byte length, not its character count, so
                // the columns stay aligned for multibyte names.
                a.op_AdditionAssignment("".PadRight(Dia.LSZ - b.getBytes().Length));
                a.op_AdditionAssignment(getTrainState(ti));
                J_String c = null;
                // Today's income is divided by 300000 before formatting.
                LongToFundString(ref c, Train.m_IncomeD[ti] / 300000, 14);
                a.op_AdditionAssignment(c);
            }
            TUWnd.setString(m_iWndTrainList, r, a);
        }
    }

    /// <summary>
    /// 列車の状態（未配置・駅名・走行中）
    /// </summary>
    public string getTrainState(int ti) {
        // Placement is checked before stopping, so an unplaced train always reports unplaced. Each
        // result ends in two spaces so the text after it lines up.
        if (Train.isNonPlacement(ti) != 0) {
            return "未配置  ";
        }
        if (Train.isStopStation(ti) != 0) {
            return "停車中  ";
        }
        return "走行中  ";
    }

    /// <summary>
    /// 購入できる車両の一覧（名前・最高速度・1両の価格）
    /// </summary>
    public void putBuyTrainList() {
        J_String a = null;
        // Shows one spec per window row, starting from m_iBuyTrainS.
        for (int r = 0; TUWnd.getText(m_iWndBuyTrainList, r) != -1; r++) {
            int t = m_iBuyTrainS + r;
            a = toJ_String(Train.m_sSpecName[t].PadRight(8 - Train.m_sSpecName[t].Length));
            J_String b = null;
            IntToString(ref b, Train.m_swSpecSpeed[t], 4, 32);
            a.op_AdditionAssignment(b);
            a.op_AdditionAssignment("km/h");
            LongToFundString(ref b, Train.getPrice(t), 14);
            a.op_AdditionAssignment(b);
            TUWnd.setString(m_iWndBuyTrainList, r, a);
        }
    }

    /// <summary>
    /// 列車の諸元（m_iTrainIdx）
    /// </summary>
    public void putTrainPrm() {
        int ti = m_iTrainIdx;
        J_String a = null;
        // Fills rows 0–7 of the parameter window: name, cars and top speed, passengers, state,
        // today, this month, this year, and value.
        TUWnd.setString(m_iWndTrainPrm, 0, Train.getName(ti, 0));
        IntToString(ref a, Train.m_rc[ti], 2, 32);
        a.op_AdditionAssignment("両編成  最高");
        J_String b = null;
        // getMaxSP_km is divided by 10 before display.
        IntToString(ref b, Train.getMaxSP_km(ti) / 10, 4, 32);
        a.op_AdditionAssignment(b);
        a.op_AdditionAssignment("km/h");
        TUWnd.setString(m_iWndTrainPrm, 1, a);
        a = toJ_String("乗客");
        IntToString(ref b, Train.m_iPassenger[ti], 5, 32);
        a.op_AdditionAssignment(b);
        a.op_AdditionAssignment("人 /");
        IntToString(ref b, Train.getCapacity(ti), 5, 32);
        a.op_AdditionAssignment(b);
        a.op_AdditionAssignment("人");
        TUWnd.setString(m_iWndTrainPrm, 2, a);
        a = toJ_String(getTrainState(ti));
        // The form name is appended only while the train is stopped at a station.
        if (Train.isStopStation(ti) != 0) {
            a.op_AdditionAssignment(Station.getName_Form(Train.m_NF[ti]));
        }
        TUWnd.setString(m_iWndTrainPrm, 3, a);
        a = toJ_String("今日");
        LongToFundString(ref b, Train.m_IncomeD[ti] / 300000, 16);
        a.op_AdditionAssignment(b);
        TUWnd.setString(m_iWndTrainPrm, 4, a);
        a = toJ_String("今月");
        LongToFundString(ref b, Train.m_IncomeM[ti] / 300000, 16);
        a.op_AdditionAssignment(b);
        TUWnd.setString(m_iWndTrainPrm, 5, a);
        a = toJ_String("今年");
        LongToFundString(ref b, Train.m_IncomeY[ti] / 300000, 16);
        a.op_AdditionAssignment(b);
        TUWnd.setString(m_iWndTrainPrm, 6, a);
        a = toJ_String("評価");
        LongToFundString(ref b, Train.getValue(ti, getYM()), 16);
        a.op_AdditionAssignment(b);
        TUWnd.setString(m_iWndTrainPrm, 7, a);
    }

    /// <summary>
    /// 旅行者の諸元（m_iIdx）
    /// </summary>
    public void putTravelerPrm() {
        int n = m_iIdx;
        J_String a = null;
        IntToString(ref a, Traveler.m_swNP[n], 5, 32);
        a.op_AdditionAssignment("人");
        TUWnd.setString(m_iWndTravelerPrm, 0, a);
        a = toJ_String("");
        // The start and end station names are shown only when Destination.isTrain is nonzero for
        // the traveler's destination. Otherwise row 1 is set to an empty string.
        if (Destination.isTrain(Traveler.m_swDI[n]) != 0) {
            a.op_AdditionAssignment(Traveler.getStationName(n, 0));
            a.op_AdditionAssignment("→");
            a.op_AdditionAssignment(Traveler.getStationNameEnd(n));
        }
        TUWnd.setString(m_iWndTravelerPrm, 1, a);
        int ft = Traveler.m_sdwFT[n];
        // m_sdwFT sets the state. int.MinValue means waiting at a station, any other negative
        // value means riding a train, and zero or more means walking.
        TUWnd.setString(m_iWndTravelerPrm, 2, toJ_String(ft == int.MinValue ? "駅で待っている" : ft < 0 ? "列車に乗っている" : "歩いている"));
    }

    /// <summary>
    /// 駅の名前と状況（窓の文字の数だけ書く）
    /// </summary>
    public void putStationState(int wnd, int st) {
        TUWnd.setString(wnd, 0, Station.getName(st));
        // The name is always written. Windows with fewer than 3 rows, or invalid stations, get
        // nothing more.
        if (TUWnd.getTextCount(wnd) < 3 || Station.isValid(st) == 0) {
            return;
        }
        J_String a = toJ_String("待ち");
        J_String b = null;
        IntToString(ref b, Station.getWaitingNum(st), 6, 32);
        a.op_AdditionAssignment(b);
        a.op_AdditionAssignment("人");
        TUWnd.setString(wnd, 1, a);
        a = toJ_String("先月");
        IntToString(ref b, Station.m_PLM[st], 7, 32);
        a.op_AdditionAssignment(b);
        a.op_AdditionAssignment("人 今月");
        IntToString(ref b, Station.m_PTM[st], 7, 32);
        a.op_AdditionAssignment(b);
        a.op_AdditionAssignment("人");
        TUWnd.setString(wnd, 2, a);
    }

    /// <summary>
    /// 駅で待っている人（行き先の駅と人数）と駅の状態
    /// </summary>
    public void putStationWait() {
        // The list holds (station, count) pairs.
        int[] a = Traveler.getStationWaitingList(m_iIdx);
        for (int i = 0; i < TUWnd.getTextCount(m_iWndStationWait); i++) {
            J_String b = new J_String();
            // Rows beyond the last pair are set to an empty string, which clears any text left
            // from an earlier station.
            if (i * 2 < a.Length) {
                b = Station.getName(a[i * 2]);
                b.op_AdditionAssignment("".PadRight(Dia.LSZ - b.getBytes().Length) + a[i * 2 + 1].ToString().PadLeft(6) + "人");
            }
            TUWnd.setString(m_iWndStationWait, i, b);
        }
        TUWnd.setString(m_iWndStationState, 0, toJ_String("住宅の発展" + Station.m_PDH[m_iIdx].ToString().PadLeft(8)));
        TUWnd.setString(m_iWndStationState, 1, toJ_String("事務所の発展" + Station.m_PDO[m_iIdx].ToString().PadLeft(6)));
        TUWnd.setString(m_iWndStationState, 2, toJ_String("先月の乗降" + Station.m_PLM[m_iIdx].ToString().PadLeft(7) + "人"));
        TUWnd.setString(m_iWndStationState, 3, toJ_String("今月の乗降" + Station.m_PTM[m_iIdx].ToString().PadLeft(7) + "人"));
    }

    /// <summary>
    /// ホームの状況（m_iWndForm_p が状態か資産か）
    /// </summary>
    public void putFormState() {
        int fo = m_iIdx;
        J_String a = null;
        J_String b = null;
        // Which window m_iWndForm_p points to picks the content: the state window or the assets
        // window.
        if (m_iWndForm_p == m_iWndFormState) {
            IntToString(ref a, Form.m_no[fo], 2, 32);
            a.op_AdditionAssignment("番線  長さ");
            IntToString(ref b, FoBuild.getFormTotalLength(fo), 6, 32);
            a.op_AdditionAssignment(b);
            TUWnd.setString(m_iWndFormState, 0, a);
            string[] dd = { "発車なし", "折返し", "15秒停車", "5分停車", "通過" };
            // Slot p is 10 minutes long, so hour = p / 6 and minute = p % 6 * 10. For example, p =
            // 75 gives 12:30.
            int p = m_iDiaPos % 144;
            int v = Form.getDD(fo, p);
            a = null;
            createTimeString(ref a, p / 6, p % 6 * 10);
            a.op_AdditionAssignment("  ");
            // The low 3 bits pick the label. Values 5 to 7 fall back to the first label.
            a.op_AdditionAssignment(dd[(v & 7) < 5 ? (v & 7) : 0]);
            TUWnd.setString(m_iWndFormState, 1, a);
        } else {
            a = toJ_String("評価");
            LongToFundString(ref b, Form.getValue(fo, getYM()), 16);
            a.op_AdditionAssignment(b);
            TUWnd.setString(m_iWndFormAssets, 0, a);
            int gym = Form.getGYM(fo);
            // gym counts months. For example, 24003 gives 24003 / 12 - 1969 = 31 years and 24003 %
            // 12 + 1 = 4 for the month.
            TUWnd.setString(m_iWndFormAssets, 1, toJ_String("建設" + (gym / 12 - 1969) + "年" + (gym % 12 + 1) + "月"));
        }
    }

    /// <summary>
    /// ダイヤ表（144区間）の値を色の帯で描き、カーソルと範囲を示す。
    /// </summary>
    public void putDiaData(sbyte[] dd, int off) {
        int[] c = { 0x666666, 0xFF6666, 0x66FF66, 0xFFFF66, 0x6666FF };
        int y = TUWnd.m_iaY[m_iWndDiaM] + m_fontM.getHeight() + m_iDiaSizeY;
        int x = TUWnd.m_iaX[m_iWndDiaM] + m_iDiaSizeX * 3;
        int f = 0;
        // Merges equal neighboring entries into runs so each run is filled once. At i = 144 the
        // last run is always flushed. For example, ten 1s followed by 0s draws slots 0–9, then
        // 10–143.
        for (int i = 1; i <= 144; i++) {
            if (i < 144 && dd[off + i] == dd[off + f]) {
                continue;
            }
            int v = dd[off + f] & 7;
            // The color comes from the low 3 bits, and values of 5 or more use the first color.
            m_tug.setColor(c[v < 5 ? v : 0]);
            putDiaData_plan(y, x, f, i - 1);
            f = i;
        }
        m_tug.setColor(16777215);
        // Outlines the cursor slots from m_iDiaPF (when 0 or more) up to m_iDiaPos, stepping by
        // m_iDiaPS. Otherwise only m_iDiaPos is outlined. m_iDiaPS must be positive for this loop
        // to end.
        int p = m_iDiaPF >= 0 ? m_iDiaPF : m_iDiaPos;
        for (; p <= m_iDiaPos; p += m_iDiaPS) {
            int q = p % 144;
            // Each outline sits 3 cells below its row's band, in column q % 72 and row q / 72.
            m_tug.m_g.drawRect(x + q % 72 * m_iDiaSizeX, y + q / 72 * m_iDiaSizeY * 10 + m_iDiaSizeY * 3, m_iDiaSizeX - 1, m_iDiaSizeY - 1);
            m_tug.m_g.@lock();
        }
        J_String a = null;
        createTimeString(ref a, m_iDiaPos % 144 / 6, m_iDiaPos % 6 * 10);
        TUWnd.setString(m_iWndDiaTime, 0, a);
    }

    //propaty

    /// <summary>
    /// 車両のパラメータ。
    /// </summary>
    public void putCarPrm() {
    }

    /// <summary>
    /// メイン画面の高さ
    /// </summary>
    public int getMainHeight() {
        // Reserves three big-font line heights from the frame height.
        return Frame.getHeight() - getFontSizeBig() * 3;
    }

    /// <summary>
    /// 乗っている旅客のリストを作る。
    /// </summary>
    public void setTakeTrainInf() {
        // With no selected train (m_iTrainIdx below 0), the list and count are left unchanged.
        if (m_iTrainIdx < 0)
            return;
        m_iaTakeTrain = Traveler.getTakeTrainList(m_iTrainIdx);
        m_iTakeTrainNum = 0;
        // Sums the people count of every traveler group on the train.
        for (int i = m_iaTakeTrain.Length - 1; i >= 0; i--) {
            m_iTakeTrainNum += Traveler.m_swNP[m_iaTakeTrain[i]];
        }
        return;
    }

    /// <summary>
    /// 全資産
    /// </summary>
    public long getAssets() {
        return m_la[4] + m_la[6] + m_la[8] + m_la[10];
    }

    /// <summary>
    /// カーソルを列車の座標に合わせる。
    /// </summary>
    public void setCursorTrain() {
        // Both cursor coordinate pairs are set to the first car's position, and the 1000-times
        // copies in m_la are refreshed to match.
        m_sdwa[13] = m_sdwa[15] = Train.getRCY(m_iTrainIdx, 0);
        m_sdwa[14] = m_sdwa[16] = Train.getRCX(m_iTrainIdx, 0);
        m_lMCZ = Train.getRZ(m_iTrainIdx, 0) * 1000;
        m_la[17] = m_la[15] = m_sdwa[15] * 1000;
        m_la[18] = m_la[16] = m_sdwa[16] * 1000;
        // The cursor cell is m_la / 10 / m_swa[6] / m_swa[6]. For example, with m_swa[6] = 20 and
        // position 4000, this gives 4000000 / 10 / 20 / 20 = 1000.
        m_swa[4] = (short)(int)(m_la[15] / 10 / m_swa[6] / m_swa[6]);
        m_swa[5] = (short)(int)(m_la[16] / 10 / m_swa[6] / m_swa[6]);
    }

    /// <summary>
    /// カーソルを旅客の座標に合わせる。
    /// </summary>
    public byte setCursorTraveler() {
        byte ret;
        int[] c = null;
        // Returns 0 for an invalid traveler. A valid traveler returns 1 even when getRYX gives
        // null, and the cursor is then left where it was.
        if (Traveler.isValid(m_iIdx) == 0) {
            ret = 0;
        } else {
            c = Traveler.getRYX(m_iIdx);
            if (c == null) {
                ret = 1;
            } else {
                m_sdwa[13] = m_sdwa[15] = c[0];
                m_sdwa[14] = m_sdwa[16] = c[1];
                // The height comes from the map at the traveler's position. m_la[17] and [18] are
                // not updated here, unlike in setCursorTrain.
                m_lMCZ = (long)(Map.getZ_RYX((int)c[0], (int)c[1]) * 1000D);
                m_la[15] = m_sdwa[15] * 1000;
                m_la[16] = m_sdwa[16] * 1000;
                m_swa[4] = (short)(int)(m_la[15] / 10 / m_swa[6] / m_swa[6]);
                m_swa[5] = (short)(int)(m_la[16] / 10 / m_swa[6] / m_swa[6]);
                ret = 1;
            }
        }
        return ret;
    }

    /// <summary>
    /// 建物の段階の総和を求める。
    /// </summary>
    public void renewSumLv() {
        m_iSumHouseLv = m_iSumOfficeLv = 0;
        for (int i = 0; i < Building.size(); i++) {
            if (Building.isValid(i) == 0) {
                continue;
            }
            int n = Building.m_type[i];
            if (isHouse(n) != 0) {
                // Levels count from 1 at the first type of each range. House level is type - 24,
                // and office level is type - 36.
                m_iSumHouseLv += n - 25 + 1;
            }
            if (isOffice(n) != 0) {
                m_iSumOfficeLv += n - 37 + 1;
            }
        }
    }

    /// <summary>
    /// グリッドメッシュをすべて更新。
    /// </summary>
    public void setMapIdxAll() {
        int i, j;
        // Rebuilds the index grid in order. Buildings come first, then type 6 cells are reset to
        // -1, then form indices, then station buildings. A later loop overwrites what an earlier
        // one wrote in the same cell.
        for (i = 0; i < Building.size(); i++) {
            if (Building.isValid(i) != 0) {
                setMapIdx((int)Building.m_my[i], (int)Building.m_mx[i], i);
                // Each building also adds its type to the block that holds its cell, found by
                // dividing the cell coordinates by Map.m_bms.
                addBlockP(Building.m_my[i] / Map.m_bms, Building.m_mx[i] / Map.m_bms, Building.m_type[i]);
            }
        }
        for (i = 0; i < m_swa[0]; i++) {
            for (j = 0; j < m_swa[1]; j++) {
                if (getMapTyp(i, j) != 6) {
                    continue;
                }
                setMapIdx(i, j, -1);
            }
        }
        for (i = 0; i < FoBuild.size(); i++) {
            if (FoBuild.isValid(i) == 0) {
                continue;
            }
            // getUseMeshRail returns the cells a form's rail span covers, and each of them gets
            // the form's index.
            setMapIdx(Sub.getUseMeshRail((int)FoBuild.m_fy[i], (int)FoBuild.m_fx[i], (int)FoBuild.m_ty[i], (int)FoBuild.m_tx[i], 19), i);
        }
        for (i = 0; i < StBuild.size(); i++) {
            if (StBuild.isValid(i) == 0) {
                continue;
            }
            setMapIdx((int)StBuild.m_my[i], (int)StBuild.m_mx[i], i);
        }
    }

    /// <summary>
    /// DataInputStreamを読むラッパ。
    /// </summary>
    public int readDIS(DataInputStream dis, ref J_String s) {
        int ctr;
        sbyte[] buf = null;
        // Reads at most 4096 bytes, stopping at a zero byte. The zero is not counted or kept, so
        // "AB" followed by 0 returns 2.
        buf = new sbyte[4096];
        ctr = 0;
        try {
            for (; ctr < buf.Length; ctr++) {
                buf[ctr] = dis.readByte();
                if (buf[ctr] == 0)
                    break;
            }
            s = new J_String(buf, 0, ctr);
        } catch (Exception) {
        }
        return ctr;
    }

    /// <summary>
    /// DataInputStreamを読むラッパ。配列を埋める。
    /// </summary>
    public void readDIS(DataInputStream dis, long[] v) {
        try {
            for (int i = 0; i < v.Length; i++) {
                v[i] = dis.readLong();
            }
        } catch (Exception) {
        }
    }

    /// <summary>
    /// DataInputStreamを読むラッパ。配列を埋める。
    /// </summary>
    public void readDIS(DataInputStream dis, int[] v) {
        try {
            for (int i = 0; i < v.Length; i++) {
                v[i] = dis.readInt();
            }
        } catch (Exception) {
        }
    }

    /// <summary>
    /// DataInputStreamを読むラッパ。配列を埋める。
    /// </summary>
    public void readDIS(DataInputStream dis, short[] v) {
        try {
            dis.read(v);
        } catch (Exception) {
        }
    }

    /// <summary>
    /// DataInputStreamを読むラッパ。配列を埋める。
    /// </summary>
    public void readDIS(DataInputStream dis, sbyte[] v) {
        try {
            dis.read(v);
        } catch (Exception) {
        }
    }

    /// <summary>
    /// 最初のサイズで配列を作る。
    /// </summary>
    public long[] readDISAry(DataInputStream dis, long[] v) {
        // The prefix is a byte count, so it is divided by the element size (40 gives 5 longs). The
        // array is reallocated only if its length differs; otherwise the caller's array is
        // overwritten in place. A failure reading the prefix is not caught.
        int i = dis.readInt();
        if (i / 8 != v.Length) {
            v = new long[i / 8];
        }
        readDIS(dis, v);
        return v;
    }

    /// <summary>
    /// 最初のサイズで配列を作る。
    /// </summary>
    public int[] readDISAry(DataInputStream dis, int[] v) {
        int i = dis.readInt();
        if (i / 4 != v.Length) {
            v = new int[i / 4];
        }
        readDIS(dis, v);
        return v;
    }

    /// <summary>
    /// 最初のサイズで配列を作る。
    /// </summary>
    public short[] readDISAry(DataInputStream dis, short[] v) {
        int i = dis.readInt();
        if (i / 2 != v.Length) {
            v = new short[i / 2];
        }
        readDIS(dis, v);
        return v;
    }

    /// <summary>
    /// 最初のサイズで配列を作る。
    /// </summary>
    public sbyte[] readDISAry(DataInputStream dis, sbyte[] v) {
        int i = dis.readInt();
        if (i != v.Length) {
            v = new sbyte[i];
        }
        readDIS(dis, v);
        return v;
    }

    /// <summary>
    /// 範囲の線路の速度を変える。
    /// </summary>
    public void changeRail() {
        int i;
        if (m_iaRailList == null)
            return;
        // The rail list is grouped in fives, and the first value of each group is the rail number.
        for (i = 0; i < m_iaRailList.Length; i = i + 5) {
            int rn = m_iaRailList[i];
            // Rails already at the target speed are skipped and cost nothing.
            if (Rail.getSpd(rn) == m_iRailSpd)
                continue;
            Rail.setSpd(rn, m_iRailSpd);
            addFund(-getRailCost(Rail.length_cm(rn), m_iRailSpd));
        }
    }

    /// <summary>
    /// 範囲の線路を撤去する。
    /// </summary>
    public void removeRail() {
        int rn, j, i;
        int[] c = null;
        // Trains on the listed rails are taken off first, before their rails are removed.
        Train.setNonPlacement_Rail(m_iaRailList);
        for (i = 0; i < m_iaRailList.Length; i = i + 5) {
            rn = m_iaRailList[i];
            if (Rail.isValid(rn) == 0) {
                continue;
            }
            int my, mx, ny, nx;
            my = Rail.m_iFY[rn];
            mx = Rail.m_iFX[rn];
            ny = Rail.m_iTY[rn];
            nx = Rail.m_iTX[rn];
            // The rail's endpoints are read before Heisoku.removeRail is called for it.
            Heisoku.removeRail(rn);
            c = Sub.getUseMeshRail(my, mx, ny, nx, 19);
            // getUseMeshRail returns (y, x) pairs. Each cell loses its form index, and becomes
            // type 2 when no rail at any height remains in it.
            for (j = 0; j < c.Length; j = j + 2) {
                removeFoBuild_setIdx_main(c[j], c[j + 1]);
                if (Rail.getAllM_main(c[j], c[j + 1], -32768, 32767).Length == 0) {
                    setMapTyp(c[j], c[j + 1], 2);
                }
            }

            // Each removed rail costs a flat 20.
            addFund(-20L);

        }
        // Clears the cached passenger data once all rails are handled.
        m_iaTrainPassenger = null;
    }

    /// <summary>
    /// ホームを撤去する。そして列車を線路から外す。
    /// </summary>
    public void removeFoBuild() {
        int st, n;
        // The station is looked up at the form's midpoint before removal, so the lookup still
        // finds it.
        st = Station.searchStIndex_myx((m_iFY + m_iNY) / 2 / m_swa[6], (m_iFX + m_iNX) / 2 / m_swa[6]);
        // The returned value is converted to a cell count (divide by m_swa[6], plus one). That
        // count is the range cleared around both ends.
        n = Heisoku.removeFoBuild(m_iFZ, m_iFY, m_iFX, m_iNZ, m_iNY, m_iNX) / m_swa[6] + 1;
        removeFoBuild_setIdx(m_iFY / m_swa[6], m_iFX / m_swa[6], n);
        removeFoBuild_setIdx(m_iNY / m_swa[6], m_iNX / m_swa[6], n);
        Traveler.setTrainNonPlacement_RZYX(m_iFZ, m_iFY, m_iFX);
        Traveler.setTrainNonPlacement_RZYX(m_iNZ, m_iNY, m_iNX);
        // If removing the form left the station invalid, travelers tied to that station are
        // removed too.
        if (Station.isValid(st) == 0) {
            Traveler.remove_Station(st);
        }
    }

    /// <summary>
    /// ホームを撤去する。そして列車を線路から外す。
    /// </summary>
    public void removeFoBuild(int my, int mx) {
        byte n;
        int[] c = null;
        int sti = Station.searchStIndex_myx(my, mx);
        // Takes the rails in the cell with heights from 0 to 32767, ORs together the results of
        // removing each one's form, and tracks the longest rail as a cell count. For example,
        // lengths 300 and 500 with m_swa[6] = 100 give 4 and 6, so m is 6.
        c = Rail.getAllM(my, mx, 0, 32767);
        n = 0;
        int m, i;
        int ki;
        m = 0;
        for (i = 0; i < c.Length; i++) {
            n |= Heisoku.removeFoBuild_rail(c[i]);
            if (m <= Rail.length_cm(c[i]) / m_swa[6] + 1) {
                ki = Rail.length_cm(c[i]) / m_swa[6] + 1;
            } else {
                ki = m;
            }
            m = ki;
        }
        // If no rail reported a removal, the function returns before touching travelers or
        // indices.
        if (n == 0) {
            return;
        }
        if (Station.isValid(sti) == 0) {
            Traveler.remove_Station(sti);
        }
        removeFoBuild_setIdx(my, mx, m);
        return;

    }

}
