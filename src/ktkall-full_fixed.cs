internal partial class MainCanvas : Canvas
{
    public void change3D()
    {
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

    public int[] getAllRail_FR()
    {
        int[] array = null;
        int[] ai = null;
        int[] list = null;
        array = Rail.getAll_StartEnd(m_iFY, m_iFX);
        ai = Rail.getAll_StartEnd(m_sdwa[13], m_sdwa[14]);
        list = new int[0];

        if (ai != null)
        {
            for (int i2_main_enum = 0; i2_main_enum < array.Length; i2_main_enum++)
            {
                int num = array[i2_main_enum];
                for (int i2_main_iinc = 0; i2_main_iinc < ai.Length; i2_main_iinc++)
                {
                    if (num == ai[i2_main_iinc])
                    {
                        list = TUJLib.arrayadd(list, num);
                    }
                }
            }
        }
        return list;
    }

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
        int i2_main_enum = 0;
        while (i2_main_enum < num2)
        {
            list = TUJLib.arrayadd(list, array[i2_main_enum]);
            list = TUJLib.arrayadd(list, Rail.getCrossM(array[i2_main_enum], y, x));
            i2_main_enum++;
        }
        return list;
    }

    public int[] getRailListM(byte be)
    {
        return getRailListM(m_swa[4], m_swa[5], be);
    }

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

    public int[] getRailListR(int fy, int fx, int ty, int tx, byte be)
    {
        return getRailListR_main(Rail.getAllR(fy, fx, ty, tx, be));
    }

    public int[] getRailListR(int y, int x, byte be)
    {
        return getRailListR_main(Rail.getAllR(y, x, be));
    }

    public int[] getRailListR(byte be)
    {
        return getRailListR(m_sdwa[13], m_sdwa[14], be);
    }

    public int[] getRailListRA(byte be)
    {
        return getRailListR(m_iFY, m_iFX, m_sdwa[13], m_sdwa[14], be);
    }

    public int[] getRailListR_main(int[] ra)
    {
        int[] array = null;
        if (ra == null)
        {
            return array;
        }
        int[] list = new int[0];
        for (int i2_main_iinc = 0; i2_main_iinc < ra.Length; i2_main_iinc++)
        {
            list = TUJLib.arrayadd(list, ra[i2_main_iinc]);
            list = TUJLib.arrayadd(list, Rail.m_iFY[ra[i2_main_iinc]]);
            list = TUJLib.arrayadd(list, Rail.m_iFX[ra[i2_main_iinc]]);
            list = TUJLib.arrayadd(list, Rail.m_iTY[ra[i2_main_iinc]]);
            list = TUJLib.arrayadd(list, Rail.m_iTX[ra[i2_main_iinc]]);
        }
        array = list;
        return array;
    }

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

    public void execChoiceWnd(int n)
    {
        int num = m_iaChoiceWnd[n * 2 + 1];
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
        int result = v;
        return result;
    }

    public void startScenario(int st)
    {
        m_sba[6] = (sbyte)st;
        m_iState = 14;
        TUWnd2.endCmd(m_iWndTitleHajime);
        setMeshSize(100);
        setMapSize(256, 256);
        m_bRepaint = 1;
    }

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
        if (m_sba[2] > 0)
        {
            m_iNextCount = 0;
        }
    }

    // WM_TIMER：キーを読み、今の状態の処理をひとつ呼び、時間を進める
    public void wm_timer(int ms)
    {
        int k;
        m_scanKey(ms);
        if (m_iMouseL == 1)
        {
            m_bCursorMap = (m_iState == 15 && m_bCmd == 0 && m_bPutMap == 0) ? 1 : 0;
        }
        if (m_iState == 0)
        {
            k = checkWndKey(m_iWndTitleMenu);
            if (k == 1)
            {
                m_iState = 1;
                TUWnd2.startCmd(m_iWndTitleHajime);
            }
            if (k == 4)
            {
                System.Windows.Forms.Application.Exit();
            }
        }
        else if (m_iState == 1)
        {
            k = checkWndKey(m_iWndTitleHajime);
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
            startGame_main1();
            startGame_main2();
        }
        else
        {
            wm_timer_game(ms);
            followLock();
            callNextFrame(ms);
        }
        if (m_iMsgWait > 0)
        {
            m_iMsgWait -= ms;
            if (m_iMsgWait <= 0)
            {
                m_iMsgWait = 0;
                m_bRepaint = 1;
            }
        }
        if (m_iMouseL > 0)
        {
            m_iMouseL += ms;
        }
        else
        {
            m_iMouseL = 0;
        }
        m_iMouseR = 0;
        m_iMouseM = 0;
        m_iMouseWheel = 0;
        m_bMouseMove = 0;
        if (m_bRepaint != 0)
        {
            prePaint();
        }
    }

    // 遊んでいる間の入力：開いている窓か、地図の上のカーソル
    public void wm_timer_game(int ms)
    {
        int k;
        if (m_bCmd != 0)
        {
            k = checkWndKey(m_iWndCmd);
            if (k != 0)
            {
                TUWnd2.endCmd(m_iWndCmd);
                m_bCmd = 0;
                m_bRepaint = 1;
            }
            if (k == 7)
            {
                m_bPutMap = 1;
            }
        }
        else if (m_bPutMap != 0)
        {
            if (checkCursorKeyS(ms) != 0)
            {
                m_bPutMap = 0;
                m_sdwa[15] = m_swa[6] * m_swa[4];
                m_sdwa[16] = m_swa[6] * m_swa[5];
                m_bRepaint = 1;
            }
        }
        else if (checkCursorKeyM(ms) != 0)
        {
            m_bCmd = 1;
            TUWnd2.startCmd(m_iWndCmd);
            m_bRepaint = 1;
        }
    }

    public unsafe void setStartFile(sbyte* sCSV, sbyte* sDXF, sbyte* sXML)
    {
        m_sCSV.op_Assign(sCSV);
        m_sDXF.op_Assign(sDXF);
        m_sXML.op_Assign(sXML);
    }

    public unsafe uint m_GetFileSize(sbyte* fn)
    {
        void* handle = Module1.CreateFileA(fn, 2147483648u, 0u, null, 3u, 128u, null);
        uint size = Module1.GetFileSize(handle, null);
        Module1.CloseHandle(handle);
        return size;
    }

    public int getRY(double y)
    {
        y *= 10000000.0;
        y -= (double)m_sdwa[20];
        int result = (int)(y / 9.0);
        return result;
    }

    public int getRX(double x)
    {
        x *= 10000000.0;
        x -= (double)m_sdwa[21];
        int result = (int)(x / 9.0 * FastMath.cos((float)((double)m_sdwa[20] / 10000000.0)));
        return result;
    }

    public unsafe void loadTopogr(sbyte* fn, int n)
    {
        throw new System.NotImplementedException();
    }

    public unsafe void loadRail(sbyte* fn)
    {
        throw new System.NotImplementedException();
    }

    public unsafe void loadStation(sbyte* fn)
    {
        throw new System.NotImplementedException();
    }

    public unsafe int[] CSVtoArray(sbyte* s)
    {
        int[] array = null;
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
            result = 1;
        }
        else
        {
            result = 0;
        }
        return result;
    }

    public static int[] m_iaKA = new int[20];

    public static sbyte[] m_sbaKey = new sbyte[20];

    public static short[] m_swaKey = new short[20];

    public static readonly J_String m_sIME = new J_String();
}
