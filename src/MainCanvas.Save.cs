/*
 * Saves and restores the game by walking one fixed, ordered list of typed arrays that live in
 * static fields of many classes. writeSave compresses the map data, writes each array through
 * SPWrite as a name record followed by a length-prefixed body, then writes an empty-name end
 * record. loadGame reads into empty arrays of matching types and accepts the file only if every
 * record arrives in order. It then hands the arrays back through setSaveAry and rebuilds the
 * derived tables. The same partial class also updates map tiles, block counts, funds, edit costs
 * and view modes.
 */
using System;

internal partial class MainCanvas : Canvas {
    /// <summary>
    /// Visits every tile with row from max(0, my-s) up to but not including min(my+s, m_swa[0]),
    /// and columns likewise against m_swa[1]. For example my=5, s=2 covers rows 3 to 6. A flat 1000
    /// is charged once per call, whatever the window size.
    /// </summary>
    public void removeFoBuild_setIdx(int my, int mx, int s) {
        int y = ((0 > my - s) ? (0) : (my - s));
        for (; y < ((my + s < m_swa[0]) ? (my + s) : (m_swa[0])); y++) {
            int x = ((0 > mx - s) ? (0) : (mx - s));
            for (; x < ((mx + s < m_swa[1]) ? (mx + s) : (m_swa[1])); x++) {
                removeFoBuild_setIdx_main(y, x);
            }
        }
        addFund(-1000L);
    }
    /// <summary>
    /// Only tiles of type 6 are touched. The tile index becomes the first entry from
    /// FoBuild.getAllM_main, or -1 when that returns an empty array.
    /// </summary>
    public void removeFoBuild_setIdx_main(int my, int mx) {
        int[] a;
        if (getMapTyp(my, mx) != 6) {
        } else {
            a = FoBuild.getAllM_main(my, mx, 0, 32767);
            if (a.Length == 0) {
                setMapIdx(my, mx, -1);
            } else {
                setMapIdx(my, mx, a[0]);
            }
        }
    }
    public void removeStBuild() {
        // The station index is looked up before Station.removeStBuild runs, so it refers to the
        // station as it was before removal.
        int a = Station.searchStIndex_myx(m_swa[4], m_swa[5]);
        RoadExtend.removeStBuild(Station.removeStBuild(m_swa[4], m_swa[5]));
        // The tile is set to type 2 and 1000 is charged. Travelers tied to the station are removed
        // only when Station.isValid returns 0 after the removal.
        setMapTyp(m_swa[4], m_swa[5], 2);
        addFund(-1000L);
        if (Station.isValid(a) == 0) {
            Traveler.remove_Station(a);
        }
    }
    public void renewPassenger(int nt) {
        // Block.restore runs on every call; the random tile change below happens only when nt is
        // 0.
        Block.restore();
        if (nt != 0) {
        } else {
            int x;
            int y;
            int i;
            int j;
            int k;
            y = RND_get(m_swa[0]);
            x = RND_get(m_swa[1]);
            // Tile coordinates become block coordinates by integer division by Map.m_bms; j is
            // then the block's H value and i its O value.
            i = y / Map.m_bms;
            k = x / Map.m_bms;
            j = Block.getHIn(i, k);
            i = Block.getOIn(i, k);
            // A house tile (type 25 to 36) reverts to type 3 only when j is negative and is the
            // lower of the two, or i is not negative. Its block's land value then drops by 2. When
            // i and j are equal and negative, neither branch fires.
            if (j < 0) {
                if (i < 0 || j < i) {
                    k = getMapTyp(y, x);
                    if (k >= 25 && k <= 36) {
                        setMapTyp(y, x, 3);
                        addMapVal_myx(y, x, -2);
                    }
                }
            }
            // This is the mirror case for office tiles (37 to 48). The tile type is read again
            // here, so a tile already changed by the first branch is type 3 and is skipped.
            if (i < 0) {
                if (j < 0 || i < j) {
                    j = getMapTyp(y, x);
                    if (j >= 37 && j <= 48) {
                        setMapTyp(y, x, 3);
                        addMapVal_myx(y, x, -2);
                    }
                }
            }
        }
    }
    public void saveGameNet_read_close(HttpConnection hc) {
        InputStream a = null;
        sbyte[] s = new sbyte[1024];
        a = null;
        hc.connect();
        s = new sbyte[1024];
        a = hc.openInputStream();
        int n;
        sbyte[] r = new sbyte[0];
        // The response is read in chunks of up to 1024 bytes. r grows by n and the chunk is copied
        // to its new tail, until read returns 0 or less.
        while ((n = a.read(s)) > 0) { r = TUJLib.arrayresize(r, r.Length + n); System.Array.Copy(s, 0, r, r.Length - n, n); }
        a.close();
        hc.close();
        // The whole reply body is shown as a message for 3000.
        putMsg(new J_String(r), 3000);
    }
    public int SPRead(DataInputStream dis, MTP mtp) {
        J_String j_String;
        int ret, i;
        j_String = null;
        // The name is stored on mtp even when the record is empty. ret is readDIS's result plus 1,
        // so ret==1 means nothing was read and 0 is returned to end loading.
        ret = readDIS(dis, ref j_String) + 1;
        mtp.m_sName = j_String;
        if (ret == 1) {
            i = 0;
        } else {
            // Only the member that getSaveAry left non-null is filled, so each record fills
            // exactly the array type it was created with.
            if (mtp.sb != null) {
                mtp.sb = readDISAry(dis, mtp.sb);
            }
            if (mtp.sw != null) {
                mtp.sw = readDISAry(dis, mtp.sw);
            }
            if (mtp.sdw != null) {
                mtp.sdw = readDISAry(dis, mtp.sdw);
            }
            if (mtp.sqw != null) {
                mtp.sqw = readDISAry(dis, mtp.sqw);
            }
            i = ret + mtp.size() + 4;
        }
        return i;
    }
    /// <summary>
    /// idx selects the mode. Negative writes the name and whole arrays, then returns ret +
    /// mtp.size(). Zero or positive writes a chunk of the short array starting at idx, with the
    /// name only at 0, and returns where the chunk stopped.
    /// </summary>
    public int SPWrite(DataOutputStream dos, MTP mtp, int idx) {
        int wi, ret, i;
        int _i = 0;
        ret = 0;
        try {
            if (idx <= 0) {
                ret = writeDOS(dos, mtp.m_sName) + 1;
            }
            if (mtp.sb != null) {
                writeDOSAry(dos, mtp.sb);
            }
            if (mtp.sw != null) {
                _i = writeDOSAry(dos, mtp.sw, idx);
            }
            if (mtp.sdw != null) {
                writeDOSAry(dos, mtp.sdw);
            }
            if (mtp.sqw != null) {
                writeDOSAry(dos, mtp.sqw);
            }
        }
        catch (Exception) {
        }
        if (idx >= 0) {
            wi = _i;
        } else {
            wi = (ret + mtp.size());
        }
        return wi;
    }
    public void setSaveAry(MTP[] mtpa) {
        // Slot numbers must match the order of the list in getSaveAry exactly. Each slot's member
        // (sb, sw, sdw, sqw) must also match the field's element type. For example, slot 3 is m_la
        // and is read from sqw.
        m_sba = mtpa[0].sb;
        m_swa = mtpa[1].sw;
        m_sdwa = mtpa[2].sdw;
        m_la = mtpa[3].sqw;
        Map.m_aTyC = mtpa[4].sb;
        Map.m_aSLC = mtpa[5].sw;
        Block.m_sbC = mtpa[6].sb;
        Block.m_swC = mtpa[7].sw;
        Block.m_swLVC = mtpa[8].sw;
        BuyTrainClr = mtpa[9].sdw;
        Bunki.m_sbaDia = mtpa[10].sb;
        Bunki.m_z = mtpa[11].sw;
        Bunki.m_y = mtpa[12].sdw;
        Bunki.m_x = mtpa[13].sdw;
        Bunki.m_my = mtpa[14].sw;
        Bunki.m_mx = mtpa[15].sw;
        Station.m_y = mtpa[16].sw;
        Station.m_x = mtpa[17].sw;
        Station.m_PDH = mtpa[18].sdw;
        Station.m_PDO = mtpa[19].sdw;
        Station.m_PLM = mtpa[20].sdw;
        Station.m_PTM = mtpa[21].sdw;
        Station.m_sName = mtpa[22].sb;
        Train.m_n = mtpa[23].sw;
        Train.m_rc = mtpa[24].sb;
        Train.m_rs = mtpa[25].sw;
        Train.m_re = mtpa[26].sw;
        Train.m_NF = mtpa[27].sw;
        Train.m_NP = mtpa[28].sqw;
        Train.m_di = mtpa[29].sb;
        Train.m_SP = mtpa[30].sdw;
        Train.m_ac = mtpa[31].sb;
        Train.m_lLastMS = mtpa[32].sqw;
        Train.m_Typ = mtpa[33].sb;
        Train.m_Clr = mtpa[34].sdw;
        Train.m_IncomeD = mtpa[35].sqw;
        Train.m_IncomeM = mtpa[36].sqw;
        Train.m_IncomeY = mtpa[37].sqw;
        Train.m_DiaIdx = mtpa[38].sw;
        Train.m_aDiaFo = mtpa[39].sw;
        Train.m_aDiaAr = mtpa[40].sdw;
        Train.m_aDiaLe = mtpa[41].sdw;
        Train.m_sName = mtpa[42].sb;
        Train_rs.m_ac = mtpa[43].sw;
        Train_rs.m_ari = mtpa[44].sw;
        Train_rs.m_arp = mtpa[45].sqw;
        Train_rs.m_gym = mtpa[46].sw;
        Train_rs.m_az = mtpa[47].sdw;
        Train_rs.m_ay = mtpa[48].sdw;
        Train_rs.m_ax = mtpa[49].sdw;
        Rail.m_typ = mtpa[50].sb;
        Rail.m_spd = mtpa[51].sb;
        Rail.m_iFZ = mtpa[52].sw;
        Rail.m_iFY = mtpa[53].sdw;
        Rail.m_iFX = mtpa[54].sdw;
        Rail.m_iTZ = mtpa[55].sw;
        Rail.m_iTY = mtpa[56].sdw;
        Rail.m_iTX = mtpa[57].sdw;
        Rail.m_iHS = mtpa[58].sw;
        Rail.m_iSS = mtpa[59].sw;
        Rail.m_iSE = mtpa[60].sw;
        Form.m_st = mtpa[61].sw;
        Form.m_no = mtpa[62].sb;
        Form.m_DD = mtpa[63].sb;
        FoBuild.m_typ = mtpa[64].sb;
        FoBuild.m_fo = mtpa[65].sw;
        FoBuild.m_ri = mtpa[66].sw;
        FoBuild.m_fz = mtpa[67].sw;
        FoBuild.m_fy = mtpa[68].sdw;
        FoBuild.m_fx = mtpa[69].sdw;
        FoBuild.m_tz = mtpa[70].sw;
        FoBuild.m_ty = mtpa[71].sdw;
        FoBuild.m_tx = mtpa[72].sdw;
        FoBuild.m_gym = mtpa[73].sw;
        StBuild.m_st = mtpa[74].sw;
        StBuild.m_my = mtpa[75].sw;
        StBuild.m_mx = mtpa[76].sw;
        StBuild.m_gym = mtpa[77].sw;
        Property.m_bi = mtpa[78].sw;
        Building.m_type = mtpa[79].sb;
        Building.m_my = mtpa[80].sw;
        Building.m_mx = mtpa[81].sw;
        Building.m_id = mtpa[82].sdw;
        Heisoku.m_ti = mtpa[83].sw;
        Heisoku.m_si0 = mtpa[84].sw;
        Heisoku.m_si1 = mtpa[85].sw;
        Antenna.m_t = mtpa[86].sb;
        Antenna.m_z = mtpa[87].sw;
        Antenna.m_y = mtpa[88].sdw;
        Antenna.m_x = mtpa[89].sdw;
        Signal.m_st = mtpa[90].sb;
        RoadExtend.m_sb = mtpa[91].sw;
        RoadExtend.m_my = mtpa[92].sw;
        RoadExtend.m_mx = mtpa[93].sw;
        RoadExtend.m_vy = mtpa[94].sb;
        RoadExtend.m_vx = mtpa[95].sb;
        Traveler.m_swDI = mtpa[96].sw;
        Traveler.m_sbDTI = mtpa[97].sb;
        Traveler.m_sbTRI = mtpa[98].sb;
        Traveler.m_sdwFT = mtpa[99].sdw;
        Traveler.m_swNP = mtpa[100].sw;
        Destination.m_swaP = mtpa[101].sw;
        Destination.m_swaC = mtpa[102].sw;
        Transfer.m_typ = mtpa[103].sb;
        Transfer.m_swaP = mtpa[104].sw;
        Transfer.m_swaC = mtpa[105].sw;
        Route.m_sw = mtpa[106].sw;
        Crossing.m_my = mtpa[107].sw;
        Crossing.m_mx = mtpa[108].sw;
        Crossing.m_aNI = mtpa[109].sw;
        Crossing.m_aNT = mtpa[110].sw;
    }
    // setSaveAryの逆：保存する配列を同じ順に。copyなら同じ型の空の配列（読み込み用）
    public MTP[] getSaveAry(int copy) {
        // This list fixes the save file layout. A new field must go at the same index here and in
        // setSaveAry, and every entry must be an sbyte[], short[], int[] or long[].
        object[] oa = { m_sba, m_swa, m_sdwa, m_la, Map.m_aTyC, Map.m_aSLC, Block.m_sbC, Block.m_swC, Block.m_swLVC, BuyTrainClr,
            Bunki.m_sbaDia, Bunki.m_z, Bunki.m_y, Bunki.m_x, Bunki.m_my, Bunki.m_mx,
            Station.m_y, Station.m_x, Station.m_PDH, Station.m_PDO, Station.m_PLM, Station.m_PTM, Station.m_sName,
            Train.m_n, Train.m_rc, Train.m_rs, Train.m_re, Train.m_NF, Train.m_NP, Train.m_di, Train.m_SP, Train.m_ac,
            Train.m_lLastMS, Train.m_Typ, Train.m_Clr, Train.m_IncomeD, Train.m_IncomeM, Train.m_IncomeY, Train.m_DiaIdx,
            Train.m_aDiaFo, Train.m_aDiaAr, Train.m_aDiaLe, Train.m_sName,
            Train_rs.m_ac, Train_rs.m_ari, Train_rs.m_arp, Train_rs.m_gym, Train_rs.m_az, Train_rs.m_ay, Train_rs.m_ax,
            Rail.m_typ, Rail.m_spd, Rail.m_iFZ, Rail.m_iFY, Rail.m_iFX, Rail.m_iTZ, Rail.m_iTY, Rail.m_iTX, Rail.m_iHS,
            Rail.m_iSS, Rail.m_iSE, Form.m_st, Form.m_no, Form.m_DD,
            FoBuild.m_typ, FoBuild.m_fo, FoBuild.m_ri, FoBuild.m_fz, FoBuild.m_fy, FoBuild.m_fx, FoBuild.m_tz, FoBuild.m_ty,
            FoBuild.m_tx, FoBuild.m_gym, StBuild.m_st, StBuild.m_my, StBuild.m_mx, StBuild.m_gym, Property.m_bi,
            Building.m_type, Building.m_my, Building.m_mx, Building.m_id, Heisoku.m_ti, Heisoku.m_si0, Heisoku.m_si1,
            Antenna.m_t, Antenna.m_z, Antenna.m_y, Antenna.m_x, Signal.m_st,
            RoadExtend.m_sb, RoadExtend.m_my, RoadExtend.m_mx, RoadExtend.m_vy, RoadExtend.m_vx,
            Traveler.m_swDI, Traveler.m_sbDTI, Traveler.m_sbTRI, Traveler.m_sdwFT, Traveler.m_swNP,
            Destination.m_swaP, Destination.m_swaC, Transfer.m_typ, Transfer.m_swaP, Transfer.m_swaC, Route.m_sw,
            Crossing.m_my, Crossing.m_mx, Crossing.m_aNI, Crossing.m_aNT };
        MTP[] mtpa = new MTP[oa.Length];
        for (int i = 0; i < oa.Length; i++) {
            // When copy is nonzero, each entry is replaced by a zero-length array of the same
            // element type, leaving the live fields untouched. A null field would throw at GetType
            // here.
            if (copy != 0) {
                oa[i] = System.Array.CreateInstance(oa[i].GetType().GetElementType(), 0);
            }
            mtpa[i] = new MTP();
            // Because of as, only the member matching the array's real type is non-null. SPRead
            // and SPWrite rely on this to pick what to read or write.
            mtpa[i].sb = oa[i] as sbyte[];
            mtpa[i].sw = oa[i] as short[];
            mtpa[i].sdw = oa[i] as int[];
            mtpa[i].sqw = oa[i] as long[];
            // Each record is named with its decimal index ("0", "1", ...), which loadGame checks
            // to confirm records arrive in order.
            mtpa[i].m_sName = toJ_String(i.ToString());
        }
        return mtpa;
    }
    // 保存の中身：圧縮した地図と行先、全部の配列、名前の空の終わり
    public void writeSave(DataOutputStream dos) {
        // Compression runs first so the compressed arrays in the save list (such as Map.m_aTyC)
        // hold current data. The compressed areas are freed only after every record is written.
        Map.compress();
        Block.compress();
        Destination.compress();
        Transfer.compress();
        MTP[] mtpa = getSaveAry(0);
        for (int i = 0; i < mtpa.Length; i++) {
            SPWrite(dos, mtpa[i], -1);
        }
        // The end record has all four arrays null, so only its empty name is written.
        MTP end = new MTP();
        end.m_sName = new J_String();
        SPWrite(dos, end, -1);
        Map.freeCompressArea();
        Block.freeCompressArea();
        Destination.freeCompressArea();
        Transfer.freeCompressArea();
    }
    // 保存のファイル（スクラッチパッドの20文字の後がファイル名）
    public J_String getSaveFile() {
        // The save path is save.dat in the directory of the assembly containing MainCanvas.
        return toJ_String("scratchpad:///0;pos=" + System.IO.Path.GetDirectoryName(typeof(MainCanvas).Assembly.Location) + "/save.dat");
    }
    public unsafe void saveGame() {
        // No exception handling here: a failure to open or write propagates to the caller, and the
        // message is then not shown.
        DataOutputStream dos = Connector.openDataOutputStream(getSaveFile()._toCP());
        writeSave(dos);
        dos.close();
        putMsg(toJ_String("保存しました"), 2000);
    }
    // ネットに保存：getPostHedの行の後に保存の中身を送り、返事を出す
    public unsafe void saveGameNet() {
        J_String h = null;
        try {
            // The server address comes from the PROGRAM_SERVER environment variable. Any exception
            // from connect through reply reading ends in the "cannot connect" message.
            HttpConnection hc = Connector.open(toJ_String(System.Environment.GetEnvironmentVariable("PROGRAM_SERVER"))._toCP(), Connector.READ_WRITE, 1);
            getPostHed(ref h, toJ_String("Program")._toCP(), toJ_String("save")._toCP(), new J_String());
            DataOutputStream dos = hc.openDataOutputStream();
            // The header from getPostHed is written as raw bytes ahead of the save body in the
            // same stream.
            dos.write(h.getBytes());
            writeSave(dos);
            saveGameNet_read_close(hc);
        } catch (System.Exception) {
            putMsg(toJ_String("サーバーにつながりません"), 3000);
        }
    }
    // ファイルから読み込み、保存しない物を作り直して始める。全部読めなければそのまま
    public unsafe void loadGame() {
        int i = 0;
        // The arrays start empty but typed, so SPRead knows which member to read each record into.
        MTP[] mtpa = getSaveAry(1);
        DataInputStream dis = Connector.openDataInputStream(getSaveFile()._toCP());
        try {
            // Reading stops at the first record that returns 0 from SPRead or whose name differs
            // from its index string. Any exception also stops it, leaving i short of mtpa.Length.
            while (i < mtpa.Length && SPRead(dis, mtpa[i]) != 0 && TUJLib.m_strncmp(mtpa[i].m_sName.getBytes(), 0, toJ_String(i.ToString()).getBytes(), 0, 4096) == 0) {
                i++;
            }
        } catch (System.Exception) {
        }
        dis.close();
        // If fewer records than expected were read, nothing is assigned and the running game stays
        // as it was.
        if (i < mtpa.Length) {
            putMsg(toJ_String("保存したゲームが読めません"), 3000);
            m_bRepaint = 1;
            return;
        }
        // The loaded arrays are installed before Sub.create, so m_sba, m_swa, m_sdwa and m_la
        // already refer to the loaded data when passed in.
        setSaveAry(mtpa);
        Sub.create(m_sba, m_swa, m_sdwa, m_la);
        // Mesh size is taken from m_swa[6] and map size from m_swa[0] and m_swa[1], both from the
        // loaded data.
        setMeshSize(m_swa[6]);
        setMapSize(m_swa[0], m_swa[1]);
        setSaveAry(mtpa);	// setMapSizeが消した交差点を戻す
        // Decompression follows the second setSaveAry, so it works from the loaded compressed
        // arrays.
        Map.decompress();
        Block.decompress();
        Destination.decompress();
        Transfer.decompress();
        // The tables below are not saved; they are rebuilt from the loaded arrays, and only then
        // are map indices, level sum and fund display refreshed before the game starts.
        Rail.init_ary();
        Form.init_ary();
        Rail.renewFormRIRP();
        FoBuild.init_ary();
        Building.init_ary();
        Building.m_owner = null;
        Building.renewOwner();
        Train.init_ary();
        Traveler.renewStationWaitingRide();
        Traveler.renewTrainPassenger();
        Destination.renewBlockDestination();
        setMapIdxAll();
        renewSumLv();
        setFund();
        startGame_main2();
    }
    public void takeTrain(int n) {
        int i;
        int[] sa;
        if (Train.isTestRun(n) != 0) {
        } else {
            sa = Traveler.takeTrain(n);
            i = Form.m_st[Train.m_NF[n]];
            Station.m_PTM[i] = (Station.m_PTM[i] + sa[0]);
            Station.m_PDH[i] = (Station.m_PDH[i] + sa[1]);
            Station.m_PDO[i] = (Station.m_PDO[i] + sa[2]);
            // Above a take rate of 128, PDH is overwritten with 128 minus the rate; a rate of 160
            // gives -32. Otherwise PDH and PDO are clamped to at least 0.
            if (Train.getTakeRate(n) > 128) {
                Station.m_PDH[i] = (128 - Train.getTakeRate(n));
            } else {
                Station.m_PDH[i] = ((Station.m_PDH[i] > 0) ? (
                    Station.m_PDH[i]) : (0));
                Station.m_PDO[i] = ((Station.m_PDO[i] > 0) ? (
                    Station.m_PDO[i]) : (0));
            }
            setTakeTrainInf();
            m_iaTrainPassenger = null;
        }
    }
    public int writeDOS(DataOutputStream dos, J_String s) {
        sbyte[] sa = null;
        sa = s.getBytes();
        writeDOS(dos, sa);
        // A zero byte follows the string bytes. The return value is the byte length plus 4, not
        // the count written.
        dos.writeByte(0);
        return (sa.Length + 4);
    }
    public void writeDOS(DataOutputStream dos, long[] dt) {
        int i = 0;
        for (; i < dt.Length; i++) {
            dos.writeLong(dt[i]);
        }
    }
    public void writeDOS(DataOutputStream dos, int[] dt) {
        int i = 0;
        for (; i < dt.Length; i++) {
            dos.writeInt(dt[i]);
        }
    }
    public int writeDOS(DataOutputStream dos, short[] dt, int idx) {
        int i, di, ret;
        // A negative idx writes the whole array in one call and returns 0.
        if (idx < 0) {
            dos.write(dt, 0, dt.Length);
            ret = 0;
        } else {
            i = idx;
            di = 0;
            ret = 0;
            for (; i < dt.Length; i++) {
                // Each call writes at most 36864 bytes (18432 shorts) and returns the index of the
                // first unwritten element, or 0 at the end. For example, length 20000 from idx 0
                // returns 18432, and the next call from 18432 writes 1568 and returns 0.
                if (di == 36864) {
                    ret = i;
                    break;
                }
                dos.writeShort(dt[i]);
                di += 2;
            }
        }
        return ret;
    }
    public void writeDOS(DataOutputStream dos, sbyte[] dt) {
        dos.write(dt, 0, dt.Length);
    }
    public void writeDOSAry(DataOutputStream dos, long[] dt) {
        // The prefix is the body length in bytes, not elements; a long[3] gives 24.
        dos.writeInt(dt.Length * 8);
        writeDOS(dos, dt);
    }
    public void writeDOSAry(DataOutputStream dos, int[] dt) {
        dos.writeInt(dt.Length * 4);
        writeDOS(dos, dt);
    }
    public int writeDOSAry(DataOutputStream dos, short[] dt, int idx) {
        int ret;
        // The length header is written only on the first chunk (idx <= 0) and gives the byte
        // length of the whole array, not of the chunk.
        if (idx <= 0) {
            dos.writeInt(dt.Length * 2);
        }
        ret = writeDOS(dos, dt, idx);
        return ret;
    }
    public void writeDOSAry(DataOutputStream dos, sbyte[] dt) {
        dos.writeInt(dt.Length);
        writeDOS(dos, dt);
    }
    public int[] searchFormIndex(int y, int x) {
        return Form.searchIndex(y, x);
    }
    public int searchFormIndex(int[] myx) {
        int i = 0;
        // myx holds y,x pairs. The first type-6 tile with a non-negative index gives FoBuild.m_fo
        // of that index; -1 if there is none.
        for (; i < myx.Length; i += 2) {
            int a = getMapTyp(myx[i], myx[i + 1]);
            if (a != 6) {
                continue;
            }
            a = getMapIdx(myx[i], myx[i + 1]);
            if (a >= 0) {
                return FoBuild.m_fo[a];
            }
        }
        return -1;
    }
    public int searchFormIndex() {
        // Uses the cursor position m_sdwa[13] and m_sdwa[14], converted to tile pairs by Sub.RtoM.
        return searchFormIndex(Sub.RtoM(m_sdwa[13], m_sdwa[14]));
    }
    public int searchStBuildIndex(int[] myx) {
        int i;
        int ret = -1;
        // Stops at the first type-24 tile and returns its map index as stored, which may be
        // negative.
        for (i = 0; i < myx.Length; i += 2) {
            int a = getMapTyp(myx[i], myx[i + 1]);
            if (a == 24) {
                ret = getMapIdx(myx[i], myx[i + 1]);
                break;
            }
        }
        return ret;
    }
    public int searchStationIndex(int[] myx) {
        int i = searchStBuildIndex(myx);
        int ret;
        // A station building under the tiles takes priority over a form; either one maps to its
        // station through its m_st array.
        if (i >= 0) {
            ret = StBuild.m_st[i];
        } else {
            i = searchFormIndex(myx);
            if (i >= 0) {
                ret = Form.m_st[i];
            } else {
                ret = -1;
            }
        }
        return ret;
    }
    public int searchStationIndex(int y, int x) {
        return searchStationIndex(Sub.RtoM(y, x));
    }
    public int searchStationIndex() {
        return searchStationIndex(m_sdwa[13], m_sdwa[14]);
    }
    public void addFund(long l) {
        // A negative amount adds its absolute value to m_sdwa[6..8], and zero or positive adds to
        // m_sdwa[0..2]. The balance m_la[1] always moves by l. For example, addFund(-1000) raises
        // m_sdwa[6..8] by 1000 and lowers m_la[1] by 1000.
        if (l < 0L) {
            m_sdwa[6] = (int)(m_sdwa[6] - l);
            m_sdwa[7] = (int)(m_sdwa[7] - l);
            m_sdwa[8] = (int)(m_sdwa[8] - l);
        } else {
            m_sdwa[0] = (int)(m_sdwa[0] + l);
            m_sdwa[1] = (int)(m_sdwa[1] + l);
            m_sdwa[2] = (int)(m_sdwa[2] + l);
        }
        setFund(m_la[1] + l);
    }
    public void setFund(long l) {
        m_la[1] = l;
        setFund();
    }
    public void setFund() {
        J_String j_String = null;
        LongToFundString(ref j_String, m_la[1], 16);
        // The capital state, 0 to 4, indexes the five text colors below.
        m_iCapitalState = getCapitalState();
        int[] c = { 16777215, 16777215, 16776960, 16753920, 16711680 };
        TUWnd.setString(m_iWndFund, 1, j_String);
        TUWnd.setTextFC(m_iWndFund, 1, c[m_iCapitalState]);
    }
    public void changeStop() {
        // Bit 0 of m_sba[2] is flipped.
        m_sba[2] = (sbyte)(m_sba[2] ^ 1);
        putDT();
        m_bRepaint = 1;
    }
    public void upSpeed() {
        // The speed in m_sba[3] stays within 1 to 12.
        if (m_sba[3] < 12) {
            m_sba[3]++;
        }
        putDT();
        m_bRepaint = 1;
    }
    public void downSpeed() {
        if (m_sba[3] > 1) {
            m_sba[3]--;
        }
        putDT();
        m_bRepaint = 1;
    }
    public int getEquityRatio() {
        long l;
        int i;
        // A non-negative balance always gives 100. Otherwise the result is (assets + balance) *
        // 100 / assets, or 0 when assets are 0. For example, assets 5000 with balance -2000 gives
        // 60.
        if (m_la[1] >= 0L) {
            i = 100;
        } else {
            l = getAssets();
            if (l == 0L) {
                i = 0;
            } else {
                i = (int)((l + m_la[1]) * 100L / l);
            }
        }
        return i;
    }
    public int getCapitalState() {
        // The state is 3 minus ratio/10, floored at 0: 60 gives 0, 25 gives 1, 5 gives 3. Debt
        // larger than assets forces 4.
        int i = (3 - getEquityRatio() / 10);
        if (i < 0) {
            i = 0;
        }
        if (getAssets() < -m_la[1]) {
            i = 4;
        }
        return i;
    }
    public void setMapTyp(int y, int x, int t, int p) {
        // Coordinates outside the map are ignored.
        if (y < 0 || y >= m_swa[0] || x < 0 || x >= m_swa[1]) {
        } else {
            int i = Map.m_aTyp[(y * m_swa[1] + x)];
            // The old tile's block count is removed before the new one is added. Type i takes off
            // i-25+1 HP (type 27 takes off 3), the inverse of addBlockP. Type 24 takes off 5 OP.
            if (i >= 25 && i <= 36) {
                Block.addHP(y / Map.m_bms, x / Map.m_bms, 25 - i - 1);
            }
            if (i >= 37 && i <= 48) {
                Block.addOP(y / Map.m_bms, x / Map.m_bms, 37 - i - 1);
            }
            if (i == 24) {
                Block.addOP(y / Map.m_bms, x / Map.m_bms, -5);
            }
            Map.m_aTyp[y * m_swa[1] + x] = (sbyte)(t);
            // The flat index is y * width + x, and the tile's map index is set together with its
            // type.
            m_sdwaMapIdx[y * m_swa[1] + x] = p;
            addBlockP(y / Map.m_bms, x / Map.m_bms, t);
        }
    }
    public void setMapTyp(int[] yx, int t) {
        int i;
        for (i = 0; i < yx.Length; i += 2) {
            setMapTyp(yx[i], yx[i + 1], t);
        }
    }
    public void setMapTyp(int y, int x, int t) {
        // The map index is reset to 0.
        setMapTyp(y, x, t, 0);
    }
    public void addBlockP(int by, int bx, int t) {
        if (t >= 25 && t <= 36) {
            Block.addHP(by, bx, t - 25 + 1);
        }
        if (t >= 37 && t <= 48) {
            Block.addOP(by, bx, t - 37 + 1);
        }
        if (t == 24) {
            Block.addOP(by, bx, 5);
        }
    }
    public void setMapIdx(int[] yx, int p) {
        int i;
        for (i = 0; i < yx.Length; i += 2)
            setMapIdx(yx[i], yx[i + 1], p);
    }
    public void setMapIdx(int y, int x, int p) {
        if (y < 0 || y >= m_swa[0] || x < 0 || x >= m_swa[1]) {
        } else {
            m_sdwaMapIdx[y * m_swa[1] + x] = p;
        }
    }
    public void addMapVal_myx(int my, int mx, int a) {
        // Read, add, write on the land value of the block that contains the tile.
        setMapVal_myx(my, mx, getMapVal_myx(my, mx) + a);
    }
    public void addMapVal_byx(int by, int bx, int a) {
        setMapVal_byx(by, bx, getMapVal_byx(by, bx) + a);
    }
    public void setMapVal_myx(int my, int mx, int v) {
        setMapVal_byx(my / Map.m_bms, mx / Map.m_bms, v);
    }
    public void setMapVal_byx(int by, int bx, int v) {
        int y, x, i;
        if (by < 0 || by >= Sub.m_iBY || bx < 0 || bx >= Sub.m_iBX) {
        } else {
            // Out-of-range blocks and negative values are ignored.
            if (v >= 0) {
                for (y = by * Map.m_bms; y < by * Map.m_bms + Map.m_bms; y++) {
                    for (x = bx * Map.m_bms; x < bx * Map.m_bms + Map.m_bms; x++) {
                        i = getMapTyp(y, x);
                        switch (i) {
                            case 2:
                            case 24:
                            case 6:
                                // For every type 2, 24 or 6 tile in the block, m_la[7] moves by
                                // the new value minus the old one. The old value is read before
                                // Block.setLandValue, so m_la[7] stays a sum over those tiles.
                                m_la[7] = (m_la[7] - getLandValue_byx(by, bx));
                                m_la[7] = (m_la[7] + getLandValue(v));
                                break;
                        }
                    }
                }
                Block.setLandValue(by * Sub.m_iBX + bx, v);
            }
        }
    }
    public void setMapValBit_byx(int by, int bx, int v) {
        if (by < 0 || by >= Sub.m_iBY || bx < 0 || bx >= Sub.m_iBX) {
        } else {
            // Bits are ORed into the land value with no range check on v.
            Block.orLandValue(by * Sub.m_iBX + bx, v);
        }
    }
    public void setPrimitiveTrainClr(int typ, int c) {
        int i;
        for (i = 0; i < m_iaTrainClr.Length; i++)
            if (m_iaTrainClr[i] == (c | typ << 24)) {
                break;
            }
        // When no entry matches, a new texture is appended. i then equals the old length, which is
        // the index of the new entry.
        if (i == m_iaTrainClr.Length) {
            createTrainClr(typ, c);
        }
        if (typ == 0) {
            m_praTrain[0].setTexture((Texture)m_texTrain[i]);
        } else {
            int t;
            // Type 0 uses primitive 0, type 3 and above primitives 3 and 4, and other types
            // primitives 1 and 2.
            t = (typ >= 3) ? (3) : (1);
            m_praTrain[t].setTexture((Texture)m_texTrain[i]);
            m_praTrain[t + 1].setTexture((Texture)m_texTrain[i]);
        }
    }
    // 列車の色のテクスチャを作る（res/10～12.bmp のパレット1番を塗り替える）
    public void createTrainClr(int typ, int c) {
        // Type 0 uses bitmap 10, type 3 and above bitmap 12, and other types bitmap 11.
        int i = (typ == 0) ? 10 : ((typ >= 3) ? 12 : 11);
        Object3D o = null;
        try {
            o = Object3D.createInstance(m_isBMP[i], new int[3], new int[] { 0, c });
        } catch (IOException) {
        }
        // The entry is appended even if loading failed and o is null, so m_iaTrainClr and
        // m_texTrain stay index-aligned.
        m_iaTrainClr = TUJLib.arrayadd(m_iaTrainClr, c | typ << 24);
        System.Array.Resize(ref m_texTrain, m_texTrain.Length + 1);
        m_texTrain[m_texTrain.Length - 1] = o;
    }
    public void setRYXfromAYX() {
        // Converts the cursor tile (m_swa[4], m_swa[5]) to real coordinates in m_sdwa[13] and
        // m_sdwa[14].
        m_sdwa[13] = getRYfromMY(m_swa[4]);
        m_sdwa[14] = getRXfromMX(m_swa[5]);
    }
    public void eraseRoad() {
        int i, y, x;
        setMapTyp(m_swa[4], m_swa[5], 3);
        RoadExtend.erase(m_swa[4], m_swa[5]);
        addFund(-m_sqwCost);
        // Each of the four neighbors that is still road is rebuilt with createRoad_main.
        for (i = 0; i < 4; i++) {
            y = m_swa[4] + getVY4(i);
            x = m_swa[5] + getVX4(i);
            if (isRoad(y, x) != 0) {
                createRoad_main(y, x);
            }
        }
    }
    public void eraseSignal(int z, int y, int x) {
        Heisoku.eraseSignalAntennaHeisoku(z, y, x);
    }
    public void setSignal(int z, int y, int x) {
        // The cost is charged only when the add call returns nonzero.
        if (Heisoku.addSignalAntennaHeisoku(z, y, x, 3) != 0) {
            addFund(-1000L);
        }
    }
    public void setTrainStateC(int ti, int fo) {
        J_String j_String = null;
        // Acts only for the train currently shown and only when the form has changed, so repeated
        // calls for the same form do nothing.
        if (ti != m_iTrainIdx || m_iPutTrainStC == fo) {
        } else {
            m_bPutTrainStC = 1;
            m_iPutTrainStC = fo;
            j_String = Station.getName(Form.m_st[fo]);
            TUWnd.setString(m_iWndTrainStateC, 0, j_String);
            // The window is right-aligned: the text width is its byte count times half the font
            // size. Its height depends on the low two bits of m_sba[4].
            TUWnd.m_iaX[m_iWndTrainStateC] = (Frame.getWidth() - 2 - getFontSize() * j_String.getBytes().Length / 2);
            TUWnd.m_iaY[m_iWndTrainStateC] = (Frame.getHeight() - getFontSize() * ((m_sba[4] & 3) * 13 + 6) / 6);
        }
    }
    public void renewCostForm(byte yard) {
        int i, j;
        int[] na, iz;
        // Looks for a rail present at both the cursor and the start point (m_iFY, m_iFX); -1 in
        // m_sqwCost means not possible.
        na = Rail.getAll_RZYX(m_iFZ, m_sdwa[13], m_sdwa[14]);
        if (na == null) {
            m_sqwCost = -1L;
        } else {
            iz = Rail.getAll_RZYX(m_iFZ, m_iFY, m_iFX);
            for (i = 0; i < na.Length; i++) {
                for (j = 0; j < iz.Length; j++) {
                    if (na[i] == iz[j]) {
                        int z;
                        int a;
                        z = Rail.getZ(na[i], m_iFY, m_iFX);
                        a = Rail.getZ(na[i], m_sdwa[13], m_sdwa[14]);
                        // Rails that already have a FoBuild, or a Bunki at either end, are
                        // skipped.
                        if (FoBuild.searchIndex_rail(na[i]) >= 0) {
                            continue;
                        }
                        if (Bunki.searchIndex(z, m_iFY, m_iFX) >= 0 || Bunki.searchIndex(a, m_sdwa[13], m_sdwa[14]) >= 0) {
                            continue;
                        }
                        m_iCmdPrm = na[i];
                        m_iFZ = z;
                        m_sdwa[12] = a;
                        // The first usable rail sets the command parameter and both z values. Cost
                        // is the length times 100, or just the length for a yard.
                        m_sqwCost = TUJLib.getLength(m_iFZ, m_iFY, m_iFX, m_sdwa[12], m_sdwa[13], m_sdwa[14]) * 100;
                        if (yard != 0) {
                            m_sqwCost = m_sqwCost / 100L;
                        }
                        return;
                    }
                }
            }
            m_sqwCost = -1L;
        }
    }
    public void renewCostRForm() {
        int i, j;
        int[] na, iz;
        // Start and end at the same point give -1.
        if (m_sdwa[13] == m_iFY && m_sdwa[14] == m_iFX) {
            m_sqwCost = -1L;
        } else {
            na = FoBuild.getAll_RYX(m_sdwa[13], m_sdwa[14]);
            if (na == null) {
                m_sqwCost = -1L;
            } else {
                iz = FoBuild.getAll_RYX(m_iFY, m_iFX);
                for (i = 0; i < na.Length; i++) {
                    for (j = 0; j < iz.Length; j++) {
                        // The first FoBuild shared by both ends is used, at a fixed cost of 1000.
                        if (na[i] == iz[j]) {
                            m_iCmdPrm = na[i];
                            m_sqwCost = 1000L;
                            m_iNZ = FoBuild.getZ(na[i], m_sdwa[13], m_sdwa[14]);
                            return;
                        }
                    }
                }
                m_sqwCost = -1L;
            }
        }
    }
    public void buildProp() {
        addFund(-m_sqwCost);
        // The cost is charged before construction.
        constructBuilding(m_swa[4], m_swa[5], m_iIdx, 0);
    }
    public void removeProp() {
        addFund(-m_sqwCost);
        Building.remove(m_swa[4], m_swa[5]);
        setMapTyp(m_swa[4], m_swa[5], 3);
    }
    public void renewCostBuildProp() {
        // Recomputes only when the cursor moved from the last m_iNY and m_iNX. Land price is added
        // when the tile is not owned.
        if (m_swa[4] == m_iNY && m_swa[5] == m_iNX) {
        } else {
            m_iNY = m_swa[4];
            m_iNX = m_swa[5];
            m_sqwCost = getConstructionCost(m_iIdx);
            if (Building.isOwner(m_swa[4], m_swa[5]) == 0)
                m_sqwCost = (m_sqwCost + getPrice(m_swa[4], m_swa[5]));
            setWndCost(m_sqwCost);
            m_bRepaint = 1;
        }
    }
    public void renewCostRemoveProp() {
        if (m_swa[4] == m_iNY && m_swa[5] == m_iNX) {
        } else {
            m_iNY = m_swa[4];
            m_iNX = m_swa[5];
            // Not owned, or no building, gives -1. Otherwise the cost is a tenth of the
            // construction cost for the tile's type.
            if (Building.isOwner(m_swa[4], m_swa[5]) == 0 || Building.getType(m_swa[4], m_swa[5]) < 0) {
                m_sqwCost = -1L;
            } else {
                m_sqwCost = getConstructionCost(getMapTyp(m_swa[4], m_swa[5])) / 10L;
            }
            setWndCost(m_sqwCost);
            m_bRepaint = 1;
        }
    }
    public void startWndYesNo() {
        m_bYesNo = 1;
        // The yes/no window starts with its first item selected.
        TUWnd2.m_ia2Pos[m_iWndYesNo] = 0;
        m_iYesNoY = 0;
        TUWnd.swapTextColor(m_iWndYesNo, 0);
    }
    public void clearDisplayList() {
        int i = 2400;
        // All 2400 ground entries are cleared, counting down from 2399.
        for (; i-- > 0;) {
            m_baGroundP_DL[i] = 0;
            m_poa[i].clearDL();
        }
        Building.clearDL();
    }
    public void to2DH() {
        m_sba[5] = 0;
        // The view center is the cursor tile times mesh size; to2D also moves m_sdwa[13] and
        // m_sdwa[14] there.
        m_sdwa[15] = m_swa[6] * m_swa[4];
        m_sdwa[16] = m_swa[6] * m_swa[5];
    }
    public void to2D() {
        m_sba[5] = 1;
        m_sdwa[15] = (m_sdwa[13] = (m_swa[6] * m_swa[4]));
        m_sdwa[16] = (m_sdwa[14] = (m_swa[6] * m_swa[5]));
    }
    public void setNormal(byte nor) {
        // nor 0 turns normals off only if they are on. Otherwise the wanted state comes from
        // m_sba[21], and buildings and display lists are rebuilt only when it differs from
        // m_bBuNorNow.
        if (nor == 0) {
            if (m_bBuNorNow != 0) {
                setPrimitiveBuilding(0);
                clearGroundID();
                clearDisplayList();
            }
        } else {
            byte a;
            int nt;
            if (m_sba[21] != 0) {
                nt = 1;
            } else {
                nt = 0;
            }
            if (m_bBuNorNow != nt) {
                if (m_sba[21] != 0) {
                    a = 1;
                } else {
                    a = 0;
                }
                setPrimitiveBuilding(a);
                clearGroundID();
                clearDisplayList();
            }
        }
    }
    public unsafe void toQV2() {
        // Blocks in 1 ms sleeps until m_bPaint is zero before the mode fields change.
        while (m_bPaint != 0) {
            try {
                Module1.Sleep(1);
            } catch (Exception) {
            }
        }
        setNormal(0);
        m_sba[5] = 2;
        // The angle is rounded to the nearest multiple of 45 within 0 to 359: 100 gives 90, and
        // 340 gives 0.
        m_swa[3] = (short)((m_swa[3] + 22) / 45 * 45 % 360);
        m_iVA = 8000;
        Module1.wglMakeCurrent(m_gl.m_hDC, Module1.g_hRC);
    }
    public unsafe void toQV3() {
        while (m_bPaint != 0) {
            try {
                Module1.Sleep(1);
            } catch (Exception) {
            }
        }
        m_sba[5] = 3;
        m_iVA = 8000;
        setNormal(1);
        // m_la[15..18] are set from the cursor tile times mesh size squared times 10.
        m_la[17] = (long)m_swa[4] * m_swa[6] * m_swa[6] * 10L;
        m_la[15] = m_la[17];
        m_la[18] = (long)m_swa[5] * m_swa[6] * m_swa[6] * 10L;
        m_la[16] = m_la[18];
        Module1.wglMakeCurrent(m_gl.m_hDC, Module1.g_hRC);
    }
    public unsafe void to3D() {
        byte a;
        int nt;
        while (m_bPaint != 0) {
            try {
                Module1.Sleep(1);
            } catch (Exception) {
            }
        }
        m_sba[5] = 4;
        // m_iVA is scaled by 4/3, so 6000 becomes 8000.
        m_iVA = m_iVA * 4 / 3;
        setNormal(1);
        if (m_sba[21] != 0) {
            nt = 1;
        } else {
            nt = 0;
        }
        if (m_bBuNorNow != nt) {
            if (m_sba[21] != 0) {
                a = 1;
            } else {
                a = 0;
            }
            setPrimitiveBuilding(a);
        }
        Module1.wglMakeCurrent(m_gl.m_hDC, Module1.g_hRC);
    }
    public void startTrainView(int typ) {
        // Type 0 is treated as 1. The rotation is 0 for type 1 and 180 for type 2.
        if (typ == 0) {
            typ = 1;
        }
        m_bTrainLock = 1;
        m_iTrainView = typ;
        m_sba[5] |= 8;
        to3D();
        // m_iVA is set after to3D, so it replaces to3D's 4/3 scaling with 8000.
        m_iVA = 8000;
        m_iVV = 27;
        m_iVH = 0;
        m_iVR = (typ - 1) * 180;
    }
    public void startTravelerView() {
        m_bTravelerLock = 1;
        m_bTravelerView = 1;
        m_sba[5] |= 8;
        to3D();
        m_iVA = 8000;
        // Same sequence as the train view, with a vertical angle of 15 and no rotation.
        m_iVV = 15;
        m_iVH = 0;
        m_iVR = 0;
    }
    public void startCarView() {
        m_bCarLock = 1;
        m_bCarView = 1;
        m_sba[5] |= 8;
        to3D();
        m_iVA = 8000;
        // Same sequence again for the car view, with a vertical angle of 12.
        m_iVV = 12;
        m_iVH = 0;
        m_iVR = 0;
    }
}
