internal partial class MainCanvas : Canvas
{
    /// <summary>
    /// Each call either leaves an active vehicle view or, when none is active, may re-enter a
    /// locked one; only re-entry returns early, and every other path applies the display mode in
    /// m_sba[5]. A train view is left by negating m_iTrainView, which keeps its magnitude: 3
    /// becomes -3, and a later call with the train lock set and m_sba[5] equal to 4 calls
    /// startTrainView(3).
    /// </summary>
    public void change3D()
    {
        // Only one view state is undone per call, checked in the order train, traveler, car.
        if (m_iTrainView > 0)
        {
            m_iTrainView = -m_iTrainView;
        }
        else if (m_bTravelerView != 0)
        {
            m_bTravelerView = 0;
        }
        else if (m_bCarView != 0)
        {
            m_bCarView = 0;
        }
        else
        {
            // The three locks are tried in the same order and only when m_sba[5] is 4; the first
            // match repaints and returns without the mode switch below.
            if (m_bTrainLock != 0 && m_sba[5] == 4)
            {
                startTrainView(-m_iTrainView);
                m_bRepaint = 1;
                return;
            }
            if (m_bTravelerLock != 0 && m_sba[5] == 4)
            {
                startTravelerView();
                m_bRepaint = 1;
                return;
            }
            if (m_bCarLock != 0 && m_sba[5] == 4)
            {
                startCarView();
                m_bRepaint = 1;
                return;
            }
        }
        // Reached after leaving a view or when no lock applied; modes 2 and 3 share to3D, and any
        // value outside 0 to 3 falls to to2DH.
        if (m_sba[5] == 0)
        {
            to2D();
        }
        else if (m_sba[5] == 1)
        {
            toQV2();
        }
        else if (m_sba[5] == 2)
        {
            to3D();
        }
        else if (m_sba[5] == 3)
        {
            to3D();
        }
        else
        {
            to2DH();
        }
        m_bRepaint = 1;
    }

