internal partial class MainCanvas : Canvas
{

    /// <summary>
    /// Builds the Model for building type t. Up to four primitives come from the three-argument
    /// createPrimitive overload: triangles and quads with no normal flag, plus a per-face-normal
    /// pair when m_bBuNorNow is set. They are gathered in model.m_gr. Nine types then get a texture
    /// and hard-wired geometry handed to createModel_main. Any other type only gets a colour from
    /// readBuildingColor. A primitive that comes back null is neither added to the group nor
    /// textured, so later code must allow for any of the four being null.
    /// </summary>
    public Model createModel(int t)
    {
        Model model = null;
        int[] baUnopTriVerts;
        int[] baUnopQuadVerts;
        int[] baInopTriVerts;
        int[] baInopQuadVerts;
        int[] baAttOnTriVerts;
        Texture texture = null;
        int[] baUnopTriCols = null;
        int[] baAttOnTriCols = null;
        int[] baInopTriCols = null;
        int[] baAttOnQuadVerts = null;
        int[] baUnopQuadCols = null;
        int[] baFloorTriVerts = null;
        int[] baBaseTriVerts = null;
        int[] baRefTriCols = null;
        int[] baLandTriVerts = null;
        int[] baFloorQuadVerts = null;
        int[] baLandQuadVerts = null;
        int[] baRefTriVerts = null;
        int[] baBaseQuadVerts = null;
        int[] baBaseTriCols = null;
        int[] baRefQuadVerts = null;
        int[] baFloorTriCols = null;
        int[] baLandTriCols = null;
        int[] baInopTriVerts_0 = null;
        int[] baInopTriCols_0 = null;
        int[] baInopQuadVerts_0 = null;
        int ti;

        // The model and its group are created first so that each non-null primitive can be added
        // with addElement as soon as it is made.
        model = new Model();
        model.m_gr = new Group();
        model.m_prTN = createPrimitive(t, Primitive.PRIMITIVE_TRIANGLES, 0);
        if (model.m_prTN != null)
        {
            model.m_gr.addElement(model.m_prTN);
        }
        model.m_prQN = createPrimitive(t, Primitive.PRIMITIVE_QUADS, 0);
        if (model.m_prQN != null)
        {
            model.m_gr.addElement(model.m_prQN);
        }
        // The per-face-normal pair is made only when m_bBuNorNow is nonzero. Otherwise m_prTP and
        // m_prQP are not assigned in this method.
        if (m_bBuNorNow != 0)
        {
            model.m_prTP = createPrimitive(t, Primitive.PRIMITIVE_TRIANGLES, Primitive.NORMAL_PER_FACE);
            if (model.m_prTP != null)
            {
                model.m_gr.addElement(model.m_prTP);
            }
            model.m_prQP = createPrimitive(t, Primitive.PRIMITIVE_QUADS, Primitive.NORMAL_PER_FACE);
            if (model.m_prQP != null)
            {
                model.m_gr.addElement(model.m_prQP);
            }
        }
        // These are the nine textured types. The chain below maps them in this order to m_texMain
        // indices: 13→0, 20→1, 15→2, 23→3, 25→4, 27→5, 38→6, 39→7, 4→8. So m_texMain must hold at
        // least nine entries.
        if (t == 13 || t == 20 || t == 15 || t == 23 || t == 25 ||
            t == 27 || t == 38 || t == 39 || t == 4)
        {
            // The starting 0 equals the index for t == 13, so that branch only restates it.
            ti = 0;
            if (t == 13)
            {
                ti = 0;
            }
            if (t == 20)
            {
                ti = 1;
            }
            if (t == 15)
            {
                ti = 2;
            }
            if (t == 23)
            {
                ti = 3;
            }
            if (t == 25)
            {
                ti = 4;
            }
            if (t == 27)
            {
                ti = 5;
            }
            if (t == 38)
            {
                ti = 6;
            }
            if (t == 39)
            {
                ti = 7;
            }
            if (t == 4)
            {
                ti = 8;
            }
            // One texture object is fetched once and set on every primitive that exists, so all
            // four parts of the model share it.
            texture = (Texture)m_texMain[ti];
            if (model.m_prTN != null)
            {
                model.m_prTN.setTexture(texture);
            }
            if (model.m_prTP != null)
            {
                model.m_prTP.setTexture(texture);
            }
            if (model.m_prQN != null)
            {
                model.m_prQN.setTexture(texture);
            }
            if (model.m_prQP != null)
            {
                model.m_prQP.setTexture(texture);
            }
        }
        // Each vertex array below is a run of records: a vertex count, then that many x, y, z
        // triples. This is the same layout createPrimitive(int[], int) walks. Units are model
        // units that putGroundPatch3D scales by m_swa[6]/100, so ±50 spans exactly one mesh. Here
        // there is one record of 4 vertices: a flat square from (-50,-50,0) to (50,50,0), listed
        // counter-clockwise as seen from +z.
        if (t == 13)
        {
            baUnopTriVerts = new int[13];
            baUnopTriVerts[0] = 4;
            baUnopTriVerts[1] = -50;
            baUnopTriVerts[2] = -50;
            baUnopTriVerts[3] = 0;
            baUnopTriVerts[4] = 50;
            baUnopTriVerts[5] = -50;
            baUnopTriVerts[6] = 0;
            baUnopTriVerts[7] = 50;
            baUnopTriVerts[8] = 50;
            baUnopTriVerts[9] = 0;
            baUnopTriVerts[10] = -50;
            baUnopTriVerts[11] = 50;
            baUnopTriVerts[12] = 0;
            // The second array holds two values per vertex in record order, all in 0–63, the same
            // range createPrimitiveTrain uses for its texture points. This one 4-vertex record
            // needs 8 values, giving the corner pairs (0,0), (63,0), (63,63), (0,63).
            baUnopTriCols = new int[8];
            baUnopTriCols[0] = 0;
            baUnopTriCols[1] = 0;
            baUnopTriCols[2] = 63;
            baUnopTriCols[3] = 0;
            baUnopTriCols[4] = 63;
            baUnopTriCols[5] = 63;
            baUnopTriCols[6] = 0;
            baUnopTriCols[7] = 63;
            // The third array has one entry per record of the first array. In every branch below,
            // its length equals that record count. Here there is one record, so one entry.
            baUnopQuadVerts = new int[1];
            baUnopQuadVerts[0] = -1;
            createModel_main(model, baUnopTriVerts, baUnopTriCols,
                             baUnopQuadVerts);
        }
        else if (t == 20)
        {
            // The same single square, the same corner pairs and the same lone -1 as type 13. Only
            // the texture chosen above differs.
            baAttOnTriVerts = new int[13];
            baAttOnTriVerts[0] = 4;
            baAttOnTriVerts[1] = -50;
            baAttOnTriVerts[2] = -50;
            baAttOnTriVerts[3] = 0;
            baAttOnTriVerts[4] = 50;
            baAttOnTriVerts[5] = -50;
            baAttOnTriVerts[6] = 0;
            baAttOnTriVerts[7] = 50;
            baAttOnTriVerts[8] = 50;
            baAttOnTriVerts[9] = 0;
            baAttOnTriVerts[10] = -50;
            baAttOnTriVerts[11] = 50;
            baAttOnTriVerts[12] = 0;
            baAttOnTriCols = new int[8];
            baAttOnTriCols[0] = 0;
            baAttOnTriCols[1] = 0;
            baAttOnTriCols[2] = 63;
            baAttOnTriCols[3] = 0;
            baAttOnTriCols[4] = 63;
            baAttOnTriCols[5] = 63;
            baAttOnTriCols[6] = 0;
            baAttOnTriCols[7] = 63;
            baAttOnQuadVerts = new int[1];
            baAttOnQuadVerts[0] = -1;
            createModel_main(model, baAttOnTriVerts, baAttOnTriCols,
                             baAttOnQuadVerts);
        }
        else if (t == 15)
        {
            // Identical geometry and corner values to types 13 and 20. Only the m_texMain entry
            // differs.
            baInopTriVerts = new int[13];
            baInopTriVerts[0] = 4;
            baInopTriVerts[1] = -50;
            baInopTriVerts[2] = -50;
            baInopTriVerts[3] = 0;
            baInopTriVerts[4] = 50;
            baInopTriVerts[5] = -50;
            baInopTriVerts[6] = 0;
            baInopTriVerts[7] = 50;
            baInopTriVerts[8] = 50;
            baInopTriVerts[9] = 0;
            baInopTriVerts[10] = -50;
            baInopTriVerts[11] = 50;
            baInopTriVerts[12] = 0;
            baInopTriCols = new int[8];
            baInopTriCols[0] = 0;
            baInopTriCols[1] = 0;
            baInopTriCols[2] = 63;
            baInopTriCols[3] = 0;
            baInopTriCols[4] = 63;
            baInopTriCols[5] = 63;
            baInopTriCols[6] = 0;
            baInopTriCols[7] = 63;
            baInopQuadVerts = new int[1];
            baInopQuadVerts[0] = -1;
            createModel_main(model, baInopTriVerts, baInopTriCols,
                             baInopQuadVerts);
        }
        else if (t == 23)
        {
            // Again the flat ±50 square, here with the _0 arrays, and texture index 3.
            baInopTriVerts_0 = new int[13];
            baInopTriVerts_0[0] = 4;
            baInopTriVerts_0[1] = -50;
            baInopTriVerts_0[2] = -50;
            baInopTriVerts_0[3] = 0;
            baInopTriVerts_0[4] = 50;
            baInopTriVerts_0[5] = -50;
            baInopTriVerts_0[6] = 0;
            baInopTriVerts_0[7] = 50;
            baInopTriVerts_0[8] = 50;
            baInopTriVerts_0[9] = 0;
            baInopTriVerts_0[10] = -50;
            baInopTriVerts_0[11] = 50;
            baInopTriVerts_0[12] = 0;
            baInopTriCols_0 = new int[8];
            baInopTriCols_0[0] = 0;
            baInopTriCols_0[1] = 0;
            baInopTriCols_0[2] = 63;
            baInopTriCols_0[3] = 0;
            baInopTriCols_0[4] = 63;
            baInopTriCols_0[5] = 63;
            baInopTriCols_0[6] = 0;
            baInopTriCols_0[7] = 63;
            baInopQuadVerts_0 = new int[1];
            baInopQuadVerts_0[0] = -1;
            createModel_main(model, baInopTriVerts_0, baInopTriCols_0,
                             baInopQuadVerts_0);
        }
        else if (t == 25)
        {
            // There are sixteen records, stepped by count*3+1: 13 per quad and 10 per triangle.
            // Quads start at 0, 13, 26 and 39 (four walls of a block, x ±25, y -8..26, z 0..19).
            // Triangles start at 52, 62, 72 and 82 (a pyramid from z 17 up to an apex at
            // (0,10,36)). Quads start at 92, 105, 118 and 131 (walls x ±19, y -5..23, z 25..41).
            // Triangles start at 144, 154, 164 and 174 (apex (0,10,54)). So 8×13 + 8×10 = 184, the
            // array length.
            baUnopQuadVerts = new int[184];
            baUnopQuadVerts[0] = 4;
            baUnopQuadVerts[1] = 25;
            baUnopQuadVerts[2] = -8;
            baUnopQuadVerts[3] = 19;
            baUnopQuadVerts[4] = -25;
            baUnopQuadVerts[5] = -8;
            baUnopQuadVerts[6] = 19;
            baUnopQuadVerts[7] = -25;
            baUnopQuadVerts[8] = -8;
            baUnopQuadVerts[9] = 0;
            baUnopQuadVerts[10] = 25;
            baUnopQuadVerts[11] = -8;
            baUnopQuadVerts[12] = 0;
            baUnopQuadVerts[13] = 4;
            baUnopQuadVerts[14] = 25;
            baUnopQuadVerts[15] = -8;
            baUnopQuadVerts[16] = 0;
            baUnopQuadVerts[17] = 25;
            baUnopQuadVerts[18] = 26;
            baUnopQuadVerts[19] = 0;
            baUnopQuadVerts[20] = 25;
            baUnopQuadVerts[21] = 26;
            baUnopQuadVerts[22] = 19;
            baUnopQuadVerts[23] = 25;
            baUnopQuadVerts[24] = -8;
            baUnopQuadVerts[25] = 19;
            baUnopQuadVerts[26] = 4;
            baUnopQuadVerts[27] = -25;
            baUnopQuadVerts[28] = 26;
            baUnopQuadVerts[29] = 0;
            baUnopQuadVerts[30] = -25;
            baUnopQuadVerts[31] = 26;
            baUnopQuadVerts[32] = 19;
            baUnopQuadVerts[33] = 25;
            baUnopQuadVerts[34] = 26;
            baUnopQuadVerts[35] = 19;
            baUnopQuadVerts[36] = 25;
            baUnopQuadVerts[37] = 26;
            baUnopQuadVerts[38] = 0;
            baUnopQuadVerts[39] = 4;
            baUnopQuadVerts[40] = -25;
            baUnopQuadVerts[41] = 26;
            baUnopQuadVerts[42] = 0;
            baUnopQuadVerts[43] = -25;
            baUnopQuadVerts[44] = -8;
            baUnopQuadVerts[45] = 0;
            baUnopQuadVerts[46] = -25;
            baUnopQuadVerts[47] = -8;
            baUnopQuadVerts[48] = 19;
            baUnopQuadVerts[49] = -25;
            baUnopQuadVerts[50] = 26;
            baUnopQuadVerts[51] = 19;
            baUnopQuadVerts[52] = 3;
            baUnopQuadVerts[53] = 0;
            baUnopQuadVerts[54] = 10;
            baUnopQuadVerts[55] = 36;
            baUnopQuadVerts[56] = 32;
            baUnopQuadVerts[57] = 33;
            baUnopQuadVerts[58] = 17;
            baUnopQuadVerts[59] = -32;
            baUnopQuadVerts[60] = 33;
            baUnopQuadVerts[61] = 17;
            baUnopQuadVerts[62] = 3;
            baUnopQuadVerts[63] = -32;
            baUnopQuadVerts[64] = -15;
            baUnopQuadVerts[65] = 17;
            baUnopQuadVerts[66] = 0;
            baUnopQuadVerts[67] = 10;
            baUnopQuadVerts[68] = 36;
            baUnopQuadVerts[69] = -32;
            baUnopQuadVerts[70] = 33;
            baUnopQuadVerts[71] = 17;
            baUnopQuadVerts[72] = 3;
            baUnopQuadVerts[73] = 32;
            baUnopQuadVerts[74] = -15;
            baUnopQuadVerts[75] = 17;
            baUnopQuadVerts[76] = 0;
            baUnopQuadVerts[77] = 10;
            baUnopQuadVerts[78] = 36;
            baUnopQuadVerts[79] = -32;
            baUnopQuadVerts[80] = -15;
            baUnopQuadVerts[81] = 17;
            baUnopQuadVerts[82] = 3;
            baUnopQuadVerts[83] = 32;
            baUnopQuadVerts[84] = -15;
            baUnopQuadVerts[85] = 17;
            baUnopQuadVerts[86] = 32;
            baUnopQuadVerts[87] = 33;
            baUnopQuadVerts[88] = 17;
            baUnopQuadVerts[89] = 0;
            baUnopQuadVerts[90] = 10;
            baUnopQuadVerts[91] = 36;
            baUnopQuadVerts[92] = 4;
            baUnopQuadVerts[93] = 19;
            baUnopQuadVerts[94] = -5;
            baUnopQuadVerts[95] = 41;
            baUnopQuadVerts[96] = -19;
            baUnopQuadVerts[97] = -5;
            baUnopQuadVerts[98] = 41;
            baUnopQuadVerts[99] = -19;
            baUnopQuadVerts[100] = -5;
            baUnopQuadVerts[101] = 25;
            baUnopQuadVerts[102] = 19;
            baUnopQuadVerts[103] = -5;
            baUnopQuadVerts[104] = 25;
            baUnopQuadVerts[105] = 4;
            baUnopQuadVerts[106] = 19;
            baUnopQuadVerts[107] = 23;
            baUnopQuadVerts[108] = 25;
            baUnopQuadVerts[109] = 19;
            baUnopQuadVerts[110] = 23;
            baUnopQuadVerts[111] = 41;
            baUnopQuadVerts[112] = 19;
            baUnopQuadVerts[113] = -5;
            baUnopQuadVerts[114] = 41;
            baUnopQuadVerts[115] = 19;
            baUnopQuadVerts[116] = -5;
            baUnopQuadVerts[117] = 25;
            baUnopQuadVerts[118] = 4;
            baUnopQuadVerts[119] = -19;
            baUnopQuadVerts[120] = 23;
            baUnopQuadVerts[121] = 25;
            baUnopQuadVerts[122] = -19;
            baUnopQuadVerts[123] = 23;
            baUnopQuadVerts[124] = 41;
            baUnopQuadVerts[125] = 19;
            baUnopQuadVerts[126] = 23;
            baUnopQuadVerts[127] = 41;
            baUnopQuadVerts[128] = 19;
            baUnopQuadVerts[129] = 23;
            baUnopQuadVerts[130] = 25;
            baUnopQuadVerts[131] = 4;
            baUnopQuadVerts[132] = -19;
            baUnopQuadVerts[133] = -5;
            baUnopQuadVerts[134] = 25;
            baUnopQuadVerts[135] = -19;
            baUnopQuadVerts[136] = -5;
            baUnopQuadVerts[137] = 41;
            baUnopQuadVerts[138] = -19;
            baUnopQuadVerts[139] = 23;
            baUnopQuadVerts[140] = 41;
            baUnopQuadVerts[141] = -19;
            baUnopQuadVerts[142] = 23;
            baUnopQuadVerts[143] = 25;
            baUnopQuadVerts[144] = 3;
            baUnopQuadVerts[145] = 0;
            baUnopQuadVerts[146] = 10;
            baUnopQuadVerts[147] = 54;
            baUnopQuadVerts[148] = 25;
            baUnopQuadVerts[149] = 29;
            baUnopQuadVerts[150] = 40;
            baUnopQuadVerts[151] = -25;
            baUnopQuadVerts[152] = 29;
            baUnopQuadVerts[153] = 40;
            baUnopQuadVerts[154] = 3;
            baUnopQuadVerts[155] = -25;
            baUnopQuadVerts[156] = -11;
            baUnopQuadVerts[157] = 40;
            baUnopQuadVerts[158] = 0;
            baUnopQuadVerts[159] = 10;
            baUnopQuadVerts[160] = 54;
            baUnopQuadVerts[161] = -25;
            baUnopQuadVerts[162] = 29;
            baUnopQuadVerts[163] = 40;
            baUnopQuadVerts[164] = 3;
            baUnopQuadVerts[165] = 25;
            baUnopQuadVerts[166] = -11;
            baUnopQuadVerts[167] = 40;
            baUnopQuadVerts[168] = 0;
            baUnopQuadVerts[169] = 10;
            baUnopQuadVerts[170] = 54;
            baUnopQuadVerts[171] = -25;
            baUnopQuadVerts[172] = -11;
            baUnopQuadVerts[173] = 40;
            baUnopQuadVerts[174] = 3;
            baUnopQuadVerts[175] = 25;
            baUnopQuadVerts[176] = 29;
            baUnopQuadVerts[177] = 40;
            baUnopQuadVerts[178] = 0;
            baUnopQuadVerts[179] = 10;
            baUnopQuadVerts[180] = 54;
            baUnopQuadVerts[181] = 25;
            baUnopQuadVerts[182] = -11;
            baUnopQuadVerts[183] = 40;
            // At two values per vertex in record order, the 8 quads take 8 values each and the 8
            // triangles take 6 each: 64 + 48 = 112.
            baUnopQuadCols = new int[112];
            baUnopQuadCols[0] = 0;
            baUnopQuadCols[1] = 63;
            baUnopQuadCols[2] = 63;
            baUnopQuadCols[3] = 63;
            baUnopQuadCols[4] = 63;
            baUnopQuadCols[5] = 30;
            baUnopQuadCols[6] = 0;
            baUnopQuadCols[7] = 30;
            baUnopQuadCols[8] = 0;
            baUnopQuadCols[9] = 63;
            baUnopQuadCols[10] = 63;
            baUnopQuadCols[11] = 63;
            baUnopQuadCols[12] = 63;
            baUnopQuadCols[13] = 30;
            baUnopQuadCols[14] = 0;
            baUnopQuadCols[15] = 30;
            baUnopQuadCols[16] = 0;
            baUnopQuadCols[17] = 63;
            baUnopQuadCols[18] = 63;
            baUnopQuadCols[19] = 63;
            baUnopQuadCols[20] = 63;
            baUnopQuadCols[21] = 30;
            baUnopQuadCols[22] = 0;
            baUnopQuadCols[23] = 30;
            baUnopQuadCols[24] = 0;
            baUnopQuadCols[25] = 63;
            baUnopQuadCols[26] = 63;
            baUnopQuadCols[27] = 63;
            baUnopQuadCols[28] = 63;
            baUnopQuadCols[29] = 30;
            baUnopQuadCols[30] = 0;
            baUnopQuadCols[31] = 30;
            baUnopQuadCols[32] = 0;
            baUnopQuadCols[33] = 29;
            baUnopQuadCols[34] = 63;
            baUnopQuadCols[35] = 29;
            baUnopQuadCols[36] = 32;
            baUnopQuadCols[37] = 0;
            baUnopQuadCols[38] = 0;
            baUnopQuadCols[39] = 29;
            baUnopQuadCols[40] = 63;
            baUnopQuadCols[41] = 29;
            baUnopQuadCols[42] = 32;
            baUnopQuadCols[43] = 0;
            baUnopQuadCols[44] = 0;
            baUnopQuadCols[45] = 29;
            baUnopQuadCols[46] = 63;
            baUnopQuadCols[47] = 29;
            baUnopQuadCols[48] = 32;
            baUnopQuadCols[49] = 0;
            baUnopQuadCols[50] = 0;
            baUnopQuadCols[51] = 29;
            baUnopQuadCols[52] = 63;
            baUnopQuadCols[53] = 29;
            baUnopQuadCols[54] = 32;
            baUnopQuadCols[55] = 0;
            baUnopQuadCols[56] = 0;
            baUnopQuadCols[57] = 63;
            baUnopQuadCols[58] = 63;
            baUnopQuadCols[59] = 63;
            baUnopQuadCols[60] = 63;
            baUnopQuadCols[61] = 30;
            baUnopQuadCols[62] = 0;
            baUnopQuadCols[63] = 30;
            baUnopQuadCols[64] = 0;
            baUnopQuadCols[65] = 63;
            baUnopQuadCols[66] = 63;
            baUnopQuadCols[67] = 63;
            baUnopQuadCols[68] = 63;
            baUnopQuadCols[69] = 30;
            baUnopQuadCols[70] = 0;
            baUnopQuadCols[71] = 30;
            baUnopQuadCols[72] = 0;
            baUnopQuadCols[73] = 63;
            baUnopQuadCols[74] = 63;
            baUnopQuadCols[75] = 63;
            baUnopQuadCols[76] = 63;
            baUnopQuadCols[77] = 30;
            baUnopQuadCols[78] = 0;
            baUnopQuadCols[79] = 30;
            baUnopQuadCols[80] = 0;
            baUnopQuadCols[81] = 63;
            baUnopQuadCols[82] = 63;
            baUnopQuadCols[83] = 63;
            baUnopQuadCols[84] = 63;
            baUnopQuadCols[85] = 30;
            baUnopQuadCols[86] = 0;
            baUnopQuadCols[87] = 30;
            baUnopQuadCols[88] = 0;
            baUnopQuadCols[89] = 29;
            baUnopQuadCols[90] = 63;
            baUnopQuadCols[91] = 29;
            baUnopQuadCols[92] = 32;
            baUnopQuadCols[93] = 0;
            baUnopQuadCols[94] = 0;
            baUnopQuadCols[95] = 29;
            baUnopQuadCols[96] = 63;
            baUnopQuadCols[97] = 29;
            baUnopQuadCols[98] = 32;
            baUnopQuadCols[99] = 0;
            baUnopQuadCols[100] = 0;
            baUnopQuadCols[101] = 29;
            baUnopQuadCols[102] = 63;
            baUnopQuadCols[103] = 29;
            baUnopQuadCols[104] = 32;
            baUnopQuadCols[105] = 0;
            baUnopQuadCols[106] = 0;
            baUnopQuadCols[107] = 29;
            baUnopQuadCols[108] = 63;
            baUnopQuadCols[109] = 29;
            baUnopQuadCols[110] = 32;
            baUnopQuadCols[111] = 0;
            // Sixteen -1 entries, one per record of the mixed array. Unlike the other branches,
            // this call passes the mixed quad/triangle array as the first argument and this -1
            // array as the third.
            baUnopTriVerts = new int[16];
            baUnopTriVerts[0] = -1;
            baUnopTriVerts[1] = -1;
            baUnopTriVerts[2] = -1;
            baUnopTriVerts[3] = -1;
            baUnopTriVerts[4] = -1;
            baUnopTriVerts[5] = -1;
            baUnopTriVerts[6] = -1;
            baUnopTriVerts[7] = -1;
            baUnopTriVerts[8] = -1;
            baUnopTriVerts[9] = -1;
            baUnopTriVerts[10] = -1;
            baUnopTriVerts[11] = -1;
            baUnopTriVerts[12] = -1;
            baUnopTriVerts[13] = -1;
            baUnopTriVerts[14] = -1;
            baUnopTriVerts[15] = -1;
            createModel_main(model, baUnopQuadVerts, baUnopQuadCols,
                             baUnopTriVerts);
        }
        else if (t == 38)
        {
            // This is 143 = 11 quad records of 13 ints. The first five are the walls and the top
            // (z 28) of a block spanning x -48..38 and y -10..48. The next two stand one unit
            // outside it, at y -11 and x 39, between z 23 and 29. The last four are walls of a
            // block one unit smaller on each side (x -47..37, y -9..47, z 0..27).
            baBaseTriVerts = new int[143];
            baBaseTriVerts[0] = 4;
            baBaseTriVerts[1] = 38;
            baBaseTriVerts[2] = -10;
            baBaseTriVerts[3] = 28;
            baBaseTriVerts[4] = -48;
            baBaseTriVerts[5] = -10;
            baBaseTriVerts[6] = 28;
            baBaseTriVerts[7] = -48;
            baBaseTriVerts[8] = -10;
            baBaseTriVerts[9] = 0;
            baBaseTriVerts[10] = 38;
            baBaseTriVerts[11] = -10;
            baBaseTriVerts[12] = 0;
            baBaseTriVerts[13] = 4;
            baBaseTriVerts[14] = 38;
            baBaseTriVerts[15] = -10;
            baBaseTriVerts[16] = 28;
            baBaseTriVerts[17] = 38;
            baBaseTriVerts[18] = -10;
            baBaseTriVerts[19] = 0;
            baBaseTriVerts[20] = 38;
            baBaseTriVerts[21] = 48;
            baBaseTriVerts[22] = 0;
            baBaseTriVerts[23] = 38;
            baBaseTriVerts[24] = 48;
            baBaseTriVerts[25] = 28;
            baBaseTriVerts[26] = 4;
            baBaseTriVerts[27] = -48;
            baBaseTriVerts[28] = -10;
            baBaseTriVerts[29] = 0;
            baBaseTriVerts[30] = -48;
            baBaseTriVerts[31] = -10;
            baBaseTriVerts[32] = 28;
            baBaseTriVerts[33] = -48;
            baBaseTriVerts[34] = 48;
            baBaseTriVerts[35] = 28;
            baBaseTriVerts[36] = -48;
            baBaseTriVerts[37] = 48;
            baBaseTriVerts[38] = 0;
            baBaseTriVerts[39] = 4;
            baBaseTriVerts[40] = -48;
            baBaseTriVerts[41] = 48;
            baBaseTriVerts[42] = 0;
            baBaseTriVerts[43] = -48;
            baBaseTriVerts[44] = 48;
            baBaseTriVerts[45] = 28;
            baBaseTriVerts[46] = 38;
            baBaseTriVerts[47] = 48;
            baBaseTriVerts[48] = 28;
            baBaseTriVerts[49] = 38;
            baBaseTriVerts[50] = 48;
            baBaseTriVerts[51] = 0;
            baBaseTriVerts[52] = 4;
            baBaseTriVerts[53] = 38;
            baBaseTriVerts[54] = 48;
            baBaseTriVerts[55] = 28;
            baBaseTriVerts[56] = -48;
            baBaseTriVerts[57] = 48;
            baBaseTriVerts[58] = 28;
            baBaseTriVerts[59] = -48;
            baBaseTriVerts[60] = -10;
            baBaseTriVerts[61] = 28;
            baBaseTriVerts[62] = 38;
            baBaseTriVerts[63] = -10;
            baBaseTriVerts[64] = 28;
            baBaseTriVerts[65] = 4;
            baBaseTriVerts[66] = 39;
            baBaseTriVerts[67] = -11;
            baBaseTriVerts[68] = 29;
            baBaseTriVerts[69] = -39;
            baBaseTriVerts[70] = -11;
            baBaseTriVerts[71] = 29;
            baBaseTriVerts[72] = -39;
            baBaseTriVerts[73] = -11;
            baBaseTriVerts[74] = 23;
            baBaseTriVerts[75] = 39;
            baBaseTriVerts[76] = -11;
            baBaseTriVerts[77] = 23;
            baBaseTriVerts[78] = 4;
            baBaseTriVerts[79] = 39;
            baBaseTriVerts[80] = 39;
            baBaseTriVerts[81] = 23;
            baBaseTriVerts[82] = 39;
            baBaseTriVerts[83] = 39;
            baBaseTriVerts[84] = 29;
            baBaseTriVerts[85] = 39;
            baBaseTriVerts[86] = -11;
            baBaseTriVerts[87] = 29;
            baBaseTriVerts[88] = 39;
            baBaseTriVerts[89] = -11;
            baBaseTriVerts[90] = 23;
            baBaseTriVerts[91] = 4;
            baBaseTriVerts[92] = 37;
            baBaseTriVerts[93] = -9;
            baBaseTriVerts[94] = 27;
            baBaseTriVerts[95] = -47;
            baBaseTriVerts[96] = -9;
            baBaseTriVerts[97] = 27;
            baBaseTriVerts[98] = -47;
            baBaseTriVerts[99] = -9;
            baBaseTriVerts[100] = 0;
            baBaseTriVerts[101] = 37;
            baBaseTriVerts[102] = -9;
            baBaseTriVerts[103] = 0;
            baBaseTriVerts[104] = 4;
            baBaseTriVerts[105] = -47;
            baBaseTriVerts[106] = -9;
            baBaseTriVerts[107] = 27;
            baBaseTriVerts[108] = -47;
            baBaseTriVerts[109] = 47;
            baBaseTriVerts[110] = 27;
            baBaseTriVerts[111] = -47;
            baBaseTriVerts[112] = 47;
            baBaseTriVerts[113] = 0;
            baBaseTriVerts[114] = -47;
            baBaseTriVerts[115] = -9;
            baBaseTriVerts[116] = 0;
            baBaseTriVerts[117] = 4;
            baBaseTriVerts[118] = -47;
            baBaseTriVerts[119] = 47;
            baBaseTriVerts[120] = 27;
            baBaseTriVerts[121] = 37;
            baBaseTriVerts[122] = 47;
            baBaseTriVerts[123] = 27;
            baBaseTriVerts[124] = 37;
            baBaseTriVerts[125] = 47;
            baBaseTriVerts[126] = 0;
            baBaseTriVerts[127] = -47;
            baBaseTriVerts[128] = 47;
            baBaseTriVerts[129] = 0;
            baBaseTriVerts[130] = 4;
            baBaseTriVerts[131] = 37;
            baBaseTriVerts[132] = 47;
            baBaseTriVerts[133] = 27;
            baBaseTriVerts[134] = 37;
            baBaseTriVerts[135] = -9;
            baBaseTriVerts[136] = 27;
            baBaseTriVerts[137] = 37;
            baBaseTriVerts[138] = -9;
            baBaseTriVerts[139] = 0;
            baBaseTriVerts[140] = 37;
            baBaseTriVerts[141] = 47;
            baBaseTriVerts[142] = 0;
            // Eleven quads at 8 values each give 88 entries.
            baBaseTriCols = new int[88];
            baBaseTriCols[0] = 63;
            baBaseTriCols[1] = 14;
            baBaseTriCols[2] = 0;
            baBaseTriCols[3] = 14;
            baBaseTriCols[4] = 0;
            baBaseTriCols[5] = 38;
            baBaseTriCols[6] = 63;
            baBaseTriCols[7] = 38;
            baBaseTriCols[8] = 0;
            baBaseTriCols[9] = 38;
            baBaseTriCols[10] = 0;
            baBaseTriCols[11] = 62;
            baBaseTriCols[12] = 63;
            baBaseTriCols[13] = 62;
            baBaseTriCols[14] = 63;
            baBaseTriCols[15] = 38;
            baBaseTriCols[16] = 63;
            baBaseTriCols[17] = 62;
            baBaseTriCols[18] = 63;
            baBaseTriCols[19] = 38;
            baBaseTriCols[20] = 0;
            baBaseTriCols[21] = 38;
            baBaseTriCols[22] = 0;
            baBaseTriCols[23] = 62;
            baBaseTriCols[24] = 63;
            baBaseTriCols[25] = 62;
            baBaseTriCols[26] = 63;
            baBaseTriCols[27] = 38;
            baBaseTriCols[28] = 0;
            baBaseTriCols[29] = 38;
            baBaseTriCols[30] = 0;
            baBaseTriCols[31] = 62;
            baBaseTriCols[32] = 1;
            baBaseTriCols[33] = 63;
            baBaseTriCols[34] = 1;
            baBaseTriCols[35] = 63;
            baBaseTriCols[36] = 1;
            baBaseTriCols[37] = 63;
            baBaseTriCols[38] = 1;
            baBaseTriCols[39] = 63;
            baBaseTriCols[40] = 63;
            baBaseTriCols[41] = 0;
            baBaseTriCols[42] = 0;
            baBaseTriCols[43] = 0;
            baBaseTriCols[44] = 0;
            baBaseTriCols[45] = 13;
            baBaseTriCols[46] = 63;
            baBaseTriCols[47] = 13;
            baBaseTriCols[48] = 63;
            baBaseTriCols[49] = 13;
            baBaseTriCols[50] = 63;
            baBaseTriCols[51] = 0;
            baBaseTriCols[52] = 0;
            baBaseTriCols[53] = 0;
            baBaseTriCols[54] = 0;
            baBaseTriCols[55] = 13;
            baBaseTriCols[56] = 0;
            baBaseTriCols[57] = 63;
            baBaseTriCols[58] = 0;
            baBaseTriCols[59] = 63;
            baBaseTriCols[60] = 0;
            baBaseTriCols[61] = 63;
            baBaseTriCols[62] = 0;
            baBaseTriCols[63] = 63;
            baBaseTriCols[64] = 0;
            baBaseTriCols[65] = 63;
            baBaseTriCols[66] = 0;
            baBaseTriCols[67] = 63;
            baBaseTriCols[68] = 0;
            baBaseTriCols[69] = 63;
            baBaseTriCols[70] = 0;
            baBaseTriCols[71] = 63;
            baBaseTriCols[72] = 0;
            baBaseTriCols[73] = 63;
            baBaseTriCols[74] = 0;
            baBaseTriCols[75] = 63;
            baBaseTriCols[76] = 0;
            baBaseTriCols[77] = 63;
            baBaseTriCols[78] = 0;
            baBaseTriCols[79] = 63;
            baBaseTriCols[80] = 0;
            baBaseTriCols[81] = 63;
            baBaseTriCols[82] = 0;
            baBaseTriCols[83] = 63;
            baBaseTriCols[84] = 0;
            baBaseTriCols[85] = 63;
            baBaseTriCols[86] = 0;
            baBaseTriCols[87] = 63;
            // One entry per quad record: five -1 followed by six 0, matching the eleven records
            // above.
            baBaseQuadVerts = new int[11];
            baBaseQuadVerts[0] = -1;
            baBaseQuadVerts[1] = -1;
            baBaseQuadVerts[2] = -1;
            baBaseQuadVerts[3] = -1;
            baBaseQuadVerts[4] = -1;
            baBaseQuadVerts[5] = 0;
            baBaseQuadVerts[6] = 0;
            baBaseQuadVerts[7] = 0;
            baBaseQuadVerts[8] = 0;
            baBaseQuadVerts[9] = 0;
            baBaseQuadVerts[10] = 0;
            createModel_main(model, baBaseTriVerts, baBaseTriCols,
                             baBaseQuadVerts);
        }
        else if (t == 27)
        {
            // This is 117 = 9 quad records. Four walls and the top (z 100) of a box x ±50, y ±38
            // come first. Then come four walls two units inside it, at x ±48, y ±36, up to z 98.
            baFloorTriVerts = new int[117];
            baFloorTriVerts[0] = 4;
            baFloorTriVerts[1] = -50;
            baFloorTriVerts[2] = -38;
            baFloorTriVerts[3] = 100;
            baFloorTriVerts[4] = -50;
            baFloorTriVerts[5] = -38;
            baFloorTriVerts[6] = 0;
            baFloorTriVerts[7] = 50;
            baFloorTriVerts[8] = -38;
            baFloorTriVerts[9] = 0;
            baFloorTriVerts[10] = 50;
            baFloorTriVerts[11] = -38;
            baFloorTriVerts[12] = 100;
            baFloorTriVerts[13] = 4;
            baFloorTriVerts[14] = 50;
            baFloorTriVerts[15] = -38;
            baFloorTriVerts[16] = 100;
            baFloorTriVerts[17] = 50;
            baFloorTriVerts[18] = -38;
            baFloorTriVerts[19] = 0;
            baFloorTriVerts[20] = 50;
            baFloorTriVerts[21] = 38;
            baFloorTriVerts[22] = 0;
            baFloorTriVerts[23] = 50;
            baFloorTriVerts[24] = 38;
            baFloorTriVerts[25] = 100;
            baFloorTriVerts[26] = 4;
            baFloorTriVerts[27] = 50;
            baFloorTriVerts[28] = 38;
            baFloorTriVerts[29] = 100;
            baFloorTriVerts[30] = 50;
            baFloorTriVerts[31] = 38;
            baFloorTriVerts[32] = 0;
            baFloorTriVerts[33] = -50;
            baFloorTriVerts[34] = 38;
            baFloorTriVerts[35] = 0;
            baFloorTriVerts[36] = -50;
            baFloorTriVerts[37] = 38;
            baFloorTriVerts[38] = 100;
            baFloorTriVerts[39] = 4;
            baFloorTriVerts[40] = -50;
            baFloorTriVerts[41] = 38;
            baFloorTriVerts[42] = 100;
            baFloorTriVerts[43] = -50;
            baFloorTriVerts[44] = 38;
            baFloorTriVerts[45] = 0;
            baFloorTriVerts[46] = -50;
            baFloorTriVerts[47] = -38;
            baFloorTriVerts[48] = 0;
            baFloorTriVerts[49] = -50;
            baFloorTriVerts[50] = -38;
            baFloorTriVerts[51] = 100;
            baFloorTriVerts[52] = 4;
            baFloorTriVerts[53] = -50;
            baFloorTriVerts[54] = -38;
            baFloorTriVerts[55] = 100;
            baFloorTriVerts[56] = 50;
            baFloorTriVerts[57] = -38;
            baFloorTriVerts[58] = 100;
            baFloorTriVerts[59] = 50;
            baFloorTriVerts[60] = 38;
            baFloorTriVerts[61] = 100;
            baFloorTriVerts[62] = -50;
            baFloorTriVerts[63] = 38;
            baFloorTriVerts[64] = 100;
            baFloorTriVerts[65] = 4;
            baFloorTriVerts[66] = -48;
            baFloorTriVerts[67] = -36;
            baFloorTriVerts[68] = 98;
            baFloorTriVerts[69] = -48;
            baFloorTriVerts[70] = -36;
            baFloorTriVerts[71] = 0;
            baFloorTriVerts[72] = 48;
            baFloorTriVerts[73] = -36;
            baFloorTriVerts[74] = 0;
            baFloorTriVerts[75] = 48;
            baFloorTriVerts[76] = -36;
            baFloorTriVerts[77] = 98;
            baFloorTriVerts[78] = 4;
            baFloorTriVerts[79] = 48;
            baFloorTriVerts[80] = -36;
            baFloorTriVerts[81] = 98;
            baFloorTriVerts[82] = 48;
            baFloorTriVerts[83] = -36;
            baFloorTriVerts[84] = 0;
            baFloorTriVerts[85] = 48;
            baFloorTriVerts[86] = 36;
            baFloorTriVerts[87] = 0;
            baFloorTriVerts[88] = 48;
            baFloorTriVerts[89] = 36;
            baFloorTriVerts[90] = 98;
            baFloorTriVerts[91] = 4;
            baFloorTriVerts[92] = 48;
            baFloorTriVerts[93] = 36;
            baFloorTriVerts[94] = 98;
            baFloorTriVerts[95] = 48;
            baFloorTriVerts[96] = 36;
            baFloorTriVerts[97] = 0;
            baFloorTriVerts[98] = -48;
            baFloorTriVerts[99] = 36;
            baFloorTriVerts[100] = 0;
            baFloorTriVerts[101] = -48;
            baFloorTriVerts[102] = 36;
            baFloorTriVerts[103] = 98;
            baFloorTriVerts[104] = 4;
            baFloorTriVerts[105] = -48;
            baFloorTriVerts[106] = 36;
            baFloorTriVerts[107] = 98;
            baFloorTriVerts[108] = -48;
            baFloorTriVerts[109] = 36;
            baFloorTriVerts[110] = 0;
            baFloorTriVerts[111] = -48;
            baFloorTriVerts[112] = -36;
            baFloorTriVerts[113] = 0;
            baFloorTriVerts[114] = -48;
            baFloorTriVerts[115] = -36;
            baFloorTriVerts[116] = 98;
            // Nine quads at 8 values each give 72 entries. The outer walls and top use one set of
            // pairs, the inner walls another.
            baFloorTriCols = new int[72];
            baFloorTriCols[0] = 0;
            baFloorTriCols[1] = 0;
            baFloorTriCols[2] = 0;
            baFloorTriCols[3] = 47;
            baFloorTriCols[4] = 63;
            baFloorTriCols[5] = 47;
            baFloorTriCols[6] = 63;
            baFloorTriCols[7] = 0;
            baFloorTriCols[8] = 0;
            baFloorTriCols[9] = 0;
            baFloorTriCols[10] = 0;
            baFloorTriCols[11] = 47;
            baFloorTriCols[12] = 63;
            baFloorTriCols[13] = 47;
            baFloorTriCols[14] = 63;
            baFloorTriCols[15] = 0;
            baFloorTriCols[16] = 0;
            baFloorTriCols[17] = 0;
            baFloorTriCols[18] = 0;
            baFloorTriCols[19] = 47;
            baFloorTriCols[20] = 63;
            baFloorTriCols[21] = 47;
            baFloorTriCols[22] = 63;
            baFloorTriCols[23] = 0;
            baFloorTriCols[24] = 0;
            baFloorTriCols[25] = 0;
            baFloorTriCols[26] = 0;
            baFloorTriCols[27] = 47;
            baFloorTriCols[28] = 63;
            baFloorTriCols[29] = 47;
            baFloorTriCols[30] = 63;
            baFloorTriCols[31] = 0;
            baFloorTriCols[32] = 0;
            baFloorTriCols[33] = 50;
            baFloorTriCols[34] = 0;
            baFloorTriCols[35] = 63;
            baFloorTriCols[36] = 30;
            baFloorTriCols[37] = 63;
            baFloorTriCols[38] = 30;
            baFloorTriCols[39] = 50;
            baFloorTriCols[40] = 33;
            baFloorTriCols[41] = 50;
            baFloorTriCols[42] = 33;
            baFloorTriCols[43] = 63;
            baFloorTriCols[44] = 63;
            baFloorTriCols[45] = 63;
            baFloorTriCols[46] = 63;
            baFloorTriCols[47] = 50;
            baFloorTriCols[48] = 33;
            baFloorTriCols[49] = 50;
            baFloorTriCols[50] = 33;
            baFloorTriCols[51] = 63;
            baFloorTriCols[52] = 63;
            baFloorTriCols[53] = 63;
            baFloorTriCols[54] = 63;
            baFloorTriCols[55] = 50;
            baFloorTriCols[56] = 33;
            baFloorTriCols[57] = 50;
            baFloorTriCols[58] = 33;
            baFloorTriCols[59] = 63;
            baFloorTriCols[60] = 63;
            baFloorTriCols[61] = 63;
            baFloorTriCols[62] = 63;
            baFloorTriCols[63] = 50;
            baFloorTriCols[64] = 33;
            baFloorTriCols[65] = 50;
            baFloorTriCols[66] = 33;
            baFloorTriCols[67] = 63;
            baFloorTriCols[68] = 63;
            baFloorTriCols[69] = 63;
            baFloorTriCols[70] = 63;
            baFloorTriCols[71] = 50;
            // Nine entries for nine records: five -1 (the outer walls and top), then four 0.
            baFloorQuadVerts = new int[9];
            baFloorQuadVerts[0] = -1;
            baFloorQuadVerts[1] = -1;
            baFloorQuadVerts[2] = -1;
            baFloorQuadVerts[3] = -1;
            baFloorQuadVerts[4] = -1;
            baFloorQuadVerts[5] = 0;
            baFloorQuadVerts[6] = 0;
            baFloorQuadVerts[7] = 0;
            baFloorQuadVerts[8] = 0;
            createModel_main(model, baFloorTriVerts, baFloorTriCols,
                             baFloorQuadVerts);
        }
        else if (t == 39)
        {
            // Laid out exactly like type 27, record for record. Only the y extent differs: ±45
            // outside, ±43 inside. The corner values use 56 and 59 where type 27 uses 47 and 50.
            baLandTriVerts = new int[117];
            baLandTriVerts[0] = 4;
            baLandTriVerts[1] = -50;
            baLandTriVerts[2] = -45;
            baLandTriVerts[3] = 100;
            baLandTriVerts[4] = -50;
            baLandTriVerts[5] = -45;
            baLandTriVerts[6] = 0;
            baLandTriVerts[7] = 50;
            baLandTriVerts[8] = -45;
            baLandTriVerts[9] = 0;
            baLandTriVerts[10] = 50;
            baLandTriVerts[11] = -45;
            baLandTriVerts[12] = 100;
            baLandTriVerts[13] = 4;
            baLandTriVerts[14] = 50;
            baLandTriVerts[15] = -45;
            baLandTriVerts[16] = 100;
            baLandTriVerts[17] = 50;
            baLandTriVerts[18] = -45;
            baLandTriVerts[19] = 0;
            baLandTriVerts[20] = 50;
            baLandTriVerts[21] = 45;
            baLandTriVerts[22] = 0;
            baLandTriVerts[23] = 50;
            baLandTriVerts[24] = 45;
            baLandTriVerts[25] = 100;
            baLandTriVerts[26] = 4;
            baLandTriVerts[27] = 50;
            baLandTriVerts[28] = 45;
            baLandTriVerts[29] = 100;
            baLandTriVerts[30] = 50;
            baLandTriVerts[31] = 45;
            baLandTriVerts[32] = 0;
            baLandTriVerts[33] = -50;
            baLandTriVerts[34] = 45;
            baLandTriVerts[35] = 0;
            baLandTriVerts[36] = -50;
            baLandTriVerts[37] = 45;
            baLandTriVerts[38] = 100;
            baLandTriVerts[39] = 4;
            baLandTriVerts[40] = -50;
            baLandTriVerts[41] = 45;
            baLandTriVerts[42] = 100;
            baLandTriVerts[43] = -50;
            baLandTriVerts[44] = 45;
            baLandTriVerts[45] = 0;
            baLandTriVerts[46] = -50;
            baLandTriVerts[47] = -45;
            baLandTriVerts[48] = 0;
            baLandTriVerts[49] = -50;
            baLandTriVerts[50] = -45;
            baLandTriVerts[51] = 100;
            baLandTriVerts[52] = 4;
            baLandTriVerts[53] = -50;
            baLandTriVerts[54] = -45;
            baLandTriVerts[55] = 100;
            baLandTriVerts[56] = 50;
            baLandTriVerts[57] = -45;
            baLandTriVerts[58] = 100;
            baLandTriVerts[59] = 50;
            baLandTriVerts[60] = 45;
            baLandTriVerts[61] = 100;
            baLandTriVerts[62] = -50;
            baLandTriVerts[63] = 45;
            baLandTriVerts[64] = 100;
            baLandTriVerts[65] = 4;
            baLandTriVerts[66] = -48;
            baLandTriVerts[67] = -43;
            baLandTriVerts[68] = 98;
            baLandTriVerts[69] = -48;
            baLandTriVerts[70] = -43;
            baLandTriVerts[71] = 0;
            baLandTriVerts[72] = 48;
            baLandTriVerts[73] = -43;
            baLandTriVerts[74] = 0;
            baLandTriVerts[75] = 48;
            baLandTriVerts[76] = -43;
            baLandTriVerts[77] = 98;
            baLandTriVerts[78] = 4;
            baLandTriVerts[79] = 48;
            baLandTriVerts[80] = -43;
            baLandTriVerts[81] = 98;
            baLandTriVerts[82] = 48;
            baLandTriVerts[83] = -43;
            baLandTriVerts[84] = 0;
            baLandTriVerts[85] = 48;
            baLandTriVerts[86] = 43;
            baLandTriVerts[87] = 0;
            baLandTriVerts[88] = 48;
            baLandTriVerts[89] = 43;
            baLandTriVerts[90] = 98;
            baLandTriVerts[91] = 4;
            baLandTriVerts[92] = 48;
            baLandTriVerts[93] = 43;
            baLandTriVerts[94] = 98;
            baLandTriVerts[95] = 48;
            baLandTriVerts[96] = 43;
            baLandTriVerts[97] = 0;
            baLandTriVerts[98] = -48;
            baLandTriVerts[99] = 43;
            baLandTriVerts[100] = 0;
            baLandTriVerts[101] = -48;
            baLandTriVerts[102] = 43;
            baLandTriVerts[103] = 98;
            baLandTriVerts[104] = 4;
            baLandTriVerts[105] = -48;
            baLandTriVerts[106] = 43;
            baLandTriVerts[107] = 98;
            baLandTriVerts[108] = -48;
            baLandTriVerts[109] = 43;
            baLandTriVerts[110] = 0;
            baLandTriVerts[111] = -48;
            baLandTriVerts[112] = -43;
            baLandTriVerts[113] = 0;
            baLandTriVerts[114] = -48;
            baLandTriVerts[115] = -43;
            baLandTriVerts[116] = 98;
            // Nine quads at 8 values each, 72 entries, in the same order as the vertex records.
            baLandTriCols = new int[72];
            baLandTriCols[0] = 0;
            baLandTriCols[1] = 0;
            baLandTriCols[2] = 0;
            baLandTriCols[3] = 56;
            baLandTriCols[4] = 63;
            baLandTriCols[5] = 56;
            baLandTriCols[6] = 63;
            baLandTriCols[7] = 0;
            baLandTriCols[8] = 0;
            baLandTriCols[9] = 0;
            baLandTriCols[10] = 0;
            baLandTriCols[11] = 56;
            baLandTriCols[12] = 63;
            baLandTriCols[13] = 56;
            baLandTriCols[14] = 63;
            baLandTriCols[15] = 0;
            baLandTriCols[16] = 0;
            baLandTriCols[17] = 0;
            baLandTriCols[18] = 0;
            baLandTriCols[19] = 56;
            baLandTriCols[20] = 63;
            baLandTriCols[21] = 56;
            baLandTriCols[22] = 63;
            baLandTriCols[23] = 0;
            baLandTriCols[24] = 0;
            baLandTriCols[25] = 0;
            baLandTriCols[26] = 0;
            baLandTriCols[27] = 56;
            baLandTriCols[28] = 63;
            baLandTriCols[29] = 56;
            baLandTriCols[30] = 63;
            baLandTriCols[31] = 0;
            baLandTriCols[32] = 0;
            baLandTriCols[33] = 59;
            baLandTriCols[34] = 0;
            baLandTriCols[35] = 63;
            baLandTriCols[36] = 30;
            baLandTriCols[37] = 63;
            baLandTriCols[38] = 30;
            baLandTriCols[39] = 59;
            baLandTriCols[40] = 33;
            baLandTriCols[41] = 59;
            baLandTriCols[42] = 33;
            baLandTriCols[43] = 63;
            baLandTriCols[44] = 63;
            baLandTriCols[45] = 63;
            baLandTriCols[46] = 63;
            baLandTriCols[47] = 59;
            baLandTriCols[48] = 33;
            baLandTriCols[49] = 59;
            baLandTriCols[50] = 33;
            baLandTriCols[51] = 63;
            baLandTriCols[52] = 63;
            baLandTriCols[53] = 63;
            baLandTriCols[54] = 63;
            baLandTriCols[55] = 59;
            baLandTriCols[56] = 33;
            baLandTriCols[57] = 59;
            baLandTriCols[58] = 33;
            baLandTriCols[59] = 63;
            baLandTriCols[60] = 63;
            baLandTriCols[61] = 63;
            baLandTriCols[62] = 63;
            baLandTriCols[63] = 59;
            baLandTriCols[64] = 33;
            baLandTriCols[65] = 59;
            baLandTriCols[66] = 33;
            baLandTriCols[67] = 63;
            baLandTriCols[68] = 63;
            baLandTriCols[69] = 63;
            baLandTriCols[70] = 63;
            baLandTriCols[71] = 59;
            // Nine entries, five -1 then four 0, in the same pattern as type 27.
            baLandQuadVerts = new int[9];
            baLandQuadVerts[0] = -1;
            baLandQuadVerts[1] = -1;
            baLandQuadVerts[2] = -1;
            baLandQuadVerts[3] = -1;
            baLandQuadVerts[4] = -1;
            baLandQuadVerts[5] = 0;
            baLandQuadVerts[6] = 0;
            baLandQuadVerts[7] = 0;
            baLandQuadVerts[8] = 0;
            createModel_main(model, baLandTriVerts, baLandTriCols,
                             baLandQuadVerts);
        }
        else if (t == 4)
        {
            // This is 39 = 3 quad records. A top at z 8 covering x and y -49..50 comes first. Then
            // a side face at x -49 from z 0 to 8, and a side face at y -49. No faces are given for
            // the x 50 and y 50 sides.
            baRefTriVerts = new int[39];
            baRefTriVerts[0] = 4;
            baRefTriVerts[1] = -49;
            baRefTriVerts[2] = 50;
            baRefTriVerts[3] = 8;
            baRefTriVerts[4] = -49;
            baRefTriVerts[5] = -49;
            baRefTriVerts[6] = 8;
            baRefTriVerts[7] = 50;
            baRefTriVerts[8] = -49;
            baRefTriVerts[9] = 8;
            baRefTriVerts[10] = 50;
            baRefTriVerts[11] = 50;
            baRefTriVerts[12] = 8;
            baRefTriVerts[13] = 4;
            baRefTriVerts[14] = -49;
            baRefTriVerts[15] = 50;
            baRefTriVerts[16] = 8;
            baRefTriVerts[17] = -49;
            baRefTriVerts[18] = 50;
            baRefTriVerts[19] = 0;
            baRefTriVerts[20] = -49;
            baRefTriVerts[21] = -49;
            baRefTriVerts[22] = 0;
            baRefTriVerts[23] = -49;
            baRefTriVerts[24] = -49;
            baRefTriVerts[25] = 8;
            baRefTriVerts[26] = 4;
            baRefTriVerts[27] = -49;
            baRefTriVerts[28] = -49;
            baRefTriVerts[29] = 8;
            baRefTriVerts[30] = -49;
            baRefTriVerts[31] = -49;
            baRefTriVerts[32] = 0;
            baRefTriVerts[33] = 50;
            baRefTriVerts[34] = -49;
            baRefTriVerts[35] = 0;
            baRefTriVerts[36] = 50;
            baRefTriVerts[37] = -49;
            baRefTriVerts[38] = 8;
            // Three quads at 8 values each give 24 entries.
            baRefTriCols = new int[24];
            baRefTriCols[0] = 0;
            baRefTriCols[1] = 0;
            baRefTriCols[2] = 0;
            baRefTriCols[3] = 47;
            baRefTriCols[4] = 63;
            baRefTriCols[5] = 47;
            baRefTriCols[6] = 63;
            baRefTriCols[7] = 0;
            baRefTriCols[8] = 0;
            baRefTriCols[9] = 47;
            baRefTriCols[10] = 0;
            baRefTriCols[11] = 63;
            baRefTriCols[12] = 63;
            baRefTriCols[13] = 63;
            baRefTriCols[14] = 63;
            baRefTriCols[15] = 47;
            baRefTriCols[16] = 0;
            baRefTriCols[17] = 47;
            baRefTriCols[18] = 0;
            baRefTriCols[19] = 63;
            baRefTriCols[20] = 63;
            baRefTriCols[21] = 63;
            baRefTriCols[22] = 63;
            baRefTriCols[23] = 47;
            // Three -1 entries, one for each of the three quad records.
            baRefQuadVerts = new int[3];
            baRefQuadVerts[0] = -1;
            baRefQuadVerts[1] = -1;
            baRefQuadVerts[2] = -1;
            createModel_main(model, baRefTriVerts, baRefTriCols,
                             baRefQuadVerts);
        }
        else
        {
            // Types without hard-wired geometry get no texture and no createModel_main call. They
            // keep only the primitives made at the top and a colour from readBuildingColor.
            model.setColor(
                readBuildingColor(t));
            model.useColor(0);
        }
        return model;
    }

