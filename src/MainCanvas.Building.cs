internal partial class MainCanvas : Canvas
{
    /// <summary>
    /// Returns the primitive for map type t. Types 13, 20, 15, 23, 25, 27, 38, 39 and 4 get a fixed
    /// polygon list. Each list is a run of polygons, each a vertex count followed by that many x,
    /// y, z triples, with one light flag per polygon. The list goes to createPrimitive_Po, with p
    /// as the vertex count to keep (3 or 4) and no as the normal mode (0 or 512). Any other type
    /// falls back to the generated boxes of createPrimitive(t, p), except that with normals on and
    /// no == 0 it gets null.
    /// </summary>
    public Primitive createPrimitive(int t, int p, int no)
    {
        int[] ia4 = null;
        int[] ia9 = null;
        int[] ia3 = null;
        int[] ia10 = null;
        int[] ia2 = null;
        int[] ia1 = null;
        int[] ia = null;
        int[] ia6 = null;
        Primitive pr;

        if (t == 13)
        { 
            // A single quad: the square with corners at ±50 on x and y, lying flat at z = 0 and
            // centred on the origin, in 1 + 4 * 3 = 13 ints.
            ia4 = new int[13];

            ia4[0] = 4;
            ia4[1] = -50;
            ia4[2] = -50; 
            ia4[3] = 0; 
            ia4[4] = 50; 
            ia4[5] = -50; 
            ia4[6] = 0; 
            ia4[7] = 50; 
            ia4[8] = 50; 
            ia4[9] = 0; 
            ia4[10] = -50; 
            ia4[11] = 50; 
            ia4[12] = 0; 

            // One flag for the one polygon. The -1 sends it to the normal-carrying primitive, so
            // with normals on and no == 0 the count pass in createPrimitive_Po finds nothing and
            // returns null.
            int[] ia17 = new int[1];
            ia17[0] = -1; 

            pr = createPrimitive_Po(ia4, p, ia17, no); 
        }
        else if (t == 20)
        { 
            // Same flat 100-by-100 square and flag as type 13.
            ia9 = new int[13];

            ia9[0] = 4;
            ia9[1] = -50;
            ia9[2] = -50; 
            ia9[3] = 0; 
            ia9[4] = 50; 
            ia9[5] = -50; 
            ia9[6] = 0; 
            ia9[7] = 50; 
            ia9[8] = 50; 
            ia9[9] = 0; 
            ia9[10] = -50; 
            ia9[11] = 50; 
            ia9[12] = 0; 

            int[] ia18 = new int[1];
            ia18[0] = -1; 

            pr = createPrimitive_Po(ia9, p, ia18, no); 
        }
        else if (t == 15)
        { 
            // Same flat square and flag as type 13.
            ia3 = new int[13];

            ia3[0] = 4;
            ia3[1] = -50;
            ia3[2] = -50; 
            ia3[3] = 0; 
            ia3[4] = 50; 
            ia3[5] = -50; 
            ia3[6] = 0; 
            ia3[7] = 50; 
            ia3[8] = 50; 
            ia3[9] = 0; 
            ia3[10] = -50; 
            ia3[11] = 50; 
            ia3[12] = 0; 

            int[] ia19 = new int[1];
            ia19[0] = -1; 

            pr = createPrimitive_Po(ia3, p, ia19, no); 
        }
        else if (t == 23)
        { 
            // Same flat square and flag as type 13.
            ia10 = new int[13];

            ia10[0] = 4;
            ia10[1] = -50;
            ia10[2] = -50; 
            ia10[3] = 0; 
            ia10[4] = 50; 
            ia10[5] = -50; 
            ia10[6] = 0; 
            ia10[7] = 50; 
            ia10[8] = 50; 
            ia10[9] = 0; 
            ia10[10] = -50; 
            ia10[11] = 50; 
            ia10[12] = 0; 

            int[] ia20 = new int[1];
            ia20[0] = -1; 

            pr = createPrimitive_Po(ia10, p, ia20, no); 
        }
        else if (t == 25)
        { 
            // 16 polygons in 184 ints: eight quads of 13 ints and eight triangles of 10 (8 * 13 +
            // 8 * 10 = 184). They form a lower box with walls and a four-sided pointed roof, then
            // a smaller upper box with its own pointed roof.
            ia2 = new int[184];

            // Four walls of the lower box: x from -25 to 25, y from -8 to 26, z from 0 to 19.
            ia2[0] = 4;
            ia2[1] = 25; 
            ia2[2] = -8; 
            ia2[3] = 19;
            ia2[4] = -25; 
            ia2[5] = -8; 
            ia2[6] = 19;
            ia2[7] = -25; 
            ia2[8] = -8; 
            ia2[9] = 0;
            ia2[10] = 25; 
            ia2[11] = -8; 
            ia2[12] = 0;
            ia2[13] = 4;
            ia2[14] = 25; 
            ia2[15] = -8; 
            ia2[16] = 0;
            ia2[17] = 25; 
            ia2[18] = 26; 
            ia2[19] = 0;
            ia2[20] = 25; 
            ia2[21] = 26; 
            ia2[22] = 19;
            ia2[23] = 25; 
            ia2[24] = -8; 
            ia2[25] = 19;
            ia2[26] = 4;
            ia2[27] = -25; 
            ia2[28] = 26; 
            ia2[29] = 0;
            ia2[30] = -25; 
            ia2[31] = 26; 
            ia2[32] = 19;
            ia2[33] = 25; 
            ia2[34] = 26; 
            ia2[35] = 19;
            ia2[36] = 25; 
            ia2[37] = 26; 
            ia2[38] = 0;
            ia2[39] = 4;
            ia2[40] = -25; 
            ia2[41] = 26; 
            ia2[42] = 0;
            ia2[43] = -25; 
            ia2[44] = -8; 
            ia2[45] = 0;
            ia2[46] = -25; 
            ia2[47] = -8; 
            ia2[48] = 19;
            ia2[49] = -25; 
            ia2[50] = 26; 
            ia2[51] = 19;
            // Four triangles meeting at the apex (0, 10, 36), over a base at z = 17 that reaches
            // past the walls (x ±32, y -15 to 33).
            ia2[52] = 3;
            ia2[53] = 0;
            ia2[54] = 10; 
            ia2[55] = 36; 
            ia2[56] = 32; 
            ia2[57] = 33;
            ia2[58] = 17; 
            ia2[59] = -32; 
            ia2[60] = 33; 
            ia2[61] = 17;
            ia2[62] = 3;
            ia2[63] = -32; 
            ia2[64] = -15; 
            ia2[65] = 17;
            ia2[66] = 0;
            ia2[67] = 10; 
            ia2[68] = 36; 
            ia2[69] = -32; 
            ia2[70] = 33; 
            ia2[71] = 17;
            ia2[72] = 3;
            ia2[73] = 32; 
            ia2[74] = -15; 
            ia2[75] = 17;
            ia2[76] = 0;
            ia2[77] = 10; 
            ia2[78] = 36; 
            ia2[79] = -32; 
            ia2[80] = -15; 
            ia2[81] = 17;
            ia2[82] = 3;
            ia2[83] = 32; 
            ia2[84] = -15; 
            ia2[85] = 17;
            ia2[86] = 32; 
            ia2[87] = 33; 
            ia2[88] = 17;
            ia2[89] = 0;
            ia2[90] = 10; 
            ia2[91] = 36; 
            // Four walls of the upper box: x ±19, y -5 to 23, z 25 to 41.
            ia2[92] = 4;
            ia2[93] = 19; 
            ia2[94] = -5; 
            ia2[95] = 41;
            ia2[96] = -19; 
            ia2[97] = -5; 
            ia2[98] = 41;
            ia2[99] = -19; 
            ia2[100] = -5; 
            ia2[101] = 25;
            ia2[102] = 19; 
            ia2[103] = -5; 
            ia2[104] = 25;
            ia2[105] = 4;
            ia2[106] = 19; 
            ia2[107] = 23; 
            ia2[108] = 25;
            ia2[109] = 19; 
            ia2[110] = 23; 
            ia2[111] = 41;
            ia2[112] = 19; 
            ia2[113] = -5; 
            ia2[114] = 41;
            ia2[115] = 19; 
            ia2[116] = -5; 
            ia2[117] = 25;
            ia2[118] = 4;
            ia2[119] = -19; 
            ia2[120] = 23; 
            ia2[121] = 25;
            ia2[122] = -19; 
            ia2[123] = 23; 
            ia2[124] = 41;
            ia2[125] = 19; 
            ia2[126] = 23; 
            ia2[127] = 41;
            ia2[128] = 19; 
            ia2[129] = 23; 
            ia2[130] = 25;
            ia2[131] = 4;
            ia2[132] = -19; 
            ia2[133] = -5; 
            ia2[134] = 25;
            ia2[135] = -19; 
            ia2[136] = -5; 
            ia2[137] = 41;
            ia2[138] = -19; 
            ia2[139] = 23; 
            ia2[140] = 41;
            ia2[141] = -19; 
            ia2[142] = 23; 
            ia2[143] = 25;
            // Four roof triangles with apex (0, 10, 54) over a base at z = 40.
            ia2[144] = 3;
            ia2[145] = 0;
            ia2[146] = 10; 
            ia2[147] = 54; 
            ia2[148] = 25; 
            ia2[149] = 29;
            ia2[150] = 40; 
            ia2[151] = -25; 
            ia2[152] = 29; 
            ia2[153] = 40;
            ia2[154] = 3;
            ia2[155] = -25; 
            ia2[156] = -11; 
            ia2[157] = 40;
            ia2[158] = 0;
            ia2[159] = 10; 
            ia2[160] = 54; 
            ia2[161] = -25; 
            ia2[162] = 29; 
            ia2[163] = 40;
            ia2[164] = 3;
            ia2[165] = 25; 
            ia2[166] = -11; 
            ia2[167] = 40;
            ia2[168] = 0;
            ia2[169] = 10; 
            ia2[170] = 54; 
            ia2[171] = -25; 
            ia2[172] = -11; 
            ia2[173] = 40;
            ia2[174] = 3;
            ia2[175] = 25; 
            ia2[176] = 29; 
            ia2[177] = 40;
            ia2[178] = 0;
            ia2[179] = 10; 
            ia2[180] = 54; 
            ia2[181] = 25; 
            ia2[182] = -11; 
            ia2[183] = 40;

            // One flag per polygon, all -1. When p is 4 only the eight quads are taken, and when p
            // is 3 only the eight triangles.
            int[] ia21 = new int[16];
            ia21[0] = -1; 
            ia21[1] = -1; 
            ia21[2] = -1; 
            ia21[3] = -1; 
            ia21[4] = -1; 
            ia21[5] = -1; 
            ia21[6] = -1; 
            ia21[7] = -1; 
            ia21[8] = -1; 
            ia21[9] = -1; 
            ia21[10] = -1; 
            ia21[11] = -1; 
            ia21[12] = -1; 
            ia21[13] = -1; 
            ia21[14] = -1; 
            ia21[15] = -1; 

            pr = createPrimitive_Po(ia2, p, ia21, no); 
        }
        else if (t == 27)
        { 
            ia1 = new int[117];

            // Nine quads. First come four outer walls at x ±50, y ±38, z 0 to 100, then the top at
            // z = 100. Last come four inner walls set in by 2 units (x ±48, y ±36, up to z 98).
            ia1[0] = 4;
            ia1[1] = -50; 
            ia1[2] = -38; 
            ia1[3] = 100;
            ia1[4] = -50; 
            ia1[5] = -38; 
            ia1[6] = 0;
            ia1[7] = 50; 
            ia1[8] = -38; 
            ia1[9] = 0;
            ia1[10] = 50; 
            ia1[11] = -38; 
            ia1[12] = 100;
            ia1[13] = 4;
            ia1[14] = 50; 
            ia1[15] = -38; 
            ia1[16] = 100;
            ia1[17] = 50; 
            ia1[18] = -38; 
            ia1[19] = 0;
            ia1[20] = 50; 
            ia1[21] = 38; 
            ia1[22] = 0;
            ia1[23] = 50; 
            ia1[24] = 38; 
            ia1[25] = 100;
            ia1[26] = 4;
            ia1[27] = 50; 
            ia1[28] = 38; 
            ia1[29] = 100;
            ia1[30] = 50; 
            ia1[31] = 38; 
            ia1[32] = 0;
            ia1[33] = -50; 
            ia1[34] = 38; 
            ia1[35] = 0;
            ia1[36] = -50; 
            ia1[37] = 38; 
            ia1[38] = 100;
            ia1[39] = 4;
            ia1[40] = -50; 
            ia1[41] = 38; 
            ia1[42] = 100;
            ia1[43] = -50; 
            ia1[44] = 38; 
            ia1[45] = 0;
            ia1[46] = -50; 
            ia1[47] = -38; 
            ia1[48] = 0;
            ia1[49] = -50; 
            ia1[50] = -38; 
            ia1[51] = 100;
            ia1[52] = 4;
            ia1[53] = -50; 
            ia1[54] = -38; 
            ia1[55] = 100;
            ia1[56] = 50; 
            ia1[57] = -38; 
            ia1[58] = 100;
            ia1[59] = 50; 
            ia1[60] = 38; 
            ia1[61] = 100;
            ia1[62] = -50; 
            ia1[63] = 38; 
            ia1[64] = 100;
            ia1[65] = 4;
            ia1[66] = -48; 
            ia1[67] = -36; 
            ia1[68] = 98;
            ia1[69] = -48; 
            ia1[70] = -36; 
            ia1[71] = 0;
            ia1[72] = 48; 
            ia1[73] = -36; 
            ia1[74] = 0;
            ia1[75] = 48; 
            ia1[76] = -36; 
            ia1[77] = 98;
            ia1[78] = 4;
            ia1[79] = 48; 
            ia1[80] = -36; 
            ia1[81] = 98;
            ia1[82] = 48; 
            ia1[83] = -36; 
            ia1[84] = 0;
            ia1[85] = 48; 
            ia1[86] = 36; 
            ia1[87] = 0;
            ia1[88] = 48; 
            ia1[89] = 36; 
            ia1[90] = 98;
            ia1[91] = 4;
            ia1[92] = 48; 
            ia1[93] = 36; 
            ia1[94] = 98;
            ia1[95] = 48; 
            ia1[96] = 36; 
            ia1[97] = 0;
            ia1[98] = -48; 
            ia1[99] = 36; 
            ia1[100] = 0;
            ia1[101] = -48; 
            ia1[102] = 36; 
            ia1[103] = 98;
            ia1[104] = 4;
            ia1[105] = -48; 
            ia1[106] = 36; 
            ia1[107] = 98;
            ia1[108] = -48; 
            ia1[109] = 36; 
            ia1[110] = 0;
            ia1[111] = -48; 
            ia1[112] = -36; 
            ia1[113] = 0;
            ia1[114] = -48; 
            ia1[115] = -36; 
            ia1[116] = 98;

            // The first five flags (outer walls and top) are -1 and the last four (inner walls)
            // are 0. So with normals on, the outer shell goes into the no == 512 primitive and the
            // inner walls into the no == 0 one.
            int[] ia22 = new int[9];
            ia22[0] = -1; 
            ia22[1] = -1; 
            ia22[2] = -1; 
            ia22[3] = -1; 
            ia22[4] = -1; 
            ia22[5] = 0; 
            ia22[6] = 0; 
            ia22[7] = 0; 
            ia22[8] = 0; 

            pr = createPrimitive_Po(ia1, p, ia22, no); 
        }
        else if (t == 38)
        { 
            ia = new int[143];

            // Eleven quads. First a box of x -48 to 38, y -10 to 48, z 0 to 28 with its top. Then
            // two thin strips along the y = -11 and x = 39 edges between z 23 and 29. Last, four
            // inner walls inset by 1 unit.
            ia[0] = 4;
            ia[1] = 38; 
            ia[2] = -10; 
            ia[3] = 28;
            ia[4] = -48; 
            ia[5] = -10; 
            ia[6] = 28;
            ia[7] = -48; 
            ia[8] = -10; 
            ia[9] = 0;
            ia[10] = 38; 
            ia[11] = -10; 
            ia[12] = 0;
            ia[13] = 4;
            ia[14] = 38; 
            ia[15] = -10; 
            ia[16] = 28;
            ia[17] = 38; 
            ia[18] = -10; 
            ia[19] = 0;
            ia[20] = 38; 
            ia[21] = 48; 
            ia[22] = 0;
            ia[23] = 38; 
            ia[24] = 48; 
            ia[25] = 28;
            ia[26] = 4;
            ia[27] = -48; 
            ia[28] = -10; 
            ia[29] = 0;
            ia[30] = -48; 
            ia[31] = -10; 
            ia[32] = 28;
            ia[33] = -48; 
            ia[34] = 48; 
            ia[35] = 28;
            ia[36] = -48; 
            ia[37] = 48; 
            ia[38] = 0;
            ia[39] = 4;
            ia[40] = -48; 
            ia[41] = 48; 
            ia[42] = 0;
            ia[43] = -48; 
            ia[44] = 48; 
            ia[45] = 28;
            ia[46] = 38; 
            ia[47] = 48; 
            ia[48] = 28;
            ia[49] = 38; 
            ia[50] = 48; 
            ia[51] = 0;
            ia[52] = 4;
            ia[53] = 38; 
            ia[54] = 48; 
            ia[55] = 28;
            ia[56] = -48; 
            ia[57] = 48; 
            ia[58] = 28;
            ia[59] = -48; 
            ia[60] = -10; 
            ia[61] = 28;
            ia[62] = 38; 
            ia[63] = -10; 
            ia[64] = 28;
            ia[65] = 4;
            ia[66] = 39; 
            ia[67] = -11; 
            ia[68] = 29;
            ia[69] = -39; 
            ia[70] = -11; 
            ia[71] = 29;
            ia[72] = -39; 
            ia[73] = -11; 
            ia[74] = 23;
            ia[75] = 39; 
            ia[76] = -11; 
            ia[77] = 23;
            ia[78] = 4;
            ia[79] = 39; 
            ia[80] = 39; 
            ia[81] = 23;
            ia[82] = 39; 
            ia[83] = 39; 
            ia[84] = 29;
            ia[85] = 39; 
            ia[86] = -11; 
            ia[87] = 29;
            ia[88] = 39; 
            ia[89] = -11; 
            ia[90] = 23;
            ia[91] = 4;
            ia[92] = 37; 
            ia[93] = -9; 
            ia[94] = 27;
            ia[95] = -47; 
            ia[96] = -9; 
            ia[97] = 27;
            ia[98] = -47; 
            ia[99] = -9; 
            ia[100] = 0;
            ia[101] = 37; 
            ia[102] = -9; 
            ia[103] = 0;
            ia[104] = 4;
            ia[105] = -47; 
            ia[106] = -9; 
            ia[107] = 27;
            ia[108] = -47; 
            ia[109] = 47; 
            ia[110] = 27;
            ia[111] = -47; 
            ia[112] = 47; 
            ia[113] = 0;
            ia[114] = -47; 
            ia[115] = -9; 
            ia[116] = 0;
            ia[117] = 4;
            ia[118] = -47; 
            ia[119] = 47; 
            ia[120] = 27;
            ia[121] = 37; 
            ia[122] = 47; 
            ia[123] = 27;
            ia[124] = 37; 
            ia[125] = 47; 
            ia[126] = 0;
            ia[127] = -47; 
            ia[128] = 47; 
            ia[129] = 0;
            ia[130] = 4;
            ia[131] = 37; 
            ia[132] = 47; 
            ia[133] = 27;
            ia[134] = 37; 
            ia[135] = -9; 
            ia[136] = 27;
            ia[137] = 37; 
            ia[138] = -9; 
            ia[139] = 0;
            ia[140] = 37; 
            ia[141] = 47; 
            ia[142] = 0;

            // Five -1 flags for the walls and top, then six 0 flags for the two strips and the
            // four inner walls.
            int[] ia23 = new int[11];
            ia23[0] = -1; 
            ia23[1] = -1; 
            ia23[2] = -1; 
            ia23[3] = -1; 
            ia23[4] = -1; 
            ia23[5] = 0; 
            ia23[6] = 0; 
            ia23[7] = 0; 
            ia23[8] = 0; 
            ia23[9] = 0; 
            ia23[10] = 0; 

            pr = createPrimitive_Po(ia, p, ia23, no); 
        }
        else if (t == 39)
        { 
            ia3 = new int[117];

            // The layout of type 27 with the y extent widened to ±45 outside and ±43 inside.
            ia3[0] = 4;
            ia3[1] = -50; 
            ia3[2] = -45; 
            ia3[3] = 100;
            ia3[4] = -50; 
            ia3[5] = -45; 
            ia3[6] = 0;
            ia3[7] = 50; 
            ia3[8] = -45; 
            ia3[9] = 0;
            ia3[10] = 50; 
            ia3[11] = -45; 
            ia3[12] = 100;
            ia3[13] = 4;
            ia3[14] = 50; 
            ia3[15] = -45; 
            ia3[16] = 100;
            ia3[17] = 50; 
            ia3[18] = -45; 
            ia3[19] = 0;
            ia3[20] = 50; 
            ia3[21] = 45; 
            ia3[22] = 0;
            ia3[23] = 50; 
            ia3[24] = 45; 
            ia3[25] = 100;
            ia3[26] = 4;
            ia3[27] = 50; 
            ia3[28] = 45; 
            ia3[29] = 100;
            ia3[30] = 50; 
            ia3[31] = 45; 
            ia3[32] = 0;
            ia3[33] = -50; 
            ia3[34] = 45; 
            ia3[35] = 0;
            ia3[36] = -50; 
            ia3[37] = 45; 
            ia3[38] = 100;
            ia3[39] = 4;
            ia3[40] = -50; 
            ia3[41] = 45; 
            ia3[42] = 100;
            ia3[43] = -50; 
            ia3[44] = 45; 
            ia3[45] = 0;
            ia3[46] = -50; 
            ia3[47] = -45; 
            ia3[48] = 0;
            ia3[49] = -50; 
            ia3[50] = -45; 
            ia3[51] = 100;
            ia3[52] = 4;
            ia3[53] = -50; 
            ia3[54] = -45; 
            ia3[55] = 100;
            ia3[56] = 50; 
            ia3[57] = -45; 
            ia3[58] = 100;
            ia3[59] = 50; 
            ia3[60] = 45; 
            ia3[61] = 100;
            ia3[62] = -50; 
            ia3[63] = 45; 
            ia3[64] = 100;
            ia3[65] = 4;
            ia3[66] = -48; 
            ia3[67] = -43; 
            ia3[68] = 98;
            ia3[69] = -48; 
            ia3[70] = -43; 
            ia3[71] = 0;
            ia3[72] = 48; 
            ia3[73] = -43; 
            ia3[74] = 0;
            ia3[75] = 48; 
            ia3[76] = -43; 
            ia3[77] = 98;
            ia3[78] = 4;
            ia3[79] = 48; 
            ia3[80] = -43; 
            ia3[81] = 98;
            ia3[82] = 48; 
            ia3[83] = -43; 
            ia3[84] = 0;
            ia3[85] = 48; 
            ia3[86] = 43; 
            ia3[87] = 0;
            ia3[88] = 48; 
            ia3[89] = 43; 
            ia3[90] = 98;
            ia3[91] = 4;
            ia3[92] = 48; 
            ia3[93] = 43; 
            ia3[94] = 98;
            ia3[95] = 48; 
            ia3[96] = 43; 
            ia3[97] = 0;
            ia3[98] = -48; 
            ia3[99] = 43; 
            ia3[100] = 0;
            ia3[101] = -48; 
            ia3[102] = 43; 
            ia3[103] = 98;
            ia3[104] = 4;
            ia3[105] = -48; 
            ia3[106] = 43; 
            ia3[107] = 98;
            ia3[108] = -48; 
            ia3[109] = 43; 
            ia3[110] = 0;
            ia3[111] = -48; 
            ia3[112] = -43; 
            ia3[113] = 0;
            ia3[114] = -48; 
            ia3[115] = -43; 
            ia3[116] = 98;

            // Same split as type 27: the shell is flagged -1 and the inner walls 0.
            int[] ia24 = new int[9];
            ia24[0] = -1; 
            ia24[1] = -1; 
            ia24[2] = -1; 
            ia24[3] = -1; 
            ia24[4] = -1; 
            ia24[5] = 0; 
            ia24[6] = 0; 
            ia24[7] = 0; 
            ia24[8] = 0; 

            pr = createPrimitive_Po(ia3, p, ia24, no); 
        }
        else if (t == 4)
        { 
            ia6 = new int[39];

            // Three quads: a top at z = 8 over x and y from -49 to 50, and side faces at x = -49
            // and y = -49 running from z 0 to 8.
            ia6[0] = 4;
            ia6[1] = -49; 
            ia6[2] = 50; 
            ia6[3] = 8;
            ia6[4] = -49; 
            ia6[5] = -49; 
            ia6[6] = 8;
            ia6[7] = 50; 
            ia6[8] = -49; 
            ia6[9] = 8;
            ia6[10] = 50; 
            ia6[11] = 50; 
            ia6[12] = 8;
            ia6[13] = 4;
            ia6[14] = -49; 
            ia6[15] = 50; 
            ia6[16] = 8;
            ia6[17] = -49; 
            ia6[18] = 50; 
            ia6[19] = 0;
            ia6[20] = -49; 
            ia6[21] = -49; 
            ia6[22] = 0;
            ia6[23] = -49; 
            ia6[24] = -49; 
            ia6[25] = 8;
            ia6[26] = 4;
            ia6[27] = -49; 
            ia6[28] = -49; 
            ia6[29] = 8;
            ia6[30] = -49; 
            ia6[31] = -49; 
            ia6[32] = 0;
            ia6[33] = 50; 
            ia6[34] = -49; 
            ia6[35] = 0;
            ia6[36] = 50; 
            ia6[37] = -49; 
            ia6[38] = 8;

            // One -1 flag per quad.
            int[] ia25 = new int[3];
            ia25[0] = -1; 
            ia25[1] = -1; 
            ia25[2] = -1; 

            pr = createPrimitive_Po(ia6, p, ia25, no); 
        }
        else if (m_bBuNorNow != 0 && no == 0)
        { 
            // With normals on, a type without a polygon list gets null for the no == 0 request
            // instead of the box fallback.
            pr = null;
        }
        else
        { 
            // The box generator takes no normal mode. It is reached when normals are off, or when
            // they are on and no is not 0.
            pr = createPrimitive(t, p); 
        }

        return pr;
    }

    // 形状データの無い建物：階層に応じた箱（壁4面と屋根）を並べる
    public Primitive createPrimitive(int t, int p)
    {
        // Number of boxes: four for type 26, two for type 37, one for every other type.
        int n = (t == 26) ? 4 : (t == 37) ? 2 : 1;
        // Level counted from 25 for the lower range and from 37 for the upper, e.g. t = 30 gives 5
        // and t = 40 gives 3.
        int lv = (t < 37) ? t - 25 : t - 37;
        // Box height: t = 30 gives 20 + 5 * 10 = 70, and t = 40 gives 40 + 3 * 40 = 160.
        int h = (t < 37) ? 20 + lv * 10 : 40 + lv * 40;
        // Half-width of each box: 30 or 40 for a lone box, 20 when several share the cell.
        int r = (n == 1) ? ((t < 37) ? 30 : 40) : 20;
        int[] ia = new int[0];
        for (int i = 0; i < n; i++)
        {
            // Box centres. With n = 4, i = 0..3 gives x -25, 25, -25, 25 and y -25, -25, 25, 25, a
            // 2-by-2 grid. With n = 2 they are x -25 and 25 on y = 0, and with n = 1 the origin.
            // For example, t = 26 gives lv 1, h 30 and r 20: four boxes each 40 wide.
            int cx = (n == 1) ? 0 : (i % 2 * 50 - 25);
            int cy = (n == 4) ? (i / 2 * 50 - 25) : 0;
            int[] vx = { cx - r, cx + r, cx + r, cx - r };
            int[] vy = { cy - r, cy - r, cy + r, cy + r };
            for (int j = 0; j < 4; j++)
            {
                // Each wall joins corner j to the next corner k around the square (3 wraps to 0)
                // and runs from z = 0 to h. The vertex order is j low, k low, k high, j high.
                int k = (j + 1) % 4;
                ia = TUJLib.arrayadd(ia, new int[] { 4, vx[j], vy[j], 0, vx[k], vy[k], 0, vx[k], vy[k], h, vx[j], vy[j], h });
            }
            // The roof quad at height h is added after the four walls, so each box is five 13-int
            // quads (65 ints).
            ia = TUJLib.arrayadd(ia, new int[] { 4, vx[0], vy[0], h, vx[1], vy[1], h, vx[2], vy[2], h, vx[3], vy[3], h });
        }
        // The quad list goes with p to the (int[], int) overload of createPrimitive.
        return createPrimitive(ia, p);
    }

    // 建物と道路のモデルを、法線の有無に合わせて作り直す
    public void setPrimitiveBuilding(byte nor)
    {
        // createPrimitive_Po and createNormalArray read m_bBuNorNow, so it is stored before any
        // model is built.
        m_bBuNorNow = nor;
        // 49 slots, so that index 48, the highest type built, fits. Slots below 25 other than 4
        // stay null.
        m_modelBuilding = new Model[49];
        for (int t = 25; t <= 48; t++)
        {
            m_modelBuilding[t] = createModel(t);
        }
        m_modelBuilding[4] = createModel(4);
        // Road models come from types 13, 20, 15 and 23, the types with the flat-square polygon
        // lists in createPrimitive.
        m_moRoadH = createModel(13);
        m_moRoadL = createModel(20);
        m_moRoadT = createModel(15);
        m_moRoadC = createModel(23);
        // Called only after all building and road models are rebuilt.
        Building.clearDL();
    }

    // The primitives of a model from its polygon list (4 or 3, then the vertices) and light flags (< 0: with
    // normals), the same split that createModel_main gives the texture coordinates; the texture is kept.
    public void setModelPrimitive(Model m, int[] po, int[] li)
    {
        // Taken before the fields are replaced, so the texture of the first existing primitive (in
        // TN, QN, TP, QP order) can be copied onto the new ones.
        Primitive old = m.m_prTN ?? m.m_prQN ?? m.m_prTP ?? m.m_prQP;
        // Non-normal triangles and quads. With normals off these take every polygon of their size
        // whatever its flag, since createPrimitive_Po then ignores the flags.
        m.m_prTN = createPrimitive_Po(po, 3, li, 0);
        m.m_prQN = createPrimitive_Po(po, 4, li, 0);
        // Normal-carrying primitives exist only when normals are on; otherwise these fields are
        // set to null.
        m.m_prTP = (m_bBuNorNow != 0) ? createPrimitive_Po(po, 3, li, 512) : null;
        m.m_prQP = (m_bBuNorNow != 0) ? createPrimitive_Po(po, 4, li, 512) : null;
        // A fresh group, so primitives of the old group are not carried over.
        m.m_gr = new Group();
        foreach (Primitive pr in new Primitive[] { m.m_prTN, m.m_prQN, m.m_prTP, m.m_prQP })
        {
            // createPrimitive_Po returns null when no polygon matches, and such slots are left out
            // of the group.
            if (pr == null)
            {
                continue;
            }
            // When the model had no primitive before, the new ones keep their own texture fields.
            if (old != null)
            {
                pr.m_iTex = old.m_iTex;
                pr.m_iTexW = old.m_iTexW;
                pr.m_iTexH = old.m_iTexH;
            }
            m.m_gr.addElement(pr);
        }
    }

    /// <summary>
    /// Builds a primitive of vertex count type (3 for triangles, anything else 4) from the polygon
    /// list ia, in two passes. The first pass counts the polygons to keep so the Primitive can be
    /// sized; the second copies their coordinates in order. With normals on, polygons whose light
    /// flag is below 0 are kept only for nor 512 and the rest only for nor 0. With normals off, nor
    /// is forced to 0 and the flags are not read. light needs one entry per polygon in ia,
    /// including polygons of the other vertex count.
    /// </summary>
    public Primitive createPrimitive_Po(int[] ia, int type, int[] light, int nor)
    {
        int k = 0;
        int num = 0;
        int num2 = 0;
        int num3;

        if (type == 3)
        { 
            num3 = 3;
        }
        else
        { 
            num3 = 4;
        }

        // With normals off, every matching polygon goes into one plain primitive, so a request for
        // 512 becomes 0 and no normals are computed.
        if (m_bBuNorNow == 0)
        { 
            nor = 0;
        }

        k = 0;

        /* for */
        while (k < ia.Length)
        {
            // The flag index num2 advances with every polygon, so light stays lined up with ia
            // even where polygons of the other size are skipped.
            if (ia[k] == num3)
            {
                if (m_bBuNorNow == 0)
                { 
                    num++;
                }
                else
                {
                    // A nor value other than 0 or 512 matches neither test, counts nothing, and so
                    // leads to null.
                    if (nor == 0 && light[num2] >= 0)
                    { 
                        num++;
                    }

                    if (nor == 512 && light[num2] < 0)
                    { 
                        num++;
                    }
                }
            }

            // Steps over the count and its count * 3 coordinates, e.g. a quad at k = 0 moves k to
            // 13 and a triangle to 10.
            k += (ia[k] * 3);
            k++;
            num2++;
        }

        // Nothing matched, so no primitive is made and callers must accept null.
        if (num == 0)
        {
            return null;
        }

        // num is the number of polygons kept; nor (0 or 512) is OR-ed with the fixed flag value.
        Primitive g = new Primitive(type, nor | 12304, num);
        int[] vertexArray = g.getVertexArray();
        k = 0;
        int num4 = 0;
        num2 = 0;

        /* for */
        while (k < ia.Length)
        {
            // The second pass repeats the first pass's filters, so exactly num polygons are copied
            // into the array sized for them.
            if (ia[k] != num3)
            {
                k += ((ia[k] * 3) + 1);
                num4++;
                continue;
            }

            if (m_bBuNorNow != 0)
            {
                if (nor == 0 && light[num4] < 0)
                {
                    k += ((ia[k] * 3) + 1);
                    num4++;
                    continue;
                }

                if (nor == 512 && light[num4] >= 0)
                {
                    k += ((ia[k] * 3) + 1);
                    num4++;
                    continue;
                }
            }

            // Destination start: the count of polygons already kept times num3 * 3 ints each.
            int j = num2 * num3 * 3;

            /* for */
            while (j < (num2 + 1) * num3 * 3)
            {
                // k is advanced before each read, so the copy takes ia[k + 1] through ia[k + num3
                // * 3] and leaves k on the last coordinate. For example, a quad at k = 13 that is
                // the first kept polygon fills vertexArray[0..11] from ia[14..25].
                k++;
                vertexArray[j] = ia[k];
                j++;
            }

            num2++;
            // Moves k from the last coordinate to the next polygon's count.
            k++;
            num4++;
        }

        // Plain primitives carry no normals.
        if (nor == 0)
        {
            return g;
        }

        // Normals are filled in only for the 512 mode, which can be reached only with normals on.
        createNormalArray(g);
        return g;
    }

    /// <summary>
    /// Returns the value list for building type t as pairs of a value and -1. Types 26 and 37 have
    /// fixed lists of 20 and 10 pairs. Other types below 37 start from one five-pair list and types
    /// above 37 from another. In both cases the values are lowered by an amount that grows with the
    /// type's level.
    /// </summary>
    public int[] readBuildingColor(int t)
    {
        int[] ia7 = null;
        int[] ia2 = null;
        int[] ia8 = null;
        int j;

        if (t == 26)
        {
            ia7 = new int[40];

            ia7[0] = 14540219;
            ia7[1] = -1;
            ia7[2] = 14540219;
            ia7[3] = -1;
            ia7[4] = 14540219;
            ia7[5] = -1;
            ia7[6] = 6693393;
            ia7[7] = -1;
            ia7[8] = 8930355;
            ia7[9] = -1;
            ia7[10] = 14540260;
            ia7[11] = -1;
            ia7[12] = 14540260;
            ia7[13] = -1;
            ia7[14] = 14540260;
            ia7[15] = -1;
            ia7[16] = 2236979;
            ia7[17] = -1;
            ia7[18] = 4473941;
            ia7[19] = -1;
            ia7[20] = 14540219;
            ia7[21] = -1;
            ia7[22] = 14540219;
            ia7[23] = -1;
            ia7[24] = 14540219;
            ia7[25] = -1;
            ia7[26] = 6693393;
            ia7[27] = -1;
            ia7[28] = 8930355;
            ia7[29] = -1;
            ia7[30] = 14540260;
            ia7[31] = -1;
            ia7[32] = 14540260;
            ia7[33] = -1;
            ia7[34] = 14540260;
            ia7[35] = -1;
            ia7[36] = 2236979;
            ia7[37] = -1;
            ia7[38] = 4473941;
            ia7[39] = -1;

            return ia7;
        }

        if (t == 37)
        {
            ia2 = new int[20];

            ia2[0] = 13421772;
            ia2[1] = -1;
            ia2[2] = 13421772;
            ia2[3] = -1;
            ia2[4] = 13421772;
            ia2[5] = -1;
            ia2[6] = 10066329;
            ia2[7] = -1;
            ia2[8] = 3355545;
            ia2[9] = -1;
            ia2[10] = 12298905;
            ia2[11] = -1;
            ia2[12] = 12298905;
            ia2[13] = -1;
            ia2[14] = 16777215;
            ia2[15] = -1;
            ia2[16] = 16777215;
            ia2[17] = -1;
            ia2[18] = 6706500;
            ia2[19] = -1;

            return ia2;
        }

        // Checked after types 26 and 37, so those never reach the level formulas.
        if (t < 37)
        {
            t -= 25;
            ia8 = new int[10];

            ia8[0] = 16772829;
            ia8[1] = -1;
            ia8[2] = 13421772;
            ia8[3] = -1;
            ia8[4] = 16772829;
            ia8[5] = -1;
            ia8[6] = 13421772;
            ia8[7] = -1;
            ia8[8] = 11184810;
            ia8[9] = -1;

            j = 0;

            /* for */
            while (j < 8)
            {
                // Only indexes 0, 2, 4 and 6 are lowered, and index 8 stays fixed. For example, t
                // = 30 gives level 5 and ia8[0] = 16772829 - 5 * 264204 = 15451809.
                ia8[j] -= t * 264204;
                j += 2;
            }

            return ia8;
        }

        // Only types above 37 reach here, with level t - 37.
        t -= 37;
        int[] ia15 = new int[10];

        ia15[0] = 12303291;
        ia15[1] = -1;
        ia15[2] = 11184810;
        ia15[3] = -1;
        ia15[4] = 12303291;
        ia15[5] = -1;
        ia15[6] = 11184810;
        ia15[7] = -1;
        ia15[8] = 13421772;
        ia15[9] = -1;

        j = 0;

        /* for */
        while (j < 10)
        {
            // All five values are lowered here, index 8 included. For example, t = 40 gives level
            // 3 and ia15[0] = 12303291 - 3 * 526344 = 10724259.
            ia15[j] -= t * 526344;
            j += 2;
        }

        return ia15;
    }

    /// <summary>
    /// Face normal from the three vertices starting at ia[idx]: the edges from the first vertex to
    /// the second and to the third, crossed. For example, (-50,-50,0), (50,-50,0), (50,50,0) give
    /// edges (100,0,0) and (100,100,0), which cross to (0,0,10000).
    /// </summary>
    public Vector3D createNormalArray(int[] ia, int idx)
    {
        Vector3D vector3D = new Vector3D((float)(ia[idx + 3] - ia[idx]), (float)(ia[idx + 4] - ia[idx + 1]), (float)(ia[idx + 5] - ia[idx + 2]));
        Vector3D vector3D2 = new Vector3D((float)(ia[idx + 6] - ia[idx]), (float)(ia[idx + 7] - ia[idx + 1]), (float)(ia[idx + 8] - ia[idx + 2]));
        // The first edge vector itself is returned, so the result depends on cross storing its
        // product in vector3D.
        vector3D.cross(vector3D2);
        return vector3D;
    }

    /// <summary>
    /// Fills one normal per polygon of pr, three ints each, from that polygon's first three
    /// vertices. Nothing is done with normals off.
    /// </summary>
    public void createNormalArray(Primitive pr)
    {
        if (m_bBuNorNow == 0)
        {
            return;
        }

        // Stride through the vertex array: 4 vertices * 3 ints for quads, 3 * 3 for triangles.
        int num = 12;

        if (pr.getPrimitiveType() == 3)
        { 
            num = 9;
        }

        int[] normalArray = pr.getNormalArray();
        int i = 0;

        /* for */
        while (i < pr.size())
        {
            Vector3D vector3D = createNormalArray(pr.getVertexArray(), i * num);
            // Scaled by 4096 into integers before normalizing. The raw cross product's length
            // grows with the polygon size, e.g. (0, 0, 10000) becomes (0, 0, 40960000).
            normalArray[i * 3] = (int)(vector3D.getX() * 4096.0);
            normalArray[i * 3 + 1] = (int)(vector3D.getY() * 4096.0);
            normalArray[i * 3 + 2] = (int)(vector3D.getZ() * 4096.0);
            // normalize works on the three ints starting at i * 3.
            Primitive.normalize(normalArray, i * 3);
            i++;
        }
    }

    /// <summary>
    /// Map coordinates become block coordinates by integer division by Map.m_bms.
    /// </summary>
    public void checkMapVal_myx(int my, int mx)
    {
        checkMapVal_byx(my / Map.m_bms, mx / Map.m_bms);
    }

    /// <summary>
    /// A linear block index splits into row i / Sub.m_iBX and column i % Sub.m_iBX. For example,
    /// with a width of 10, index 23 is row 2, column 3.
    /// </summary>
    public void checkMapVal(int i)
    {
        checkMapVal_byx(i / Sub.m_iBX, i % Sub.m_iBX);
    }

    /// <summary>
    /// Nudges a block's value toward its neighbours. Only blocks whose value has bit 0 set are
    /// handled. The value is raised by 1 if its highest neighbour is more than m_sba[17] above it,
    /// otherwise lowered by 1. Then setMapValBit_byx is called with 1, the bit tested here, on the
    /// four edge neighbours.
    /// </summary>
    public void checkMapVal_byx(int by, int bx)
    {
        int mapVal_byx = getMapVal_byx(by, bx);

        // Values with bit 0 clear are left unchanged.
        if ((mapVal_byx & 1) == 0)
        {
            return;
        }

        // For example, with own value 5, highest neighbour 9 and m_sba[17] = 2, 9 > 7 so 1 is
        // added. With a highest neighbour of 7, 1 is subtracted.
        if (getNeiMapValMax_byx(by, bx) > mapVal_byx + m_sba[17])
        { 
            addMapVal_byx(by, bx, 1);
        }
        else
        { 
            addMapVal_byx(by, bx, -1);
        }

        // Only the four edge neighbours are marked, not the diagonals.
        setMapValBit_byx(by - 1, bx, 1);
        setMapValBit_byx(by + 1, bx, 1);
        setMapValBit_byx(by, bx - 1, 1);
        setMapValBit_byx(by, bx + 1, 1);
    }

    /// <summary>
    /// One development step. Every valid non-yard station and every valid StBuild entry runs
    /// develop_main. Then each active road extension may grow by one step. Stations and StBuild
    /// entries are walked from the last index down.
    /// </summary>
    public void develop()
    {
        for (int i1 = Station.size() - 1; i1 >= 0; i1--)
        {
            if (Station.isValid(i1) != 0 && Station.isYard(i1) == 0)
            { 
                develop_main(i1, -1);
            }
        }

        for (int i1 = StBuild.size() - 1; i1 >= 0; i1--)
        {
            if (StBuild.isValid(i1) != 0)
            { 
                develop_main(-1, i1);
            }
        }

        for (int i = 0; i < RoadExtend.size(); i++)
        {
            if (RoadExtend.isValid(i) == 0)
            { 
                continue;
            }

            int j = RoadExtend.m_my[i];
            int l = RoadExtend.m_mx[i];
            // Type of the cell the road would grow into: one step along its direction (vy, vx)
            // from its current end.
            int typ = getMapTyp(j + RoadExtend.m_vy[i], l + RoadExtend.m_vx[i]);

            // Roads never grow into types 24 or 6, and otherwise only when RND_get(32) returns 0.
            if (typ == 24 || typ == 6 || RND_get(32) > 0)
            { 
                continue;
            }

            int idx = RoadExtend.m_sb[i];

            // The road end's map value must be at least its Manhattan distance from the StBuild it
            // belongs to. For example, StBuild at (10, 10) and end at (13, 12) need a value of 5
            // or more.
            if (getMapVal_myx(j, l) < abs(StBuild.m_my[idx] - j) + abs(StBuild.m_mx[idx] - l))
            { 
                continue;
            }

            // On success the extension advances; on failure it is erased.
            if (extendRoad(j, l, RoadExtend.m_vy[i], RoadExtend.m_vx[i]) != 0)
            {
                RoadExtend.advance(i);
                // After growth the end cell's value is lifted so its highest neighbour is at most
                // m_sba[17] above it. For example, with neighbour 9, own 4 and m_sba[17] = 2, the
                // gap is 5, so 3 is added and the gap becomes 2.
                int num2 = getNeiMapValMax_myx(j, l) - getMapVal_myx(j, l);

                if (num2 > m_sba[17])
                { 
                    addMapVal_myx(j, l, num2 - m_sba[17]);
                }
            }
            else
            { 
                RoadExtend.erase(i);
            }
        }
    }

    /// <summary>
    /// 1 when a building may go at the cell. Types 0, 1, 2, 6, 7 and 24 and any road type return 0.
    /// </summary>
    public byte isConstruct(int my, int mx)
    {
        int typ = getMapTyp(my, mx);

        if (typ == 0 || typ == 1 || typ == 2 || typ == 6 || typ == 7 || typ == 24 || isRoad(typ) != 0)
        {
            return 0;
        }

        return 1;
    }

    /// <summary>
    /// Tries to build around one station, or around one StBuild entry whose station is then taken
    /// from StBuild.m_st. It places at most one housing building from the station's m_PDH budget
    /// and at most one office building from its m_PDO budget, each at a random offset from the
    /// centre cell. A building of level n costs n * n * 128 from the budget and has type 24 + n
    /// (housing, 25 to 36) or 36 + n (offices, 37 to 48).
    /// </summary>
    public void develop_main(int st, int sb)
    {
        int my;
        int mx;

        // sb >= 0 wins and st is overwritten, so the st argument matters only when sb is negative.
        if (sb >= 0)
        {
            st = StBuild.m_st[sb];
            my = StBuild.m_my[sb];
            mx = StBuild.m_mx[sb];
        }
        else
        {
            my = Station.m_y[st];
            mx = Station.m_x[st];
        }

        // When RND_get(32) returns 0, the centre's value moves toward the square root of m_PLM >>
        // 5: +3 when below, -1 otherwise. For example, m_PLM 3200 gives 3200 >> 5 = 100 and a
        // target of 10.
        if (RND_get(32) == 0)
        {
            if (getMapVal_myx(my, mx) < Math.sqrt(Station.m_PLM[st] >> 5))
            { 
                addMapVal_myx(my, mx, 3);
            }
            else
            { 
                addMapVal_myx(my, mx, -1);
            }
        }

        // Search range, squared. With m_sba[17] = 5 it is (30 - 10)^2 = 400, and a larger
        // m_sba[17] narrows it.
        int num = 30 - (m_sba[17] * 2);
        num *= num;
        // num2 stays 1, so the division by it in the size formulas has no effect.
        int num2 = 1;
        int i8 = Station.m_PDH[st];

        if (i8 >= 16)
        {
            // Offset per axis: the product of two draws divided by 4096, with a sign of RND_get(2)
            // * 2 - 1 (-1 or +1 for draws of 0 and 1). For example, draws of 300 and 200 give
            // 60000 / 4096 = 14.
            int num4 = ((RND_get(num) * RND_get(num)) / 4096) * ((RND_get(2) * 2) - 1);
            int num5 = ((RND_get(num) * RND_get(num)) / 4096) * ((RND_get(2) * 2) - 1);

            int num6 = num4 + my;
            int num7 = num5 + mx;

            if (isConstruct(num6, num7) != 0)
            {
                // Runs before the size is decided, so it takes effect even when nothing is built.
                checkMapVal_myx(num6, num7);
                // num8 is subtracted from the size below, and the size must be at least num8
                // unless the cell is of type 5.
                int num8 = eviction(num6, num7);

                int num9 = getRoadNeighbor(num6, num7);
                // Fewer neighbouring roads make the distance penalty steeper: 0 roads give 5, 1
                // gives 2, and 2 or more give 1 (integer division).
                int num10 = 5 / (num9 + 1);

                // With i8 at most 2386092, i8 * 500 and i8 * 400 together stay within int range:
                // 2386092 * 900 = 2147482800.
                if (i8 > 2386092)
                { 
                    i8 = 2386092;
                }

                // Size is the fourth root of the budget-scaled random value, divided by the
                // distance penalty, minus num8, truncated. For example, a fourth root of 50.5 with
                // offsets summing to 3 and one road (3 * 2 + 5 = 11) gives 4.59; with num8 = 0 the
                // size is 4.
                int num11 = (int)(Math.sqrt(Math.sqrt(RND_get(i8 * 500) + (i8 * 400))) / (((abs(num4) + abs(num5)) * num10) / num2 + 5) - num8);

                // Built only at size 1 or more and when the size reaches num8, unless the cell's
                // type is 5.
                if (num11 >= 1 && (num11 >= num8 || getMapTyp(num6, num7) == 5))
                {
                    if (num11 >= 12)
                    { 
                        num11 = 12;
                    }

                    // For example, size 4 costs 16 << 7 = 2048 from the housing budget, clamped at
                    // 0.
                    Station.m_PDH[st] -= ((num11 * num11) << 7);

                    if (Station.m_PDH[st] < 0)
                    { 
                        Station.m_PDH[st] = 0;
                    }

                    // Size 1..12 maps to types 25..36.
                    constructBuilding(num6, num7, (num11 - 1) + 25, -1);
                    addMapVal_myx(num6, num7, 2);
                }
            }
        }

        // Office penalty: -1, or 0 once some edge neighbour is type 37 or above.
        int num12 = -1;
        int num13 = Station.m_PDO[st];
        // Office offsets use half the squared range, e.g. 400 becomes 200.
        num /= 2;

        if (num13 >= 16)
        {
            int num14 = ((RND_get(num) * RND_get(num)) / 4096) * ((RND_get(2) * 2) - 1);
            int num15 = ((RND_get(num) * RND_get(num)) / 4096) * ((RND_get(2) * 2) - 1);

            int num16 = num14 + my;
            int num17 = num15 + mx;

            if (isConstruct(num16, num17) != 0)
            {
                checkMapVal_myx(num16, num17);
                int num18 = eviction(num16, num17);

                bool flag10 = getMapTyp(num16 - 1, num17) >= 37;
                bool flag11 = getMapTyp(num16 + 1, num17) >= 37;
                bool flag12 = getMapTyp(num16, num17 - 1) >= 37;
                bool flag13 = getMapTyp(num16, num17 + 1) >= 37;

                if (flag10 || flag11 || flag12 || flag13)
                { 
                    num12 = 0;
                }

                // Each edge neighbour of type 38 or more doubles the budget used for the size, up
                // to 16 times with all four. Station.m_PDO itself is not changed by this.
                bool flag14 = getMapTyp(num16 - 1, num17) >= 38;
                bool flag15 = getMapTyp(num16 + 1, num17) >= 38;
                bool flag16 = getMapTyp(num16, num17 - 1) >= 38;
                bool flag17 = getMapTyp(num16, num17 + 1) >= 38;

                if (flag14)
                { 
                    num13 *= 2;
                }

                if (flag15)
                { 
                    num13 *= 2;
                }

                if (flag16)
                { 
                    num13 *= 2;
                }

                if (flag17)
                { 
                    num13 *= 2;
                }

                int num19 = getRoadNeighbor(num16, num17);
                int num20 = 5 / (num19 + 1);

                // Capped after the doubling, for the same int range reason as the housing cap.
                if (num13 > 2386092)
                { 
                    num13 = 2386092;
                }

                // Same formula as for housing, plus num12 (-1 or 0).
                int num21 = (int)(Math.sqrt(Math.sqrt(RND_get(num13 * 500) + (num13 * 400))) / (((abs(num14) + abs(num15)) * num20) / num2 + 5) - num18 + num12);

                if (num21 >= 1 && (num21 >= num18 || getMapTyp(num16, num17) == 5))
                {
                    if (num21 >= 12)
                    { 
                        num21 = 12;
                    }

                    // The cost is taken from the actual budget, not the doubled num13.
                    Station.m_PDO[st] -= ((num21 * num21) << 7);

                    if (Station.m_PDO[st] < 0)
                    { 
                        Station.m_PDO[st] = 0;
                    }

                    // Size 1..12 maps to types 37..48.
                    constructBuilding(num16, num17, (num21 - 1) + 37, -1);
                    addMapVal_myx(num16, num17, 2);
                }
            }
        }
    }
}
