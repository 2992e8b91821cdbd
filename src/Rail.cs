partial class Rail
{

	//レールを追加。
	//戻り値　配列の番号。-1なら失敗。
	public static int add(int typ, int spd, int fz, int fy, int fx, int tz, int ty, int tx)
	{
		// Checks the ends against the map limits and lets Antenna.move try the segment one way,
		// then the other. It then either lengthens a rail that already continues the same line or
		// stores a new one, and returns the rail index, or -1 when an end is beyond the map.
		int n1;
		// Only the upper limits of Y and X are compared; heights and negative coordinates are not
		// checked here.
		if (Map.getRYMax() < fy || Map.getRYMax() < ty || Map.getRXMax() < fx || Map.getRXMax() < tx) {
			return -1;
		}

		//複数のレールをつなげている場合は始点と終点を逆に。
		if (Antenna.move(fz, fy, fx, tz, ty, tx) < 0) 
			Antenna.move(tz, ty, tx, fz, fy, fx);		

		//ある配列を拡張。
		n1 = extend(typ, spd, fz, fy, fx, tz, ty, tx);
		// A non-negative result means an existing rail was stretched instead of a new one being
		// stored. Its moved end now meets other rails, so the connection slots at both its ends,
		// the forms that use it and the put list are refreshed. Codes -1, -2 and -3 all fall
		// through to add_main.
		if (n1 >= 0) {
			renewConnect(m_iFZ[n1], m_iFY[n1], m_iFX[n1]);
			renewConnect(m_iTZ[n1], m_iTY[n1], m_iTX[n1]);
			renewFormRIRP_rail(n1);
			renewPutList();
			return n1;
		}
		else {
			//それ以外は配列の追加。
			return add_main(typ, spd, fz, fy, fx, tz, ty, tx);
		}
	}

	//レールを追加。
	//CORE用。
	//戻り値　配列の番号。-1なら失敗。
	public static int add_main(int typ, int spd, int fz, int fy, int fx, int tz, int ty, int tx)
	{
		// Stores a rail without trying to merge it into a neighbour, and reuses the lowest free
		// slot before it grows the arrays.
		int n;	

		//有効でない最初のレールを探す。
		for (n = 0; n < size(); n++) {
			// A slot is free when isValid reports 0, which includes rails that erase has collapsed
			// to the same Y and X at both ends.
			if (isValid(n) != 0)
				continue;
			// When the loop runs off the end, n equals size() and resize(n + 1) grows every array
			// by one. resize refuses sizes of 16384 or more, and the call then returns -1.
			break;
		}

		//レールを追加。
		if (n == size() && resize(n + 1) == 0)
			return -1;

		//サイズを確認。
		checkSize();
		renewPutList();

		// Every endpoint field is written before getHeisoku runs, because it finds neighbours
		// through searchNext, which needs this rail to be valid and its ends in place.
		m_typ[n] = (sbyte)typ;
		m_spd[n] = (sbyte)spd;
		m_iFZ[n] = (short)fz;
		m_iFY[n] = fy;
		m_iFX[n] = fx;
		m_iTZ[n] = (short)tz;
		m_iTY[n] = ty;
		m_iTX[n] = tx;
		m_iHS[n] = (short)getHeisoku(n);
		// In m_iSS and m_iSE, -1 means no signal at that end. In m_iLenC, 0 means the length is
		// not yet computed, so length_cm fills it in on first use.
		m_iSS[n] = -1;
		m_iSE[n] = -1;
		m_iLenC[n] = 0;

		//接続を更新。
		renewConnect(fz, fy, fx);
		// Refreshes the connection slots of every rail with an end at either endpoint, this rail's
		// own slots included.
		renewConnect(tz, ty, tx);
		renewPutList();

		return n;
	}

	//信号を追加。
	public static int addSignal(int nb)
	{
		// Returns the signal already recorded at the end that nb selects. Only when that slot is
		// negative does it create one through Signal.add and record it.
		int n;
		n = getSignal(nb);
		if (n < 0) {
			n = Signal.add();
			setSignal(nb, n);
		}
		return n;
	}

	//配列をリサイズ。
	public static void checkSize()
	{
		// m_iLenC and m_ia4Con are not grown by every caller that resizes the main arrays, so they
		// are checked against size() here; they only ever grow.
		if (m_iLenC == null || m_iLenC.Length < size()) {
			m_iLenC = TUJLib.arrayresize(m_iLenC, size());
		}

		if (m_ia4Con == null || m_ia4Con.Length < size() * 4) {
			// Each rail needs four connection slots. New slots are filled with -2, which
			// getConnect treats as not yet computed.
			m_ia4Con = TUJLib.arrayresize(m_ia4Con, size() * 4, -2);
		}
	}





	//接続情報を消す。
	public static void clearCon(int n)
	{
		// Puts all four slots of rail n back to -2, so the next getConnect for either end
		// recomputes them.
		m_ia4Con[n * 4] = -2;
		m_ia4Con[n * 4 + 1] = -2;
		m_ia4Con[n * 4 + 2] = -2;
		m_ia4Con[n * 4 + 3] = -2;
	}

	//有効なレールの数を数える。
	public static int count()
	{
		int n;
		int c = 0;

		// Freed slots stay in the arrays, so this count can be less than size().
		for (n = size() - 1; n >= 0; n--) {
			if (isValid(n) != 0)
				c++;
		}

		return c;
	}

	//座標の向きとレールの角度の差。
	public static int diffAngleYX360(int y, int x, int n)
	{
		return TUJLib.diffAngle360(TUJLib.getAngleYX360(y, x), getAngleYX360(n));
	}

	//レール同士の角度の差。
	public static int diffAngleYX360(int n0, int n1)
	{
		return TUJLib.diffAngle360(getAngleYX360(n0), getAngleYX360(n1));
	}

	//指定した座標でレールを分割する。
	//戻り値　新しいレール（後半）の番号。-1なら失敗。
	public static int division(int n, int z, int y, int x)
	{
		// Splits rail n at (z, y, x): n keeps its start and now ends at the point, and a new rail
		// runs from the point to n's old end. Returns the new index, or -1 when n is invalid, the
		// point is at an end, or no slot can be had.
		int n2;

		if (isValid(n) == 0)
			return -1;

		//端では分けない。
		if (y == m_iFY[n] && x == m_iFX[n])
			return -1;
		// Only Y and X are compared, so a point over either end is refused at any height; a split
		// there would leave a piece with no horizontal length.
		if (y == m_iTY[n] && x == m_iTX[n])
			return -1;

		// The second half is stored while n still reaches its old end. The line number that
		// add_main computes for it is then replaced with n's.
		n2 = add_main(m_typ[n], m_spd[n], z, y, x, m_iTZ[n], m_iTY[n], m_iTX[n]);
		if (n2 < 0)
			return -1;
		m_iHS[n2] = m_iHS[n];

		// n is shortened only after n2 exists, and its cached length is cleared because it no
		// longer matches.
		m_iTZ[n] = (short)z;
		m_iTY[n] = y;
		m_iTX[n] = x;
		m_iLenC[n] = 0;
		m_iSS[n2] = -1;

		// Slots are refreshed at the cut point and at the far ends of both halves, since every
		// rail meeting there now has a different neighbour.
		renewConnect(z, y, x);
		renewConnect(m_iFZ[n], m_iFY[n], m_iFX[n]);
		renewConnect(m_iTZ[n2], m_iTY[n2], m_iTX[n2]);

		//終点の信号は後半のレールに移す。
		setSignal(n2, 1, m_iSE[n]);
		// n's end signal stood at the old end, which now belongs to n2, so it is copied to n2's
		// end slot and n's slot is cleared.
		setSignal(n, 1, -1);

		// Builder entries that use n look their rail up again from their stored endpoints, which
		// may now lie on n2. After that the forms using n are rebuilt.
		renewFoBuildRI_rail(n);
		renewFormRIRP_rail(n);

		return n2;
	}

	//指定した座標を通るレールをすべて分割する。
	public static void division(int z, int y, int x)
	{
		// Rails that already end at the point are refused by division and stay as they are.
		int n;
		int[] r = null;

		r = getAll_RZYX(z, y, x);
		if (r == null)
			return;
		for (n = 0; n < r.Length; n++) {
			division(r[n], z, y, x);
		}

		renewConnect(z, y, x);
	}

	//接続しているレールの速度が異なるか。
	public static byte isDifferentSpd(int z, int y, int x)
	{
		// Compares each rail end at the point with the first one. Speeds 2, 2 and 3 give 1; no
		// ends or a single end give 0.
		int n, spd;
		int[] r = null;

		r = getAll_StartEnd(z, y, x);
		if (r == null)
			return 0;

		// getAll_StartEnd adds 16384 for a T-end match, so the flag is masked off before indexing.
		spd = m_spd[r[0] & 16383];
		for (n = 1; n < r.Length; n++) {
			if (spd != m_spd[r[n] & 16383])
				return 1;
		}

		return 0;
	}

	//座標がレールの矩形内にあるか。
	public static byte isPointInRectangle_yx(int y, int x, int n)
	{
		return TUJLib.isPointInRectangle_yx(y, x, m_iFY[n], m_iFX[n], m_iTY[n], m_iTX[n]);
	}

	//同じ向きのレールがあれば延長する。
	//戻り値　延長したレールの番号。負なら延長できなかった。
	public static int extend(int typ, int spd, int fz, int fy, int fx, int tz, int ty, int tx)
	{
		// v is the new segment's direction, to minus from. It is passed to TUJLib.reduction in
		// place before extend_main compares it with existing rails.
		int[] v = null;
		int n;

		v = new int[3];
		v[0] = tz - fz;
		v[1] = ty - fy;
		v[2] = tx - fx;
		TUJLib.reduction(v);

		n = extend_main(v, typ, spd, fz, fy, fx, tz, ty, tx);
		// Only -1, meaning no single rail end at the from point, leads to a second try with the
		// ends swapped. -2 and -3 are returned as they are, and add then stores a new rail.
		if (n != -1)
			return n;

		//逆向きでも試す。
		return extend_main(v, typ, spd, tz, ty, tx, fz, fy, fx);
	}

	//始点で終わっているレールを終点まで延ばす。
	//戻り値　-1…端のレールがない、-2…向きが違う、-3…型か速度が違う。
	public static int extend_main(int[] v, int typ, int spd, int fz, int fy, int fx, int tz, int ty, int tx)
	{
		// Stretches the one rail that stops at the from point, so that end moves to the to point.
		// Returns the rail index on success.
		int n, nb;
		int[] r = null;

		r = getAll_StartEnd(fz, fy, fx);
		// Several ends at the point form a junction, which is not stretched.
		if (r == null || r.Length > 1)
			return -1;

		nb = r[0];
		n = nb & 16383;

		// Type and speed are tested before direction, so a rail that differs in both reports -3.
		if (typ != m_typ[n] || spd != m_spd[n])
			return -3;

		if (extend_check(v, nb) == 0)
			return -2;

		// The joined end stops being an end, so its signal and the antenna at the from point go
		// first.
		removeSignal(nb);
		Antenna.remove(fz, fy, fx);

		//終点にあるレールの兵站線を合わせる。
		r = getAll_StartEnd(tz, ty, tx);
		if (r != null && r.Length == 1) {
			Antenna.remove(tz, ty, tx);
			changeHeisoku(m_iHS[r[0] & 16383], m_iHS[n]);
		}

		// nb carries 16384 when the rail's T end is at the from point; then T moves to the to
		// point, otherwise F does.
		if ((nb & 16384) != 0) {
			m_iTZ[n] = (short)tz;
			m_iTY[n] = ty;
			m_iTX[n] = tx;
		} else {
			m_iFZ[n] = (short)tz;
			m_iFY[n] = ty;
			m_iFX[n] = tx;
		}

		setLenC(n, 0);
		length_cm(n);
		renewPutList();

		return n;
	}

	//延長できるか。
	public static byte extend_check(int[] v, int n)
	{
		// The flag is cleared first, so the candidate direction is always compared with the rail's
		// stored F-to-T vector, whichever end is being joined.
		n = n & 16383;

		if (TUJLib.compareVector(v, TUJLib.reduction(getVectorZYX(n))) == 0)
			return 0;

		//フォームビルダーが使っているレールは延長しない。
		if (FoBuild.searchIndex_Rail(n) != -1)
			return 0;

		// Returns 1 only when TUJLib.compareVector accepts the directions and no form builder
		// entry uses the rail.
		return 1;
	}

	//長さのキャッシュを設定。
	public static void setLenC(int n, int v)
	{
		// A missing or short cache is replaced by a fresh zeroed array rather than grown. Zero
		// means not computed, so length_cm recomputes the lost values on demand.
		if (m_iLenC == null || m_iLenC.Length <= n) {
			m_iLenC = new int[size()];
		}
		m_iLenC[n] = v;
	}

	//座標を通るレールの向きを16方位ですべて取得。
	public static int[] getAllAngle(int z, int y, int x)
	{
		// Each rail through the point adds its own bearing and the opposite one as 16-direction
		// values; a rail at 90 degrees adds the values for 90 and 270. Repeats are removed before
		// return.
		int n, d;
		int[] a = null;
		int[] r = null;

		r = getAll_RZYX(z, y, x);
		if (r == null)
			return null;
		a = new int[r.Length * 2];
		for (n = 0; n < r.Length; n++) {
			d = getAngleYX360(r[n]);
			a[n * 2] = TUJLib.getAngle16from360(d);
			a[n * 2 + 1] = TUJLib.getAngle16from360((d + 180) % 360);
		}

		return TUJLib.eraseRepeat(a);
	}

	//縦横の角度のレールを擦る差分ベクトル。
	public static int[] getAllDVYX(int ri)
	{
		int[] a;
		a = new int[4];
		a[0] = getVectorY(ri);
		a[1] = getVectorX(ri);
		a[2] = -a[0];
		a[3] = -a[1];
		return a;
	}

	//擦っている差分ベクトル。
	public static int[] getAllDVYX(int z, int y, int x)
	{
		// Lists, as flat y, x pairs, the Y/X steps that leave the point along each rail through
		// it. Returns an empty array, not null, when no rail passes.
		int[] n, a;
		int i;

		int n1;

		n = null;
		n = getAll_RZYX(z, y, x);
		a = new int[0];
		if (n == null)
			return a;

		for (i = 0; i < n.Length; i++) {
			n1 = n[i];
			// A rail whose T end is at the point adds only its backward step, a rail whose F end
			// is there only its forward step, and a rail passing through adds both. For a rail
			// from (0,0) to (0,10), the point (0,10) gives only (0,-10).
			if (isEnd(n1, z, y, x) == 0) {
				a = TUJLib.arrayadd(a, getVectorY(n1));
				a = TUJLib.arrayadd(a, getVectorX(n1));
			}
			if (isStart(n1, z, y, x) == 0) {
				a = TUJLib.arrayadd(a, -getVectorY(n1));
				a = TUJLib.arrayadd(a, -getVectorX(n1));
			}
		}

		return TUJLib.eraseRepeatN(a, 2);
	}

	//領域内をとおるレール。
	//地図座標。
	public static int[] getAll_Region(int fy, int fx, int ty, int tx, int lo, int hi)
	{
		// Gathers the rails that cross each of the rectangle's four edges with a crossing height
		// in lo..hi. TUJLib.getManyList then combines the four lists.
		int[] n = null;
		//横。
		n = getAll_Cross(fy, fx, ty, fx, lo, hi);
		n = TUJLib.arrayadd(n, getAll_Cross(fy, fx, fy, tx, lo, hi));
		n = TUJLib.arrayadd(n, getAll_Cross(fy, tx, ty, tx, lo, hi));
		n = TUJLib.arrayadd(n, getAll_Cross(ty, fx, ty, tx, lo, hi));

		return TUJLib.getManyList(n, 2);
	}

	//領域内をとおるレール。
	//地図座標。
	public static int[] getAll_Region(int fy, int fx, int ty, int tx)
	{
		int[] n = null;
		//横。
		n = getAll_Cross(fy, fx, ty, fx);
		n = TUJLib.arrayadd(n, getAll_Cross(fy, fx, fy, tx));
		n = TUJLib.arrayadd(n, getAll_Cross(fy, tx, ty, tx));
		n = TUJLib.arrayadd(n, getAll_Cross(ty, fx, ty, tx));

		return TUJLib.getManyList(n, 2);
	}


	//指定した座標上を通っているレールを調べる。
	public static int[] getAll_RZYX(int z, int y, int x)
	{
		// Keeps rails whose Y/X line holds the point and whose rounded height there equals z,
		// scanning from the highest index down. Returns null when none match.
		int n;
		int[] r = null;

		r = null;
		for (n = size() - 1; n >= 0; n--) {
			if (isValid(n) == 0)
				continue;

			if (isPointOnLine(n, z, y, x) != 0) 
				r = TUJLib.arrayadd(r, n);

		}

		return r;
	}

	public static int[] getAll_RZYX(int[] zyx)
	{
		return getAll_RZYX(zyx[0], zyx[1], zyx[2]);
	}

	//RYXを調べる。
	public static int[] getAll_RYX(int y, int x)
	{
		// Height is ignored here. The size() buffer is trimmed to the hits, or null is returned
		// when there are none.
		int[] a;
		int n, r;

		a = new int[size()];
		r = 0;
		for (n = 0; n < size(); n++) {
			if (isValid(n) == 0)
				continue;

			if (isPointOnLine(n, y, x) != 0) {
				a[r] = n;
				r++;
			}
		}

		if (r == 0)
			return null;

		return TUJLib.arrayresize(a, r);
	}

	//始点終点を調べる。
	public static int[] getAll_StartEnd(int y, int x)
	{
		// A match is stored as the rail index for an F end and as the index plus 16384 for a T
		// end. The else-if records each rail once.
		int[] a;
		int n, r;

		a = new int[size()];
		r = 0;
		for (n = 0; n < size(); n++) {
			if (isValid(n) == 0)
				continue;

			if (isStart(n, y, x) != 0) {
				a[r] = n;
				r++;
			} else if (isEnd(n, y, x) != 0) {
				a[r] = n + 16384;
				r++;
			}
		}

		if (r == 0)
			return null;

		return TUJLib.arrayresize(a, r);
	}

	//始点終点を調べる。
	public static int[] getAll_StartEnd(int z, int y, int x)
	{
		int n;
		int[] a = null;

		a = null;
		for (n = 0; n < size(); n++) {
			if (isValid(n) == 0)
				continue;

			if (isStart(n, z, y, x) != 0) {
				a = TUJLib.arrayadd(a, n);
			} else if (isEnd(n, z, y, x) != 0) {
				a = TUJLib.arrayadd(a, n + 16384);
			}
		}

		return a;
	}

	//始点終点を調べる。
	public static int[] getAll_StartEnd(int[] zyx)
	{
		return getAll_StartEnd(zyx[0], zyx[1], zyx[2]);
	}

		
	//ある領域内の、直線と交差するレール。
	public static int[] getAll_Cross(int fy, int fx, int ty, int tx, int lo, int hi)
	{
		// Keeps rails whose Y/X line crosses the segment and whose height at the crossing lies
		// within lo..hi inclusive.
		int n; 
		long[] d = null;
		int[] a;
		int r;
		int z;

		a = new int[size()];
		r = 0;
		for (n = 0; n < size(); n++) {
			if (isValid(n) == 0)
				continue;		

			d = TUJLib.getCrossOfSegment(fy, fx, ty, tx, m_iFY[n], m_iFX[n], m_iTY[n], m_iTX[n]);

			if (d != null) {
				// The crossing's Y and X are taken as d[1]/d[0] and d[2]/d[0] with integer
				// division, and getZ gives the rail's rounded height there.
				z = getZ(n, (int)(d[1] / d[0]), (int)(d[2] / d[0]));
				if (lo <= z && z <= hi) {
					a[r] = n;
					r++;
				} 
			}
		}

		return TUJLib.arrayresize(a, r);
	}

	//ある領域内の、直線と交差するレール。
	public static int[] getAll_Cross(int fy, int fx, int ty, int tx)
	{
		int n; 
		int[] a;
		int r;

		a = new int[size()];
		r = 0;
		for (n = 0; n < size(); n++) {
			if (isValid(n) == 0)
				continue;		

			if (TUJLib.getCrossOfSegment(fy, fx, ty, tx, m_iFY[n], m_iFX[n], m_iTY[n], m_iTX[n]) != null) {
				a[r] = n;
				r++;
			}
		}

		return TUJLib.arrayresize(a, r);
	}

	//コストを計算する。
	public static int getCost(int typ)
	{
		// Cost is the square of the type, so type 0 costs 0 and type 1 costs 1.
		return (typ * typ);
	}

	//指定した座標と直線の交差。
	public static int[] getCrossOfSegment(
		int n, 
		int fy, int fx, int ty, int tx)
	{
		long[] D = null;
		int[] r = null;

		D = TUJLib.getCrossOfSegment(
			m_iFY[n], m_iFX[n], m_iTY[n], m_iTX[n],
			fy, fx, ty, tx);
		if (D == null) {
			return null;
		} else {
			r = new int[2];
			// The long quotients are truncated toward zero before narrowing to int.
			r[0] = (int)(D[1] / D[0]);
			r[1] = (int)(D[2] / D[0]);
		}		

		return r;
	}
	
	//メッシュをとおる直線。
	public static int[] getCrossM(int n, int my, int mx)
	{
		// Returns where rail n crosses the border of mesh cell (my, mx) as {y0, x0, y1, x1}, or
		// null.
		int[] r = null;
		int FY, FX, TY, TX;

		// The cell spans my * m_ms to (my + 1) * m_ms in Y, and likewise in X.
		FY = my * Map.m_ms;
		FX = mx * Map.m_ms;
		TY = (my + 1) * Map.m_ms;
		TX = (mx + 1) * Map.m_ms;

		r = getCrossOfSegment(n, FY, FX, FY, TX);
		r = TUJLib.arrayadd(r, getCrossOfSegment(n, FY, FX, TY, FX));
		r = TUJLib.arrayadd(r, getCrossOfSegment(n, FY, TX, TY, TX));
		r = TUJLib.arrayadd(r, getCrossOfSegment(n, TY, FX, TY, TX));

		r = TUJLib.eraseRepeat2(r);
		// After duplicates are removed, exactly four ints (two distinct points) must remain;
		// anything else, such as a single crossing, gives null.
		if (r == null || r.Length != 4) {
			return null;
		} 

		return r;
	}

	//メッシュをとおるレールを一度に取得する。
	public static int[] getAllM(int my, int mx, byte be)
	{
		// Candidates come from the whole short height range and are then filtered by isElevated.
		// The result is null only when getAllM found nothing at all.
		int[] a = null;
		int[] a2 = null;

		a = getAllM(my, mx, short.MinValue, short.MaxValue);
		if (a == null) {
			return null;
		} 
		
		a2 = new int[0];
		for (int i = 0; i < a.Length; i++) {
			if (isElevated(a[i]) == be) {
				a2 = TUJLib.arrayadd(a2, a[i]);
			}
		}
		return a2;
	}

	//メッシュをとおるレールを一度に取得する。
	public static int[] getAllM(int my, int mx, int lo, int hi)
	{
		// Keeps only candidates that cross the cell border at two distinct points, as getCrossM
		// requires.
		int[] n, r;
		int i;

		n = null;
		n = getAllM_main(my, mx, lo, hi);
		r = new int[0];
		for (i = 0; i < n.Length; i++) {
			if (getCrossM(n[i], my, mx) != null) {
				r = TUJLib.arrayadd(r, n[i]);
			}
		}

		return r;
	}

	//getAllMの改良版。含まれていないレールも取得してしまう。
	public static int[] getAllM_main(int my, int mx, int lo, int hi)
	{
		return getAll_Region(
			my * Map.m_ms, mx * Map.m_ms,
			my * Map.m_ms + Map.m_ms, mx * Map.m_ms + Map.m_ms, lo, hi);
	}

	//矩形内をとおるレールを取得。
	public static int[] getAllR(int fy, int fx, int ty, int tx, byte be)
	{
		// Scans from the highest index down. A rail must be valid, have elevation be, and be
		// placed in the rectangle by TUJLib.isLineInRectangle2_yx. Returns an empty array when
		// none qualify.
		int i;
		int[] a;

		a = new int[0];
		for (i = size() - 1; i >= 0; i--) {
			if (isValid(i) == 0)
				continue;

			if (isElevated(i) != be) 
				continue;

			if (isLineInRectangle2_yx(i, fy, fx, ty, tx) != 0) {
				a = TUJLib.arrayadd(a, i);
			}
		}

		return a;
	}

	//getAllRRは地面高架向け。
	public static int[] getAllR(int y, int x, byte be)
	{
		int i;
		int[] a;

		a = new int[0];
		for (i = size() - 1; i >= 0; i--) {
			if (isValid(i) == 0)
				continue;

			if (isElevated(i) != be) 
				continue;

			if (isPointOnLine(i, y, x) != 0) {
				a = TUJLib.arrayadd(a, i);
			}
		}

		return a;
	}


	//矩形内と線の交差。
	//地図座標。
	public static byte isLineInRectangle2_yx(int n, int fy, int fx, int ty, int tx)
	{
		return TUJLib.isLineInRectangle2_yx(m_iFY[n], m_iFX[n], m_iTY[n], m_iTX[n], fy, fx, ty, tx);
	}

	//角度を取得。水平方向からの。
	public static float getAngle(int n)
	{
		return TUJLib.getAngle(getVectorY(n), getVectorX(n));
	}

	//Z方向の角度を取得。
	public static float getAngleZ(int nb)
	{
		// Angle of the height change against the rail's 3D length in centimetres.
		return TUJLib.getAngle(getVectorZ(nb), length_cm(nb));
	}

	//角度を取得。北を0゜としてn°。
	public static int getAngleYX360(int n, int y, int x)
	{
		// getVectorYX reverses the vector when (y, x) is the rail's T end, so the bearing points
		// away from that end.
		return TUJLib.getAngleYX360(getVectorYX(n, y, x));
	}

	//角度を取得。北を0゜としてn°。
	public static int getAngleYX360(int n, int[] yx)
	{
		return TUJLib.getAngleYX360(getVectorYX(n, yx));
	}
	
	//角度を取得。北を0゜としてn°。
	public static int getAngleYX360(int n)
	{
		return TUJLib.getAngleYX360(getVectorYX(n));
	}

	//より正確な浮動小数で。小数点表現。
	public static float getAngleYX360f(int n)
	{
		return TUJLib.getAngleYX360f(getVectorYX(n));
	}

	//アンテナの取得。
	public static int getAntenna(int nb)
	{
		// Looks up the antenna at the far end of nb, so the flag decides which end is checked.
		return Antenna.searchIndex(getEndRZYX(nb));
	}

	//フォームを分解。
	public static int[] getFormRZYX(int fo)
	{
		int[] n = null;
		n = getPosRZYX_um_Form(fo, 0);
		return TUJLib.arrayadd(n, getPosRZYX_um_Form(fo, 1));
	}
	public static int[] getFormRZYX(int z, int y, int x)
	{
		return getFormRZYX(FoBuild.searchFoIndex(z, y, x));
	}

	//指定したレールの兵站線を調べる。
	public static int getHS(int rn)
	{
		return m_iHS[rn & 16383];
	}

	//最高制限速度。
	public static int getMaxSP_km(int n)
	{
		// Stored speed counts steps of 50 km/h; a value of 2 gives 100.
		return m_spd[n] * 50;
	}

	//縦横をメッシュ番号に変換。
	public static int[] toMYX(int[] a)
	{
		// Changes the array it is given and returns that same array; integer division truncates
		// toward zero.
		a[0] /= Map.m_ms;
		a[1] /= Map.m_ms;
		return a;
	}

	//兵站線を調べる。
	public static int getHeisoku(int n)
	{
		// Takes a line number from the rails that continue this one in each direction, skipping
		// any neighbour that Form.searchIndex_ri places in a form. If both sides supply one, the
		// backward side's line is renamed to the forward one. Returns -1 when neither side
		// supplies one.
		int hs = -1;
		int tmp;

		//正向きで調べる。
		tmp = searchNext(n);
		// searchNext is negative at a dead end, at a junction or for an invalid rail, so that side
		// adds nothing.
		if (tmp >= 0) {
			tmp = tmp & 16383;
			//フォームはレールを引き継がない。
			if (Form.searchIndex_ri(tmp) < 0) {
				hs = m_iHS[tmp];
			}
		}

		//逆向きで調べる。
		tmp = searchNext(n ^ 16384);
		// n ^ 16384 flips the direction, so the search leaves from the rail's other end.
		if (tmp >= 0) {
			tmp = tmp & 16383;
			//フォームはレールを引き継がない。
			if (Form.searchIndex_ri(tmp) < 0) {
				if (hs != -1) {
					changeHeisoku(m_iHS[tmp], hs);
				} else {
					hs = m_iHS[tmp];
				}
			}
		}

		return hs;
	}

	//制限速度取得。
	public static int getSpd(int n)
	{
		return m_spd[n & 16383];
	}

	//レールを削除。ただし始点と終点を取得しておく。
	public static int[] erase(int n)
	{
		// Returns the six endpoint coordinates, F then T, each as Z, Y, X. They are read before
		// the rail is taken out of stations and cleared.
		int[] a = null;

		n = n & 16383;
		a = new int[6];
		a[0] = m_iFZ[n];
		a[1] = m_iFY[n];
		a[2] = m_iFX[n];
		a[3] = m_iTZ[n];
		a[4] = m_iTY[n];
		a[5] = m_iTX[n];

		//ステーションから削除。
		Station.remove_rail(n);

		// Setting Y and X to -1 at both ends leaves no horizontal length, so isValid reports 0 and
		// add_main may reuse the slot. Type, speed, height, line and signals stay as they were.
		m_iTX[n] = -1;
		m_iTY[n] = -1;
		m_iFX[n] = -1;
		m_iFY[n] = -1;
		setLenC(n, 0);
		renewPutList();

		return a;
	}
	public static void erase(int[] a)
	{
		int i;
		if (a == null)
			return;

		for (i = 0; i < a.Length; i++) {
			erase(a[i]);
		}
	}

	//接続する兵站線を調べて設定する。
	public static int eraseHeisoku(int my, int mx)
	{
		int[] n = null;
		n = searchMP(my, mx);
		if (n == null) {
			return -1;
		}
		return eraseHeisoku(n[0]);

	}

	//接続するレールの兵站線を調べて設定する。
	public static int eraseHeisoku(int n)
	{
		int i;
		int hs;

		// Clears the line number of every valid rail on n's line and drops the signals and
		// antennas next to each. It then rebuilds numbers from numbered neighbours and returns the
		// old number.
		hs = m_iHS[n];
		for (i = 0; i < size(); i++) {
			if (isValid(i) == 0)
				continue;

			if (m_iHS[i] == hs) {
				setHS(i, -1);

				//アンテナと信号。
				eraseSignalAntenna(i);
			}
		}

		//兵站線を調べて繋げる。
		byte b;
		// Passes repeat until one assigns nothing. Each assignment turns a -1 into a number and
		// none is reset here, so the loop ends; rails with no numbered neighbour keep -1.
		b = 1;
		while (b != 0) {
			b = 0;
			for (i = 0; i < size(); i++) {
				if (m_iHS[i] == -1) {
					m_iHS[i] = (short)getHeisoku(i);
					if (m_iHS[i] != -1)
						b = 1;
				}
			}
		}

		return hs;
	}

	//信号も消す。
	public static void eraseSignalAntenna(int n)
	{
		int r;

		r = searchNext(n);
		if (r >= 0) {
			eraseSignalAntenna_main(n, r);
		}

		r = searchNext(n ^ 16384);
		if (r >= 0) {
			eraseSignalAntenna_main(n ^ 16384, r);
		}
	}
	public static byte eraseSignalAntenna(int z, int y, int x)
	{
		Antenna.remove(z, y, x);
		return removeSignal(z, y, x);
	}
	public static void eraseSignalAntenna_main(int nb, int tb)
	{
		// Flipping the flag makes getSignal read the opposite slot, so each call removes the
		// signal at the end facing away from the rail's named start. Then the antenna at nb's
		// start is removed.
		removeSignal(nb ^ 16384);
		removeSignal(tb ^ 16384);
		Antenna.remove(getStartZYX(nb));
	}

	//前後のレールを調べて、兵站線があれば変更する。
	public static void changeHeisoku(int f, int t)
	{
		int i;

		// Scans every slot, freed ones included. Each rename goes through setHS, which rebuilds
		// the put list.
		for (i = 0; i < size(); i++) {
			if (m_iHS[i] == f) {
				setHS(i, t);
			}
		}
	}
	//最初は同じ番号でもよい。
	//o…前のレール。
	public static void changeHeisokuOne(int f, int t, int o)
	{
		int n;
		int indx0;
		int tmp;
		byte b;

		// Walks from rail f along single continuations and sets each rail to line t. The next rail
		// is whichever neighbour is not o, the rail just left. The walk stops at a dead end or
		// junction, at a rail whose far end has an antenna, or on returning to the first rail.
		f = f & 16383;
		o = o & 16383;
		indx0 = f;

		tmp = m_iHS[f];
		do {
			setHS(f, t);

			//うしろ。
			n = searchNext(f);
			// If the forward neighbour is the rail just left, the walk turns and leaves through
			// the other end.
			if ((n & 16383) == o) {
				b = 1;
			} else {
				b = 0;
			}

			o = f;
			//うしろが前のレールなら逆向きに進む。
			if (b != 0) {
				f = searchNext(f | 16384);
			} else {
				f = n;
			}
			
			if (f < 0)
				break;

			//ステーションで切る。
			if (getAntenna(f) != -1)
				break;

			f = f & 16383;

		} while (indx0 != f);
	}
	/// <summary>
	/// If a forward neighbour exists, a walk heads away from o. If a backward one exists, f's old
	/// number is put back and a walk heads away from n. With no neighbours, only f changes.
	/// </summary>
	public static void changeHeisokuOne(int f, int t)
	{
		int tmp;
		int n, o;

		tmp = m_iHS[f];
		n = searchNext(f);
		o = searchNext(f ^ 16384);
		if (n >= 0) {
			changeHeisokuOne(f, t, o);
		}
		if (o >= 0) {
			setHS(f, tmp);
			changeHeisokuOne(f, t, n);
		}
		if (n < 0 && o < 0) {
			setHS(f, t);
		}
	}

	//接続先を取得。未計算なら再計算する。
	public static int getConnect(int n, byte b, int i)
	{
		// Reads m_ia4Con at n * 4 + b * 2 + i, where -1 means no rail and other values are rail
		// indexes with an end flag. A -2 slot is computed first.
		int tmp;
		int idx;
		idx = n * 4 + i;

		if (b != 0)
			idx += 2;

		if (m_ia4Con[idx] != -2) {
			tmp = m_ia4Con[idx];
			return tmp;
		}

		renewConnect(n, b);

		// renewConnect writes both slots of that end in every branch, so the second call finds no
		// -2 and returns at once.
		return getConnect(n, b, i);
	}

	public static int getConnect(int nb, int i)
	{
		byte b;
		if ((nb & 16384) != 0) {
			b = 1;
		} else {
			b = 0;
		}

		return getConnect(nb & 16383, b, i);
	}

	//昔の名称。
	public static int getIndex(int fz, int fy, int fx, int tz, int ty, int tx)
	{
		// Finds a rail through both points. If its F end differs from the from point, the rail is
		// reversed in place, so its stored direction then runs from the first point to the second.
		int n;

		n = searchIndex(fz, fy, fx, tz, ty, tx);
		if (m_iFZ[n] != fz || m_iFY[n] != fy || m_iFX[n] != fx)
			Rail.reverse(n);

		return n;
	}

	//タテ、ヨコ、奥行き。
	public static int[] getPosRZYX(int nb, int l)
	{
		return TUJLib.addVector(getStartZYX(nb), getVectorZYX(nb), l);
	}
	//高さ、タテ、ヨコ。
	//cm
	public static int getPosRZ(int nb, int l)
	{
		if (isValid(nb) == 0)
			return 0;

		// Linear interpolation done in long so the product cannot overflow int. Start 100, vector
		// 300, length 500 and l 250 give 100 + 300 * 250 / 500 = 250. An invalid rail gives 0.
		return (int)(
			getSZ(nb) + 
			(long)getVectorZ(nb) * l / length_cm(nb));
	}

	//cm
	//nb ビットあり
	public static int getPosRY(int nb, int l)
	{
		if (isValid(nb) == 0)
			return 0;

		return (int)(
			getSY(nb) + 
			(long)getVectorY(nb) *
			l / length_cm(nb));
	}

	//cm
	public static int getPosRX(int nb, int l)
	{
		if (isValid(nb) == 0)
			return 0;

		return (int)(
			getSX(nb) + 
			(long)getVectorX(nb) *
			l / length_cm(nb));
	}

	//縦、横の座標
	//戻り値　0～の長い数。
	//メートルではない。
	public static int[] getPosRZYX_um(int nb, long p)
	{
		// p is divided by 1.8e6, the factor length_um applies to centimetres, which brings it back
		// to the scale of length_cm before the vector is added.
		return TUJLib.addVector(getStartZYX(nb), getVectorZYX(nb), (float)((float)p / 1.8e6));
	}
	public static float[] getPosRZYXf_um(int nb, long p)
	{
		return TUJLib.addVector_f(getStartZYX(nb), getVectorZYX(nb), (float)((float)p / 1.8e6));
	}
	public static float getPosRZf_um(int nb, long p)
	{
		float[] fa = null;
		fa = getPosRZYXf_um(nb, p);
		return fa[0];
	}
	
	//フォームのb番の縦横の座標取得）
	//戻り値　0～の長い数。
	//メートルではない。
	public static int[] getPosRZYX_um_Form(int fi, int i)
	{
		return getPosRZYX_um(Form.getRI(fi, i), 0);
	}

	//縦横の座標
	public static int[] getPosRYX(int nb, int l)
	{
		return TUJLib.addVector(getStartRYX(nb), getVectorYX(nb), l);
	}
	public static float[] getPosRYXf(int nb, float l)
	{
		return TUJLib.addVector_f(getStartRYX(nb), getVectorYX(nb), l);
	}

	//Z座標を調べる。
	public static int getPosZ(int nb, int l)
	{
		int s, lc, e;
		s = getSZ(nb);
		e = getEZ(nb);
		lc = length_cm(nb & 16383);

		// Start height 0, end height 30, l 100 on a 300 cm rail give 0 + 30 * 100 / 300 = 10.
		l = s + (int)(((double)(float)e - (double)(float)s) * (float)l / (float)lc);

		return l;
	}

	//座標から長さを逆算。
	//ただし厳密には、長さは平面の長さではないから、誤差が生じる。
	public static int getPos_cm(int nb, int z, int y, int x)
	{
		int[] a = null;

		a = getStartZYX(nb);
		if (a == null) {
			return -1;
		}
		return TUJLib.getLength(a[0], a[1], a[2], z, y, x);
	}
	public static int getPos_cm_yx(int nb, int y, int x)
	{
		// The height comes from getZ at (y, x), so the point lies on the rail's slope.
		return getPos_cm(nb, getZ(nb & 16383, y, x), y, x);
	}

	//ある点から、レールの始点がどれだけ離れているか。
	public static int getPos_h_cm(int nb, int y, int x)
	{
		int[] a = null;

		a = getStartRYX(nb);
		if (a == null) {
			return -1;
		}
		return TUJLib.getLength(a[0], a[1], y, x);
	}

	//座標から長さを逆算。ショートメートル単位。
	//ただし厳密には、長さは平面の長さではないから、誤差が生じる。
	public static long getPos_um(int nb, int z, int y, int x)
	{
		int[] a = null;

		a = new int[3];
		a[0] = z;
		a[1] = y;
		a[2] = x;

		return getPos_um(nb, a);
	}
	public static long getPos_um(int nb, int[] zyx)
	{
		int[] a = null;

		a = getStartZYX(nb);
		if (a == null) {
			return -1;
		}
		// The float distance is scaled by 1.8e6 into the unit of length_um; an invalid rail gives
		// -1.
		return (long)(TUJLib.getLength_f(a, zyx) * 1.8e6);
	}
	public static long getPos_um_ryx(int nb, int y, int x)
	{
		return getPos_um(nb, getZ(nb & 16383, y, x), y, x);
	}

	//メッシュの中に直線が入る部分だけを取得。
	public static int[] getPosR_M(int n, int my, int mx)
	{
		int[] R;
		long[] D = null;

		R = null;
		// Builds {z0, y0, x0, z1, y1, x1} from the first two crossings that TUJLib.getCrossOfRect
		// reports between rail n and the cell.
		D = TUJLib.getCrossOfRect((my) * Map.m_ms, (mx) * Map.m_ms, (my + 1) * Map.m_ms, (mx + 1) * Map.m_ms, m_iFY[n], m_iFX[n], m_iTY[n], m_iTX[n]);
		R = new int[6];
		R[1] = (int)(D[1] / D[0]);
		R[2] = (int)(D[2] / D[0]);
		R[4] = (int)(D[4] / D[3]);
		R[5] = (int)(D[5] / D[3]);
		// If the first two crossings round to the same point and a third is present, the third
		// becomes the second end.
		if (R[1] == R[4] && R[2] == R[5] && D.Length > 6) {
			R[4] = (int)(D[7] / D[6]);
			R[5] = (int)(D[8] / D[6]);
		}

		R[0] = getZ(n, R[1], R[2]);
		R[3] = getZ(n, R[4], R[5]);

		return R;
	}

	//cm。
	public static int[] getPosM_cm(int n, int my, int mx)
	{
		int[] R;
		int[] A;

		R = null;
		A = new int[2];
		R = getPosR_M(n, my, mx);
		A[0] = getPos_cm(n, R[0], R[1], R[2]);
		A[1] = getPos_cm(n, R[3], R[4], R[5]);

		return A;
	}
	//um。
	public static long[] getPosM_um(int n, int my, int mx)
	{
		int[] R;
		long[] A;

		R = null;
		A = new long[2];
		R = getPosR_M(n, my, mx);
		A[0] = getPos_um(n, R[0], R[1], R[2]);
		A[1] = getPos_um(n, R[3], R[4], R[5]);

		return A;
	}


	//メッシュの中にあるレールの端の座標。
	public static int[] getPosMC(int n, int my, int mx)
	{
		int[] R = null;
		int[] A = null;

		R = getPosR_M(n, my, mx);
		if (R == null) {
			return null;
		}
		
		A = new int[3];
		// Midpoint of the piece inside the cell, with each coordinate averaged by integer
		// division.
		A[0] = (R[0] + R[3]) / 2;
		A[1] = (R[1] + R[4]) / 2;
		A[2] = (R[2] + R[5]) / 2;

		return A;
	}
	//cm
	public static int getPosMC_cm(int n, int my, int mx)
	{
		int[] A = null;

		A = getPosM_cm(n, my, mx);
		if (A == null)
			return -1;
		return (A[0] + A[1]) / 2;
	}
	//um。
	public static long getPosMC_um(int n, int my, int mx)
	{
		long[] A = null;

		A = getPosM_um(n, my, mx);
		if (A == null)
			return -1;
		return (A[0] + A[1]) / 2;
	}


	//終点を取得。
	public static int[] getEndZYX(int nb)
	{
		// T for a plain index, F when 16384 is set; unlike the start getters, validity is not
		// checked.
		int[] a = null;
		a = new int[3];
		int n = nb & 16383;
		if ((nb & 16384) == 0) {
			a[0] = m_iTZ[n];
			a[1] = m_iTY[n];
			a[2] = m_iTX[n];
		} else {
			a[0] = m_iFZ[n];
			a[1] = m_iFY[n];
			a[2] = m_iFX[n];
		}
		return a;
	}

	//指定したベクトルを持つレールを探す。
	public static int getRB_rzyxwv(int z, int y, int x, int w, int v)
	{
		// Exact vector match: (w, v) returns the rail flagged with 16384, (-w, -v) returns it
		// plain. Parallel rails of another length do not match. Returns -1 when nothing matches.
		int[] n = null;
		int ri, tmp;
		n = getAll_RZYX(z, y, x);
		if (n == null)
			return -1;
		for (ri = 0; ri < n.Length; ri++) {
			tmp = n[ri];
			if (getVectorY(tmp) == w && getVectorX(tmp) == v) {
				return (tmp | 16384);
			} 
			if (getVectorY(tmp) == -w && getVectorX(tmp) == -v) {
				return tmp;
			}
		}
		return -1;
	}

	//前から終わりまで。または後ろから終わりまで。
	//um。
	public static long getRP(int nbr, long rp)
	{
		// With the flag set, the position is measured from the T end instead. A 500 cm rail is
		// 900000000 units long, so rp 100000000 becomes 800000000.
		if ((nbr & 16384) == 0)
			return rp;
		return length_um(nbr & 16383) - rp;
	}

	//メッシュの中心での位置を求める。
	public static long getRP_MYX(int n, int y, int x)
	{
		long rp;
		rp = getPos_um_ryx(n, y * Map.m_ms + Map.m_ms / 2, x * Map.m_ms + Map.m_ms / 2);
		return rp;
	}

	//始点を調べる。
	public static int[] getStartZYX(int n, byte b)
	{
		// b non-zero returns T, otherwise F; an invalid rail gives null.
		int[] a = null;
		if (isValid(n) == 0)
			return null;
		a = new int[3];
		if (b != 0) {
			a[0] = m_iTZ[n];
			a[1] = m_iTY[n];
			a[2] = m_iTX[n];
		} else {
			a[0] = m_iFZ[n];
			a[1] = m_iFY[n];
			a[2] = m_iFX[n];
		}
		return a;
	}

	//始点を調べる。シングル
	public static int[] getStartZYX(int nb)
	{
		byte b;
		if ((nb & 16384) != 0) {
			b = 1;
		} else {
			b = 0;
		}
		return getStartZYX(nb & 16383, b);
	}

	//終点を調べる。
	public static int[] getEndRZYX(int nb)
	{
		return getStartRZYX(nb ^ 16384);
	}

	//始点を調べる。
	public static int[] getStartRZYX(int n, byte b)
	{
		int[] a = null;
		if (isValid(n) == 0)
			return null;
		a = new int[3];
		if (b != 0) {
			a[0] = m_iTZ[n];
			a[1] = m_iTY[n];
			a[2] = m_iTX[n];
		} else {
			a[0] = m_iFZ[n];
			a[1] = m_iFY[n];
			a[2] = m_iFX[n];
		}
		return a;
	}

	//始点を調べる。シングル
	public static int[] getStartRZYX(int nb)
	{
		byte b;
		if ((nb & 16384) != 0) {
			b = 1;
		} else {
			b = 0;
		}
		return getStartRZYX(nb & 16383, b);
	}

	//始点を調べる。
	public static int[] getStartRYX(int n, byte b)
	{
		int[] a = null;
		if (isValid(n) == 0)
			return null;
		a = new int[2];
		if (b != 0) {
			a[0] = m_iTY[n];
			a[1] = m_iTX[n];
		} else {
			a[0] = m_iFY[n];
			a[1] = m_iFX[n];
		}
		return a;
	}

	//始点を調べる。シングル
	public static int[] getStartRYX(int nb)
	{
		byte b;
		if ((nb & 16384) != 0) {
			b = 1;
		} else {
			b = 0;
		}
		return getStartRYX(nb & 16383, b);
	}

	//始点のZ。
	public static int getSZ(int nb)
	{
		// With the flag clear, nb already is a plain index, so it is used unmasked.
		if ((nb & 16384) != 0) {
			return m_iTZ[nb & 16383];
		} 
		return m_iFZ[nb];
	}

	//終点のZ。
	public static short getEZ(int nb)
	{
		if ((nb & 16384) != 0) {
			return m_iFZ[nb & 16383];
		} 
		return m_iTZ[nb];
	}

	//始点のY。
	public static int getSY(int nb)
	{
		if ((nb & 16384) != 0) {
			return m_iTY[nb & 16383];
		} 
		return m_iFY[nb];
	}

	//終点のY。
	public static int getEY(int nb)
	{
		if ((nb & 16384) != 0) {
			return m_iFY[nb & 16383];
		} 
		return m_iTY[nb];
	}

	//始点のX。
	public static int getSX(int nb)
	{
		if ((nb & 16384) != 0) {
			return m_iTX[nb & 16383];
		} 
		return m_iFX[nb];
	}

	//終点のX。
	public static int getEX(int nb)
	{
		if ((nb & 16384) != 0) {
			return m_iFX[nb & 16383];
		} 
		return m_iTX[nb];
	}

	//信号を調べる。
	public static int getSignal(int n, byte b)
	{
		if (b != 0)
			return m_iSE[n];
		else
			return m_iSS[n];
	}
	public static int getSignal(int nb)
	{
		byte b;
		if ((nb & 16384) != 0) {
			b = 1;
		} else {
			b = 0;
		}
		return getSignal(nb & 16383, b);
	}

	//ベクトルを取得。
	public static int[] getVectorZYX(int n, int z, int y, int x)
	{
		byte b;
		// When the point is the T end the vector is reversed, so from either end it points away
		// from the given point.
		if (m_iTZ[n] == z && m_iTY[n] == y && m_iTX[n] == x) {
			b = 1;
		} else {
			b = 0;
		}
		return getVectorZYX(n, b);
	}

	public static int[] getVectorZYX(int n, int[] zyx)
	{
		byte b;
		if (m_iTZ[n] == zyx[0] && m_iTY[n] == zyx[1] && m_iTX[n] == zyx[2]) {
			b = 1;
		} else {
			b = 0;
		}
		return getVectorZYX(n, b);
	}

	public static int[] getVectorZYX(int n, byte b)
	{
		int[] a = null;

		if (isValid(n) == 0)
			return null;

		a = new int[3];
		a[0] = getVectorZ(n);
		a[1] = getVectorY(n);
		a[2] = getVectorX(n);

		if (b != 0) {
			a[0] = -a[0];
			a[1] = -a[1];
			a[2] = -a[2];
		}

		return a;
	}

	public static int[] getVectorZYX(int rn)
	{
		byte b;

		if ((rn & 16384) != 0) {
			b = 1;
		} else {
			b = 0;
		}

		return getVectorZYX(rn & 16383, b);
	}

	//ベクトルを取得。
	public static int[] getVectorYX(int n, int[] yx)
	{
		byte b;
		if (m_iTY[n] == yx[0] && m_iTX[n] == yx[1]) {
			b = 1;
		} else {
			b = 0;
		}
		return getVectorYX(n, b);
	}

	//ベクトルを取得。引数で指定した座標が終点か始点かで変わる。
	public static int[] getVectorYX(int n, int y, int x)
	{
		byte b;
		if (m_iTY[n] == y && m_iTX[n] == x) {
			b = 1;
		} else {
			b = 0;
		}
		return getVectorYX(n, b);
	}

	//シングル
	public static int[] getVectorYX(int nb)
	{
		byte b;
		if ((nb & 16384) != 0) {
			b = 1;
		} else {
			b = 0;
		}
		return getVectorYX(nb & 16383, b);
	}

	//ベクトルを取得。
	public static int[] getVectorYX(int n, byte b)
	{
		int[] a = null;
		if (isValid(n) == 0)
			return null;
		a = new int[2];
		a[0] = getVectorY(n);
		a[1] = getVectorX(n);
		if (b != 0) {
			a[0] = -a[0];
			a[1] = -a[1];
		}
		return a;
	}

	//Zの差分。
	public static int getVectorZ(int nb)
	{
		int ret;
		int kari;
		// nb holds a rail index in its low 14 bits and a direction flag in 16384. The result is T
		// minus F, negated when the flag is set.
		int n = nb & 16383;
		kari = m_iTZ[n] - m_iFZ[n];
		if ((nb & 16384) == 0) {
			ret = kari;
		} else {
			ret = -kari;
		}
		return ret;
	}

	//Yの差分。
	public static int getVectorY(int nb)
	{
		int ret;
		int kari;
		int n = nb & 16383;
		kari = m_iTY[n] - m_iFY[n];
		if ((nb & 16384) == 0) {
			ret = kari;
		} else {
			ret = -kari;
		}
		return ret;
	}

	//Xの差分。
	public static int getVectorX(int nb)
	{
		int ret;
		int kari;
		int n = nb & 16383;
		kari = m_iTX[n] - m_iFX[n];
		if ((nb & 16384) == 0) {
			ret = kari;
		} else {
			ret = -kari;
		}
		return ret;
	}

	//Z座標をおおざっぱに求める。
	public static int getZ(int n, int y, int x)
	{
		// Height at (y, x) from the horizontal distance, rounded by adding half of L with D's
		// sign. Heights 0 and 10, L 300 and a point 140 cm from F give (10 * 140 + 150) / 300 = 5,
		// where the exact value is about 4.67.
		int L, D, z;
		if (isValid(n) == 0)
			return -1;
		L = length_h_cm(n);
		D = m_iTZ[n] - m_iFZ[n];
		z = m_iFZ[n] + (D * getPos_h_cm(n, y, x) + L / 2 * TUJLib.getSign(D)) / L;
		return z;
	}
	//メッシュは何の変哲もないので無視できる。
	//逆に無駄が生じる。
	public static int getZ_MYX(int n, int my, int mx)
	{
		int z;
		z = m_iFZ[n] + (m_iTZ[n] - m_iFZ[n]) * getPosMC_cm(n, my, mx) / length_cm(n);
		return z;
	}

	//反応する対象を取得。
	//0はアンテナ、1は…。
	public static int investigateAntenna(int z, int y, int x)
	{
		// Classifies the point from the rails through it; the result codes are listed at the end
		// of the method.
		int n;
		int[] r;
		int[] r2;
		int[] f;
		int l;
		n = -1;
		r = null;
		r2 = null;
		r = getAll_RZYX(z, y, x);
		if (r == null) {
			return -2;
		}
		f = getAll_StartEnd(z, y, x);

		// One rail end gives 0 and three give 2. Two ends with different speeds give 3, while
		// equal speeds and other counts go on to the builder check.
		if (f != null) {
			if (f.Length == 1) {
				return 0;
			}

			if (f.Length == 3) {
				return 2;
			}

			if (f.Length == 2 && getSpd(f[0]) != getSpd(f[1])) {
				return 3;
			}
		}

		//フォームを調べる。
		r2 = FoBuild.searchIndex(z, y, x);

		if (r2.Length == 0)
			return -1;

		n = 0;
		l = -1;
		for (int i1 = 0; i1 < r.Length; i1++) {
			for (int i2 = 0; i2 < r2.Length; i2++) {
				// Counts the builder entries at the point whose rail passes through it. Two such
				// entries naming different forms give 1 at once; exactly one gives 1 after the
				// loop; otherwise the result is -1.
				if (FoBuild.m_ri[r2[i2]] == r[i1]) {
					int fb = FoBuild.m_fo[r2[i2]];
					if (l >= 0 && l != fb) {
						return 1;
					}
					l = fb;
					n++;
				}
			}
		}
		if (n == 1) {
			return 1;
		}

		return -1;
		//結果:
			//-2…レールがない
			//-1…入れない
			//0…全て表示。
			//1…フォーム。
			//2…切り替え。
			//3…速度切り替え。

	}

	//高架線かどうか。
	public static byte isElevated(int n)
	{
		// Type 1 counts as elevated; every other type is ground.
		if (m_typ[n] == 1)
			return 1;
		else
			return 0;
	}
	public static int getElevated(int n)
	{
		if (m_typ[n] == 1)
			return 1;
		else
			return 0;
	}

	//平行であるかをしらべる。
	public static byte isParallel(int n, int w, int v)
	{
		int[] a = null;

		a = new int[2];
		a[0] = w;
		a[1] = v;

		return TUJLib.isParallel(getVectorYX(n), a);
	}

	//座標とレールが重なっているか。
	public static byte isPointOnLine(int n, int y, int x)
	{
		return TUJLib.isPointOnLine_yx(y, x, m_iFY[n], m_iFX[n], m_iTY[n], m_iTX[n]);
	}

	public static byte isPointOnLine(int n, int z, int y, int x)
	{
		int zz;

		// The Y/X test comes first. Then z must equal getZ's rounded height exactly, unless z is
		// int.MaxValue, which skips the height test.
		if (isPointOnLine(n, y, x) == 0) {
			return 0;
		}

		//描く時はInt.MaxValueを使う。
		if (z == int.MaxValue)
			return 1;

		zz = getZ(n, y, x);
		if (z == zz)
			return 1;

		return 0;
	}

	//範囲内のレールか。
	public static byte isRegionM(int i, int fy, int fx, int ty, int tx)
	{
		int fyr, fxr, tyr, txr;

		// An inclusive bounding-box overlap test. A rail from (10,10) to (20,30) against Y range
		// 25..40 gives 0, because 20 < 25.
		fyr = (m_iFY[i] < m_iTY[i]) ? m_iFY[i] : m_iTY[i];
		fxr = (m_iFX[i] < m_iTX[i]) ? m_iFX[i] : m_iTX[i];
		tyr = (m_iFY[i] > m_iTY[i]) ? m_iFY[i] : m_iTY[i];
		txr = (m_iFX[i] > m_iTX[i]) ? m_iFX[i] : m_iTX[i];

		if (tyr < fy) {
			return 0;
		} else if (txr < fx) {
			return 0;
		} else if (fyr > ty) {
			return 0;
		} else if (fxr > tx) {
			return 0;
		} 

		return 1;
	}

	//レールの終わりか。
	public static byte isEnd(int n, int z, int y, int x)
	{
		byte b;
		if (m_iTZ[n] == z && m_iTY[n] == y && m_iTX[n] == x)
			b = 1;
		else
			b = 0;
		return b;
	}

	//レールの終わりか。
	public static byte isEnd(int n, int y, int x)
	{
		byte b;
		if (m_iTY[n] == y && m_iTX[n] == x)
			b = 1;
		else
			b = 0;
		return b;
	}

	//レールの始まりか。
	public static byte isStart(int n, int z, int y, int x)
	{
		byte b;
		if (m_iFZ[n] == z && m_iFY[n] == y && m_iFX[n] == x)
			b = 1;
		else
			b = 0;
		return b;
	}

	//レールの始まりか。
	public static byte isStart(int n, int y, int x)
	{
		byte b;
		if (m_iFY[n] == y && m_iFX[n] == x)
			b = 1;
		else
			b = 0;
		return b;
	}
	public static byte isStart(int n, int[] yx)
	{
		return isStart(n, yx[0], yx[1]);
	}

	//終わりか。
	public static byte isStop(int nb)
	{
		byte b;
		// 1 when searchNext reports -2, which covers both an invalid rail and an end that no other
		// rail meets; a junction gives 0.
		if (searchNext(nb) == -2)
			b = 1;
		else
			b = 0;

		return b;
	}

	//フォームが線路において終わりか。
	public static byte isStopForm(int fn)
	{
		int n;
		n = Form.getRI(fn, 0);
		if (isStop(n) != 0) {
			return 1;
		}
		if (isStop(n ^ 16384) != 0) {
			return 1;
		}
		n = Form.getRI(fn, 1);
		if (isStop(n) != 0) {
			return 1;
		}
		if (isStop(n ^ 16384) != 0) {
			return 1;
		}
		return 0;

	}

	//長さを取得。センチ。
	public static int length_cm(int nb)
	{
		int n;
		//長さを足す。
		n = nb & 16383;

		// Length is cached on first use. setLenC(n, 0) forces a recompute, and a short or missing
		// cache is replaced by a fresh zeroed array.
		if (m_iLenC == null ||
			m_iLenC.Length <= n) {
			m_iLenC = new int[size()];
		}

		if (m_iLenC[n] == 0) {
			m_iLenC[n] = TUJLib.getLength(m_iFZ[n], m_iFY[n], m_iFX[n], m_iTZ[n], m_iTY[n], m_iTX[n]);
		}
		return m_iLenC[n];
	}

	//垂直方向を無視し、水平面での長さを取得。
	public static int length_h_cm(int nb)
	{
		int n;
		if (isValid(nb) == 0)
			return -1;
		n = nb & 16383;
		return TUJLib.getLength(m_iFY[n], m_iFX[n], m_iTY[n], m_iTX[n]);
	}

	//よりこまかい距離。ショートメートル単位。
	public static long length_um(int n)
	{
		// 1800000 units per centimetre, computed in long; 500 cm gives 900000000.
		return length_cm(n) * 1800000L;
	}

	//直線をとおるように区切る。
	//分かれたあとの、新しいレールの番号（後半）を返す。
	public static int divisionSegment(int n, int fy, int fx, int ty, int tx)
	{
		int y, x;
		long[] d = null;
		// Uses the truncated integer crossing and getZ's height there. Returns -1 when there is no
		// crossing or division refuses, as it does at an end of n.
		d = TUJLib.getCrossOfSegment(
			m_iFY[n], m_iFX[n], m_iTY[n], m_iTX[n],
			fy, fx, ty, tx);

		if (d == null) {
			return -1;
		}
		y = (int)(d[1] / d[0]);
		x = (int)(d[2] / d[0]);
		return division(n, getZ(n, y, x), y, x);
	}

	//つなぐ。
	public static int merge(int z, int y, int x)
	{
		int f, t;
		int[] n = null;
		// Needs exactly two ends at the point and extend_check's approval of the second against
		// the first's reduced direction. The first rail keeps its index and takes over the second
		// rail's far end, and the second rail is erased.
		n = getAll_StartEnd(z, y, x);

		if (n == null || n.Length != 2) {
			return -1;
		}

		f = n[0];
		t = n[1];

		if (extend_check(TUJLib.reduction(getVectorZYX(f)), t) == 0) {
			return -1;
		}

		//後ろにつなげる場合。
		if ((f & 16384) == 0) {
			// t's flag marks which of its ends is at the point, so getE* always returns t's far
			// end. With f's flag clear, f's F end is the one moved.
			m_iFZ[f] = getEZ(t);
			m_iFY[f] = getEY(t);
			m_iFX[f] = getEX(t);
		} 
		//前につなげる場合。
		else {
			// With the flag set, f's T end is at the point, so the flag is dropped and T is moved.
			f = f & 16383;
			m_iTZ[f] = getEZ(t);
			m_iTY[f] = getEY(t);
			m_iTX[f] = getEX(t);
		}

		erase(t);

		setLenC(f, 0);
		length_cm(f);
		renewFormRIRP_rail(f);
		renewFormRIRP_rail(t);

		return (f & 16383);
	}

	//繋がっている兵站線も合わせて設定する。
	public static int mergeHeisoku(int f, int t)
	{
		int n;
		// Returns f's old line number after every rail on it takes t's number.
		n = m_iHS[f & 16383];
		changeHeisoku(n, m_iHS[t & 16383]);
		return n;
	}

	//範囲内のレールをすべて分割する。
	//戻り値は、[割るまえのレール, 割ったあとのレール]。
	public static int[] remove(int my, int mx, byte be)
	{
		int n, a, r;
		int[] A = null;
		int mFY, mFX, mTY, mTX;

		// Cuts every valid rail of elevation be at the four borders of the cell, recording each
		// cut as [rail cut, new second half]. It then erases the rails that getAllM finds in the
		// cell. A has room for 128 pairs.
		A = new int[256];
		a = 0;

		mFY = my * Map.m_ms;
		mFX = mx * Map.m_ms;
		mTY = (my + 1) * Map.m_ms;
		mTX = (mx + 1) * Map.m_ms;

		// size() is read on every pass, so second halves stored at the end of the arrays are
		// visited too.
		for (n = 0; n < size(); n++) {
			if (isValid(n) == 0)
				continue;

			if (isElevated(n) != be)
				continue;

			// Each cut shortens n, so the later border tests for the same n see only its first
			// half.
			if ((r = divisionSegment(n, mFY, mFX, mFY, mTX)) != -1) {
				A[a] = n;
				a++;
				A[a] = r;
				a++;
			}
			if ((r = divisionSegment(n, mFY, mFX, mTY, mFX)) != -1) {
				A[a] = n;
				a++;
				A[a] = r;
				a++;
			}
			if ((r = divisionSegment(n, mFY, mTX, mTY, mTX)) != -1) {
				A[a] = n;
				a++;
				A[a] = r;
				a++;
			}
			if ((r = divisionSegment(n, mTY, mFX, mTY, mTX)) != -1) {
				A[a] = n;
				a++;
				A[a] = r;
				a++;
			}
		}

		//小さくしたので、消す時は注意。
		erase(getAllM(my, mx, be));
		return TUJLib.arrayresize(A, a);
	}

	//信号があれば削除する。
	//戻り値は、削除したかどうか。
	public static byte removeSignal(int z, int y, int x)
	{
		int n;
		int[] s = null;
		byte b = 0;

		s = getAll_StartEnd(z, y, x);

		if (s == null) {
			return 0;
		}

		for (n = 0; n < s.Length; n++) {
			b |= removeSignal(s[n]);
		}

		return b;
	}
	public static byte removeSignal(int nb)
	{
		// The slot is cleared only when Signal.remove reports success.
		if (Signal.remove(getSignal(nb)) != 0) {
			setSignal(nb, -1);
			return 1;
		} 
		return 0;
	}

	//始点と終点を逆にする。
	public static void reverse(int n)
	{
		int t1, t2, t3, t4;
		// Signals swap together with the ends, so each stays at the same physical end. Line number
		// and cached length are unchanged.
		t1 = m_iFZ[n];
		t2 = m_iFY[n];
		t3 = m_iFX[n];
		t4 = m_iSS[n];

		m_iFZ[n] = m_iTZ[n];
		m_iFY[n] = m_iTY[n];
		m_iFX[n] = m_iTX[n];
		m_iSS[n] = m_iSE[n];

		m_iTZ[n] = (short)t1;
		m_iTY[n] = t2;
		m_iTX[n] = t3;
		m_iSE[n] = (short)t4;

		// Both ends are refreshed because the rails meeting them store this rail with an end flag
		// that has now flipped.
		renewConnect(m_iFZ[n], m_iFY[n], m_iFX[n]);
		renewConnect(m_iTZ[n], m_iTY[n], m_iTX[n]);

		//接続先も繋ぎなおさないといけない。
		renewPutList();
	}

	//指定した角度で交差させられるか。
	public static byte isSetCross(int z, int y, int x, int d)
	{
		int n, tmp;
		int[] ri = null;

		// Returns 1 only if every rail through the point differs from d by more than 30, as
		// TUJLib.diffAngle90 measures. No rail at the point gives 0.
		ri = getAll_RZYX(z, y, x);
		if (ri == null) {
			return 0;
		}

		for (n = 0; n < ri.Length; n++) {
			tmp = TUJLib.diffAngle90(getAngleYX360(ri[n]), d);
			if (tmp <= 30) {
				return 0;
			}
		}

		return 1;
	}

	//有効なレールか。
	public static byte isValid(int i)
	{
		// The flag is masked off, so flagged values are accepted. A rail is valid when its index
		// is in range and its ends differ in Y or X.
		i = i & 16383;
		if (size() <= i || i < 0) {
			return 0;
		}

		if (m_iFY[i] == m_iTY[i] &&
			m_iFX[i] == m_iTX[i]) {
			return 0;
		}


		return 1;

	}

	//フォームビルダーが使っているレールを削除。
	//（フォームと同じ向きに関係なく削除）
	//戻り値は位置合わせが必要かどうか。
	public static byte removeFoBuild(int fz, int fy, int fx, int tz, int ty, int tx)
	{
		int n;
		n = Station.removeFoBuild(fz, fy, fx, tz, ty, tx);
		renewFormRIRP(n);

		if ((n & 16384) > 0) {
			return 1;
		}
		return 0;
	}

	//状態構築によってフォームビルダーが使っているレールを削除。
	//戻り値は位置合わせが必要かどうか。
	public static byte removeFoBuild_rail(int ri)
	{
		int n;
		n = Station.removeFoBuild_rail(ri);
		renewFormRIRP(n);

		// Any value of 16384 or more reports that alignment is needed.
		if (n >= 16384) {
			return 1;
		}

		return 0;
	}

	//つなぐ。
	public static void renewConnect(int nb)
	{
		int[] R = null;
		int n, n2, n3, i, j;

		int[] D;
		int[] D2 = null;

		D = null;

		int min, ii, ci;

		int k;

		// Recomputes both slots at nb's far end. k holds the plain index so nb's own end can be
		// recognised among those found there.
		k = nb & 16383;

		//終点から始まるレールを探す。
		R = getAll_StartEnd(getEndZYX(nb));

		// With no end, or only nb's own end, at the point, both slots become -1.
		if (R == null) {
			setConnect(nb, 0, -1);
			setConnect(nb, 1, -1);
		} else if ((n = R.Length) == 1) {
			//終点がない。
			setConnect(nb, 0, -1);
			setConnect(nb, 1, -1);
		} else if (n == 2) {
			if ((R[0] & 16383) == k) {
				setConnect(nb, 0, R[1]);
				setConnect(nb, 1, -1);
			} else {
				setConnect(nb, 0, R[0]);
				setConnect(nb, 1, -1);
			}
		} else {
			// With three or more ends, D2 gets every end except nb's own, in n - 1 entries.
			D2 = new int[n - 1];
			for (i = 0, j = 0; i < n; i++) {
				if ((R[i] & 16383) == k) {
					continue;
				}
				D2[j] = R[i];
				j++;
			}

			//終点がない。
			setConnect(nb, 0, -1);
			setConnect(nb, 1, -1);

			//(1から)始点の数までの角度を調べる。
			D = new int[n - 1];
			for (i = 0; i < n - 1; i++) {
				D[i] = diffAngleYX360(nb, D2[i]);
			}

			//そこから小さい順に接続を繋ぐ。
			for (ii = 0; ii < 2; ii++) {
				// Up to two passes pick the smallest difference below 48, and each pick is set to
				// 99 so it cannot be chosen again. Differences 10, 40 and 90 put the 10 rail in
				// slot 0 and the 40 rail in slot 1; the 90 rail is not used.
				min = 48;
				n2 = -1;
				for (ci = 0; ci < n - 1; ci++) {
					n3 = D[ci];
					if (min > n3) {
						min = n3;
						n2 = ci;
					}
				}

				if (n2 < 0) {
					break;
				}	
				D[n2] = 99;
				// k is reused as the slot number: 0 on the first pass, 1 on the second.
				k = ii;
				setConnect(nb, k, D2[n2]);
			}

		} //n.Length > 2
	}

	//接続先を再計算。
	public static void renewConnect(int n, byte b)
	{
		//重複する座標だと再帰呼び出しになるため、変数を変える。
		if (b != 0)
			renewConnect(n | 16384);
		else
			renewConnect(n);
	}
	public static void renewConnect(int z, int y, int x)
	{
		int n;
		int[] R = null;

		R = getAll_StartEnd(z, y, x);

		if (R == null) {
			return;
		}

		for (n = 0; n < R.Length; n++) {
			// XOR hands on the end that lies at the point: a start match n becomes n | 16384,
			// whose far end is F.
			renewConnect(R[n] ^ 16384);
		}
	}


	//接続先を設定。
	public static void setConnect(int n, byte b, int i, int v)
	{
		// Rail 3, b 1 and slot 1 give 3 * 4 + 1 + 2 = 15.
		n = n * 4 + i;
		if (b != 0)
			n += 2;
		m_ia4Con[n] = v;
	}
	public static void setConnect(int nb, int i, int v)
	{
		byte b;
		if ((nb & 16384) != 0) {
			b = 1;
		} else {
			b = 0;
		}

		setConnect(nb & 16383, b, i, v);
	}

	//フォームを新しく構成する。
	public static void renewFormRIRP()
	{
		int i;
		for (i = Form.size() - 1; i >= 0; i--) {
			renewFormRIRP(i);
		}
	}

	//フォームを新しく構成する。
	public static void renewFormRIRP(int fo)
	{
		int i;
		int[] r = null;
		int n, j, fb;
		int[] k = null;

		// Stores the form's two end builder entries in slots 0 and 1. An entry is flagged with
		// 16384 when getNeighbor_F reports a neighbour.
		if (Form.isValid(fo) == 0)
			return;

		r = FoBuild.getAll_Form(fo);
		// A single entry fills both slots, and the second copy is flagged.
		if (r.Length == 1) {
			fb = r[0];
			int tmp = FoBuild.m_ri[fb];
			Form.setFB(fo, 0, fb);
			Form.setFB(fo, 1, fb | 16384);
			return;
		}


		k = new int[2];
		j = 0;

		//接続していない方を探す。
		for (n = r.Length - 1; n >= 0; n--) {
			// Entries with exactly one neighbour are the chain's ends; k holds two.
			if (FoBuild.getNeighborCount(r[n]) != 1)
				continue;

			k[j] = r[n];
			j++;
		}

		for (i = 0; i < 2; i++) {
			fb = k[i];
			if (FoBuild.getNeighbor_F(fb) < 0) {
				Form.setFB(fo, i, fb);
			} else {
				Form.setFB(fo, i, fb | 16384);
			}
		}
	}

	//指定したレールを含むフォームのみ構成変更。
	public static void renewFormRIRP_rail(int n)
	{
		int i;
		for (i = Form.size() - 1; i >= 0; i--) {
			if (Form.isUseRail(i, n) == 0)
				continue;

			renewFormRIRP(i);
		}
	}

	//フォームビルダーのリストを再構成。
	public static void renewFoBuildRI_fb(int fb)
	{
		// Re-resolves the entry's rail from its stored endpoints through searchIndex, which gives
		// -1 when no rail spans both.
		FoBuild.setRI(fb, searchIndex(
			FoBuild.m_fz[fb], FoBuild.m_fy[fb], FoBuild.m_fx[fb], 
			FoBuild.m_tz[fb], FoBuild.m_ty[fb], FoBuild.m_tx[fb]));
	}
	//リストを再構成。
	//型を変更したものや、つなぎ替えたものも。
	public static void renewFoBuildRI_rail(int n)
	{
		int i;
		for (i = FoBuild.size() - 1; i >= 0; i--) {
			if (FoBuild.isUseRail(i, n) == 0) 
				continue;

			renewFoBuildRI_fb(i);
		}
	}

	//地図上のレールのバックアップ。
	//高架線と地上線を分けないといけない。
	public static void renewPutList()
	{
		int n;
		//左下右上
		int[] r = null;
		int t, ty, tx;
		int fy, fx;
		// Rebuilds the list from scratch, keeping rails whose line TUJLib.isLineInRectangle_yx
		// places in the map rectangle.
		fy = Map.m_rfy;
		fx = Map.m_rfx;
		ty = Map.m_rty;
		tx = Map.m_rtx;

		m_iaPutList = new int[0];

		r = new int[12];

		// All ground rails (t = 0) come before elevated ones (t = 1), each group from the highest
		// index down.
		for (t = 0; t < 2; t++) {
			for (n = size() - 1; n >= 0; n--) {
				if (isValid(n) == 0 || t != getElevated(n)) {
					continue;
				}

				if (TUJLib.isLineInRectangle_yx(m_iFY[n], m_iFX[n], m_iTY[n], m_iTX[n], fy, fx, ty, tx) == 0) {
					continue;
				}

				//型、速度、兵站線、始点座標、終点座標、長さ、信号。
				r[0] = m_typ[n];
				// Each listed rail adds 12 ints, so five rails give 60.
				r[1] = m_spd[n];
				r[2] = m_iHS[n];
				r[3] = m_iFZ[n];
				r[4] = m_iFY[n];
				r[5] = m_iFX[n];
				r[6] = m_iTZ[n];
				r[7] = m_iTY[n];
				r[8] = m_iTX[n];
				r[9] = length_cm(n);
				r[10] = getSignal(n, 0);
				r[11] = getSignal(n, 1);
				m_iaPutList = TUJLib.arrayadd(m_iaPutList, r);
			}
		}
	}

	//信号の状態を再構成。
	public static void renewSignal(int nb)
	{
		int n;
		n = getSignal(nb);
	}

	//サイズ変更。
	public static byte resize(int i)
	{
		// Indices must fit in the 14 bits masked by 16383, with 16384 kept as the end flag. Sizes
		// of 16384 or more are therefore refused with 0.
		if (i >= 16384) {
			return 0;
		}

		m_typ = TUJLib.arrayresize(m_typ, i);
		m_spd = TUJLib.arrayresize(m_spd, i);
		m_iFZ = TUJLib.arrayresize(m_iFZ, i);
		m_iFY = TUJLib.arrayresize(m_iFY, i);
		m_iFX = TUJLib.arrayresize(m_iFX, i);
		m_iTZ = TUJLib.arrayresize(m_iTZ, i);
		m_iTY = TUJLib.arrayresize(m_iTY, i);
		m_iTX = TUJLib.arrayresize(m_iTX, i);
		m_iHS = TUJLib.arrayresize(m_iHS, i);
		m_iSS = TUJLib.arrayresize(m_iSS, i);
		m_iSE = TUJLib.arrayresize(m_iSE, i);
		m_iLenC = TUJLib.arrayresize(m_iLenC, i);
		m_ia4Con = TUJLib.arrayresize(m_ia4Con, i * 4, -2);

		return 1;
	}

	//おおまかなサイズ変更。
	public static void resizeAuto(int i)
	{
		// Grows only, and uses m_iFY's length as the current capacity.
		if (m_iFY.Length < i) {
			resize(i);
		}
	}

	//状態からMの矢印を探す。
	//戻り値　n。
	public static int searchArrowM(int rz, int my, int mx, int w, int v)
	{
		int[] n = null;
		int RB;
		n = searchMP(my, mx);
		if (n == null) {
			return -1;
		}

		RB = searchArrow_main(n, w, v);
		return RB;
	}

	//状態から矢印を探す。
	//戻り値　n。
	public static int searchArrow(int z, int y, int x, int w, int v)
	{
		int[] n = null;
		int RB;
		n = getAll_RZYX(z, y, x);
		if (n == null) {
			return -1;
		}

		RB = searchArrow_main(n, w, v);
		return RB;
	}

	//矢印の向きに合うレールを探す。
	public static int searchArrow_main(int[] r, int w, int v)
	{
		int i, RB;
		int angle_rs;
		int angle_re;

		angle_rs = TUJLib.getAngleYX360(w, v);
		angle_re = (angle_rs + 180) % 360;

		for (i = 0; i < r.Length; i++) {
			// A rail whose bearing equals the arrow's is returned flagged with 16384, and one
			// pointing the opposite way is returned plain. The whole-degree bearings must match
			// exactly.
			if (getAngleYX360(r[i]) == angle_rs) {
				RB = r[i] + 16384;
				return RB;
			}
			if (getAngleYX360(r[i]) == angle_re) {
				RB = r[i];
				return RB;
			}
		}

		return -1;
	}

	//端が接しているレールを探す。
	public static int[] searchConnect(int ri)
	{
		int i;
		int[] a = null;
		int t;
		// Collects rails other than ri that have an F or T end at either of ri's Y/X ends. One
		// rail can be listed more than once, and the buffer holds 16.
		a = new int[16];
		t = 0;

		for (i = 0; i < size(); i++) {
			if (i == ri)
				continue;
			if (m_iFY[i] == m_iFY[ri] && m_iFX[i] == m_iFX[ri]) {
				a[t] = i;
				t++;
			}
			if (m_iFY[i] == m_iTY[ri] && m_iFX[i] == m_iTX[ri]) {
				a[t] = i;
				t++;
			}
			if (m_iTY[i] == m_iFY[ri] && m_iTX[i] == m_iFX[ri]) {
				a[t] = i;
				t++;
			}
			if (m_iTY[i] == m_iTY[ri] && m_iTX[i] == m_iTX[ri]) {
				a[t] = i;
				t++;
			}
		}

		return TUJLib.arrayresize(a, t);
	}

	//メッシュのレールと、それに接しているレール。
	public static int[] searchConnectAndOwnM(int my, int mx)
	{
		int[] a = null;
		
		// Null unless the cell holds exactly one rail; that rail then comes first, followed by
		// searchConnect's list.
		a = new int[1];
		a[0] = searchIndexM(my, mx);
		if (a[0] < 0)
			return null;

		return TUJLib.arrayadd(a, searchConnect(a[0]));
	}

	//兵站線にある信号を取得。
	public static int[] getSignalAll(int hi)
	{
		int i, t;
		int[] s = null;

		// The t >= 2 test runs only before each rail, and one rail can add two signals, so t can
		// reach 3. The buffer therefore has 3 entries, and the result can too.
		s = new int[3];
		t = 0;

		for (i = 0; i < size(); i++) {
			if (t >= 2)
				break;

			if (isValid(i) == 0)
				continue;

			if (m_iHS[i] != hi) {
				continue;
			}

			if (m_iSS[i] != -1) {
				s[t] = m_iSS[i];
				t++;
			}
			if (m_iSE[i] != -1) {
				s[t] = m_iSE[i];
				t++;
			}
		}

		return TUJLib.arrayresize(s, t);

	}

	//兵站線の値を変更。
	public static void setHS(int n, int v)
	{
		// Each call rebuilds the whole put list, so a loop over many rails rebuilds it once per
		// rail.
		m_iHS[n] = (short)v;
		renewPutList();
	}

	//信号の状態を変える。
	public static void setSignalSt(int hi, int v)
	{
		int n;
		int[] l = null;
		l = getSignalAll(hi);
		if (l == null) {
			return;
		}
		for (n = 0; n < l.Length; n++) {
			Signal.setSt(l[n], v);
		}
	}

	//制限速度変更。
	public static void setSpd(int n, int v)
	{
		m_spd[n] = (sbyte)v;
	}

	//サイズ。
	public static int size()
	{
		// m_typ's length is the rail count, freed slots included.
		return m_typ.Length;
	}

	//始点と終点の両方を通るレールを探す。
	public static int searchIndex(int fz, int fy, int fx, int tz, int ty, int tx)
	{
		int n1, n2;
		int[] f = null;
		int[] t = null;

		f = getAll_RZYX(fz, fy, fx);
		t = getAll_RZYX(tz, ty, tx);

		if (f == null || t == null) {
			return -1;
		}

		for (n1 = 0; n1 < f.Length; n1++) {
			for (n2 = 0; n2 < t.Length; n2++) {
				if (f[n1] != t[n2])
					continue;
				return f[n1];
			}
		}

		return -1;
	}

	//完全に含まれた線路の取得。
	public static int searchIndexM(int my, int mx)
	{
		int[] n = null;

		n = searchMP(my, mx);
		if (n == null) {
			return -1;
		}
		if (n.Length != 1) {
			// A cell that does not hold exactly one rail gives -(count) - 1, so two rails give -3.
			return -n.Length - 1;
		}
		return n[0];
	}

	//始点または終点になっているレールのリストを作る。
	//戻り値　配列の長さが1だったら終わりのレール。
	//zだったら、全部。
	public static int[] searchRailEnd(int z, int y, int x)
	{
		int n;
		int[] s = null;
		int d;

		// Uses the reverse of getAll_StartEnd's convention: an F end is flagged with 16384 and a T
		// end is plain. With z equal to int.MaxValue, any end there with non-zero height matches.
		// The buffer holds 16 ends.
		s = new int[16];
		d = 0;

		for (n = size() - 1; n >= 0; n--) {
			if (isValid(n) == 0)
				continue;

			if (m_iFY[n] == y && m_iFX[n] == x) {
				if (z != int.MaxValue && m_iFZ[n] == z || z == int.MaxValue && m_iFZ[n] != 0) {
					s[d] = (n | 16384);
					d++;
				}
			}
			if (m_iTY[n] == y && m_iTX[n] == x) {
				if ((z != int.MaxValue && m_iTZ[n] == z) || (z == int.MaxValue && m_iTZ[n] != 0)) {
					s[d] = n;
					d++;
				}
			}
		}

		if (d == 0)
			return null;

		return TUJLib.arrayresize(s, d);
	}

	public static int[] searchRailEnd(int[] zyx)
	{
		return searchRailEnd(zyx[0], zyx[1], zyx[2]);
	}

	//メッシュの中にあるレールを調べる。
	public static int[] searchMP(int y, int x, int w, int v)
	{
		int n, n2, n3;
		int[] ri = null;
		int[] R = null;

		ri = searchMP(y, x);
		if (ri == null) {
			return null;			
		} 

		R = new int[size()];
		n2 = 0;

		for (n = 0; n < size(); n++) {
			if (isValid(n) == 0)
				continue;

			if (isParallel(n, w, v) == 0)
				continue;

			for (n3 = 0; n3 < ri.Length; n3++) {
				if (ri[n3] == n) {
					R[n2] = n;
					n2++;
				} 
			}
		}

		if (n2 == 0) {
			return null;
		} 
		return TUJLib.arrayresize(R, n2);
	}

	//線路は含まれていてもよい。
	public static int[] searchMP(int my, int mx, byte be)
	{
		int[] ri = null;
		int cn, n;
		int[] r2 = null;

		ri = searchMP(my, mx);
		if (ri == null) {
			return null;			
		} 

		r2 = new int[ri.Length];
		cn = 0;

		for (n = 0; n < ri.Length; n++) {
			if (isElevated(ri[n]) == be) {
				r2[cn] = ri[n];
				cn++;
			}
		}

		if (cn == 0) {
			return null;
		} 
		return TUJLib.arrayresize(r2, cn);
	}

	//メッシュの中にあるレールを調べる。
	//ただしhはすべて満たさないといけない（含まれていてもだめ）。
	public static int[] searchMP(int my, int mx)
	{
		// The cell is shrunk by 2 on each side, and heights from 0 to short.MaxValue are accepted.
		return getAll_Region(
			my * Map.m_ms + 2, mx * Map.m_ms + 2,
			my * Map.m_ms + Map.m_ms - 2, mx * Map.m_ms + Map.m_ms - 2, 0, short.MaxValue);
	}

	//次のレール。
	//戻り値は、問題があったら-1。
	public static int searchNext(int nb)
	{
		int[] A = null;

		// Returns the one other rail end at nb's far end, flagged as searchRailEnd flags it. An
		// invalid rail or a lone end gives -2, and several rails meeting there give -1.
		if (isValid(nb & 16383) == 0)
			return -2;

		A = searchRailEnd(getEndZYX(nb));
		// A valid nb's own end is always among the matches, so a single match means nothing else
		// meets it.
		if (A.Length == 1) {
			//ステーションで切るのは切り替えのとき。
			return -2;

		} 

		if (A.Length == 2) {
			if ((A[0] & 16383) == (nb & 16383)) {
				return A[1];
			} 
			return A[0];
		}

		return -1;
	}

	//信号を調べる。
	public static int searchSignal(int z, int y, int x)
	{
		int[] n = null;

		int r;
		n = getAll_StartEnd(z, y, x);
		if (n == null) {
			return -1;
		}

		// Scans the ends from the last entry back and returns the first signal found.
		for (r = n.Length - 1; r >= 0; r--) {
			int tmp;
			tmp = getSignal(n[r]);
			if (tmp >= 0)
				return tmp;
		}

		return -1;
	}

	//信号を調べる。
	public static byte setSignal(int n, byte b, int v)
	{
		// An invalid rail gives 0 and nothing is stored.
		if (isValid(n) == 0) {
			return 0;
		}

		if (b != 0) {
			m_iSE[n] = (short)v;
		} else {
			m_iSS[n] = (short)v;
		}

		return 1;
	}
	public static byte setSignal(int nb, int v)
	{
		byte b;
		if ((nb & 16384) != 0) {
			b = 1;
		} else {
			b = 0;
		}
		return setSignal(nb & 16383, b, v);
	}

	//信号を追加。
	public static void setSignal(int nb)
	{
		if (getSignal(nb) < 0) {
			setSignal(nb, Signal.add());
		}
	}

	//特定の座標上を通るレールに対して信号を設定する。
	public static void setSignalAdd(int z, int y, int x)
	{
		int n;
		int[] r = null;

		r = getAll_StartEnd(z, y, x);
		if (r == null) {
			return;
		}
		for (n = r.Length - 1; n >= 0; n--) {
			setSignal(r[n]);
		}
	}
}