    /// <summary>
    /// Collects the records of ia whose vertex count matches type into one Primitive: 3 for
    /// PRIMITIVE_TRIANGLES, 4 for any other type. A first pass counts matching records to size the
    /// Primitive, and a second pass copies their coordinates. The result is null when no record
    /// matches.
    /// </summary>
    public Primitive createPrimitive(int[] ia, int type)
    {
        int i;
        int ip;
        int iv;
        int n;
        int len;
        int step;
        Primitive pr = null;
        int attr;
        Primitive ret;
        int[] indices = null;

        len = 0;
        if (type == Primitive.PRIMITIVE_TRIANGLES)
        {
            step = 3;
        }
        else
        {
            step = 4;
        }
        i = 0;
        // Each record is its count plus count*3 coordinates, so count*3+1 jumps to the next count.
        // With the type-25 array, i visits 0, 13, 26, 39, 52, 62, 72, … and ends at 184.
        while (i < ia.Length)
        {
            if (ia[i] == step)
            {
                len++;
            }
            i += ia[i] * 3 +
                1;
        }
        // With no matching record, no Primitive is built and the caller gets null.
        if (len == 0)
        {
            ret = null;
        }
        else
        {
            attr = 0;
            // Per-face normals are asked for only under m_bBuNorNow. A colour per face is
            // requested in both cases, and the face count is len.
            if (m_bBuNorNow != 0)
            {
                attr = Primitive.NORMAL_PER_FACE;
            }
            pr = new Primitive(type,
                                        attr | Primitive.COLOR_PER_FACE, len);
            indices = pr.getVertexArray();
            ip = 0;
            n = 0;
            // The second walk uses the same stride over non-matching records but reads through the
            // matching ones. ip lands on the next count either way.
            while (ip < ia.Length)
            {
                if (ia[ip] != step)
                {
                    ip += ia[ip] * 3 +
                        1;
                }
                else
                {
                    // Face n fills indices[n*step*3] to indices[(n+1)*step*3 - 1]. ip is
                    // incremented before each read, so copying starts just after the count. For
                    // the type-25 array with step 4, the second quad (count at 13, n = 1) copies
                    // ia[14..25] into indices[12..23]. ip stops on 25, and the ip++ below moves it
                    // to 26, the next count.
                    for (iv = n * step * 3; iv < (n + 1) * step * 3; iv++)
                    {
                        ip = ip + 1;
                        indices[iv] = ia[ip];
                    }
                    n++;
                    ip++;
                }
            }
            // Normals are derived from the vertices just copied, so this call must come after the
            // loop.
            createNormalArray(pr);
            ret = pr;
        }
        return ret;
    }
    // ---------------------------------------------------------------- 3D paint
    // The picture of m_sba[5] >= 2 (2 quarter view in 45° steps, 3 free quarter view, 4 perspective) and of the
    // views from a train or a traveller. World coordinates are R units (x east, y north, z up); the patches are
    // 8×8 meshes, patch pi = py*Map.m_pux+px kept in slot pi%2401 (m_iaGroundID, m_praGroundP/N, m_poa).

