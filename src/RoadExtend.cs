/// <summary>
/// Tracks road-extension points in parallel arrays: an m_sb value, a position (my, mx) and a step
/// (vy, vx), with an m_sb below zero marking a free slot. add reuses the first free slot or grows
/// the arrays by one.
/// </summary>
class RoadExtend
{
    public static short[] m_sb;
    public static short[] m_my;
    public static short[] m_mx;
    public static sbyte[] m_vy;
    public static sbyte[] m_vx;

    public static int add(int sb, int my, int mx, int vy, int vx)
    {
        int i;

        for ( i = 0; i < size(); i++ ) {			
            if ( isValid(i) == 0 ) {
                break;
            }
        }

        if ( i == size() ) {
            resize(i + 1);
        }
        m_sb[i] = (short)sb;
        m_my[i] = (short)my;
        m_mx[i] = (short)mx;
        m_vy[i] = (sbyte)vy;
        m_vx[i] = (sbyte)vx;

        return i;
    }

    /// <summary>
    /// Moves the point by one step of its velocity; validity is not checked.
    /// </summary>
    public static void advance(int n)
    {
        m_my[n] = (short)(m_my[n] + m_vy[n]);
        m_mx[n] = (short)(m_mx[n] + m_vx[n]);
    }

    /// <summary>
    /// Frees every entry at the given position, not just the first.
    /// </summary>
    public static void erase(int my, int mx)
    {
        for ( int i = 0; i < size(); i++ ) {
            if ( my == m_my[i] && mx == m_mx[i] ) {
                erase(i);
            }
        }
    }

    public static void erase(int n)
    {
        m_sb[n] = -1;
    }

    public static byte isValid(int i)
    {
        if ( size() <= i ) {
            return 0;
        }
        if ( m_sb[i] >= 0) {
            return 1;
        }
        return 0;
    }
    
    public static void remove(int n)
    {
        m_sb[n] = -1;
    }
    
    /// <summary>
    /// Frees all entries whose m_sb equals sb.
    /// </summary>
    public static void removeStBuild(int sb)
    {
        for ( int i = 0; i < size(); i++ ) {
            if ( m_sb[i] == sb ) {
                m_sb[i] = -1;
            }
        }
    }

    public static void resize(int i)
    {
        // m_sb is padded with -1 so grown slots start free.
        m_sb = TUJLib.arrayresize(m_sb, i, -1);
        m_my = TUJLib.arrayresize(m_my, i);
        m_mx = TUJLib.arrayresize(m_mx, i);
        m_vy = TUJLib.arrayresize(m_vy, i);
        m_vx = TUJLib.arrayresize(m_vx, i);
    }

    public static int size()
    {
        return m_sb.Length;
    }

}
