/// <summary>
/// Stores routes as five shorts each in m_sw: from y, from x, to y, to x and a scheduled speed,
/// with 0x7FFF in the fifth short marking a free slot. add returns an existing identical route
/// before claiming a free one, and refuses new slots at or beyond m_max. The position helpers turn
/// a route's direction sign, a time value and m_timesc into an offset added to the start cell
/// scaled by Map.m_ms.
/// </summary>
class Route
{
    public static int m_max;
    public static int m_timesc;
    public static short[] m_sw;

    public static int add(int fgy, int fgx, int tgy, int tgx)
    {
        int i;

        for( i = 0; i < size(); i++ ) {
            // Identical valid from/to pairs share one index, so adding a route twice gives the
            // same slot.
            if ( isValid(i) != 0 &&
                 fgy == m_sw[i*5   ] &&
                 fgx == m_sw[i*5 +1] &&
                 tgy == m_sw[i*5 +2] &&
                 tgx == m_sw[i*5 +3] ) {
                return i;
            }					
        }

        for( i = 0; i < size(); i++ ) {
            if ( isValid(i) == 0x00 ) {
                break;
            }
        }

        // Checked before growing, so add never grows the table past m_max slots and a full table
        // returns -1.
        if ( i >= m_max ) {
            return -1;
        }

        if ( i == size() ) {
            resize(i + 1);
        }

        int addr = i*5;
        m_sw[addr  ] = (short)fgy;
        m_sw[addr+1] = (short)fgx;
        m_sw[addr+2] = (short)tgy;
        m_sw[addr+3] = (short)tgx;
        // The fifth value is the Manhattan distance times 40000 divided by m_timesc, which must be
        // nonzero. Example: 3 rows and 4 columns with m_timesc 100 give 7*40000/100 = 2800.
        m_sw[addr+4] = (short)((TUJLib.abs(fgy-tgy)+TUJLib.abs(fgx-tgx))*320*125/m_timesc);
        
        return i;
    }

    public static int count()
    {
        int cnt = 0;
        for ( int i = size()-1; i >= 0 ; i-- ) {
            if ( isValid(i) != 0 ) {
                cnt++;				
            }
        }

        return cnt;
    }

    public static int getAddress(int n)
    {
        if ( isValid(n) == 0 ) {
            return -1;
        }
        else {
            return n*5;
        }
    }

    public static float getAngle(int n)
    {
        return TUJLib.getAngle(getVY(n), getVX(n));
    }

    public static int[] getRYX(int n, int ms)
    {
        if ( (n < 0) || (size() <= n) ) {
            return null;
        }
		
        int[] ryx;
        ryx = new int[2];
        // Start cell scaled by Map.m_ms plus the offset travelled, truncated to int; only the
        // range of n is checked, not its validity.
        ryx[0] = m_sw[n*5  ] * Map.m_ms + (int)getVY(n, ms);
        ryx[1] = m_sw[n*5+1] * Map.m_ms + (int)getVX(n, ms);
        return ryx;
    }

    public static float[] getRYXf(int n, int ms)
    {
        if ( n < 0 || size() <= n ) {
            return null;
        }

        float[] ryx = new float[2];
        ryx[0] = m_sw[n*5  ] * Map.m_ms + getVY(n, ms);
        ryx[1] = m_sw[n*5+1] * Map.m_ms + getVX(n, ms);
        return ryx;
    }

    public static int getFY(int n)
    {
        if ( isValid(n) != 0 ) {
            return m_sw[n*5];
        }
        else {
            return -1;
        }
    }

    public static int getFX(int n)
    {
        if ( isValid(n) != 0 ) {
            return m_sw[n*5+1];
        }
        else {
            return -1;
        }
    }

    public static float getVY(int n, int ft)
    {
        // Only the sign of the direction is used. Example: sign 1, ft 1000 and m_timesc 50 give
        // 1000*50*36/1800000 = 1.0.
        return (float)((getVYS(n)*ft) * (double)m_timesc * 36 / 1800000);
    }

    public static int getVY(int n)
    {
        if ( isValid(n) != 0 ) {
            return m_sw[n*5+2] - m_sw[n*5];
        }
        else {
            return -1;
        }
    }

    public static int getVYS(int n)
    {
        return TUJLib.getSign(getVY(n));
    }

    public static float getVX(int n, int ms)
    {
        return (float)((getVXS(n)*ms) * (double)m_timesc * 36 / 1800000);
    }

    public static int getVX(int n)
    {
        if ( isValid(n) != 0 ) {
            return m_sw[n*5+3] - m_sw[n*5+1];
        }
        else {
            return -1;
        }
    }

    public static int getVXS(int n)
    {
        return TUJLib.getSign(getVX(n));
    }

    public static int getType(int n, int i)
    {
        if ( isValid(n) == 0) {
            return -1;
        }
        
        // i = 0 reads the from cell at n*5, and i = 1 reads the to cell at n*5+2.
        int addr = n*5 + i*2;
        return Map.getTyp(m_sw[addr], m_sw[addr+1]);
    }

    public static int getTYXAddress(int n)
    {
        return n*5 + 2;
    }

    public static void init()
    {
        resize( 0 );
    }

    public static byte isValid(int n)
    {				
        if ( n < 0 || n >= size() ) {
            return 0;
        }
		
        if ( m_sw[n*5+4] != 0x7FFF ) {
            return 1;
        }	
        else {
            return 0;
        }
    }
    
    public static void remove(int n)
    {
        m_sw[n*5+4] = 0x7FFF;
    }

    public static void resize(int n)
    {
        // n counts routes; the new shorts are filled with 0x7FFF so every grown slot starts free.
        m_sw = TUJLib.arrayresize(m_sw, n*5, 0x7FFF);
    }

    public static int getScheduledSpeed(int n)
    {
        if ( isValid(n) != 0 ) {
            return m_sw[n*5+4];
        }
        else {
            return -1;
        }
    }

    public static int size()
    {
        return m_sw.Length/5;
    }
}