    public int[] m_iaGroundSig;	// per patch slot: getGroundSig3D of the patch its display list shows

    // In a view from a vehicle (startTrainView/startTravelerView/startCarView and not left yet).
    public byte isVehicleView()
    {
        // A train view counts only while m_iTrainView is positive. The traveller and car views
        // count while their flags are nonzero.
        return (byte)((m_iTrainView > 0 || m_bTravelerView != 0 || m_bCarView != 0) ? 1 : 0);
    }

    // The follow locks, each tick: the cursor and the camera go with the followed train (its cars' positions
    // renewed first) or traveller (a traveller that is gone ends the lock); repaint when they moved.
    public void followLock()
    {
        // The cursor position and height are saved before either lock runs so that a move can be
        // detected. A frame in which neither lock moved anything does not request a repaint.
        long y = m_la[15], x = m_la[16], z = m_lMCZ;
        // The cursor follows the train only when the train is placed and renewRZYX returns
        // nonzero. Otherwise the lock stays on and the cursor stays where it was this tick.
        if (m_bTrainLock != 0 && Train.isArrange(m_iTrainIdx) != 0 && Train.renewRZYX(m_iTrainIdx) != 0)
        {
            setCursorTrain();
        }
        // Because && short-circuits, setCursorTraveler is called only while the traveller lock is
        // on.
        if (m_bTravelerLock != 0 && setCursorTraveler() == 0)
        {
            m_bTravelerLock = 0;
        }
        if (y != m_la[15] || x != m_la[16] || z != m_lMCZ)
        {
            m_bRepaint = 1;
        }
    }

