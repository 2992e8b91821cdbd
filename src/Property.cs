/// <summary>
/// Keeps a list of building slot indexes in m_bi, where a negative entry marks a free slot. add
/// reuses the first free slot or grows the array by one, and returns the slot it used. Building.add
/// and Building.remove keep it in step with owned buildings. searchIndex_bi scans from the end, so
/// with duplicates the highest matching slot is found and removed.
/// </summary>
class Property
{
    public static int m_max;
    public static short[] m_bi;

    public static int add(int bi)
    {
        int i;

        for ( i = 0; i < size(); i++ ) {
            if ( isValid(i) == 0x00) {
                break;
            }
        }
        if ( i == size() ) {
            resize(i + 1);
        }
        m_bi[i] = (short)bi;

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

    public static byte isValid(int i)
    {
        if ( i >= 0 && i < size() && m_bi[i] >= 0 ) {
            return 1;
        }
        return 0;
    }

    public static void remove(int n)
    {
        if ( isValid(n) != 0 ) {
            m_bi[n] = -1;
        }
    }

    public static void remove_bi(int bi)
    {
        remove(searchIndex_bi(bi));
    }

    public static void resize(int i)
    {
        m_bi = TUJLib.arrayresize(m_bi, i);
    }

    public static int searchIndex_bi(int bi)
    {
        for ( int i = size()-1; i >= 0; i-- ) {
            if ( isValid(i) != 0 ) {
                if ( m_bi[i] == bi ) {
                    return i;
                }
            }
        }

        return -1;
    }

    public static int size()
    {
        return m_bi.Length;
    }
}
