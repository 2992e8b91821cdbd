/*
 * Keeps per-block statistics for a grid of blocks in static arrays, with a block addressed either
 * by (by, bx) or by its flat number n = by*Sub.m_iBX+bx. Each block owns two destination cursors
 * in m_sb, four flow counters in m_sw, a land value in m_swLV, eight H and eight O destination
 * slots, and two values in m_swaValue. init must run before any other call, and size() counts
 * blocks by the length of m_swLV. compress copies m_sb, m_sw and m_swLV into m_sbC, m_swC and
 * m_swLVC, and decompress rebuilds them from those copies and then empties the copies.
 */
using System;

class Block
{
    /// <summary>
    /// Two destination cursors per block: H at n*2 and O at n*2+1, each kept within 0..7 by incDIH
    /// and incDIO.
    /// </summary>
    public static sbyte[] m_sb;
    public static sbyte[] m_sbC;

    /// <summary>
    /// Four counters per block starting at n*4: H in, H out, O in, O out.
    /// </summary>
    public static short[] m_sw;
    public static short[] m_swC;	

    public static short[] m_swLV;
    public static short[] m_swLVC;
    /// <summary>
    /// Eight destination slots per block starting at n*8, where -1 marks an empty slot; m_swaDO
    /// uses the same layout.
    /// </summary>
    public static short[] m_swaDH;
    public static short[] m_swaDO;
    /// <summary>
    /// Two values per block, H at n*2 and O at n*2+1; restore and the res...Rest methods scale from
    /// them.
    /// </summary>
    public static short[] m_swaValue;    

    public static void init(int n)
    {
        m_sb = new sbyte[n*2];

        m_sw = new short[n*4];
         m_swLV = new short[n];
        m_swaDH = new short[n*8];
        m_swaDO = new short[n*8];
        m_swaValue = new short[n*2];
        
        // The compressed copies are only replaced when missing, so data compressed before a
        // re-init survives it and decompress can still read it.
        if ( m_sbC == null ) {
            m_sbC = new sbyte[0];
        }
        if ( m_swC == null ) {
            m_swC = new short[0];
        }
        if ( m_swLVC == null ) {
            m_swLVC = new short[0];
        }
		
        init_d();
    }

    /// <summary>
    /// Empties every destination slot and resets both cursors of each block; size() must already
    /// reflect the new m_swLV.
    /// </summary>
    public static void init_d()
    {
        for ( int i = 0; i < size(); i++) {
            for ( int j = 0; j < 8; j++ ) {
                m_swaDH[i*8+j] = -1;
                m_swaDO[i*8+j] = -1;
            }

            m_sb[i*2  ] = 0;
            m_sb[i*2+1] = 0;
        }
    }

    /// <summary>
    /// Stores d in the first empty slot of the block, and if all eight are taken d is dropped
    /// without notice. Example: slots {4, 9, -1, ...} become {4, 9, d, ...}.
    /// </summary>
    public static void addDestinationH(int by, int bx, int d)
    {
        int addr = (by*Sub.m_iBX+bx)*8;
        
        for( int i = 0; i < 8; i++ ) {
            if ( m_swaDH[addr+i] < 0 ) {
                m_swaDH[addr+i] = (short)d;
                break;				
            }
        }
    }

    public static void addDestinationO(int by, int bx, int d)
    {
        int addr = (by*Sub.m_iBX+bx)*8;
		
        for( int i = 0; i < 8; i++ ) {
            if ( m_swaDO[addr+i] < 0 ) {
                m_swaDO[addr+i] = (short)d;
                break;				
            }
        }
    }

    public static void addHIn(int by, int bx, int v)
    {
        addHIn(by*Sub.m_iBX+bx, v);
    }

    /// <summary>
    /// The sum is cast back to short, so it wraps past 32767 rather than failing.
    /// </summary>
    public static void addHIn(int n, int v)
    {
        m_sw[n*4 + 0] = (short)(m_sw[n*4 + 0]+v);
    }

    public static void addHOut(int by, int bx, int v)
    {
        addHOut(by*Sub.m_iBX+bx, v);
    }

    public static void addHOut(int n, int v)
    {
        m_sw[n*4 + 1] = (short)(m_sw[n*4 + 1]+v);
    }

    public static void addOIn(int by, int bx, int v)
    {
        addOIn(by*Sub.m_iBX+bx, v);
    }

    public static void addOIn(int n, int v)
    {
        m_sw[n*4 + 2] = (short)(m_sw[n*4 + 2]+v);
    }

    public static void addOOut(int by, int bx, int v)
    {
        addOOut(by*Sub.m_iBX+bx, v);
    }

    public static void addOOut(int n, int v)
    {
        m_sw[n*4 + 3] = (short)(m_sw[n*4 + 3]+v);
    }