    /// <summary>
    /// Draws one 3D frame in a fixed order: camera, light, ground patches, the 2D command cursor,
    /// rails and platforms, trains, then the 3D cursor. The depth test is on for the 3D layers, and
    /// the modelview matrix is reset at the end.
    /// </summary>
    public void paint3D(Graphics g)
    {
        int w = Frame.getWidth(), h = Frame.getHeight();
        // A zero or negative frame size returns before any GL state is changed. setCamera3D
        // divides by min(w, h).
        if (w <= 0 || h <= 0)
        {
            return;
        }
        Graphics3D g3 = m_tug.m_g3;
        // Computed once and passed to setCamera3D, so the camera and the cursor decision agree for
        // this frame.
        byte vehicle = isVehicleView();
        Win32.glEnable(Win32.GL_DEPTH_TEST);
        setCamera3D(g3, vehicle, w, h);
        // Light 0 is set only when m_bBuNorNow is on, the only case in which the primitives built
        // in this file ask for per-face normals. Its position has w = 0, which in OpenGL makes a
        // directional light from (0.35, -0.5, 1), with ambient 0.45 and diffuse 0.65 grey.
        if (m_bBuNorNow != 0)
        {
            Win32.glLightfv(Win32.GL_LIGHT0, Win32.GL_POSITION, new float[] { 0.35f, -0.5f, 1f, 0f });
            Win32.glLightfv(Win32.GL_LIGHT0, Win32.GL_AMBIENT, new float[] { 0.45f, 0.45f, 0.45f, 1f });
            Win32.glLightfv(Win32.GL_LIGHT0, Win32.GL_DIFFUSE, new float[] { 0.65f, 0.65f, 0.65f, 1f });
        }
        putGround3D(g3);
        // The command cursor is drawn through the 2D Graphics g, not g3, and only while a command
        // is active.
        if (m_iCmdNow != 0)
        {
            putCursorR(g);
        }
        putRail3D(g3);
        putTrain3D(g3);
        // In a view from a vehicle, the mesh cursor and the selected region are not drawn.
        if (vehicle == 0)
        {
            putCursor3D(g3);
        }
        // Depth testing is turned off again and the modelview matrix is left at identity, so
        // whatever draws after this frame does not inherit the camera transform.
        Win32.glDisable(Win32.GL_DEPTH_TEST);
        Win32.glMatrixMode(Win32.GL_MODELVIEW);
        Win32.glLoadIdentity();
    }

