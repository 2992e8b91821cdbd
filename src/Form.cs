/// <summary>
/// Keeps forms in parallel static arrays indexed by slot: station, per-station number, a 144-entry
/// table, and two FoBuild references. A slot whose m_st is -1 is free, and add reuses it before
/// growing the arrays. FoBuild holds the built pieces; most queries pass a slot index to FoBuild or
/// scan the slots here. size() reads m_st.Length, so m_st must be allocated before any other member
/// is called.
/// </summary>
class Form {
	/// <summary>
	/// -1 marks a free slot; resize fills new slots with -1.
	/// </summary>
	public static short[] m_st = null;	//	局のインデックス
	/// <summary>
	/// add sets it to one more than the largest number among valid slots of the same station.
	/// </summary>
	public static sbyte[] m_no;	//	ホームの番号
	/// <summary>
	/// Slot n owns entries n*144 to n*144+143.
	/// </summary>
	public static sbyte[] m_DD = null;	//	ダイヤ
	/// <summary>
	/// Two entries per slot, n*2 and n*2+1, with -1 for none; the low 14 bits index FoBuild and bit
	/// 16384 is a flag.
	/// </summary>
	public static short[] m_afb;		//	2本のレールに対応したFoBuildのインデックス
	
	/// <summary>
	/// Replaces m_afb with a zeroed array, dropping all current references.
	/// </summary>
	public static void init_ary(){
		m_afb = new short [size()*2];
	}
	
	/// <summary>
	/// Returns the slot used, or -1 without changes when st is -1.
	/// </summary>
	public static int add(int st){
		int n,m,i,no;
		if (st==-1) return -1;
		
		for (n=0; n<size(); n++) if (isValid(n)==0) break;
		if (n==size()) resize(n+1);
		
		m_st[n] = (short)st;
		no = 0;
		m_no[n] = 0;
		// The new slot already counts with number 0, so a station's first slot gets 1; if its
		// other slots hold 1 and 3, it gets 4.
		for (m=0; m<size(); m++) if (isValid(m)!=0) if (m_st[m]==st) if (no<=m_no[m]) no = m_no[m] + 1;
		m_no[n] = (sbyte)no;
		
		for (i=0; i<23; i++) m_DD[n*144+i] = 0;
		m_DD[n*144+23] = 8;
		for (i=24; i<144; i++) m_DD[n*144+i] = 2;
		
		// getRI returns -1 for these until they are set.
		setFB(n, 0, -1);
		setFB(n, 1, -1);
		return n;
	}
	
	/// <summary>
	/// Chooses the slot in this order: fo if non-negative, the slot at the from cell, the slot at
	/// the to cell, or a new slot for st.
	/// </summary>
	public static int addFoBuild(byte yard, int st, int fo, int ri, int fz, int fy, int fx, int tz, int ty, int tx, int gym){
		int i2;
		
		if (st==-1) return -1;
		
		if (fo<0) fo = FoBuild.searchFoIndex(fz, fy, fx);
		if (fo==-1) fo = searchIndex(tz, ty, tx);
		if (fo==-1) fo = add(st);
		i2 = FoBuild.add(yard, fo, ri, fz, fy, fx, tz, ty, tx, gym);
		
		return i2;
	}
	
	/// <summary>
	/// m_no is not renumbered.
	/// </summary>
	public static void changeStation(int f, int t){
		int s;
		for (s=0; s<size(); s++) if (m_st[s]==f) m_st[s] = (short)t;
	}
	
	public static void copyDia(int n, sbyte[] sba){
		int i;
		for (i=0; i<144; i++) sba[i] = m_DD[n*144+i];		
	}
	
	public static int count(){
		int n;
		int c=0;
		for (n=size()-1; 0<=n; n--) if (isValid(n)!=0) c++;
		return c;
	}
	
	/// <summary>
	/// Grows the arrays when n is past the end instead of failing.
	/// </summary>
	public static sbyte getDD(int n, int t){
		if (size()<=n) resize(n+1);
		return m_DD[(n*144)+t];
	}
	
	public static int[] getRZYX(int n){
		return TUJLib.arrayadd(
			FoBuild.getRZYX(getFB(n, 0)),
			FoBuild.getRZYX(getFB(n, 1))
		);
	}
	
	public static int getGYM(int n){
		return FoBuild.getGYM_fi(n);
	}
	
	/// <summary>
	/// Returns int.MaxValue when station si has no valid slot.
	/// </summary>
	public static int getGYM_si(int si){
		int n;
		int gym=int.MaxValue;
		for (n=0; n<size(); n++) if (isValid(n)!=0) if (m_st[n]==si) if (FoBuild.getGYM_fi(n)<gym) gym = FoBuild.getGYM_fi(n);
		return gym;		
	}
	
	public static int getLength(int n){
		return FoBuild.getFormTotalLength(n);
	}
	public static long getLength_um(int n){
		return FoBuild.getFormTotalLength_um(n);
	}
	
	public static int getFB(int n, int p)	{	return m_afb[n*2+p];	}
	/// <summary>
	/// The rail is looked up by the low 14 bits, and the flag is toggled into the result; e.g. fb
	/// 16389 gives FoBuild.getRI(5) with bit 16384 toggled.
	/// </summary>
	public static int getRI(int n, int p)	{
		int fb = getFB(n, p);
		if (fb<0) return -1;
		int i2 = FoBuild.getRI(fb&16383);
		if ((fb&16384)!=0) i2 = i2 ^ 16384;
		return i2;
	}
	public static int getSt(int n)	{
		if (isValid(n)!=0) return m_st[n]; else return -1;
	}
	