    public static void addHP(int by, int bx, int v)
    {
        addHP(by*Sub.m_iBX+bx, v);
    }

    public static void addHP(int n, int v)
    {
        m_swaValue[n*2 + 0] = (short)(m_swaValue[n*2 + 0]+v);
    }

    public static void addOP(int by, int bx, int v)
    {
        addOP(by*Sub.m_iBX+bx, v);
    }

    public static void addOP(int n, int v)
    {
        m_swaValue[n*2 + 1 ] = (short)(m_swaValue[n*2 + 1 ]+v);
    }

    /// <summary>
    /// Leaves the working arrays in place; m_swaDH, m_swaDO and m_swaValue are not part of the
    /// copy.
    /// </summary>
    public static void compress()
    {
        m_sbC = TUJLib.compressSB(m_sb);
        m_swC = TUJLib.compressSW(m_sw);
        m_swLVC = TUJLib.compressSW(m_swLV);
    }

    public static void decompress()
    {
        m_sb = TUJLib.decompressSB(m_sbC);
        m_sw = TUJLib.decompressSW(m_swC);
        m_swLV = TUJLib.decompressSW(m_swLVC);

        // The copies are dropped once restored, so a second decompress without a new compress
        // reads empty arrays.
        freeCompressArea();
    }

    /// <summary>
    /// Clears destination di from every slot of every block; cursors are left where they are, so a
    /// later getDestination may land on a cleared slot and return -1.
    /// </summary>
    public static void eraseDestination(int di)
    {
        for( int i = size()*8-1; i >= 0; i-- ) {
            if ( m_swaDH[i] == di ) {
                m_swaDH[i] = -1;
            }
            if ( m_swaDO[i] == di ) {
                m_swaDO[i] = -1;
            }
        }
    }
		
    public static void freeCompressArea()
    {
        m_sbC = new sbyte[0];
        m_swC = new short[0];
        m_swLVC = new short[0];
        // Forces a collection so the dropped compressed arrays are reclaimed now.
        System.GC.Collect();
    }

    public static int getDestinationIdxH(int n)
    {
        return m_sb[n*2];
    }

    public static int getDestinationIdxO(int n)
    {
        return m_sb[n*2 + 1];
    }

    /// <summary>
    /// Reads the slot under the H cursor. Example: cursor 7 holding 12 returns 12 and wraps the
    /// cursor to 0; an empty slot returns -1 and the cursor stays, so repeated calls keep returning
    /// -1.
    /// </summary>
    public static int getDestinationH(int n)
    {
        int v = m_swaDH[n*8 + getDestinationIdxH(n)];
        if ( v >= 0 ) {	// まだ移動先がある場合
            incDIH(n);	//  インデックスを１つ進める
        }
        return v;
    }

    public static int getDestinationO(int n)
    {
        int v = m_swaDO[n*8 + getDestinationIdxO(n)];
        if ( v >= 0 ) {	// まだ移動先がある場合
            incDIO(n);	//  インデックスを１つ進める
        }
        return v;
    }

    /// <summary>
    /// t == 0 selects the H list; any other t selects the O list.
    /// </summary>
    public static int getDestination(int n, int t)
    {
        int v;
        
        if ( t == 0 ) {
            v = getDestinationH(n);
        }
        else {
            v = getDestinationO(n);
        }
        return v;
    }

    public static void incDIH(int n)
    {
        // Masking with 0x07 wraps the cursor: (7+1)&7 = 0.
        m_sb[n*2] = (sbyte)((m_sb[n*2]+1) & 0x07);
    }

    public static void incDIO(int n)
    {
        m_sb[n*2 + 1] = (sbyte)((m_sb[n*2 + 1]+1) & 0x07);
    }

    /// <summary>
    /// Returns the cursor before advancing it, whether or not its slot holds a destination.
    /// </summary>
    public static int getDIH(int n)
    {
        int v = m_sb[n*2];
        incDIH(n);
        return v;
    }

    public static int getDIO(int n)
    {
        int v = m_sb[n*2 + 1];
        incDIO(n);
        return v;
    }

    public static int getLandValue(int n)
    {
        return m_swLV[n];
    }

    public static int getHIn(int by, int bx)
    {
        return getHIn(by*Sub.m_iBX+bx);
    }

    public static int getHIn(int n)
    {
        return m_sw[n*4 + 0];
    }

    public static int getHOut(int n)
    {
        return m_sw[n*4 + 1];
    }

    public static int getOIn(int by, int bx)
    {
        return getOIn(by*Sub.m_iBX+bx);
    }

    public static int getOIn(int n)
    {
        return m_sw[n*4 + 2];
    }