    // Projection and camera: parallel for the quarter views (a mesh as large as in 2D at the same m_swa[2]),
    // perspective for 3D and the vehicle views. The camera looks from the yaw m_swa[3] (the eye is on that side
    // of the target, get3DPosX/Y), m_iVA above it; or from the followed vehicle.
    public void setCamera3D(Graphics3D g3, byte vehicle, int w, int h)
    {
        // m_trans is created on the first call and reused. The lookAt at the end sets it again on
        // every call.
        if (m_trans == null)
        {
            m_trans = new Transform();
        }
        double tx, ty, tz, ex, ey, ez;
        if (vehicle != 0)
        {
            double a, vz;
            // A train seat is used only for a positive train view with a placed train. Traveller
            // and car views, or a train view whose train is not placed, take the eye from the
            // cursor position facing yaw m_swa[3] + 180.
            if (m_iTrainView > 0 && Train.isArrange(m_iTrainIdx) != 0)
            {
                // m_iTrainView 2 gives ed 1, and any other positive value gives 0. ed picks the
                // seat, and its negation is passed as the car argument to the angle getters.
                byte ed = (byte)((m_iTrainView == 2) ? 1 : 0);
                // getSeat returns z, y, x in that order, so the indices are read in reverse.
                float[] seat = Train.getSeat(m_iTrainIdx, ed);
                ez = seat[0];
                ey = seat[1];
                ex = seat[2];
                a = Train.getAngleYX360f(m_iTrainIdx, -ed);
                vz = Train.getAngleZ(m_iTrainIdx, -ed);
            }
            else
            {
                ey = m_la[15] / 1000.0;
                ex = m_la[16] / 1000.0;
                ez = m_lMCZ / 1000.0;
                a = m_swa[3] + 180;
                vz = 0;
            }
            // m_iVR turns the look direction. The heading in the x–y plane is then (cos a, sin a).
            a += m_iVR;
            double ca = FastMath.cos((float)a), sa = FastMath.sin((float)a);
            // The eye is shifted m_iVH along (sin a, -cos a), perpendicular to the heading, and
            // raised by m_iVV. For example, with a = 0 the heading is +x, and a positive m_iVH
            // moves the eye toward -y.
            ex += sa * m_iVH;
            ey -= ca * m_iVH;
            ez += m_iVV;
            // The target is 1000 units ahead along the heading. Its height follows the pitch vz
            // through sin(vz), scaled by cos of m_iVR.
            tx = ex + ca * 1000;
            ty = ey + sa * 1000;
            tz = ez + FastMath.sin((float)vz) * FastMath.cos(m_iVR) * 1000;
            // In vehicle views, the perspective clips from 10 to 40000 units.
            g3.setPerspectiveView(10f, 40000f, w, h);
        }
        else
        {
            // The target is the cursor. m_la[16] is x, m_la[15] is y and m_lMCZ is z, each divided
            // by 1000 into world units.
            tx = m_la[16] / 1000.0;
            ty = m_la[15] / 1000.0;
            tz = m_lMCZ / 1000.0;
            // (ox, oy, oz) is the eye's offset from the target: horizontal from get3DPosX/Y,
            // vertical m_iVA.
            double ox = get3DPosX(), oy = get3DPosY(), oz = m_iVA;
            if (m_sba[5] == 4)
            {
                // the quarter view's eye offset (|offset| 16000 at m_iVA 8000) brought near enough that the
                // picture at the target is about as wide as in 2D at the same zoom m_swa[2] (30° field of view)
                double k = m_swa[2] * m_swa[6] / 6800.0;
                // k scales the offset with the zoom. With m_swa[2]*m_swa[6] = 3400, k = 0.5, so an
                // offset of length 16000 becomes 8000.
                ox *= k;
                oy *= k;
                oz *= k;
                double d = System.Math.Sqrt(ox * ox + oy * oy + oz * oz);
                // The clip range follows the eye distance. For d = 8000, near is 160 and far is
                // 84000, so zooming in or out keeps the same depth ratio around the target.
                g3.setPerspectiveView((float)(d / 50), (float)(d * 8 + 20000), w, h);
            }
            else
            {
                // Example: with m_swa[2]*m_swa[6] = 800, span is 1000. A 800×600 frame then gets a
                // view of 1333×1000 units, so the shorter side always shows span units.
                double span = m_swa[2] * m_swa[6] * 10 / 8.0;	// world units across min(w,h), as in 2D
                g3.setParallelView((int)(span * w / System.Math.Min(w, h)), (int)(span * h / System.Math.Min(w, h)));
            }
            // Both projections put the eye at target + offset. In the parallel case the offset
            // sets the viewing direction, and the size of the picture comes only from
            // setParallelView.
            ex = tx + ox;
            ey = ty + oy;
            ez = tz + oz;
        }
        // The up vector is +z, so yaw turns about the vertical axis and the horizon stays level.
        m_trans.lookAt(new Vector3D((float)ex, (float)ey, (float)ez), new Vector3D((float)tx, (float)ty, (float)tz), new Vector3D(0, 0, 1));
    }

