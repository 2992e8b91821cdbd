partial class MainCanvas : Canvas {

    //////////
    //道路を作る
    //////////
    public int createRoad_main(int my, int mx) {
        int d = 0, dd = 0;

        for (d = 0; d < 4; d++) {
            // The search restarts at d and the loop's d++ then steps past the direction just
            // found, so each of the four neighbours is checked once and dd gets pow_2 of each
            // direction that has a road.
            d = searchNeiRoad4(my, mx, d);
            if (d < 0) break;  //隣に道路はもう無い
            dd += pow_2(d);
        }

        // The type written is 8 plus dd, which is why isRoad treats types 8 to 23 as road.
        setMapTyp(my, mx, dd + 8);
        Map.setPrmAll(my, mx, -1, -1);
        if (Map.isRoadCross(my, mx) != 0) {
            Crossing.add(my, mx);
        }
        clearGroundID(my, mx);
        return (dd + 8);
    }

    public void createMap_hayashi(int sy, int sx) {
        int y, x, i;

        // i only advances when a type 4 tile is turned into type 5, so the loop returns only after
        // 256 conversions; the tile positions are random offsets from sy, sx.
        for (i = 0; i < 256;) {
            y = sy + RND_get(120);
            x = sx + RND_get(120);
            if (getMapTyp(y, x) == 4) {
                setMapTyp(y, x, 5);
                i++;
            }
        }
    }

    public void createMap_building(int my, int mx) {
        int i, x, y, bu;
        // Eight tries within the nearer offsets, then sixteen wider ones; a try landing on a tile
        // that is not type 4 is skipped, not retried, and each placed building takes the next
        // m_iIdx.
        for (i = 0; i < 8; i++) {
            y = my + RND_get(7) - 3;
            x = mx + RND_get(7) - 3;
            if (getMapTyp(y, x) != 4) continue;
            bu = m_iIdx++;
            constructBuilding_main(y, x, RND_get(5) / 3 + 37, -1, bu);

        }
        for (i = 0; i < 16; i++) {
            y = my + RND_get(11) - 5;
            x = mx + RND_get(11) - 5;
            if (getMapTyp(y, x) != 4) continue;
            bu = m_iIdx++;
            constructBuilding_main(y, x, RND_get(5) / 3 + 25, -1, bu);
        }
    }

    public byte isRoad(int my, int mx) {
        return isRoad(getMapTyp(my, mx));
    }
    public byte isRoad(int t) {
        return (byte)((t >= 8 && t <= 23) ? 1 : 0);
    }
    public int searchNeiRoad4(int my, int mx, int d4) {
        for (; d4 < 4; d4++) {
            if (isRoad(getMapTyp(my + getVY4(d4), mx + getVX4(d4))) != 0) break;
        }
        // Returns -1 when no direction from d4 up to 3 has a road neighbour.
        return (d4 >= 4) ? -1 : d4;     /////////見つけられなかったら
    }

    /// <summary>
    /// Direction indices map 0 to +x, 1 to +y, 2 to -x, 3 to -y, so for d4 = 3 this gives -1 and
    /// getVX4 gives 0.
    /// </summary>
    public int getVY4(int d4) {
        d4 = (d4 == 1) ? 1 : ((d4 == 3) ? -1 : 0);
        return d4;
    }
    public int getVX4(int d4) {
        d4 = ((d4 == 0) ? 1 : ((d4 == 2) ? -1 : 0));
        return d4;
    }

    public int getVY8(int d8) {
        return (TUJLib.getSign(FastMath.sin(d8 * 45)));
    }
    public int getVX8(int d8) {
        return (TUJLib.getSign(FastMath.cos(d8 * 45)));
    }


    public void createModel_main(Model m, int[] po, int[] co, int[] li) {
        int iTP = 0, iTN = 0, iCo = 0, iQN = 0, iQP = 0, ip = 0, i, j;
        int[] iaTN = null, iaTP = null, iaQN = null, iaQP = null;
        iaQP = iaQN = iaTP = iaTN = null;
        setModelPrimitive(m, po, li);
        if (m.m_prTN != null) iaTN = m.m_prTN.getTextureCoordArray();
        if (m.m_prTP != null) iaTP = m.m_prTP.getTextureCoordArray();
        if (m.m_prQN != null) iaQN = m.m_prQN.getTextureCoordArray();
        if (m.m_prQP != null) iaQP = m.m_prQP.getTextureCoordArray();
        // po is walked by record: one starting with 3 spans 10 entries and takes 6 values from co,
        // any other spans 13 and takes 8; i counts records to index li.
        for (i = 0; ip < po.Length; i++) {
            if (po[ip] == 3) {
                ip += 10;
                for (j = 0; j < 6; j++) {
                    // Values go to the P arrays only when li for this record is negative and
                    // m_bBuNorNow is set, otherwise to the N arrays, each with its own write
                    // position.
                    if ((li[i] < 0) && (m_bBuNorNow != 0)) {
                        iaTP[iTP++] = co[iCo++];
                    } else {
                        iaTN[iTN++] = co[iCo++];
                    }
                }
            } else {
                ip += 13;
                for (j = 0; j < 8; j++) {
                    if ((li[i] < 0) && (m_bBuNorNow != 0)) {
                        iaQP[iQP++] = co[iCo++];
                    } else {
                        iaQN[iQN++] = co[iCo++];
                    }
                }
            }
        }
    }
}
