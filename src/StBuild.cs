/// <summary>
/// Stores station buildings in parallel static arrays, one slot per building, holding its station,
/// cell y and x, and m_gym. Setting m_st to -1 frees a slot, and add reuses freed slots before
/// growing. Lookups map cells to slots or stations. The _ryx and _gyx helpers first divide
/// coordinates by Map.m_ms and then probe neighbouring cells. Value and m_gym queries add up or
/// take the minimum over a station's buildings.
/// </summary>
class StBuild{
	/// <summary>
	/// -1 marks a free slot.
	/// </summary>
	public static short[] m_st = null;
	public static short[] m_my;
	public static short[] m_mx;
	public static short[] m_gym;
	
	/// <summary>
	/// Returns the slot used, or -1 when s is -1.
	/// </summary>
	public static int add(int y, int x, int s, int gym){
		int i;
		
		if (s==-1) return -1;
		for (i=0; i<size(); i++) if (m_st[i]==-1) break;
		if (i==size()) resize(i+1);
		
		m_st[i] = (short)s;
		m_my[i] = (short)y;
		m_mx[i] = (short)x;
		m_gym[i] = (short)gym;
		return i;
	}
	
	public static void changeStation(int f, int t){
		int s;
		for (s=0; s<size(); s++) if (m_st[s]==f) m_st[s] = (short)t;
	}
	
	public static int count(){
		int n;
		int c=0;
		for (n=size()-1; 0<=n; n--) if (m_st[n]>=0) c++;
		return c;
	}
	
	public static int getGYM_si(int si){
		int n;
		int gym=int.MaxValue;
		for (n=0; n<size(); n++) if (isValid(n)!=0) if (m_st[n]==si) if (m_gym[n]<gym) gym = m_gym[n];
		return gym;
	}
	
	public static int getCost(){
		return 300000;
	}
	
	/// <summary>
	/// Example: ym 30 and m_gym 24 give 6.
	/// </summary>
	public static int getPassageMonth(int n, int ym){
		return ym-m_gym[n];
	}
	
	/// <summary>
	/// Passes the fixed cost 300000, 40 and the elapsed value to Sub.getAssets.
	/// </summary>
	public static int getValue(int n, int ym){
		return Sub.getAssets(getCost(), 40, getPassageMonth(n, ym));
	}
	
	/// <summary>
	/// Returns 0 when no slot has station si.
	/// </summary>
	public static int getValue_si(int si, int ym){
		int n;
		int value=0;
		for (n=0; n<size(); n++) if (m_st[n]==si) value += getValue(n, ym);
		return value;
	}
	
	public static byte isValid(int i){
		if (i<0 || size()<=i) return 0;
		if (m_st[i]==-1) return 0;
		return 1;
	}
	
	/// <summary>
	/// Returns the index found, or -1, in which case remove does nothing.
	/// </summary>
	public static int remove(int my, int mx){
		int i;
		i = searchIndex(my, mx);
		remove(i);
		return i;
	}
	
	/// <summary>
	/// Returns 1 when it frees a slot, 0 when the slot is already free or out of range.
	/// </summary>
	public static byte remove(int i){
		if (isValid(i)!=0){
			m_st[i] = -1;
			return 1;
		}
		return 0;
	}
	
	public static void resize(int i){
		m_st = TUJLib.arrayresize(m_st, i, -1);
		m_my = TUJLib.arrayresize(m_my, i);
		m_mx = TUJLib.arrayresize(m_mx, i);
		m_gym = TUJLib.arrayresize(m_gym, i);
	}
		
	/// <summary>
	/// Matches on coordinates alone and returns the lowest such slot, so freed slots that keep
	/// their cell also match.
	/// </summary>
	public static int searchIndex(int my, int mx){
		for (int i=0; i<size(); i++)
			if (m_my[i]==my && m_mx[i]==mx) return i;
		return -1;
	}
	
	/// <summary>
	/// Probes the cell and its up, left and up-left neighbours; with Map.m_ms 16, y 40 and x 20
	/// give cell (2, 1).
	/// </summary>
	public static int[] searchIndex_ryx(int y, int x){
		int i2;
		int[] fx = null;
		x = x/Map.m_ms;
		y = y/Map.m_ms;
		fx = new int[0];
		i2 = searchIndex(y-1, x-1);
		if (i2>=0) fx = TUJLib.arrayadd(fx, i2);
		i2 = searchIndex(y-1, x);
		if (i2>=0) fx = TUJLib.arrayadd(fx, i2);
		i2 = searchIndex(y, x-1);
		if (i2>=0) fx = TUJLib.arrayadd(fx, i2);
		i2 = searchIndex(y, x);
		if (i2>=0) fx = TUJLib.arrayadd(fx, i2);
		return fx;
	}
	
	public static int searchStation(int sn){
		int n;
		for (n=0; n<size(); n++)
			if (isValid(n)!=0)
				if (m_st[n]==sn) return n;
		return -1;
	}
	
	public static int searchStIndex(int my, int mx){
		int i = searchIndex(my, mx);
		if (i==-1) return -1;
		return m_st[i];
	}
	
	/// <summary>
	/// Same four cells, tried as exact, left, up, then up-left; the first station found wins.
	/// </summary>
	public static int searchStIndex_gyx(int gy, int gx){
		int st;
		
		int x = gx/Map.m_ms;
		int y = gy/Map.m_ms;

		st = searchStIndex(y, x);
		if (0<=st) return st;
		
		st = searchStIndex(y, x-1);
		if (0<=st) return st;
		
		st = searchStIndex(y-1, x);
		if (0<=st) return st;

		st = searchStIndex(y-1, x-1);
		if (0<=st) return st;
		
		return -1;
	}
	
	/// <summary>
	/// Probes the 3x3 block around the cell in row order; fx starts as null, which is returned when
	/// no cell matches.
	/// </summary>
	public static int[] searchStIndexNeighbor(int my, int mx){
		int si;
		int[] fx = null;
		fx = null;
		si = searchStIndex(my-1, mx-1);
		if (si!=-1) fx = TUJLib.arrayadd(fx, si);
		si = searchStIndex(my-1, mx);
		if (si!=-1) fx = TUJLib.arrayadd(fx, si);
		si = searchStIndex(my-1, mx+1);
		if (si!=-1) fx = TUJLib.arrayadd(fx, si);
		si = searchStIndex(my, mx-1);
		if (si!=-1) fx = TUJLib.arrayadd(fx, si);
		si = searchStIndex(my, mx);
		if (si!=-1) fx = TUJLib.arrayadd(fx, si);
		si = searchStIndex(my, mx+1);
		if (si!=-1) fx = TUJLib.arrayadd(fx, si);
		si = searchStIndex(my+1, mx-1);
		if (si!=-1) fx = TUJLib.arrayadd(fx, si);
		si = searchStIndex(my+1, mx);
		if (si!=-1) fx = TUJLib.arrayadd(fx, si);
		si = searchStIndex(my+1, mx+1);
		if (si!=-1) fx = TUJLib.arrayadd(fx, si);
		return fx;
	}
	
	/// <summary>
	/// A null m_st counts as 0, so add works before any resize.
	/// </summary>
	public static int size(){
		if (m_st==null) return 0;
		return m_st.Length;
	}
}