    public static int getOOut(int n)
    {
        return m_sw[n*4 + 3];
    }

    public static int getHP(int by, int bx)
    {
        return m_swaValue[(by*Sub.m_iBX+bx)*2 + 0];
    }

    public static int getOP(int by, int bx)
    {
        return m_swaValue[(by*Sub.m_iBX+bx)*2 + 1];
    }

    /// <summary>
    /// Ties count as a house: H value 5 and O value 5 give 1.
    /// </summary>
    public static byte isHouse(int n)
    {
        byte v;
        if ( m_swaValue[n*2 + 0] >= m_swaValue[n*2 + 1] ) {
            v = 1;
        }
        else {
            v = 0;
        }
        return v;
    }

    public static int resHInRest(int by, int bx)
    {
        return resHInRest(by*Sub.m_iBX+bx);
    }

    /// <summary>
    /// Remaining capacity is sixteen per point of the H value minus the flow already in. Example: H
    /// value 3 and HIn 20 give 48-20 = 28; the result goes negative once flow exceeds capacity.
    /// </summary>
    public static int resHInRest(int n)
    {
        return m_swaValue[n*2 + 0]*16 - getHIn(n);
    }

    public static int resHOutRest(int by, int bx)
    {
        return resHOutRest(by*Sub.m_iBX+bx);
    }

    public static int resHOutRest(int n)
    {
        return m_swaValue[n*2 + 0]*16 - getHOut(n);
    }

    public static int resOInRest(int by, int bx)
    {
        return resOInRest(by*Sub.m_iBX+bx);
    }

    public static int resOInRest(int n)
    {
        return m_swaValue[n*2 + 1 ]*16 - getOIn(n);
    }

    public static int resOOutRest(int by, int bx)
    {
        return resOOutRest(by*Sub.m_iBX+bx);
    }
	
    public static int resOOutRest(int n)
    {
        return m_swaValue[n*2 + 1 ]*16 - getOOut(n);
    }

    /// <summary>
    /// Decays every counter on each call: it loses a sixteenth of itself, then a sixteenth of its
    /// block's value, then 1, and stops at -1. m_swaValue[i&gt;&gt;1] maps counters 0 and 1 of a
    /// block to its H value and counters 2 and 3 to its O value. Example: counter 160 with H value
    /// 32 becomes 150, then 148, then 147.
    /// </summary>
    public static void restore()
    {
        for( int i = size()*4-1; i >= 0; i-- ) {
            m_sw[i] = (short)(m_sw[i] - (m_sw[i]>>4));
            m_sw[i] = (short)(m_sw[i] - (m_swaValue[(i>>1)] >> 4));
            m_sw[i] = (short)(m_sw[i]-1);
            if ( m_sw[i] <-1 ) {
                m_sw[i] = -1;
            }
        }
    }

    /// <summary>
    /// Bits of v are merged into the existing land value; none are cleared.
    /// </summary>
    public static void orLandValue(int n, int v)
    {
        m_swLV[n] = (short)(m_swLV[n]|v);
    }

    /// <summary>
    /// Writes d at the H cursor; only a non-negative d advances it, so writing -1 clears the
    /// current slot in place.
    /// </summary>
    public static void setDestinationH(int n, int d)
    {
        m_swaDH[n*8 + getDestinationIdxH(n)] = (short)d;
        if ( d >= 0 ) {
            incDIH(n);
        }
    }

    public static void setDestinationO(int n, int d)
    {
        m_swaDO[n*8 + getDestinationIdxO(n)] = (short)d;
        if ( d >= 0 ) {
            incDIO(n);
        }
    }

    /// <summary>
    /// v is used unmasked as the slot offset in getDestinationH, so it must stay within 0..7 to
    /// remain inside this block's eight slots.
    /// </summary>
    public static void setDestinationIdxH(int n, int v)
    {
        m_sb[n*2] = (sbyte)v;
    }

    public static void setDestinationIdxO(int n, int v)
    {
        m_sb[n*2 + 1] = (sbyte)v;
    }

    public static void setLandValue(int n, int v)
    {
        m_swLV[n] = (short)v;
    }

    public static void setHIn(int n, int v)
    {
        m_sw[n*4 + 0] = (short)v;
    }

    public static void setHOut(int n, int v)
    {
        m_sw[n*4 + 1] = (short)v;
    }

    public static void setOIn(int n, int v)
    {
        m_sw[n*4 + 2] = (short)v;
    }

    public static void setOOut(int n, int v)
    {
        m_sw[n*4 + 3] = (short)v;
    }

    /// <summary>
    /// The block count comes from m_swLV, so it follows whatever length decompress restores.
    /// </summary>
    public static int size()
    {
        return m_swLV.Length;
    }

}