    // Sea, ground, roads, buildings and the objects of each patch of the put area (m_iPFY..m_iPTY, m_iPFX..m_iPTX);
    // outside the map only the sea. Each patch is a display list, made again when the patch's slot holds another
    // patch or the map under it changed.
    public void putGround3D(Graphics3D g3)
    {
        // ps is a patch's edge in world units, 8 meshes of m_swa[6] each. Patch (py, px) is drawn
        // at (px*ps, py*ps).
        int py, px, ps = m_swa[6] * 8;
        if (m_iaGroundSig == null)
        {
            // The signature array is allocated on first use with one entry per slot, 2401, like
            // the modulus used for pn below.
            m_iaGroundSig = new int[2401];
        }
        for (py = m_iPFY; py <= m_iPTY; py++)
        {
            for (px = m_iPFX; px <= m_iPTX; px++)
            {
                // Each patch's translation is pushed and popped on its own so offsets do not add
                // up across the loop.
                Win32.glPushMatrix();
                Win32.glTranslatef(px * ps, py * ps, 0);
                // Patches outside the map get only the shared sea primitive, with no display list
                // and no objects.
                if (py < 0 || px < 0 || py >= Map.m_puy || px >= Map.m_pux)
                {
                    g3.renderObject3D(m_prSea, null);
                }
                else
                {
                    int pi = py * Map.m_pux + px;
                    // Several patches can share a slot. With Map.m_pux = 100, patch (24, 1) has pi
                    // = 2401 and lands in slot 0 like patch (0, 0). m_iaGroundID tells which one
                    // the slot's list shows.
                    int pn = pi % 2401;
                    int sig = getGroundSig3D(py, px);
                    // A slot is rebuilt when it now serves another patch or when the patch's
                    // heights or types changed since its list was compiled.
                    if (m_iaGroundID[pn] != pi || m_iaGroundSig[pn] != sig)
                    {
                        m_iaGroundID[pn] = pi;
                        m_iaGroundSig[pn] = sig;
                        m_baGroundP_DL[pn] = 0;
                    }
                    if (m_baGroundP_DL[pn] == 0)
                    {
                        // A nonzero handle means the slot already owns a list, which is freed
                        // before a new one is generated so replaced lists are not kept.
                        if (m_uiaGroundP_DL[pn] != 0)
                        {
                            Module1.glDeleteLists(m_uiaGroundP_DL[pn], 1);
                        }
                        m_uiaGroundP_DL[pn] = Module1.glGenLists(1);
                        // GL_COMPILE records putGroundPatch3D's drawing into the list without
                        // showing it. The glCallList below draws it.
                        Module1.glNewList(m_uiaGroundP_DL[pn], Module1.GL_COMPILE);
                        putGroundPatch3D(g3, pn, py, px);
                        Win32.glEndList();
                        m_baGroundP_DL[pn] = 1;
                    }
                    Win32.glCallList(m_uiaGroundP_DL[pn]);
                    PutObj po = m_poa[pn];
                    // The objects list is drawn only when isRYX is nonzero for the patch's first
                    // mesh converted to R coordinates, and the patch has at least one object.
                    if (po.isRYX(getRYfromMY(py * 8), getRXfromMX(px * 8)) != 0 && po.size() > 0)
                    {
                        // The list is rebuilt when m_bDL is zero. The glEndList after putPutObj3D
                        // closes the list that glGenNew opened.
                        if (po.m_bDL == 0)
                        {
                            if (po.m_uiDL != 0)
                            {
                                po.delDL();
                            }
                            po.glGenNew();
                            putPutObj3D(g3, po);
                            Win32.glEndList();
                        }
                        Win32.glCallList(po.m_uiDL);
                    }
                }
                Win32.glPopMatrix();
            }
        }
    }