	public static int getSt_fb(int fb){
		return getSt(FoBuild.getFo(fb));
	}
	
	public static int getValue(int n, int ym){
		return FoBuild.getValue_fi(n, ym);
	}
	
	public static int getValue_si(int si, int ym){
		int n;
		int value=0;
		for (n=0; n<size(); n++) if (m_st[n]==si) value += getValue(n, ym);
		return value;
	}
	
	/// <summary>
	/// Compares only the low 14 bits, so the flag is ignored.
	/// </summary>
	public static byte isUseRail(int n, int ri){
		if ((getRI(n, 0)&16383)==ri || (getRI(n, 1)&16383)==ri) return 1;
		return 0;
	}
	
	public static byte isValid(int i){
		if (i<0 || size()<=i) return 0;
		if (m_st[i]==-1)	return 0;
		else				return 1;
	}
	
	public static void pasteDia(int n, sbyte[] sba){
		int i;
		for (i=0; i<144; i++) m_DD[n*144+i] = sba[i];
	}
	
	/// <summary>
	/// Only m_st is cleared; the other arrays keep their contents until add reuses the slot.
	/// </summary>
	public static int remove(int n){
		int t;
		if (isValid(n)==0)	return -1;
		t = m_st[n];
		m_st[n] = -1;
		return t;
	}
	
	/// <summary>
	/// Unlike removeFoBuild_rail, the slot stays allocated; returns -1 unless bit 16384 is set.
	/// </summary>
	public static int remove_rail(int ri){
		int v = FoBuild.remove_rail(ri);
		if ((v&16384)==0) return -1;
		return getSt(v&16383);
	}
	
	public static int removeFoBuild(int fz, int fy, int fx, int tz, int ty, int tx){
		// 戻り値 上位／線路の向き 下位／形のインデックス　なければ-1
		int v = FoBuild.remove(fz, fy, fx, tz, ty, tx);
		// With bit 16384 set, the slot in the low bits is freed too.
		if ((v&16384)!=0) remove(v&16383);
		return v;
	}
	
	public static int removeFoBuild_rail(int ri){
		// 戻り値 上位／線路の向き 下位／形のインデックス　なければ-1
		int v = FoBuild.remove_rail(ri);
		if ((v&16384)!=0) remove(v&16383);
		return v;
	}
	
	/// <summary>
	/// All four arrays must grow together: 144 entries per slot for m_DD and 2 for m_afb.
	/// </summary>
	public static void resize(int i){
		m_st = TUJLib.arrayresize(m_st, i, -1);
		m_no = TUJLib.arrayresize(m_no, i);
		m_DD = TUJLib.arrayresize(m_DD, i*144, 2);
		m_afb = TUJLib.arrayresize(m_afb, i*2);
	}
	
	/// <summary>
	/// Scans down from the last slot, skipping n, for a slot whose rail equals rib with bit 16384
	/// toggled, and returns that slot's other reference masked to 14 bits. For example, rib 7
	/// matches a rail 16391.
	/// </summary>
	public static int searchFoBuild(int rib, int n){
		int i;
		rib = rib^16384;
		
		for (i=(size()-1); 0<=i; i--){
			if (isValid(i)==0) continue;
			if (i==n) continue;
			if (getRI(i,0)==rib) return getFB(i, 1)<0 ? -1 : getFB(i, 1)&16383;
			if (getRI(i,1)==rib) return getFB(i, 0)<0 ? -1 : getFB(i, 0)&16383;
		}
		return -1;
	}
	
	public static int searchIndex_rib(int rib, int n){
		return FoBuild.getFI(searchFoBuild(rib, n));
	}
		
	public static int searchIndex(int z, int y, int x){
		return FoBuild.searchFoIndex(z, y, x);
	}
	
	public static int[] searchIndex(int y, int x){
		return FoBuild.searchFoIndex(y, x);
	}
	
	public static int[] searchIndex_gyx(int gy, int gx){
		return FoBuild.searchFoIndex_gyx(gy, gx);
	}
	
	public static int searchIndex_ri(int ri){
		int fb = FoBuild.searchIndex_ri(ri);
		if (0<=fb) return FoBuild.m_fo[fb&16383];
		return -1;		
	}

	/// <summary>
	/// Returns the first valid slot's result, or null.
	/// </summary>
	public static int[] searchFoBuild_Station(int sn){
		int n;
		
		for (n=0; n<size(); n++)
			if (isValid(n)!=0)
				if (m_st[n]==sn) return FoBuild.searchFoBuild_Form(n);
		return null;		
	}
	
	public static int searchStIndex(int y, int x){
		return getSt(searchIndex(-1, y, x));		
	}
	
	/// <summary>
	/// Uses only the first slot found.
	/// </summary>
	public static int searchStIndex_gyx(int gy, int gx){
		int[] fo = null;
		fo = searchIndex_gyx(gy, gx);
		if (fo.Length==0) return -1;
		return m_st[fo[0]];
	}
	
	public static void setFB(int n, int p, int v){
		m_afb[n*2+p] = (short)v;
	}
	
	public static int size()			{	return m_st.Length;	}
}