    /// <summary>
    /// Returns the rail indices found in both getAll_StartEnd lists, the one at (m_iFY, m_iFX) and
    /// the one at (m_sdwa[13], m_sdwa[14]), in the order of the first list. A null list on either
    /// side gives an empty array, not null. A value is added once per matching pair, so an index
    /// repeated in either list is repeated in the result.
    /// </summary>
    public int[] getAllRail_FR()
    {
        int[] array = null;
        int[] ai = null;
        int[] list = null;
        array = Rail.getAll_StartEnd(m_iFY, m_iFX);
        ai = Rail.getAll_StartEnd(m_sdwa[13], m_sdwa[14]);
        list = new int[0];

        if (array != null && ai != null)
        {
            for (int i = 0; i < array.Length; i++)
            {
                int num = array[i];
                for (int j = 0; j < ai.Length; j++)
                {
                    if (num == ai[j])
                    {
                        list = TUJLib.arrayadd(list, num);
                    }
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Flattens the rails at cell (y, x) into pairs: each rail index followed by Rail.getCrossM for
    /// that rail and cell, so the result is twice the rail count long. A null from Rail.getAllM
    /// yields an empty array.
    /// </summary>
    public int[] getRailListM(int y, int x, byte be)
    {
        int[] array = null;
        int[] list = null;
        array = Rail.getAllM(y, x, be);
        int num2 = 0;
        if (array != null)
        {
            num2 = array.Length;
        }
        list = new int[0];
        int i = 0;
        while (i < num2)
        {
            list = TUJLib.arrayadd(list, array[i]);
            list = TUJLib.arrayadd(list, Rail.getCrossM(array[i], y, x));
            i++;
        }
        return list;
    }

    /// <summary>
    /// Uses m_swa[4] and m_swa[5] as the cell, the same pair openChoiceWnd compares against train
    /// and traveler positions.
    /// </summary>
    public int[] getRailListM(byte be)
    {
        return getRailListM(m_swa[4], m_swa[5], be);
    }

    /// <summary>
    /// With re nonzero, walks every cell of the rectangle whose corners are (m_iFY, m_iFX) and
    /// (m_swa[4], m_swa[5]), both inclusive, joins the per-cell lists and passes the result through
    /// eraseRepeatN with 5.
    /// </summary>
    public int[] getRailListM(byte be, byte re)
    {
        int num;
        int num2;
        int[] array = null;
        if (re == 0)
        {
            return getRailListM(be);
        }
        int[] list = null;
        num2 = m_iFY;
        // The end test runs after each cell is added, so the start row and column are always
        // covered and a zero sign from getSign is never applied; the step direction is fixed from
        // the start corner. From (2, 5) to (4, 3) this visits rows 2, 3, 4 against columns 5, 4,
        // 3, nine cells.
        while (true)
        {
            num = m_iFX;
            while (true)
            {
                list = TUJLib.arrayadd(list, getRailListM(num2, num, be));
                if (num == m_swa[5])
                {
                    break;
                }
                num += getSign(m_swa[5] - m_iFX);
            }
            if (num2 == m_swa[4])
            {
                break;
            }
            num2 += getSign(m_swa[4] - m_iFY);
        }
        array = TUJLib.eraseRepeatN(list, 5);
        return array;
    }

    /// <summary>
    /// Every getRailListR overload passes the Rail.getAllR result through getRailListR_main, so all
    /// of them return five ints per rail.
    /// </summary>
    public int[] getRailListR(int fy, int fx, int ty, int tx, byte be)
    {
        return getRailListR_main(Rail.getAllR(fy, fx, ty, tx, be));
    }

    public int[] getRailListR(int y, int x, byte be)
    {
        return getRailListR_main(Rail.getAllR(y, x, be));
    }

    /// <summary>
    /// Single-point query at (m_sdwa[13], m_sdwa[14]).
    /// </summary>
    public int[] getRailListR(byte be)
    {
        return getRailListR(m_sdwa[13], m_sdwa[14], be);
    }

    /// <summary>
    /// Rectangle query from the start point (m_iFY, m_iFX) to (m_sdwa[13], m_sdwa[14]);
    /// wm_timer_command joins the results for be 0 and 1 when removing or changing rails.
    /// </summary>
    public int[] getRailListRA(byte be)
    {
        return getRailListR(m_iFY, m_iFX, m_sdwa[13], m_sdwa[14], be);
    }

    /// <summary>
    /// Expands each rail index into a record of five ints: the index, then its from y, from x, to y
    /// and to x read from Rail's arrays. Consumers step through the result by five and read the
    /// index at each multiple of five. Unlike the other list builders here, a null input returns
    /// null.
    /// </summary>
    public int[] getRailListR_main(int[] ra)
    {
        int[] array = null;
        if (ra == null)
        {
            return array;
        }
        int[] list = new int[0];
        for (int i = 0; i < ra.Length; i++)
        {
            list = TUJLib.arrayadd(list, ra[i]);
            list = TUJLib.arrayadd(list, Rail.m_iFY[ra[i]]);
            list = TUJLib.arrayadd(list, Rail.m_iFX[ra[i]]);
            list = TUJLib.arrayadd(list, Rail.m_iTY[ra[i]]);
            list = TUJLib.arrayadd(list, Rail.m_iTX[ra[i]]);
        }
        array = list;
        return array;
    }

    /// <summary>
    /// Places the direction arrow for the Bunki entry at m_iIdx. It finds the ends of
    /// Bunki.m_z[m_iIdx] at (m_sdwa[13], m_sdwa[14]) and picks end 1 if it has a connection at slot
    /// 1, else end 2 if that one does, else end 0. It then takes the connection numbered by the row
    /// selected in m_iWndPointDia and turns it into a y, x vector. wm_timer_info calls this on each
    /// tick while that dia window is open, after loading the entry's position into m_sdwa[13] and
    /// m_sdwa[14].
    /// </summary>
    public void setArrowPoint()
    {
        int[] array = null;
        int num = 0;
        array = Rail.searchRailEnd(Bunki.m_z[m_iIdx], m_sdwa[13], m_sdwa[14]);
        if (Rail.getConnect(array[1], 1) >= 0)
        {
            num = 1;
        }
        else
        {
            if (Rail.getConnect(array[2], 1) >= 0)
            {
                num = 2;
            }
        }
        int connect = Rail.getConnect(array[num], TUWnd2.m_ia2Pos[m_iWndPointDia]);
        m_iArrowY = Rail.getVectorY(connect);
        m_iArrowX = Rail.getVectorX(connect);
        m_iArrowR = -1;
    }

    /// <summary>
    /// m_iaChoiceWnd holds flattened (kind, index) pairs, so entry n is read at 2n and 2n + 1.
    /// openChoiceWnd labels kinds 1 to 5 with 列車, ホーム, 駅, 分岐 and 旅行者, and kind 6 is handled here
    /// with the car window. An unknown kind does nothing.
    /// </summary>
    public void execChoiceWnd(int n)
    {
        int num = m_iaChoiceWnd[n * 2 + 1];
        // Every case sets the 2 bit of m_sba[2]. callNextFrame does not advance time while
        // m_sba[2] is above zero, so time is held until closeInfoWnd or the train window clears
        // that bit.
        switch (m_iaChoiceWnd[n * 2])
        {
            case 1:
                m_iTrainIdx = num;
                m_iaTrainPassenger = null;
                m_bTrainCmd = 1;
                m_bCursorR = 0;
                putTrainPrm();
                m_sba[2] = (sbyte)(m_sba[2] | 2);
                break;
            // Kinds 2 and 4 reset the dia cursor. m_iDiaPF of -1 means there is no range start and
            // m_iDiaPS of 1 is a single-slot step; wm_timer_info reads both when it writes dia
            // slots.
            case 2:
                m_iIdx = num;
                renewDiaPos();
                m_bFormCmd = 1;
                m_iDiaPF = -1;
                m_iDiaPS = 1;
                m_bDiaC = 0;
                m_iWndForm_p = m_iWndFormState;
                m_sba[2] = (sbyte)(m_sba[2] | 2);
                break;
            // The station window is started here, which is why startInfoWnd has no station case.
            case 3:
                m_iIdx = num;
                m_bStation = 1;
                m_iWndStation_p = m_iWndStationWait;
                TUWnd2.startCmd(m_iWndStationCmd);
                m_sba[2] = (sbyte)(m_sba[2] | 2);
                break;
            case 4:
                m_iIdx = num;
                renewDiaPos();
                m_bBunkiCmd = 1;
                m_iDiaPF = -1;
                m_iDiaPS = 1;
                m_sba[2] = (sbyte)(m_sba[2] | 2);
                break;
            case 5:
                m_iIdx = num;
                m_bTravelerCmd = 1;
                m_bCursorR = 0;
                putTravelerPrm();
                m_sba[2] = (sbyte)(m_sba[2] | 2);
                break;
            case 6:
                m_iIdx = num;
                m_bCarCmd = 1;
                m_bCursorR = 0;
                putCarPrm();
                m_sba[2] = (sbyte)(m_sba[2] | 2);
                break;
        }
    }

    /// <summary>
    /// Recomputes the window layout from the frame size and font, then resizes and re-fonts the two
    /// dia windows that are drawn with m_fontM. The train list is rebuilt only while it is open.
    /// </summary>
    public void wm_size()
    {
        TUWnd2._wm_size(Frame.getHeight(), Frame.getWidth(), getFontSize());
        TUWnd2._wm_size_main(m_iWndDiaM, m_fontM.getHeight());
        TUWnd2._wm_size_main(m_iWndDiaTime, m_fontM.getHeight());
        TUWnd2.setTextFont(m_iWndDiaM, m_fontM.getHeight());
        TUWnd2.setTextFont(m_iWndDiaTime, m_fontM.getHeight());
        if (m_bTrain != 0)
        {
            createTrainList();
            putTrainList();
        }
    }

    /// <summary>
    /// Returns the next direction after v whose bit is set in mask d, counting up and wrapping from
    /// 7 to 0. With d = 0x24 (bits 2 and 5) and v = 5 it steps 6, 7, 0, 1, 2 and returns 2; if v is
    /// the only set bit, it returns v after a full turn. d needs at least one of its low eight bits
    /// set for the loop to end.
    /// </summary>
    public int nextVector(int d, int v)
    {
        do
        {
            v++;
            if (v == 8)
            {
                v = 0;
            }
        }
        while ((1 << v & d) == 0);
        return v;
    }

    /// <summary>
    /// Stores the scenario number in m_sba[6] and moves to state 14, where the next wm_timer tick
    /// runs startGame_main1 and startGame_main2; the start menu is closed and the map is sized
    /// first. The start menu passes 1 for its second item and 0 for any other.
    /// </summary>
    public void startScenario(int st)
    {
        m_sba[6] = (sbyte)st;
        m_iState = 14;
        TUWnd2.endCmd(m_iWndTitleHajime);
        setMeshSize(100);
        setMapSize(256, 256);
        m_bRepaint = 1;
    }

    /// <summary>
    /// Any previous choice window is erased before a new one is added, so m_iWndChoice refers to at
    /// most one. m_iaChoiceWnd is cleared here, so callers must set it after this call, as
    /// openChoiceWnd does.
    /// </summary>
    public void createChoiceWnd(int y, int x)
    {
        m_iaChoiceWnd = null;
        if (m_iWndChoice != 0)
        {
            TUWnd2.erase(m_iWndChoice);
        }
        m_iWndChoice = TUWnd2.add(y, x, 8204, 8204, 0);
        TUWnd2.m_iaF[m_iWndChoice] = 16777215;
    }

    /// <summary>
    /// Turns elapsed milliseconds into simulation steps. Ticks under 8 ms add nothing, and
    /// otherwise the counter gains iMS / 8 with the remainder dropped, so 20 ms adds 2. A backlog
    /// above 128 is cut to 128 and the counter reset. The count is scaled by pow_2(m_sba[3] - 1)
    /// before nextFrame, and its return, divided by that same factor, is taken off the counter so
    /// the rest carries into later ticks. While painting, no step runs and m_bWaitNF is set
    /// instead.
    /// </summary>
    public void callNextFrame(int iMS)
    {
        int num;
        if (m_sba[2] > 0)
        {
            m_iNextCount = 0;
            return;
        }
        if (iMS < 8)
        {
            return;
        }
        m_iNextCount += iMS / 8;
        num = m_iNextCount;
        if (num > 128)
        {
            num = 128;
            m_iNextCount = 0;
        }
        int num2 = pow_2(m_sba[3] - 1);
        if (m_bPaint == 0)
        {
            m_iNextCount -= nextFrame(num * num2, 0) / num2;
        }
        else
        {
            m_bWaitNF = 1;
        }
        // If m_sba[2] is above zero after the step, the backlog is dropped, matching the check at
        // the top.
        if (m_sba[2] > 0)
        {
            m_iNextCount = 0;
        }
    }

    // WM_TIMER：キーを読み、今の状態の処理をひとつ呼び、時間を進める
    public void wm_timer(int ms)
    {
        int k;
        // Keys are scanned first so every branch below sees this tick's key state.
        m_scanKey(ms);
        // m_iMouseL is 1 only on the tick a left press starts, because the end of this method adds
        // ms to it on every tick while it is positive; m_bCursorMap is decided only on that first
        // tick.
        if (m_iMouseL == 1)
        {
            m_bCursorMap = (m_iState == 15 && m_bCmd == 0 && m_bPutMap == 0) ? 1 : 0;
        }
        // m_iState selects one handler per tick: 0 is the title menu, 2 login, 1 the start menu
        // and 14 game start. Any other value runs the game, with a pending account window taking
        // priority over game input.
        if (m_iState == 0)
        {
            // Title items: 1 opens the start menu, 2 loads a game, 3 opens the login window with
            // fresh 15-byte ID and password buffers, and 4 exits the application.
            k = checkWndKey(m_iWndTitleMenu);
            if (k == 1)
            {
                m_iState = 1;
                TUWnd2.startCmd(m_iWndTitleHajime);
                m_bRepaint = 1;
            }
            if (k == 2)
            {
                loadGame();
            }
            if (k == 3)
            {
                m_iState = 2;
                LoginID = new sbyte[15];
                LoginPass = new sbyte[15];
                m_b2IME = 0;
                putLogin();
                TUWnd2.startCmd(m_iWndTitleLogin);
                m_bRepaint = 1;
            }
            if (k == 4)
            {
                System.Windows.Forms.Application.Exit();
            }
        }
        else if (m_iState == 2)
        {
            // ログイン：打った文字（IME）を選んでいる行へ、IDでOKならパスワードへ
            k = checkWndKey(m_iWndTitleLogin);
            if (m_b2IME != 0)
            {
                m_b2IME = 0;
                sbyte[] a = TUWnd2.m_ia2Pos[m_iWndTitleLogin] == 0 ? LoginID : LoginPass;
                J_String s = toString(a);
                s.op_AdditionAssignment(m_sIME);
                setSByteA(a, s);
                putLogin();
                m_bRepaint = 1;
            }
            if (k == 1)
            {
                TUWnd2.cmdDown(m_iWndTitleLogin);
            }
            // Item 2, or a negative cancel result, closes the login window and returns to the
            // title menu.
            if (k == 2 || k < 0)
            {
                TUWnd2.endCmd(m_iWndTitleLogin);
                m_iState = 0;
                m_bRepaint = 1;
            }
        }
        else if (m_iState == 1)
        {
            k = checkWndKey(m_iWndTitleHajime);
            // Any positive item starts a scenario; a cancel closes the start menu and returns to
            // the title.
            if (k > 0)
            {
                startScenario(k == 2 ? 1 : 0);
            }
            if (k < 0)
            {
                TUWnd2.endCmd(m_iWndTitleHajime);
                m_iState = 0;
                m_bRepaint = 1;
            }
        }
        else if (m_iState == 14)
        {
            // Runs on every tick for as long as m_iState stays 14.
            startGame_main1();
            startGame_main2();
        }
        else if (m_iAccountWait > 0)
        {
            // 月末の決算の窓：時間が経つか、OK・取消で閉じる（開いている間、他の入力は取らない）
            m_iAccountWait -= ms;
            if (m_iAccountWait <= 0 || m_sbaKey[4] == 1 || m_sbaKey[5] == 1 || isMouseClickL() != 0 || m_iMouseR == 1)
            {
                m_iAccountWait = 0;
                m_bAccount = 0;
                m_bRepaint = 1;
            }
            // Simulation time still runs while the account window is shown; only game input is
            // skipped.
            callNextFrame(ms);
        }
        else
        {
            // followLock runs after the input handler, so lock flags changed by this tick's input
            // are already in place when it runs.
            wm_timer_game(ms);
            followLock();
            callNextFrame(ms);
        }
        // The message timer counts down by the tick length and repaints once when it runs out.
        if (m_iMsgWait > 0)
        {
            m_iMsgWait -= ms;
            if (m_iMsgWait <= 0)
            {
                m_iMsgWait = 0;
                m_bRepaint = 1;
            }
        }
        // A held left button accumulates milliseconds, so its value grows with the time it has
        // been down; values at or below zero are reset to 0.
        if (m_iMouseL > 0)
        {
            m_iMouseL += ms;
        }
        else
        {
            m_iMouseL = 0;
        }
        // Right, middle, wheel and move are one-tick events, cleared after every tick so each is
        // handled once.
        m_iMouseR = 0;
        m_iMouseM = 0;
        m_iMouseWheel = 0;
        m_bMouseMove = 0;
        // prePaint runs only on ticks that set m_bRepaint.
        if (m_bRepaint != 0)
        {
            prePaint();
        }
    }

    // 遊んでいる間の入力：開いている窓か、地図の上のカーソル
    public void wm_timer_game(int ms)
    {
        int k;
        // Open windows are checked in a fixed priority, and only the first active one gets input
        // this tick: yes/no, info windows, train windows, command submenu, command menu, system
        // menu, then the map cursor.
        if (m_bYesNo != 0)
        {
            // Answer 1 runs the pending m_iCmdNow, and any answer closes the question. Train
            // commands 4101 to 4199 are cleared afterwards because execCommand returns for them
            // before its own reset; a value left in that range would keep routing input to
            // wm_timer_train.
            k = checkYesNoKey(0, 0);
            if (k == 1)
            {
                execCommand();
            }
            if (k != 0)
            {
                m_bRepaint = 1;
                if (m_iCmdNow > 4100 && m_iCmdNow < 4200)
                {
                    m_iCmdNow = 0;
                }
            }
        }
        else if (m_bWndChoice != 0 || m_bFormCmd != 0 || m_bBunkiCmd != 0 || m_bStation != 0 || m_bTravelerCmd != 0)
        {
            wm_timer_info(ms);
        }
        else if (m_bTrain != 0 || m_bTrainCmd != 0 || m_bDrive != 0 || m_iCmdNow > 4100 && m_iCmdNow < 4200)
        {
            wm_timer_train(ms);
        }
        else if (m_iSubCmdPos != 0)
        {
            // Any submenu result closes the submenu. A cancel drops back to the main command menu,
            // which is still open because m_bCmd stays set, and an item goes to startCommand,
            // which reads m_iSubCmdPos to learn the source window.
            k = checkWndKey(m_iSubCmdPos);
            if (k != 0)
            {
                TUWnd2.endCmd(m_iSubCmdPos);
                m_bRepaint = 1;
            }
            if (k < 0)
            {
                m_iSubCmdPos = 0;
            }
            if (k > 0)
            {
                startCommand(k);
            }
        }
        else if (m_bCmd != 0)
        {
            k = checkWndKey(m_iWndCmd);
            // sub maps main menu items to submenu windows; items 7 and 10 have none, and index 0
            // is never used because only positive items are looked up.
            int[] sub = { 0, m_iWndCRail, m_iWndCStation, m_iWndCSignal, m_iWndCTrain, m_iWndCProp, m_iWndCRoad, 0, m_iWndCFunc, m_iWndCInfo, 0 };
            // An item with a submenu keeps the main menu open underneath it; any other result
            // closes the menu, including items 7 and 10, which then start their own modes.
            if (k > 0 && sub[k] != 0)
            {
                m_iSubCmdPos = sub[k];
                TUWnd2.startCmd(m_iSubCmdPos);
                m_bRepaint = 1;
            }
            else if (k != 0)
            {
                TUWnd2.endCmd(m_iWndCmd);
                m_bCmd = 0;
                m_bRepaint = 1;
            }
            if (k == 7)
            {
                m_bPutMap = 1;
            }
            // ---- システム（保存・読み込み）
            if (k == 10)
            {
                m_bCSystem = 1;
                TUWnd2.startCmd(m_iWndSystem);
            }
            // ----
        }
        else if (m_bCSystem != 0)
        {
            k = checkWndKey(m_iWndSystem);
            if (k != 0)
            {
                TUWnd2.endCmd(m_iWndSystem);
                m_bCSystem = 0;
                m_bRepaint = 1;
            }
            if (k == 1)
            {
                saveGame();
            }
            if (k == 2)
            {
                loadGame();
            }
            if (k == 3)
            {
                saveGameNet();
            }
        }
        else
        {
            // カーソルを自分で動かす（矢印、地図のクリック・ドラッグ）と追いかけるのをやめる。列車・旅客から見ている間の矢印は目の向き
            if (isVehicleView() == 0 && ((m_sbaKey[0] | m_sbaKey[1] | m_sbaKey[2] | m_sbaKey[3]) != 0 || m_iMouseL == 1))
            {
                m_bTrainLock = 0;
                m_bTravelerLock = 0;
            }
            if (m_iCmdNow != 0)
            {
                wm_timer_command(ms);
            }
            else if (m_bPutMap != 0)
            {
                // In map placement mode, confirming the cursor ends the mode and stores the cursor
                // cell scaled by m_swa[6] in m_sdwa[15] and m_sdwa[16]; with m_swa[6] at 100, cell
                // (12, 30) stores 1200 and 3000.
                if (checkCursorKeyS(ms) != 0)
                {
                    m_bPutMap = 0;
                    m_sdwa[15] = m_swa[6] * m_swa[4];
                    m_sdwa[16] = m_swa[6] * m_swa[5];
                    m_bRepaint = 1;
                }
            }
            else if ((k = checkCursorKeyM(ms)) != 0)
            {
                if (k < 0 || openChoiceWnd() == 0)
                {
                    m_bCmd = 1;
                    TUWnd2.startCmd(m_iWndCmd);
                }
                m_bRepaint = 1;
            }
        }
    }

    // 建設の命令：選ばれた項目から命令を始める（m_iCmdNow = 窓の項目の番号）
    public void startCommand(int k)
    {
        // w is the window the item came from. m_iSubCmdPos is cleared so that each branch below
        // either opens the next window or leaves no submenu open.
        int w = m_iSubCmdPos;
        m_iSubCmdPos = 0;
        // ---- 機能：項目の窓を今の値で開き、選んだ値にして機能の窓へ戻る。情報：OKで閉じる
        int[] cfc = { m_iWndCFCScreen, m_iWndCFCFont, m_iWndCFCGrid, m_iWndCFCCursor, m_iWndCFC3D, m_iWndCFCPut, m_iWndCFCSketch, m_iWndCFCEtc };
        // The function menu opens the item window for function k with the current setting
        // preselected; the sixth setting reads 2 when m_sba[12] is set and m_sba[14] otherwise.
        if (w == m_iWndCFunc)
        {
            int[] v = { m_sba[4] & 3, m_sba[16], m_bRailGrid, m_sba[23], m_sba[21], m_sba[12] != 0 ? 2 : m_sba[14], m_bPutSketch, m_bPutDateTime };
            m_iSubCmdPos = cfc[k - 1];
            TUWnd2.m_ia2Pos[m_iSubCmdPos] = v[k - 1];
            TUWnd2.startCmd(m_iSubCmdPos);
            return;
        }
        // An item picked in one of the cfc windows applies value k - 1 to function f, its position
        // in cfc, and reopens the function menu.
        int f = System.Array.IndexOf(cfc, w);
        if (f >= 0)
        {
            setFunction(f, k - 1);
            m_iSubCmdPos = m_iWndCFunc;
            TUWnd2.startCmd(m_iSubCmdPos);
            return;
        }
        if (w == m_iWndCInfo)
        {
            TUWnd2.endCmd(m_iWndCmd);
            m_bCmd = 0;
            return;
        }
        // ----
        if (w == m_iWndCTrain)
        {
            TUWnd2.endCmd(m_iWndCmd);
            m_bCmd = 0;
            // Buying first finds an unused train number: m_iTrainS climbs while Train.toIndex
            // finds a train and stops at Train.m_max - 1 at most, and the list cursor m_iTrainC
            // returns to 0.
            if (k == 2)
            {
                for (m_iTrainS = 0; Train.toIndex(m_iTrainS) >= 0 && m_iTrainS < Train.m_max - 1; m_iTrainS++)
                {
                }
                m_iTrainC = 0;
            }
            m_bTrain = 1;
            createTrainList();
            putTrainList();
            if (k == 2)
            {
                startBuyTrain();
            }
            m_bRepaint = 1;
            return;
        }
        // Rail items 1 to 3 choose the rail type, kept in m_iFT as 0 to 2, and open the laying
        // submenu, whose item later forms m_iCmdNow as 1100 + m_iFT.
        if (w == m_iWndCRail && k <= 3)
        {
            m_iFT = k - 1;
            m_iSubCmdPos = m_iWndCRSecchi;
            TUWnd2.startCmd(m_iSubCmdPos);
            return;
        }
        // Items 3 and 4 open the build list with a base of 25 or 37 in m_iIdx; the chosen list
        // item adds k - 1, so item 3 of the list opened by item 4 gives 39.
        if (w == m_iWndCProp && (k == 3 || k == 4))
        {
            m_iIdx = (k == 3) ? 25 : 37;
            m_iSubCmdPos = m_iWndCPBuild;
            TUWnd2.startCmd(m_iSubCmdPos);
            return;
        }
        // From here a construction command starts: the menus close, there is no start point (m_iFY
        // -1) or end point (m_iNY -1), m_sqwCost is -1 until a cost is computed, and the rail
        // cursor is on by default. Later branches turn the rail cursor off where the command works
        // on cells.
        TUWnd2.endCmd(m_iWndCmd);
        m_bCmd = 0;
        m_iCmdNow = 0;
        m_iFY = -1;
        m_iNY = -1;
        m_bCCost = 1;
        m_sqwCost = -1;
        m_bCursorR = 1;
        if (w == m_iWndCRSecchi)
        {
            // Laying parameter per item, stored in m_iCmdPrm; rail item 2 followed by laying item
            // 3 gives m_iFT 1, m_iCmdPrm 2 and m_iCmdNow 1101.
            int[] l = { 32767, 0, 2, -2 };
            m_iCmdPrm = l[k - 1];
            m_iCmdNow = 1100 + m_iFT;
        }
        if (w == m_iWndCRail)
        {
            // Items 4 to 7 map to commands 1311, 1211, 1106 and 1107 with m_iFT 50, 60, 210 and
            // 210; the zeros for items 1 to 3 are never read, because those items returned above.
            int[] c = { 0, 0, 0, 1311, 1211, 1106, 1107 };
            int[] t = { 0, 0, 0, 50, 60, 210, 210 };
            m_iCmdNow = c[k - 1];
            m_iFT = t[k - 1];
        }
        // m_iCmdNow was reset to 0 above and only the rail branches have set it so far, so this
        // applies to every rail command except 1106 and gives a rail speed of 8 when none is set.
        if (m_iCmdNow >= 1100 && m_iCmdNow != 1106)
        {
            m_bRailTyp = 1;
            if (m_iRailSpd == 0)
            {
                m_iRailSpd = 8;
            }
        }
        // Station items give 2101 to 2105; only items 3 to 5 work on rail positions and so keep
        // the rail cursor.
        if (w == m_iWndCStation)
        {
            int[] t = { 0, 0, 300, 300, 301 };
            m_iCmdNow = 2100 + k;
            m_iFT = t[k - 1];
            m_bCursorR = (k >= 3) ? 1 : 0;
        }
        if (w == m_iWndCSignal)
        {
            m_iCmdNow = 3100 + k;
        }
        if (w == m_iWndCProp)
        {
            m_iCmdNow = 5100 + k;
            m_iFT = 99 + k;
            m_bCursorR = 0;
        }
        // Every build list item becomes command 5103, with the chosen item folded into m_iIdx.
        if (w == m_iWndCPBuild)
        {
            m_iIdx += k - 1;
            m_iCmdNow = 5103;
            m_bCursorR = 0;
        }
        if (w == m_iWndCRoad)
        {
            m_iCmdNow = 6100 + k;
            m_bCursorR = 0;
        }
        m_bRepaint = 1;
    }

    // 列車：一覧、購入、列車の窓、配置、運転
    public void wm_timer_train(int ms)
    {
        int k;
        // ti is the train in the open train window, read once before the branches; the first
        // matching branch handles this tick, and the method always repaints.
        int ti = m_iTrainIdx;
        if (m_iCmdNow == 4103)
        {
            // Placement, step one: the cursor must be on a rail, and the first direction from
            // Rail.getAllDVYX seeds the arrow before the flow moves to 4104. A cancel leaves
            // placement and the rail cursor.
            k = checkCursorKeyR(ms);
            if (k > 0)
            {
                int[] a = Rail.getAllDVYX(m_sdwa[12], m_sdwa[13], m_sdwa[14]);
                if (a.Length == 0)
                {
                    putMsg(toJ_String("線路の上を選んでください"), 3000);
                    return;
                }
                m_iArrowY = a[0];
                m_iArrowX = a[1];
                m_iArrowR = -1;
                m_iCmdNow = 4104;
            }
            if (k < 0)
            {
                m_iCmdNow = 0;
                m_bCursorR = 0;
            }
        }
        else if (m_iCmdNow == 4104)
        {
            // Step two: confirming the arrow places the train with Train.setRail, which returns 0
            // when it cannot, and on success Train.renewRZYX runs for it. A cancel goes back to
            // choosing the rail point.
            k = checkArrowKey();
            if (k > 0)
            {
                if (Train.setRail(ti, m_sdwa[12], m_sdwa[13], m_sdwa[14], m_iArrowY, m_iArrowX) == 0)
                {
                    putMsg(toJ_String("ここには置けません"), 3000);
                    return;
                }
                Train.renewRZYX(ti);
                m_iCmdNow = 0;
                m_bCursorR = 0;
            }
            if (k < 0)
            {
                m_iCmdNow = 4103;
            }
        }
        else if (m_iCmdNow == 4105)
        {
            // checkNameKey clears m_iCmdNow on OK or cancel, so only OK needs handling here.
            k = checkNameKey();
            if (k > 0)
            {
                Train.setName(ti, new J_String(m_sCopyData));
                putTrainPrm();
            }
        }
        else if (m_bDrive != 0)
        {
            k = checkCursorKeyM(ms);
            // Driving ends on cancel or once the train is no longer placed, and change3D then
            // leaves the train view.
            if (k < 0 || Train.isArrange(ti) == 0)
            {
                m_bDrive = 0;
                change3D();
            }
        }
        else if (m_bBuyTrainPrm != 0)
        {
            // Purchase parameters: any result swaps the current row's highlight back. Confirming
            // asks yes/no for command 4101, whose execCommand case buys the train, and a cancel
            // returns to the model list.
            k = checkBuyTrainPrmKey();
            putBuyTrainPrm();
            if (k != 0)
            {
                TUW_Text.swapColor(TUWnd.getText(m_iWndBuyTrainPrm, m_iBuyTrainP));
            }
            if (k > 0)
            {
                m_iCmdNow = 4101;
                startWndYesNo();
            }
            if (k < 0)
            {
                m_bBuyTrainPrm = 0;
            }
        }
        else if (m_bBuyTrainList != 0)
        {
            // Picking a model opens its parameters with row 0 highlighted; a cancel closes the
            // list and swaps the highlight back.
            k = checkBuyTrainListKey();
            if (k > 0)
            {
                m_bBuyTrainPrm = 1;
                m_iBuyTrainP = 0;
                TUW_Text.swapColor(TUWnd.getText(m_iWndBuyTrainPrm, m_iBuyTrainP));
                putBuyTrainPrm();
            }
            if (k < 0)
            {
                m_bBuyTrainList = 0;
                TUWnd.swapTextColor(m_iWndBuyTrainList, m_iBuyTrainC);
            }
        }
        else if (m_bTrainCmd != 0)
        {
            k = checkWndKey(m_iWndTrainCmd);
            // Items 4 and above, and cancel, close the train window and clear the 2 bit of
            // m_sba[2]; items 1 to 3 keep it open.
            if (k < 0 || k >= 4)
            {
                m_bTrainCmd = 0;
                m_sba[2] = (sbyte)(m_sba[2] & ~2);
                TUWnd2.endCmd(m_iWndTrainCmd);
            }
            // Item 1 toggles placement. An unplaced train enters placement at 4103 with the rail
            // cursor and no start point; a placed one has its travelers unplaced first, then the
            // train, and its passenger list is closed.
            if (k == 1 && Train.isNonPlacement(ti) != 0)
            {
                m_iCmdNow = 4103;
                m_bCursorR = 1;
                m_iFY = -1;
            }
            else if (k == 1)
            {
                Traveler.setTrainNonPlacement(ti);
                Train.setNonPlacement(ti);
                m_iaTrainPassenger = null;
                putTrainPrm();
            }
            if (k == 2)
            {
                // Item 2 toggles the passenger list between a freshly sorted list and none.
                m_iaTrainPassenger = (m_iaTrainPassenger == null) ? Traveler.getPassengerListSort(ti) : null;
                putTrainPassenger();
            }
            if (k == 3)
            {
                startNameInput(4105);
            }
            if (k == 4)
            {
                m_bTrainLock = 1;
            }
            if (k == 5 || k == 6)
            {
                startTrainView(1);
            }
            // Item 6 opens the train view as item 5 does and then starts driving, with the handle
            // at 0 and the speed taken from Train.m_SP divided by Train.m_timesc, or 0 when m_SP
            // is not positive.
            if (k == 6)
            {
                m_bDrive = 1;
                m_iDriveHandle = 0;
                m_iDriveMaxSpeed = Train.getMaxSP_km(ti);
                m_iDriveSpeed = Train.m_SP[ti] > 0 ? Train.m_SP[ti] / Train.m_timesc : 0;
            }
            // Item 7 asks yes/no for command 4102, which sells the train in execCommand.
            if (k == 7)
            {
                m_iCmdNow = 4102;
                startWndYesNo();
            }
        }
        else
        {
            k = checkTrainListKey();
            // In the list, the chosen row is m_iTrainS + m_iTrainC. An existing train opens its
            // window through execChoiceWnd with a one-entry choice list, and an empty row starts
            // buying.
            if (k > 0)
            {
                ti = Train.toIndex(m_iTrainS + m_iTrainC);
                if (ti >= 0)
                {
                    m_bTrain = 0;
                    m_iaChoiceWnd = new int[] { 1, ti };
                    execChoiceWnd(0);
                    TUWnd2.startCmd(m_iWndTrainCmd);
                }
                else
                {
                    startBuyTrain();
                }
            }
            if (k < 0)
            {
                m_bTrain = 0;
            }
        }
        m_bRepaint = 1;
    }

    // カーソルの所にある物の選択窓。1つなら直ぐにその窓を開く。無ければ0を返す
    public int openChoiceWnd()
    {
        int i, m;
        int[] a = new int[0];
        J_String[] sa = new J_String[0];
        // Collects what lies in the cursor cell (m_swa[4], m_swa[5]) as (kind, index) pairs. A
        // placed train is listed once if any of its cars, walked until getRSIndex is negative, has
        // its position in that cell when divided by m_swa[6].
        for (i = 0; i < Train.size(); i++)
        {
            for (m = 0; Train.isArrange(i) != 0 && Train.getRSIndex(i, m) >= 0; m++)
            {
                if (Train.getRCY(i, m) / m_swa[6] == m_swa[4] && Train.getRCX(i, m) / m_swa[6] == m_swa[5])
                {
                    a = TUJLib.arrayadd(a, 1, i);
                    break;
                }
            }
        }
        i = searchFormIndex();
        if (i >= 0)
        {
            a = TUJLib.arrayadd(a, 2, i);
        }
        i = searchStationIndex();
        if (i >= 0)
        {
            a = TUJLib.arrayadd(a, 3, i);
        }
        i = Bunki.searchIndexM(m_swa[4], m_swa[5]);
        if (Bunki.isValid(i) != 0)
        {
            a = TUJLib.arrayadd(a, 4, i);
        }
        // Travelers are searched from the cell converted by getRYfromMYC and getRXfromMXC, passing
        // m_swa[6] / 2, and at most four are listed.
        int[] t = Traveler.searchIndex(getRYfromMYC(m_swa[4]), getRXfromMXC(m_swa[5]), m_swa[6] / 2);
        for (i = 0; i < t.Length && i < 4; i++)
        {
            a = TUJLib.arrayadd(a, 5, t[i]);
        }
        m_iaChoiceWnd = a;
        if (a.Length == 0)
        {
            return 0;
        }
        // One pair means exactly one object, which opens its window directly without a list.
        if (a.Length == 2)
        {
            execChoiceWnd(0);
            startInfoWnd();
            return 1;
        }
        // createChoiceWnd clears m_iaChoiceWnd, so the pairs are stored again after it.
        createChoiceWnd(0x2000 | 14, 0x2000 | 4);
        m_iaChoiceWnd = a;
        for (i = 0; i < a.Length; i += 2)
        {
            // Labels are indexed by kind. Kind 4 gets only its label, trains, platforms and
            // stations also get their names, and travelers get their count from Traveler.m_swNP.
            J_String s = toJ_String(new string[] { "", "列車 ", "ホーム ", "駅 ", "分岐", "旅行者 " }[a[i]]);
            if (a[i] == 1)
            {
                s.op_AdditionAssignment(Train.getName(a[i + 1], 0));
            }
            if (a[i] == 2)
            {
                s.op_AdditionAssignment(Station.getName_Form(a[i + 1]));
            }
            if (a[i] == 3)
            {
                s.op_AdditionAssignment(Station.getName(a[i + 1]));
            }
            if (a[i] == 5)
            {
                s.op_AdditionAssignment(Traveler.m_swNP[a[i + 1]] + "人");
            }
            TUWnd2.addTextChoice(m_iWndChoice, s);
        }
        TUWnd2.startCmd(m_iWndChoice);
        m_bWndChoice = 1;
        return 1;
    }

    // execChoiceWnd が開いた窓の選択を始める
    public void startInfoWnd()
    {
        // Starts the window for whichever flag execChoiceWnd set; there is no station case because
        // execChoiceWnd starts that window itself.
        if (m_bTrainCmd != 0)
        {
            TUWnd2.startCmd(m_iWndTrainCmd);
        }
        if (m_bFormCmd != 0)
        {
            TUWnd2.startCmd(m_iWndFormCmd);
        }
        if (m_bBunkiCmd != 0)
        {
            TUWnd2.startCmd(m_iWndPointCmd);
        }
        if (m_bTravelerCmd != 0)
        {
            TUWnd2.startCmd(m_iWndTravelerCmd);
        }
    }

    // 選択窓と、駅・ホーム・分岐・旅行者の窓
    public void wm_timer_info(int ms)
    {
        int k;
        // Always repaints. The first active item in the order choice window, station name input,
        // station, traveler, then dia windows handles this tick.
        m_bRepaint = 1;
        if (m_bWndChoice != 0)
        {
            // Any result removes the choice window; a pick runs entry k - 1 and starts its window,
            // while a cancel leaves nothing open.
            k = checkWndKey(m_iWndChoice);
            if (k != 0)
            {
                TUWnd2.erase(m_iWndChoice);
                m_iWndChoice = 0;
                m_bWndChoice = 0;
            }
            if (k > 0)
            {
                execChoiceWnd(k - 1);
                startInfoWnd();
            }
            return;
        }
        if (m_iCmdNow == 4106)
        {
            // Renames the station at m_iIdx on OK; checkNameKey ends the input either way.
            if (checkNameKey() > 0)
            {
                Station.setName(m_iIdx, new J_String(m_sCopyData));
            }
            return;
        }
        if (m_bStation != 0)
        {
            k = checkWndKey(m_iWndStationCmd);
            // Items 1 and 2 switch the panel shown with the station window; item 3 starts name
            // input under command 4106.
            if (k == 1 || k == 2)
            {
                m_iWndStation_p = (k == 1) ? m_iWndStationWait : m_iWndStationState;
            }
            if (k == 3)
            {
                startNameInput(4106);
            }
            if (k < 0)
            {
                closeInfoWnd(m_iWndStationCmd);
            }
            return;
        }
        if (m_bTravelerCmd != 0)
        {
            k = checkWndKey(m_iWndTravelerCmd);
            // Item 1 follows the traveler and item 2 views from it; any result closes the window.
            if (k == 1)
            {
                m_bTravelerLock = 1;
            }
            if (k == 2)
            {
                startTravelerView();
            }
            if (k != 0)
            {
                closeInfoWnd(m_iWndTravelerCmd);
            }
            return;
        }
        // ホーム(m_bFormCmd)と分岐(m_bBunkiCmd)：ダイヤ
        int cmd = (m_bFormCmd != 0) ? m_iWndFormCmd : m_iWndPointCmd;
        int dia = (m_bFormCmd != 0) ? m_iWndFormDia : m_iWndPointDia;
        // While a dia window is open, each result is handled once and the command window then
        // comes back.
        if (m_bFormDia != 0 || m_bBunkiDia != 0)
        {
            k = checkDiaKey(dia);
            // For a Bunki entry the arrow follows the selected dia row on every tick, using the
            // entry's stored position.
            if (m_bBunkiDia != 0)
            {
                m_sdwa[13] = Bunki.m_y[m_iIdx];
                m_sdwa[14] = Bunki.m_x[m_iIdx];
                setArrowPoint();
            }
            // A pick writes value k - 1 into slots from the range start up to m_iDiaPos, every
            // m_iDiaPS slots, or only into the current slot when m_iDiaPF is -1. Slots wrap modulo
            // 144 inside the entry's block of 144: start 140, position 150 and step 3 write slots
            // 140, 143, 2 and 5, and a start past the position writes nothing.
            if (k > 0)
            {
                int p = (m_iDiaPF >= 0) ? m_iDiaPF : m_iDiaPos;
                for (; p <= m_iDiaPos; p += m_iDiaPS)
                {
                    if (m_bFormCmd != 0)
                    {
                        // Platforms keep one sbyte per slot in Form.m_DD, while Bunki entries
                        // write through setABit into Bunki.m_sbaDia.
                        Form.m_DD[m_iIdx * 144 + p % 144] = (sbyte)(k - 1);
                    }
                    else
                    {
                        setABit(Bunki.m_sbaDia, m_iIdx * 144 + p % 144, k - 1);
                    }
                }
            }
            if (k != 0)
            {
                TUWnd2.endCmd(dia);
                TUWnd2.startCmd(cmd);
                m_bFormDia = 0;
                m_bBunkiDia = 0;
                m_iDiaPF = -1;
            }
            return;
        }
        k = checkWndKey(cmd);
        // The Bunki command window has no item 4, so its items from 4 up are shifted by one to
        // share the platform numbering: its fourth item acts as copy (5) and its fifth as paste
        // (6).
        if (m_bBunkiCmd != 0 && k >= 4)
        {
            k++;
        }
        // Item 1 edits one slot and item 2 a range starting at the current slot; the dia window
        // replaces the command window until a result comes back.
        if (k == 1 || k == 2)
        {
            m_iDiaPF = (k == 2) ? m_iDiaPos : -1;
            TUWnd2.endCmd(cmd);
            TUWnd2.startCmd(dia);
            m_bFormDia = m_bFormCmd;
            m_bBunkiDia = m_bBunkiCmd;
        }
        if (k == 3)
        {
            // Item 3 cycles the step through 1, 2, 3, 6, 12 and back to 1. The trailing 1 makes
            // the wrap because IndexOf finds the first 1, and a step that is not in the table also
            // becomes 1. The message shows the step times 10 minutes, so the 144 slots per entry
            // span 1440 minutes.
            int[] step = { 1, 2, 3, 6, 12, 1 };
            m_iDiaPS = step[System.Array.IndexOf(step, m_iDiaPS) + 1];
            putMsg(toJ_String("間隔" + (m_iDiaPS * 10) + "分"), 2000);
        }
        if (k == 4)
        {
            // Item 4, for platforms only, toggles the side panel between m_iWndFormState and
            // m_iWndFormAssets.
            m_iWndForm_p = (m_iWndForm_p == m_iWndFormState) ? m_iWndFormAssets : m_iWndFormState;
        }
        if (k == 5 && m_bFormCmd != 0)
        {
            // Copy and paste go through the shared buffers m_sbaDiaForm and m_sbaDiaBunki, so a
            // copied dia can be pasted into another entry of the same kind.
            Form.copyDia(m_iIdx, m_sbaDiaForm);
        }
        if (k == 5 && m_bBunkiCmd != 0)
        {
            Bunki.copyDia(m_iIdx, m_sbaDiaBunki);
        }
        if (k == 6 && m_bFormCmd != 0)
        {
            Form.pasteDia(m_iIdx, m_sbaDiaForm);
        }
        if (k == 6 && m_bBunkiCmd != 0)
        {
            Bunki.pasteDia(m_iIdx, m_sbaDiaBunki);
        }
        if (k < 0)
        {
            closeInfoWnd(cmd);
        }
    }

    /// <summary>
    /// Closes the given window and clears every info flag along with the 2 bit of m_sba[2], which
    /// callNextFrame checks before advancing time.
    /// </summary>
    public void closeInfoWnd(int cmd)
    {
        TUWnd2.endCmd(cmd);
        m_bStation = 0;
        m_bFormCmd = 0;
        m_bBunkiCmd = 0;
        m_bTravelerCmd = 0;
        m_sba[2] = (sbyte)(m_sba[2] & ~2);
    }

    // 名前の入力（打たれた文字を m_sCopyData に足す）。cmd は入力中の命令
    public void startNameInput(int cmd)
    {
        // m_iCmdNow holds the caller's command, 4105 for trains and 4106 for stations, so the
        // matching handler receives the input. The name is built in m_sCopyData and echoed in
        // m_iWndTrainNameA in both cases.
        m_iCmdNow = cmd;
        m_b2IME = 0;
        m_sCopyData.op_Assign(new J_String());
        TUWnd.setString(m_iWndTrainNameA, 0, new J_String());
    }

    // OKで1、取り消しで-1（どちらも入力を終える）
    public int checkNameKey()
    {
        // IME text that arrived since the last tick is appended and shown; m_b2IME is cleared so
        // that the same text is added only once.
        if (m_b2IME != 0)
        {
            m_b2IME = 0;
            m_sCopyData.op_AdditionAssignment(m_sIME);
            TUWnd.setString(m_iWndTrainNameA, 0, new J_String(m_sCopyData));
        }
        // Key slot 4 gives 1 and key slot 5 gives -1, checked in that order.
        int k = (m_sbaKey[4] == 1) ? 1 : (m_sbaKey[5] == 1) ? -1 : 0;
        if (k != 0)
        {
            m_iCmdNow = 0;
        }
        return k;
    }

    public void startBuyTrain()
    {
        // Opens the buy list and highlights the row at m_iBuyTrainC; the same swapTextColor call
        // undoes the highlight when the list closes.
        m_bBuyTrainList = 1;
        putBuyTrainList();
        TUWnd.swapTextColor(m_iWndBuyTrainList, m_iBuyTrainC);
    }

    // 乗客の降りる駅と人数
    public void putTrainPassenger()
    {
        // Fills every row of the passenger window: row i shows pair i of m_iaTrainPassenger
        // (station index, count), and rows past the list, or all rows when it is null, are
        // cleared.
        for (int i = 0; i < TUWnd.getTextCount(m_iWndTrainPassenger); i++)
        {
            J_String a = new J_String();
            if (m_iaTrainPassenger != null && i * 2 < m_iaTrainPassenger.Length)
            {
                a = Station.getName(m_iaTrainPassenger[i * 2]);
                // The station name is padded with spaces to Dia.LSZ measured by getBytes rather
                // than characters, and the count is right-aligned in six characters.
                a.op_AdditionAssignment("".PadRight(Dia.LSZ - a.getBytes().Length) + m_iaTrainPassenger[i * 2 + 1].ToString().PadLeft(6) + "人");
            }
            TUWnd.setString(m_iWndTrainPassenger, i, a);
        }
    }

    // 建設中の入力：1点目、2点目（確認）、取り消し
    public void wm_timer_command(int ms)
    {
        int k;
        // Commands on rail positions read the rail cursor and the others read the mesh cursor.
        // Both paths refresh the cost preview for the current cursor before the key result is
        // used.
        if (m_bCursorR != 0)
        {
            k = checkCursorKeyR(ms);
            if (m_iCmdNow == 2103 || m_iCmdNow == 2104)
            {
                if (m_iFY != -1)
                {
                    // Platform costs are previewed only once a start point exists; m_iCmdNow -
                    // 2103 passes 0 or 1.
                    renewCostForm((byte)(m_iCmdNow - 2103));
                }
            }
            if (m_iCmdNow == 2105 && m_iFY != -1)
            {
                renewCostRForm();
            }
        }
        else
        {
            k = checkCursorKeyM(ms);
            if (m_iCmdNow == 5103)
            {
                renewCostBuildProp();
            }
            if (m_iCmdNow == 5105)
            {
                renewCostRemoveProp();
            }
            if (m_iCmdNow == 2101 || m_iCmdNow == 6101)
            {
                // When isConstruct allows the cell, the station cost is getPrice of the cell plus
                // StBuild.getCost() and the road cost is getPrice plus 1000; otherwise -1 marks
                // the cell as unusable.
                m_sqwCost = (isConstruct(m_swa[4], m_swa[5]) != 0) ? getPrice(m_swa[4], m_swa[5]) + ((m_iCmdNow == 2101) ? StBuild.getCost() : 1000) : -1;
            }
            if (m_iCmdNow == 2102)
            {
                // Removal costs are fixed: 1000 on map type 24 for 2102 and 500 on a road cell for
                // 6102, else -1.
                m_sqwCost = (getMapTyp(m_swa[4], m_swa[5]) == 24) ? 1000 : -1;
            }
            if (m_iCmdNow == 6102)
            {
                m_sqwCost = (isRoad(m_swa[4], m_swa[5]) != 0) ? 500 : -1;
            }
        }
        // The first cancel drops the start point; a cancel with no start point leaves the command.
        if (k < 0)
        {
            if (m_iFY != -1)
            {
                m_iFY = -1;
            }
            else
            {
                m_iCmdNow = 0;
                m_bCursorR = 0;
                m_bRailTyp = 0;
                m_bCCost = 0;
            }
            m_bRepaint = 1;
            return;
        }
        if (k == 0)
        {
            return;
        }
        // 2点で決める命令は、まず始点
        if (m_iFY == -1 && m_iCmdNow != 2101 && m_iCmdNow != 2102 && m_iCmdNow < 3101 || m_iFY == -1 && (m_iCmdNow == 5101 || m_iCmdNow == 5102))
        {
            if (m_bCursorR != 0)
            {
                // On the rail cursor, platform commands need a rail at the point, or for 2105 a
                // FoBuild entry, before the start is accepted; the start keeps the rail cursor's
                // z, y and x.
                if (m_iCmdNow >= 2103 && m_iCmdNow <= 2105 && ((m_iCmdNow == 2105) ? FoBuild.getAll_RYX(m_sdwa[13], m_sdwa[14]).Length == 0 : Rail.getAll_RZYX(m_sdwa[12], m_sdwa[13], m_sdwa[14]) == null))
                {
                    putMsg(toJ_String("ここではできません"), 3000);
                    return;
                }
                m_iFZ = m_sdwa[12];
                m_iFY = m_sdwa[13];
                m_iFX = m_sdwa[14];
            }
            else
            {
                // Mesh commands keep only the cursor cell as their start.
                m_iFY = m_swa[4];
                m_iFX = m_swa[5];
            }
            m_bRepaint = 1;
            return;
        }
        if (m_iCmdNow >= 1100 && m_iCmdNow <= 1102)
        {
            // Laying: extendRail computes the end point, and an end equal to the start means no
            // rail can go there.
            extendRail(0, m_iFT);
            if (m_iNY == m_iFY && m_iNX == m_iFX)
            {
                putMsg(toJ_String("ここには敷けません"), 3000);
                return;
            }
        }
        if (m_iCmdNow == 1311 || m_iCmdNow == 1211)
        {
            // Tunnels take the end's z from the cursor, while 1211 keeps the start's z. The cost
            // is getCostConstructRail times 20 or 5, and equal ends give -1.
            m_iNZ = (m_iCmdNow == 1211) ? m_iFZ : m_sdwa[12];
            m_iNY = m_sdwa[13];
            m_iNX = m_sdwa[14];
            m_sqwCost = (m_iNY == m_iFY && m_iNX == m_iFX) ? -1 : getCostConstructRail(m_iFZ, m_iFY, m_iFX, m_iNZ, m_iNY, m_iNX) * ((m_iCmdNow == 1311) ? 20 : 5);
        }
        if (m_iCmdNow == 1106 || m_iCmdNow == 1107)
        {
            // Removal and change use the rail records from the rectangle for be 0 and 1 together,
            // five ints per rail: three rails give 15 ints and a removal cost of 60. A change
            // instead sums getRailCost over each rail's length at m_iRailSpd.
            m_iaRailList = TUJLib.arrayadd(getRailListRA(0), getRailListRA(1));
            m_sqwCost = m_iaRailList.Length / 5 * 20;
            if (m_iCmdNow == 1107)
            {
                m_sqwCost = 0;
                for (k = 0; k < m_iaRailList.Length; k += 5)
                {
                    m_sqwCost += getRailCost(Rail.length_cm(m_iaRailList[k]), m_iRailSpd);
                }
            }
            if (m_iaRailList.Length == 0)
            {
                m_sqwCost = -1;
            }
        }
        if (m_iCmdNow == 3101 || m_iCmdNow == 3102)
        {
            // Signals need a rail at the point; setting one costs 1000 and removing one is free.
            m_sqwCost = (Rail.getAll_RZYX(m_sdwa[12], m_sdwa[13], m_sdwa[14]) == null) ? -1 : (m_iCmdNow == 3101) ? 1000 : 0;
        }
        if (m_iCmdNow == 5101 || m_iCmdNow == 5102)
        {
            // selectRegion gets -1 for 5101 and -2 for 5102.
            selectRegion(m_iFY, m_iFX, m_swa[4], m_swa[5], 5100 - m_iCmdNow);
        }
        // A negative cost from any branch above rejects the action.
        if (m_sqwCost < 0)
        {
            putMsg(toJ_String("ここではできません"), 3000);
            return;
        }
        // Affordability compares the cost with m_la[1] plus getAssets().
        if (m_sqwCost > m_la[1] + getAssets())
        {
            putMsg(toJ_String("資金が足りません"), 3000);
            return;
        }
        // Laying runs at once without a question; every other command shows its cost and waits for
        // wm_timer_game to pass the answer to execCommand.
        if (m_iCmdNow >= 1100 && m_iCmdNow <= 1102)
        {
            execCommand();
            return;
        }
        setWndCost(m_sqwCost);
        startWndYesNo();
        m_bRepaint = 1;
    }

    // 確かめた命令を行う
    public void execCommand()
    {
        // Runs m_iCmdNow after a yes answer, or directly for laying.
        switch (m_iCmdNow)
        {
            case 1100: case 1101: case 1102:
                constructRail();
                break;
            case 1311:
                constructTunnel();
                break;
            case 1211:
                // 1211 pays its cost here, and constructMorido runs with m_iFT at 0; m_iFT is then
                // set back to 60, the value startCommand gave this command.
                addFund(-m_sqwCost);
                m_iFT = 0;
                constructMorido();
                m_iFT = 60;
                clearGroundID();
                break;
            case 1106:
                removeRail();
                break;
            case 1107:
                changeRail();
                break;
            case 2101:
                if (constructStation() < 0)
                {
                    putMsg(toJ_String("ここには建てられません"), 3000);
                }
                break;
            case 2102:
                removeStBuild();
                break;
            case 2103: case 2104:
                // Platform commands take their end point from the rail cursor at the moment of
                // confirmation.
                m_iNY = m_sdwa[13];
                m_iNX = m_sdwa[14];
                if (constructFoBuild((byte)(m_iCmdNow - 2103)) < 0)
                {
                    putMsg(toJ_String("ここには作れません"), 3000);
                }
                break;
            case 2105:
                m_iNY = m_sdwa[13];
                m_iNX = m_sdwa[14];
                removeFoBuild();
                break;
            case 3101:
                setSignal(m_sdwa[12], m_sdwa[13], m_sdwa[14]);
                break;
            case 3102:
                eraseSignal(m_sdwa[12], m_sdwa[13], m_sdwa[14]);
                break;
            case 5101:
                buyTochi();
                break;
            case 5102:
                sellTochi();
                break;
            case 5103:
                buildProp();
                break;
            case 5105:
                removeProp();
                break;
            case 6101:
                createRoad();
                // Crossing.setRoadCrossingAll runs after every road change, whether a road was
                // added or erased.
                Crossing.setRoadCrossingAll();
                break;
            // Buying and selling return before the common reset below and close their own windows;
            // wm_timer_game clears m_iCmdNow for them afterwards.
            case 4101:
                if (buyTrain() == 0)
                {
                    putMsg(toJ_String("資金が足りません"), 3000);
                }
                m_bBuyTrainPrm = 0;
                m_bBuyTrainList = 0;
                TUWnd.swapTextColor(m_iWndBuyTrainList, m_iBuyTrainC);
                putTrainList();
                return;
            case 4102:
                // Travelers are unplaced before the train itself, the same order the train window
                // uses when it takes a train off the rails.
                Traveler.setTrainNonPlacement(m_iTrainIdx);
                Train.setNonPlacement(m_iTrainIdx);
                sellTrain(m_iTrainIdx);
                m_bTrainCmd = 0;
                m_bTrainLock = 0;
                m_sba[2] = (sbyte)(m_sba[2] & ~2);
                TUWnd2.endCmd(m_iWndTrainCmd);
                return;
            case 6102:
                eraseRoad();
                Crossing.setRoadCrossingAll();
                break;
        }
        // Laying commands 1100 to 1102 keep m_iFY set, so the next confirm does not ask for a
        // start point first; every other command drops it.
        if (m_iCmdNow < 1100 || m_iCmdNow > 1102)
        {
            m_iFY = -1;
        }
        m_iNY = -1;
        // Rail.renewPutList runs after every command that reaches this point.
        Rail.renewPutList();
        m_bRepaint = 1;
    }

    public unsafe void setStartFile(sbyte* sCSV, sbyte* sDXF, sbyte* sXML)
    {
        // Copies the three start file paths into m_sCSV, m_sDXF and m_sXML.
        m_sCSV.op_Assign(sCSV);
        m_sDXF.op_Assign(sDXF);
        m_sXML.op_Assign(sXML);
    }

    public unsafe uint m_GetFileSize(sbyte* fn)
    {
        // Opens an existing file for reading through CreateFileA and asks GetFileSize; on failure
        // the result is 4294967295, the value that readFile and readPlugin test for.
        void* handle = Module1.CreateFileA(fn, 2147483648u, 0u, null, 3u, 128u, null);
        uint size = Module1.GetFileSize(handle, null);
        Module1.CloseHandle(handle);
        return size;
    }

    public int getRY(double y)
    {
        // Converts a latitude in degrees to units relative to the origin in m_sdwa[20], which is
        // stored as degrees times 10^7, with each unit 9 of those steps. A latitude 0.0009 degrees
        // north of the origin gives 9000 / 9 = 1000.
        y *= 10000000.0;
        y -= (double)m_sdwa[20];
        return (int)(y / 9.0);
    }

    public int getRX(double x)
    {
        // Longitude is converted the same way against m_sdwa[21] and then multiplied by
        // FastMath.cos of m_sdwa[20] / 10^7.
        x *= 10000000.0;
        x -= (double)m_sdwa[21];
        return (int)(x / 9.0 * FastMath.cos((float)((double)m_sdwa[20] / 10000000.0)));
    }

    // ファイルをまるごと読み、0で終える。開けなければnull
    public unsafe sbyte[] readFile(sbyte* fn)
    {
        // The buffer is one byte longer than the file, and C# zero-fills new arrays, so the last
        // byte stays 0 after the read.
        uint size = m_GetFileSize(fn);
        if (size == 4294967295u)
        {
            return null;
        }
        sbyte[] array = new sbyte[size + 1];
        void* handle = Module1.CreateFileA(fn, 2147483648u, 1u, null, 3u, 128u, null);
        fixed (sbyte* p = array)
        {
            Win32.ReadFile(handle, p, size, &size, null);
        }
        Module1.CloseHandle(handle);
        return array;
    }

    // 地形：国土地理院の数値標高モデル（XML）。lowerCorner（南西）とupperCorner（北東）の緯度 経度、
    // highの列数-1 行数-1、tupleListの「種別,標高m」を北西から東へ一行ずつ。-9999は海。
    // n：先に読んだ地形ファイルの数（0なら南西の角を地図の原点にする、それ以外は平均する）
    public unsafe void loadTopogr(sbyte* fn, int n)
    {
        sbyte[] array = readFile(fn);
        int[] z = null;
        int w = 0, h = 0, i, j, y, x, fy, ty, fx, tx;
        double lat0 = 0.0, lon0 = 0.0, lat1 = 0.0, lon1 = 0.0, d;
        if (array != null)
        {
            fixed (sbyte* p = array)
            {
                // Offsets 17 and 10 skip the opening tags <gml:lowerCorner>, <gml:upperCorner> and
                // <gml:high>. Each corner is latitude then longitude separated by a space, and
                // atof or atoi stops at the next space.
                sbyte* lc = Module1.strstr(p, "<gml:lowerCorner>");
                sbyte* uc = Module1.strstr(p, "<gml:upperCorner>");
                sbyte* hi = Module1.strstr(p, "<gml:high>");
                sbyte* s = Module1.strstr(p, "<gml:tupleList>");
                sbyte* e = Module1.strstr(p, "</gml:tupleList>");
                if (lc != null && uc != null && hi != null && s != null && e != null)
                {
                    lat0 = Module1.atof(lc + 17);
                    lon0 = Module1.atof(Module1.strchr(lc + 17, ' '));
                    lat1 = Module1.atof(uc + 17);
                    lon1 = Module1.atof(Module1.strchr(uc + 17, ' '));
                    // Grid width and height are the high indices plus one.
                    w = Module1.atoi(hi + 10) + 1;
                    h = Module1.atoi(Module1.strchr(hi + 10, ' ')) + 1;
                    z = new int[w * h];
                    for (i = 0; i < w * h; i++)
                    {
                        // Each elevation is the text after the next comma; if the commas run out
                        // before the closing tag, z is dropped and the file counts as unreadable.
                        s = Module1.strchr(s, ',');
                        if (s == null || s > e)
                        {
                            z = null;
                            break;
                        }
                        s++;
                        d = Module1.atof(s);
                        // Heights are stored in tenths, so 12.3 becomes 123, while -9999 and below
                        // become -32768.
                        z[i] = (d > -9999.0) ? (int)(d * 10.0) : -32768;
                    }
                }
            }
        }
        if (z == null)
        {
            putMsg(toJ_String("地形のファイルが読めません"), 5000);
            return;
        }
        // The origin must be set before the loops, because getRY and getRX subtract it.
        if (n == 0)
        {
            m_sdwa[20] = (int)(lat0 * 10000000.0);
            m_sdwa[21] = (int)(lon0 * 10000000.0);
        }
        // Rows run north to south, so row j spans latitudes lat1 - (lat1 - lat0)(j + 1)/h to lat1
        // - (lat1 - lat0)j/h. Each edge becomes a mesh index rounded up: with m_swa[6] at 100, 250
        // gives (250 + 99) / 100 = 3. Every mesh from the lower edge up to just before the upper
        // edge takes this grid cell's height, clipped to 0 and to Map.m_my and Map.m_mx.
        for (j = 0; j < h; j++)
        {
            fy = (getRY(lat1 - (lat1 - lat0) * (j + 1) / h) + m_swa[6] - 1) / m_swa[6];
            ty = (getRY(lat1 - (lat1 - lat0) * j / h) + m_swa[6] - 1) / m_swa[6];
            for (i = 0; i < w; i++)
            {
                fx = (getRX(lon0 + (lon1 - lon0) * i / w) + m_swa[6] - 1) / m_swa[6];
                tx = (getRX(lon0 + (lon1 - lon0) * (i + 1) / w) + m_swa[6] - 1) / m_swa[6];
                for (y = (fy > 0) ? fy : 0; y < ty && y <= Map.m_my; y++)
                {
                    for (x = (fx > 0) ? fx : 0; x < tx && x <= Map.m_mx; x++)
                    {
                        Map.setSLvBlend(y, x, (short)z[j * w + i], n, 1f);
                    }
                }
            }
        }
        // Sea types are rechecked once, after all heights are written.
        Map.checkTypSea();
    }

    // 線路：DXF（グループコードと値の行の組、0 EOFで終わる）のLINEの始点10,20と終点11,21が経度,緯度。
    // 線路の格子に寄せ、地面の高さの地上の線路にする
    public unsafe void loadRail(sbyte* fn)
    {
        sbyte[] array = readFile(fn);
        int[] ia = null;
        double[] da = new double[4];
        int i, c, b = 0, fy, fx, ty, tx;
        byte line = 0, eof = 0;
        if (array != null)
        {
            fixed (sbyte* p = array)
            {
                sbyte* s = p;
                while (eof == 0 && *s != 0)
                {
                    // Each pass reads a group code line and then its value line.
                    c = Module1.atoi(s);
                    s = Module1.strchr(s, '\n');
                    if (s == null)
                    {
                        break;
                    }
                    s++;
                    if (c == 0)
                    {
                        // A code 0 starts a new entity. The LINE just finished is stored only if
                        // all four coordinates arrived (b == 15); a LINE missing any of them stops
                        // reading with eof still 0, so the file is reported unreadable.
                        if (line != 0 && b != 15)
                        {
                            break;
                        }
                        if (line != 0)
                        {
                            // Stored as y, x, y, x: latitude comes from codes 20 and 21, longitude
                            // from codes 10 and 11.
                            ia = TUJLib.arrayadd(ia, getRY(da[1]), getRX(da[0]), getRY(da[3]), getRX(da[2]));
                        }
                        line = (byte)((Module1.strncmp(s, "LINE", 4) == 0) ? 1 : 0);
                        eof = (byte)((Module1.strncmp(s, "EOF", 3) == 0) ? 1 : 0);
                        b = 0;
                    }
                    else if (c == 10 || c == 20 || c == 11 || c == 21)
                    {
                        // Codes map to slots by c % 10 * 2 + c / 10 - 1, giving 10 to 0, 20 to 1,
                        // 11 to 2 and 21 to 3, and the same number sets bits 1, 2, 4 and 8 in b.
                        da[c % 10 * 2 + c / 10 - 1] = Module1.atof(s);
                        b |= 1 << (c % 10 * 2 + c / 10 - 1);
                    }
                    s = Module1.strchr(s, '\n');
                    if (s == null)
                    {
                        break;
                    }
                    s++;
                }
            }
        }
        if (eof == 0)
        {
            putMsg(toJ_String("線路のファイルが読めません"), 5000);
            return;
        }
        for (i = 0; ia != null && i < ia.Length; i += 4)
        {
            // Ends snap to the nearest multiple of m_swa[7]: with 40, 58 gives (58 + 20) / 40 * 40
            // = 40 and 61 gives 80.
            fy = (ia[i] + m_swa[7] / 2) / m_swa[7] * m_swa[7];
            fx = (ia[i + 1] + m_swa[7] / 2) / m_swa[7] * m_swa[7];
            ty = (ia[i + 2] + m_swa[7] / 2) / m_swa[7] * m_swa[7];
            tx = (ia[i + 3] + m_swa[7] / 2) / m_swa[7] * m_swa[7];
            // Segments with an end off the map, or that collapse to a single point after snapping,
            // are skipped.
            if (fy < 0 || fx < 0 || ty < 0 || tx < 0 || fy > Map.getRYMax() || ty > Map.getRYMax() || fx > Map.getRXMax() || tx > Map.getRXMax() || (fy == ty && fx == tx))
            {
                continue;
            }
            // Both ends take the ground height from Map.getZ_RYX.
            addRail(0, 11, (int)Map.getZ_RYX(fy, fx), fy, fx, (int)Map.getZ_RYX(ty, tx), ty, tx);
        }
    }

    // 駅：CSVの1行に「駅名,緯度,経度」（駅名はShift-JIS）。半メッシュ以内を通る線路に前後1メッシュずつのホームを、
    // そのメッシュか隣の空き地・草地・林に駅舎を建て、駅名を付ける
    public unsafe void loadStation(sbyte* fn)
    {
        sbyte[] array = readFile(fn);
        int k, i, n, g, y, x, z, fy, fx, dy, dx, k0, k1, k2;
        long l;
        int[] ia = null;
        if (array != null)
        {
            // Line feeds become 0 so that each line is its own C string; a trailing carriage
            // return stays, which is why a lone 13 counts as a blank line.
            for (i = 0; i < array.Length; i++)
            {
                if (array[i] == 10)
                {
                    array[i] = 0;
                }
            }
            fixed (sbyte* p = array)
            {
                sbyte* end = p + array.Length - 1;
                sbyte* e;
                // Two passes: pass 0 only checks that every non-blank line has two commas, and a
                // bad line nulls array so nothing is built; pass 1 builds.
                for (k = 0; k < 2 && array != null; k++)
                {
                    for (sbyte* s = p; s < end; s = e)
                    {
                        e = s + Module1.lstrlenA(s) + 1;
                        sbyte* c1 = Module1.strchr(s, ',');
                        sbyte* c2 = (c1 != null) ? Module1.strchr(c1 + 1, ',') : null;
                        if (c2 == null && *s != 0 && *s != 13)
                        {
                            array = null;
                            break;
                        }
                        if (c2 == null || k == 0)
                        {
                            continue;
                        }
                        *c1 = 0;
                        // The name is cut at the first comma, so s holds it; latitude follows the
                        // first comma and longitude the second.
                        y = getRY(Module1.atof(c1 + 1));
                        x = getRX(Module1.atof(c2 + 1));
                        if (y < 0 || x < 0 || y >= Map.getRYMax() || x >= Map.getRXMax())
                        {
                            continue;
                        }
                        // Uses the newest valid rail, searched from the highest index down, that
                        // meets the square of half a mesh around the point.
                        for (n = Rail.size() - 1; n >= 0; n--)
                        {
                            if (Rail.isValid(n) != 0 && Rail.isLineInRectangle2_yx(n, y - m_swa[6] / 2, x - m_swa[6] / 2, y + m_swa[6] / 2, x + m_swa[6] / 2) != 0)
                            {
                                break;
                            }
                        }
                        // The rail from (fy, fx) with delta (dy, dx) is split into g equal integer
                        // steps, g = getGCD(dy, dx). k0 is the step nearest the point's
                        // projection, rounded, i is the number of steps in one mesh length,
                        // rounded up, and k1 and k2 clamp k0 ± i to 0..g. With m_swa[6] 100, delta
                        // (300, 400), getGCD 100, sqrt_sqw 500 and the point at (150, 200) from
                        // the start, k0 = 50 and i = 20, so the platform runs from step 30 (90,
                        // 120) to step 70 (210, 280).
                        if (n >= 0)
                        {
                            fy = Rail.m_iFY[n];
                            fx = Rail.m_iFX[n];
                            dy = Rail.m_iTY[n] - fy;
                            dx = Rail.m_iTX[n] - fx;
                            g = TUJLib.getGCD(dy, dx);
                            l = (long)dy * dy + (long)dx * dx;
                            k0 = (int)((((long)(y - fy) * dy + (long)(x - fx) * dx) * g + l / 2) / l);
                            i = (int)(((long)m_swa[6] * g + TUJLib.sqrt_sqw(l) - 1) / TUJLib.sqrt_sqw(l));
                            k1 = (k0 - i > 0) ? (k0 - i) : 0;
                            k2 = (k0 + i < g) ? (k0 + i) : g;
                            dy /= g;
                            dx /= g;
                            z = Rail.getZ(n, fy + dy * k1, fx + dx * k1);
                            // The rail is divided at the platform start, and when that returns an
                            // index, n switches to it before the end height is read.
                            i = Rail.division(n, z, fy + dy * k1, fx + dx * k1);
                            if (i >= 0)
                            {
                                n = i;
                            }
                            constructFoBuild(0, z, fy + dy * k1, fx + dx * k1, Rail.getZ(n, fy + dy * k2, fx + dx * k2), fy + dy * k2, fx + dx * k2);
                        }
                        // The station building goes on the first cell from Sub.extendMesh9 whose
                        // map type is 2 to 5.
                        ia = Sub.extendMesh9(y / m_swa[6], x / m_swa[6]);
                        for (i = 0; i < ia.Length; i += 2)
                        {
                            n = getMapTyp(ia[i], ia[i + 1]);
                            if (n >= 2 && n <= 5)
                            {
                                constructStation(0, ia[i], ia[i + 1]);
                                break;
                            }
                        }
                        // The name goes to the station that searchStIndexNeighbor finds near the
                        // point's mesh.
                        n = searchStIndexNeighbor(y / m_swa[6], x / m_swa[6]);
                        if (n >= 0)
                        {
                            Station.setName(n, s);
                        }
                    }
                }
            }
        }
        if (array == null)
        {
            putMsg(toJ_String("駅のファイルが読めません"), 5000);
        }
    }

    public unsafe int[] CSVtoArray(sbyte* s)
    {
        int[] array = null;
        // An empty string gives null rather than an empty array. atoi stops at each comma, so
        // "1,2,3" gives [1, 2, 3], and "1," gives [1] because the loop ends on the 0 after the
        // comma.
        if (*s == 0)
        {
            return null;
        }
        array = new int[0];
        while (*s != 0)
        {
            array = TUJLib.arrayadd(array, Module1.atoi(s));
            sbyte* comma = Module1.strchr(s, ',');
            if (comma == null)
            {
                break;
            }
            s = comma + 1;
        }
        return array;
    }

    public unsafe int createModelPlugin(Model m, sbyte* tf, int[] po, int[] co, int[] li, int[] tc, int[] cc)
    {
        int result;
        // Needs both po and co. The four primitives are built from po with 3 or 4 as the second
        // argument and 0 or 512 as the last, and only the non-null ones are added to the group.
        if (po != null && co != null)
        {
            m.m_prTN = createPrimitive_Po(po, 3, li, 0);
            m.m_prTP = createPrimitive_Po(po, 3, li, 512);
            m.m_prQN = createPrimitive_Po(po, 4, li, 0);
            m.m_prQP = createPrimitive_Po(po, 4, li, 512);
            if (m.m_prTN != null)
            {
                m.m_gr.addElement(m.m_prTN);
            }
            if (m.m_prTP != null)
            {
                m.m_gr.addElement(m.m_prTP);
            }
            if (m.m_prQN != null)
            {
                m.m_gr.addElement(m.m_prQN);
            }
            if (m.m_prQP != null)
            {
                m.m_gr.addElement(m.m_prQP);
            }
            createModel_main(m, po, co, li);
            InputStream s = new InputStream();
            // The texture goes into m_texPlugin at m_iMPCnt, so this must run before readPlugin
            // increments that counter for the model.
            s.m_h = Module1.CreateFileA(tf, 2147483648u, 1u, null, 3u, 128u, null);
            m_texPlugin[m_iMPCnt] = Object3D.createInstance(s);
            s.close();
            foreach (Primitive pr in new Primitive[] { m.m_prTN, m.m_prTP, m.m_prQN, m.m_prQP })
            {
                if (pr != null)
                {
                    pr.setTexture((Texture)m_texPlugin[m_iMPCnt]);
                }
            }
            result = 1;
        }
        else
        {
            result = 0;
        }
        return result;
    }

    // プラグインの３Ｄモデル：dirの0.txt、1.txt…（1行目 プラグイン番号,家の段階,事務所の段階、2行目から
    // 多角形po、テクスチャ座標co、光li をCSVで）と同じ番号の.bmp（テクスチャ）。建物の段階が合えば建物に使われる
    public unsafe void readPlugin(string dir)
    {
        int i, k;
        int[][] ia = new int[4][];
        // Files are numbered from 0 and read until a .txt or .bmp is missing or every model slot
        // is used; a file with a bad header or model is skipped, but the next number is still
        // tried.
        for (i = 0; m_iMPCnt < m_modelPlugin.Length; i++)
        {
            sbyte[] array = readFile(toJ_String(dir + "/" + i + ".txt")._toCP());
            sbyte* tf = toJ_String(dir + "/" + i + ".bmp")._toCP();
            if (array == null || m_GetFileSize(tf) == 4294967295u)
            {
                break;
            }
            fixed (sbyte* p = array)
            {
                sbyte* s = p;
                // The first four lines become CSV arrays, used as header, po, co and li; a missing
                // line gives null.
                for (k = 0; k < 4; k++)
                {
                    sbyte* e = Module1.strchr(s, '\n');
                    if (e != null)
                    {
                        *e = 0;
                    }
                    ia[k] = CSVtoArray(s);
                    s = (e != null) ? (e + 1) : (s + Module1.lstrlenA(s));
                }
            }
            Model m = new Model();
            m.m_gr = new Group();
            // A header with fewer than three values skips the file.
            if (ia[0] == null || ia[0].Length < 3 || createModelPlugin(m, tf, ia[1], ia[2], ia[3], null, null) == 0)
            {
                continue;
            }
            m_modelPlugin[m_iMPCnt] = m;
            // Header values 2 and 3 are stored for each model in m_iMPHL and m_iMPOL.
            m_iMPHL[m_iMPCnt] = ia[0][1];
            m_iMPOL[m_iMPCnt] = ia[0][2];
            m_iMPCnt++;
            // The plugin number is recorded once in Plugin: the loop stops at a slot already
            // holding it or at the first 0 slot, and uses the last slot when all others are taken.
            for (k = 0; k < Plugin.Length - 1 && Plugin[k] != 0 && Plugin[k] != ia[0][0]; k++)
            {
            }
            Plugin[k] = (sbyte)ia[0][0];
        }
    }

    public static int[] m_iaKA = new int[20];

    /// <summary>
    /// Per-key state read by the timer handlers: slots 0 to 3 are the arrow keys, 4 is OK and 5 is
    /// cancel, as wm_timer_game and checkNameKey use them.
    /// </summary>
    public static sbyte[] m_sbaKey = new sbyte[20];

    public static short[] m_swaKey = new short[20];

    /// <summary>
    /// Holds the latest IME text; readers append it when m_b2IME is set and then clear that flag.
    /// </summary>
    public static readonly J_String m_sIME = new J_String();
}