    // What a patch's display list depends on: the types and heights of its meshes.
    public int getGroundSig3D(int py, int px)
    {
        // The signature is a 31-multiplier hash seeded with 17. int overflow wraps, since C#
        // arithmetic is unchecked by default.
        int sig = 17, i, j;
        // i and j run to 8 inclusive because putGroundPatch3D also reads the far corners (my + 1,
        // mx + 1), which the next patch shares. Types are hashed only for the 8×8 meshes
        // themselves.
        for (i = 0; i <= 8; i++)
        {
            int my = py * 8 + i;
            // Corner rows and columns beyond Map.m_my / Map.m_mx are skipped, so a patch on the
            // map edge hashes fewer values.
            if (my > Map.m_my)
            {
                break;
            }
            for (j = 0; j <= 8; j++)
            {
                int mx = px * 8 + j;
                if (mx > Map.m_mx)
                {
                    break;
                }
                sig = sig * 31 + Map.getZ(my, mx);
                if (i < 8 && j < 8)
                {
                    sig = sig * 31 + getMapTyp(my, mx);
                }
            }
        }
        return sig;
    }

    // The contents of one patch's display list, in the patch's own coordinates.
    public void putGroundPatch3D(Graphics3D g3, int pn, int py, int px)
    {
        int i, j, ms = m_swa[6];
        // The slot's primitive is reused. Only the corner heights (offsets 2, 5, 8, 11 of each
        // mesh) and one colour per mesh are written here. The x and y of each corner are whatever
        // the array already holds.
        Primitive pr = (m_bBuNorNow != 0) ? m_praGroundP[pn] : m_praGroundN[pn];
        int[] v = pr.getVertexArray();
        int[] c = pr.getColorArray();
        byte sea = 0;
        for (i = 0; i < 8; i++)
        {
            for (j = 0; j < 8; j++)
            {
                // Each mesh takes 12 ints (4 corners × x, y, z), in row-major order over the 8×8
                // meshes. For example, mesh i = 1, j = 2 starts at k = 120 and its colour is
                // c[10].
                int k = (i * 8 + j) * 12, my = py * 8 + i, mx = px * 8 + j;
                // Meshes past the map edge are laid flat at -40 in 0x3366CC, below the sea level
                // checked just after.
                if (my >= Map.m_my || mx >= Map.m_mx)
                {
                    v[k + 2] = v[k + 5] = v[k + 8] = v[k + 11] = -40;
                    c[i * 8 + j] = 0x3366CC;
                }
                else
                {
                    // The corners are written in the order (my, mx), (my, mx+1), (my+1, mx+1),
                    // (my+1, mx), going around the mesh.
                    v[k + 2] = getGroundZ3D(my, mx);
                    v[k + 5] = getGroundZ3D(my, mx + 1);
                    v[k + 8] = getGroundZ3D(my + 1, mx + 1);
                    v[k + 11] = getGroundZ3D(my + 1, mx);
                    c[i * 8 + j] = getGroundColor3D(getMapTyp(my, mx));
                }
                // Any corner below -20 marks the patch as having sea. Ground that was clamped to
                // -40 by getGroundZ3D then sits under the sea surface.
                if (v[k + 2] < -20 || v[k + 5] < -20 || v[k + 8] < -20 || v[k + 11] < -20)
                {
                    sea = 1;
                }
            }
        }
        // Normals must be recomputed here because the heights were just overwritten.
        createNormalArray(pr);
        if (sea != 0)
        {
            // The sea is drawn into the list before the ground, once per patch that needs it.
            g3.renderObject3D(m_prSea, null);
        }
        g3.renderObject3D(pr, null);
        for (i = 0; i < 8; i++)
        {
            for (j = 0; j < 8; j++)
            {
                int my = py * 8 + i, mx = px * 8 + j;
                int t = getMapTyp(my, mx);
                float rot = 0;
                Model mo = null;
                // For road meshes, the type minus 8 is passed as the neighbour mask. Building
                // types 25–48 use getBuildingModel3D, and every other type draws nothing on top.
                if (isRoad(t) != 0)
                {
                    mo = getRoadModel3D(t - 8, ref rot);
                }
                else if (t >= 25 && t <= 48)
                {
                    mo = getBuildingModel3D(my, mx, t);
                }
                if (mo == null)
                {
                    continue;
                }
                Transform tr = new Transform();
                // The model is centred on the mesh, one unit above Map.getAZ, turned by the road
                // rotation (0 for buildings), and scaled by ms/100. With ms = 100 the scale is 1,
                // so a model spanning ±50 fills exactly one mesh.
                tr.translate(j * ms + ms / 2, i * ms + ms / 2, Map.getAZ(my, mx) + 1);
                tr.rotate(0, 0, 1, rot);
                tr.scale(ms / 100f, ms / 100f, ms / 100f);
                g3.renderObject3D(mo.m_gr, tr);
            }
        }
    }

    // The objects of a patch (PutObj: id 24 is the lawn tile of a flat grass mesh, m_modelBuilding[4]).
    public void putPutObj3D(Graphics3D g3, PutObj po)
    {
        int n;
        for (n = 0; n < po.size(); n++)
        {
            int id = po.m_id[n];
            // id 24 is drawn with m_modelBuilding[4]. Ids outside m_modelBuilding, and entries
            // that are null, are skipped.
            Model mo = (id == 24) ? m_modelBuilding[4] : ((id >= 0 && id < m_modelBuilding.Length) ? m_modelBuilding[id] : null);
            if (mo == null)
            {
                continue;
            }
            Transform tr = new Transform();
            // The object's position is used as it stands inside the patch's translated frame from
            // putGround3D. It is rotated by m_a about z and scaled like the mesh models.
            tr.translate(po.m_x[n], po.m_y[n], po.m_z[n]);
            tr.rotate(0, 0, 1, po.m_a[n]);
            tr.scale(m_swa[6] / 100f, m_swa[6] / 100f, m_swa[6] / 100f);
            g3.renderObject3D(mo.m_gr, tr);
        }
    }

    // Height of a mesh corner; the sea floor (-32768) is laid just under the sea (m_prSea, z -20).
    public int getGroundZ3D(int gy, int gx)
    {
        int z = Map.getZ(gy, gx);
        // For example, the sea floor -32768 becomes -40, while -10 stays -10. This is deep enough
        // to fall under the sea test (< -20) in putGroundPatch3D.
        return (z < -40) ? -40 : z;
    }

    /// <summary>
    /// The ground colour under a mesh: one fixed colour for building types 25–48, another for type
    /// 24, and the mesh's 2D colour otherwise.
    /// </summary>
    public int getGroundColor3D(int t)
    {
        if (t >= 25 && t <= 48)
        {
            return 0xA09A88;
        }
        if (t == 24)
        {
            return 0xCCCCCC;
        }
        return getMeshColor(t);
    }

    // The model of the building on a mesh of type t: plugin a's for the id 65536 + a that getBuildingList gave it.
    public Model getBuildingModel3D(int my, int mx, int t)
    {
        // A mesh with no building entry (a < 0), or whose id is below 65536, uses the type's own
        // model. Otherwise plugin id 65536 + a uses m_modelPlugin[a].
        int a = getMapIdx(my, mx);
        return (a >= 0 && Building.m_id[a] >= 65536) ? m_modelPlugin[Building.m_id[a] - 65536] : m_modelBuilding[t];
    }

    // The road piece of a road mask (bit d: a road neighbour in direction d, 0 +x, 1 +y, 2 −x, 3 −y) and its
    // turn: H is the piece of mask 5, L of 12, T of 7, C of 15; a piece turned by 90° serves mask bit d+1.
    public Model getRoadModel3D(int mask, ref float rot)
    {
        int[] basis = { 5, 12, 7, 15 };
        Model[] mo = { m_moRoadH, m_moRoadL, m_moRoadT, m_moRoadC };
        int b, r;
        // Masks with at most one neighbour on an axis become straight pieces: 0, 1 and 4 become 5
        // (the piece along x), and 2 and 8 become 10.
        if (mask == 0 || mask == 1 || mask == 4)
        {
            mask = 5;
        }
        if (mask == 2 || mask == 8)
        {
            mask = 10;
        }
        for (b = 0; b < 4; b++)
        {
            for (r = 0; r < 4; r++)
            {
                // This is a 4-bit rotate left by r. For example, mask 3: basis 12 at r = 2 gives
                // (48 | 3) & 15 = 3, so L at 180°. Mask 11: basis 7 at r = 3 gives (56 | 3) & 15 =
                // 11, so T at 270°. At r = 0 the right shift by 4 is 0 for these bases.
                if ((((basis[b] << r) | (basis[b] >> (4 - r))) & 15) == mask)
                {
                    rot = r * 90;
                    return mo[b];
                }
            }
        }
        // After the remapping above, the four bases and their turns cover every mask 0–15. Only
        // masks outside that range reach null, which putGroundPatch3D skips.
        return null;
    }

    // One quad of m_prRail2 (setRailColor) along a line, w wide, dz above it.
    public void putRailQuad3D(Graphics3D g3, float fz, float fy, float fx, float tz, float ty, float tx, float w, float dz, int c)
    {
        // The direction and length are taken in the x–y plane only. A zero-length line draws
        // nothing.
        float dy = ty - fy, dx = tx - fx;
        float len = (float)System.Math.Sqrt(dy * dy + dx * dx);
        if (len == 0)
        {
            return;
        }
        // (nx, ny) is the left-hand perpendicular, scaled to half the width. From (0,0) to (100,0)
        // with w = 10, this gives nx = 0 and ny = 5. The corners are (0,5), (100,5), (100,-5),
        // (0,-5), each lifted by dz and truncated to int.
        float ny = dx / len * w / 2, nx = -dy / len * w / 2;
        // m_prRail2 is one shared primitive overwritten on every call, so it is rendered right
        // away, before the next call changes it.
        int[] v = m_prRail2.getVertexArray();
        v[0] = (int)(fx + nx); v[1] = (int)(fy + ny); v[2] = (int)(fz + dz);
        v[3] = (int)(tx + nx); v[4] = (int)(ty + ny); v[5] = (int)(tz + dz);
        v[6] = (int)(tx - nx); v[7] = (int)(ty - ny); v[8] = (int)(tz + dz);
        v[9] = (int)(fx - nx); v[10] = (int)(fy - ny); v[11] = (int)(fz + dz);
        setRailColor(c);
        g3.renderObject3D(m_prRail2, null);
    }

