/// <summary>
/// Holds every placed building in parallel static arrays indexed by slot, where an m_type of -1
/// marks a free slot that add reuses before growing the arrays by one. Buildings with an owner of
/// zero or more are also registered in Property by slot index, and remove drops that entry again.
/// Lookups by map cell match only the stored (my, mx) of a valid slot. nextHouse and nextOffice
/// share the cursor m_ni, so each walks on from wherever the other last stopped.
/// </summary>
class Building
{
    public static int m_ni;
    public static sbyte[] m_type;
    public static short[] m_my;
    public static short[] m_mx;
    public static int[] m_id;
    public static sbyte[] m_owner;
    /// <summary>
    /// Only nonzero entries of m_uiDL select which m_bDL flags clearDL resets.
    /// </summary>
    public static uint[] m_uiDL;
    public static byte[] m_bDL;


    public static int add(int my, int mx, int t, int id, int owner)
    {
        int i;
        
        for ( i = 0; i < size(); i++ ) {
            if ( isValid(i) == 0 ) {
                break;
            }
        }
        
        // No free slot was found, so the arrays grow by exactly one and the new slot is the old
        // size.
        if ( i == size() ) {
            resize(i + 1);
        }
			
        add_main(my, mx, t, id, owner, i);
        if ( owner >= 0 ) {
            Property.add(i);
        }

        return i;
    }

    public static void add_main(int my, int mx, int t, int id, int owner, int a)
    {
        m_type[a] = (sbyte)t;
        m_my[a] = (short)my;
        m_mx[a] = (short)mx;
        m_id[a] = id;
        m_owner[a] = (sbyte)owner;
    }

    public static void clearDL(int n)
    {
        m_bDL[n] = 0;
    }

    public static void clearDL()
    {
        if ( m_uiDL == null ) {
            return;
        }
        
        for ( int i = m_uiDL.Length-1; i >= 0; i-- ) {
            if ( m_uiDL[i] != 0 ) {
                clearDL(i);
            }
        }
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

    public static int getType(int my, int mx)
    {
        int a = searchIndex(my, mx);
        if ( a < 0 ) {
            return -1;
        }
        else {
            return m_type[a];
        }
    }
    
    public static void init_ary()
    {
        clearDL();
        m_uiDL = new uint[size()];
        m_bDL = new byte[size()];
    }

    public static byte isOwner(int my, int mx)
    {

        int a;
        // Map type 2 counts as owned whether or not a building stands there.
        if ( Map.getTyp(my,mx) == 2 ) {
            return 1;
        }
        a = searchIndex(my, mx);
        if ( a < 0 || m_owner[a] < 0 ) {
            return 0;
        }

        return 1;
    }
	
    public static int nextHouse()
    {
        // Takes at most size() steps, one full lap; an m_ni below zero restarts at slot 0 and
        // tests it without advancing. Example: size 5 and m_ni 4 test slot 0 next. Returns -1
        // after a lap with no house, leaving m_ni at the last slot tested.
        for ( int i = size(); i > 0; i-- ) {
            if ( m_ni < 0 ) {
                m_ni = 0;
            }
            else {
                m_ni++;
                if ( m_ni >= size() ) {
                    m_ni = 0;
                }
            }
            if ( isValid(m_ni) != 0 && Map.isHouse(m_type[m_ni]) != 0 ) {
                return m_ni;
            }
        }

        return -1;
    }
		
    public static int nextOffice()
    {
        for ( int i = size(); i > 0; i-- ) {
            if ( m_ni < 0 ) {
                m_ni = 0;
            }
            else {
                m_ni++;
                if ( m_ni >= size() ) {
                    m_ni = 0;
                }
            }
            if ( isValid(m_ni) != 0 && Map.isOffice(m_type[m_ni]) != 0 ) {
                return m_ni;
            }
        }

        return -1;
    }

    public static byte isValid(int i)
    {
        if ( i < 0 || size() <= i ) {
            return 0;
        }
        if ( m_type[i] != -1 ) {
            return 1;
        }
        return 0;
    }
			
    public static void remove(int my, int mx)
    {
        // An unknown cell gives -1, which remove(n) ignores through isValid.
        remove(searchIndex(my, mx));
    }
			
    public static void remove(int n)
    {
        if ( isValid(n) != 0 ) {
            m_type[n] = -1;
            Property.remove_bi(n);
        }
    }

    public static void renewOwner()
    {
        // Grows m_owner to size(), padding with -1, then sets owner 0 on each building referenced
        // by a valid Property entry; other owners keep their values.
        if ( m_owner == null || m_owner.Length < size() ) {
            m_owner = TUJLib.arrayresize(m_owner, size(),-1);
        }
                        
        for ( int i = Property.size()-1; i >= 0; i-- ) {
            if ( Property.isValid(i) != 0 ) {
                m_owner[Property.m_bi[i]] = 0;
            }
        }
    }
	
    public static void resize(int i)
    {
        // Type and owner are padded with -1 so new slots start free and unowned.
        m_type = TUJLib.arrayresize(m_type, i, -1);
        m_my = TUJLib.arrayresize(m_my, i);
        m_mx = TUJLib.arrayresize(m_mx, i);
        m_id = TUJLib.arrayresize(m_id, i);
        m_owner = TUJLib.arrayresize(m_owner, i, -1);
        m_uiDL = TUJLib.arrayresize(m_uiDL, i);
        m_bDL = TUJLib.arrayresize(m_bDL, i);
    }

    public static int searchIndex(int my, int mx)
    {
        for ( int i = 0; i < size(); i++ ) {
            if ( isValid(i) == 0 ) {
                continue;
            }
            if ( m_my[i] == my && m_mx[i] == mx ) {
                return i;
            }
        }

        return -1;
    }
		
    public static int size()
    {
        return m_type.Length;
    }
}