    // Rails of the put list (Rail.m_iaPutList: typ, spd, block, fz, fy, fx, tz, ty, tx, length, signals) as in 2D:
    // the bed white (or by speed, m_sba[14]), the inner line black (or the occupying train, m_sba[12]), viaducts
    // under elevated rail; platforms on both sides; the rail being laid (m_bPutRail3D, once).
    public void putRail3D(Graphics3D g3)
    {
        int i, ms = m_swa[6];
        int[] pl = Rail.m_iaPutList;
        // Records are 12 ints. The i + 11 < Length test skips a trailing record that is
        // incomplete.
        for (i = 0; pl != null && i + 11 < pl.Length; i += 12)
        {
            int fz = pl[i + 3], fy = pl[i + 4], fx = pl[i + 5], tz = pl[i + 6], ty = pl[i + 7], tx = pl[i + 8];
            // The bed is white unless m_sba[14] asks for the speed colour of field 1.
            int rc = (m_sba[14] != 0) ? getRailColor_spd(pl[i + 1]) : 0xFFFFFF;
            int inc = 0x333333;
            // The occupying train's colour is used only when a block index (field 2) is present
            // and Heisoku.m_ti lists a train for that block.
            if (m_sba[12] != 0 && pl[i + 2] >= 0 && Heisoku.m_ti[pl[i + 2]] >= 0)
            {
                inc = Train.m_Clr[Heisoku.m_ti[pl[i + 2]]];
            }
            // Type 1 rail draws a vertical wall from the rail line down to the ground at both
            // ends. The ground height is taken at the mesh holding each endpoint (coordinate /
            // ms).
            if (pl[i] == 1)
            {
                int[] v = m_prRail2.getVertexArray();
                int gf = getGroundZ3D(fy / ms, fx / ms), gt = getGroundZ3D(ty / ms, tx / ms);
                v[0] = fx; v[1] = fy; v[2] = fz;
                v[3] = tx; v[4] = ty; v[5] = tz;
                v[6] = tx; v[7] = ty; v[8] = gt;
                v[9] = fx; v[10] = fy; v[11] = gf;
                setRailColor(0xAA4422);
                g3.renderObject3D(m_prRail2, null);
            }
            // The inner line is drawn after the bed, narrower and one unit higher. With ms = 100,
            // the bed is 40 wide at +1 and the line about 16 wide at +2, so the line shows on top
            // of the bed.
            putRailQuad3D(g3, fz, fy, fx, tz, ty, tx, ms * 2 / 5f, 1, rc);
            putRailQuad3D(g3, fz, fy, fx, tz, ty, tx, ms / 6f, 2, inc);
        }
        for (i = 0; FoBuild.m_typ != null && i < FoBuild.m_typ.Length; i++)
        {
            // Only FoBuild entries of type 1 that isValid accepts get platforms. A zero-length
            // entry is skipped.
            if (FoBuild.m_typ[i] != 1 || FoBuild.isValid(i) == 0)
            {
                continue;
            }
            float fy = FoBuild.m_fy[i], fx = FoBuild.m_fx[i], ty = FoBuild.m_ty[i], tx = FoBuild.m_tx[i];
            float dy = ty - fy, dx = tx - fx, len = (float)System.Math.Sqrt(dy * dy + dx * dx);
            if (len == 0)
            {
                continue;
            }
            for (int s = -1; s <= 1; s += 2)
            {
                // Each side's strip is offset 0.36·ms from the centre line and 0.3·ms wide, 10
                // units up. With ms = 100, the strips cover 21–51 units either side, just outside
                // the ±20 of the bed.
                float oy = dx / len * ms * 0.36f * s, ox = -dy / len * ms * 0.36f * s;
                putRailQuad3D(g3, FoBuild.m_fz[i], fy + oy, fx + ox, FoBuild.m_tz[i], ty + oy, tx + ox, ms * 0.3f, 10, 0xBBBBBB);
            }
        }
        // The rail being laid is drawn for one frame and the flag cleared, so it shows again only
        // if m_bPutRail3D is set before the next paint.
        if (m_bPutRail3D != 0)
        {
            putRailQuad3D(g3, m_iPutRailFZ, m_iPutRailFY, m_iPutRailFX, m_iPutRailTZ, m_iPutRailTY, m_iPutRailTX, ms / 3f, 4, m_iPutRailCol);
            m_bPutRail3D = 0;
        }
    }

    // Each car of each placed train, coloured with setPrimitiveTrainClr: the body m_praTrain[0] (type 0) or [1]/[3],
    // the end cars [2]/[4] with their nose outwards.
    public void putTrain3D(Graphics3D g3)
    {
        int i, m;
        for (i = 0; i < Train.size(); i++)
        {
            if (Train.isArrange(i) == 0)
            {
                continue;
            }
            int typ = Train.m_Typ[i];
            setPrimitiveTrainClr(typ, Train.m_Clr[i]);
            // The body piece is chosen by type: 0 for type 0, 3 for types 3 and up, 1 for types
            // 1–2. The end piece is the next index, and type 0 never uses one.
            int b = (typ == 0) ? 0 : ((typ >= 3) ? 3 : 1);
            int n = 0;
            // Cars are counted by probing getRSIndex until it returns a negative index.
            while (Train.getRSIndex(i, n) >= 0)
            {
                n++;
            }
            for (m = 0; m < n; m++)
            {
                Transform tr = new Transform();
                tr.translate(Train.getRCXf(i, m), Train.getRCYf(i, m), Train.getRCZf(i, m));
                float a = Train.getAngleYX360f(i, m);
                // The first and last cars use the end piece. A one-car train uses it once, nose
                // forward.
                byte end = (byte)((b != 0 && (m == 0 || m == n - 1)) ? 1 : 0);
                // The last car of a longer train is turned 180° so its nose points backward. Its
                // pitch is applied with the opposite sign, since the car now faces the other way.
                if (end != 0 && m == n - 1 && n > 1)
                {
                    a += 180;
                    tr.rotate(0, 0, 1, a);
                    tr.rotate(0, 1, 0, Train.getAngleZ(i, m));
                }
                else
                {
                    tr.rotate(0, 0, 1, a);
                    tr.rotate(0, 1, 0, -Train.getAngleZ(i, m));
                }
                g3.renderObject3D(m_praTrain[b + end], tr);
            }
        }
    }

    // Mesh cursor (m_grCursorM) on the mesh under the camera target, and the selected region (m_sbaSelectRegion),
    // over the lawn tiles (8 high).
    public void putCursor3D(Graphics3D g3)
    {
        int ms = m_swa[6];
        // The region is drawn only when its array matches the map size m_swa[0] × m_swa[1]. Rows
        // and columns are clipped to the meshes of the put patches, 8 per patch.
        if (m_sbaSelectRegion != null && m_sbaSelectRegion.Length == m_swa[0] * m_swa[1])
        {
            int fy = System.Math.Max(m_iPFY * 8, 0), ty = System.Math.Min(m_iPTY * 8 + 8, m_swa[0]);
            int fx = System.Math.Max(m_iPFX * 8, 0), tx = System.Math.Min(m_iPTX * 8 + 8, m_swa[1]);
            for (int my = fy; my < ty; my++)
            {
                for (int mx = fx; mx < tx; mx++)
                {
                    if (m_sbaSelectRegion[my * m_swa[1] + mx] != 0)
                    {
                        Transform tr = new Transform();
                        // Region tiles are placed at the mesh's corner (mx*ms, my*ms), 9 above the
                        // ground. The mesh cursor below is centred on its mesh, 8 above.
                        tr.translate(mx * ms, my * ms, Map.getAZ(my, mx) + 9);
                        g3.renderObject3D(m_prSelectRegion, tr);
                    }
                }
            }
        }
        // m_swa[4] is the cursor's row and m_swa[5] its column. A cursor off the map draws
        // nothing.
        if (m_swa[4] >= 0 && m_swa[4] < m_swa[0] && m_swa[5] >= 0 && m_swa[5] < m_swa[1])
        {
            Transform tr = new Transform();
            tr.translate(m_swa[5] * ms + ms / 2, m_swa[4] * ms + ms / 2, Map.getAZ(m_swa[4], m_swa[5]) + 8);
            g3.renderObject3D(m_grCursorM, tr);
        }
    }

    // The train cars' geometry (m_praTrain, made with 0 faces): [0] a box for type 0, [1]/[2] body and end car of
    // types 1–2, [3]/[4] of types ≥ 3 (longer nose). Local x along the car (+x forward), car centre at rail level,
    // textured from res/10–12.bmp (windows band, dark underframe; palette 1 = the train's colour).
    public void setPrimitiveTrain()
    {
        // Five car primitives are made. Indices 0, 1 and 3 are built the same way with no nose,
        // index 2 with nose 24, and index 4 with nose 60.
        m_praTrain = new Primitive[5];
        m_praTrain[0] = createPrimitiveTrain(0);
        m_praTrain[1] = createPrimitiveTrain(0);
        m_praTrain[2] = createPrimitiveTrain(24);
        m_praTrain[3] = createPrimitiveTrain(0);
        m_praTrain[4] = createPrimitiveTrain(60);
    }

    public Primitive createPrimitiveTrain(int nose)
    {
        // The car spans x -96..96 (L is half its length), y ±14, and z 4..36. F is the height of
        // the nose's front face above Z0.
        const int L = 96, W = 14, Z0 = 4, Z1 = 36, F = 12;
        // Quads are gathered as 20 ints each: 12 vertex coordinates and then 8 texture values. The
        // split at the end depends on that stride.
        int[] q = new int[0];	// 4 vertices (x,y,z) and 4 texture points (s,t) per quad
        int[] side = { 0, 63, 63, 63, 63, 0, 0, 0 };
        // xf is where the straight body ends and the nose begins. It is 96 with nose 0, 72 with
        // nose 24, and 36 with nose 60.
        int xf = L - nose;
        for (int s = -1; s <= 1; s += 2)
        {
            // Each side (s = -1, then 1) gets a flat side face from -L to xf at y = s·W.
            q = TUJLib.arrayadd(q, new int[] { -L, s * W, Z0, xf, s * W, Z0, xf, s * W, Z1, -L, s * W, Z1 });
            q = TUJLib.arrayadd(q, side);
            if (nose > 0)
            {
                // With a nose, each side gets a four-cornered face that drops from roof height at
                // xf to Z0 + F at the front x = L.
                q = TUJLib.arrayadd(q, new int[] { xf, s * W, Z0, L, s * W, Z0, L, s * W, Z0 + F, xf, s * W, Z1 });
                q = TUJLib.arrayadd(q, new int[] { 56, 63, 63, 63, 63, 48, 56, 0 });
            }
        }
        // The roof runs only from -L to xf. Ahead of it, the nose slope below closes the top.
        q = TUJLib.arrayadd(q, new int[] { -L, -W, Z1, xf, -W, Z1, xf, W, Z1, -L, W, Z1, 0, 2, 63, 2, 63, 0, 0, 0 });
        // The rear face is at x = -L.
        q = TUJLib.arrayadd(q, new int[] { -L, W, Z0, -L, -W, Z0, -L, -W, Z1, -L, W, Z1, 24, 63, 40, 63, 40, 0, 24, 0 });
        if (nose > 0)
        {
            // The sloped nose top runs from (L, Z0 + F) back up to (xf, Z1). The quad after it is
            // the low front face at x = L between Z0 and Z0 + F.
            q = TUJLib.arrayadd(q, new int[] { L, -W, Z0 + F, L, W, Z0 + F, xf, W, Z1, xf, -W, Z1, 20, 40, 44, 40, 44, 14, 20, 14 });
            q = TUJLib.arrayadd(q, new int[] { L, -W, Z0, L, W, Z0, L, W, Z0 + F, L, -W, Z0 + F, 20, 63, 44, 63, 44, 46, 20, 46 });
        }
        else
        {
            // Without a nose, the front is a flat face at x = L, mirroring the rear.
            q = TUJLib.arrayadd(q, new int[] { L, -W, Z0, L, W, Z0, L, W, Z1, L, -W, Z1, 24, 63, 40, 63, 40, 0, 24, 0 });
        }
        // A car without a nose has 5 quads (two sides, roof, rear, front). A car with a nose has 8
        // (four side faces, roof, rear, slope, front).
        int n = q.Length / 20;
        Primitive pr = new Primitive(4, 0x3000, n);
        int[] v = pr.getVertexArray();
        int[] t = pr.getTextureCoordArray();
        // Each 20-int quad is split into 12 ints for the vertex array and 8 for the texture array,
        // at i·12 and i·8.
        for (int i = 0; i < n; i++)
        {
            System.Array.Copy(q, i * 20, v, i * 12, 12);
            System.Array.Copy(q, i * 20 + 12, t, i * 8, 8);
        }
        return pr;
    }
}
