/*
 * Builds on the tile map and its network of trips. It places station and platform structures and
 * charges their cost to the fund, finds the station index on or beside a tile, and links two map
 * points with a Destination made of Transfer legs. It also generates a new map with roads,
 * buildings and, optionally, a starting rail line with a train. createDestination first tries a
 * walk through createTransferW, then a train trip between nearby stations, then a road trip
 * through Crossing waypoints; a failure part way through removes the Route and Transfer records
 * already added and returns -1. Map generation grows roads from a random centre with several
 * random-walk extenders, and all of them lay tiles through createRoad.
 */
using System;

internal partial class MainCanvas : Canvas {
	/// <summary>
	/// Returns the StBuild index from Station.addStBuild, or -1 when a coordinate is negative or
	/// the add fails. On success the tile becomes type 24 holding that index, the cost is added to
	/// m_la[5] and taken from the fund, and road extensions are registered in all four directions.
	/// </summary>
	public int constructStation(byte yard, int my, int mx, int si) {
		int a;
		int result;

		if (my < 0 || mx < 0) {
			result = (-1);
		} else {
			a = Station.addStBuild(yard, my, mx, si, getYM());
			if (a == (-1)) {
				result = (-1);
			} else {
				// Land is bought only when the tile is not type 2; this test must come before
				// setMapTyp overwrites the type.
				if (getMapTyp(my, mx) != 2) {
					buyAssetsL(getLandValue_myx(my, mx));
				}
				setMapTyp(my, mx, 24, a);
				m_la[5] += StBuild.getCost();
				addFund(-StBuild.getCost());
				clearGroundID(my, mx);
				// The origin for the road extensions moves one tile away from the first type-6
				// neighbour, checked below, above, right, then left. For example, a type-6 tile at
				// (my+1, mx) moves the origin to (my-1, mx). With no such neighbour the station
				// tile itself is used.
				if (getMapTyp(my + 1, mx) == 6) {
					my--;
				} else if (getMapTyp(my - 1, mx) == 6) {
					my++;
				} else if (getMapTyp(my, mx + 1) == 6) {
					mx--;
				} else if (getMapTyp(my, mx - 1) == 6) {
					mx++;
				}
				// One extension in each of the four directions from the possibly shifted origin,
				// all tagged with the new station index a.
				RoadExtend.add(a, my, mx, -1, 0);
				RoadExtend.add(a, my, mx, 0, -1);
				RoadExtend.add(a, my, mx, 1, 0);
				RoadExtend.add(a, my, mx, 0, 1);
				result = a;
			}
		}
		return result;
	}

	public int constructStation(byte yard, int my, int mx) {
		// si is the station found on this tile or a neighbour, or -1 when there is none.
		return constructStation(yard, my, mx, searchStIndexNeighbor(my, mx));
	}

	public int constructStation() {
		// Builds on the cursor tile held in m_swa[4] and m_swa[5], with yard 0.
		return constructStation(0, m_swa[4], m_swa[5]);
	}

	/// <summary>
	/// Checks the tile itself first, then its eight neighbours row by row from top-left to
	/// bottom-right, and returns the first index &gt;= 0; it returns -1 only when all nine give -1.
	/// With stations at both (my-1, mx+1) and (my, mx-1), the first one wins because it is checked
	/// earlier.
	/// </summary>
	public int searchStIndexNeighbor(int my, int mx) {
		int a;
		int result;

		a = getStIndex(my, mx);
		if (a >= 0) {
			result = a;
		} else {
			a = getStIndex(my - 1, mx - 1);
			if (a >= 0) {
				result = a;
			} else {
				a = getStIndex(my - 1, mx);
				if (a >= 0) {
					result = a;
				} else {
					a = getStIndex(my - 1, mx + 1);
					if (a >= 0) {
						result = a;
					} else {
						a = getStIndex(my, mx - 1);
						if (a >= 0) {
							result = a;
						} else {
							a = getStIndex(my, mx + 1);
							if (a >= 0) {
								result = a;
							} else {
								a = getStIndex(my + 1, mx - 1);
								if (a >= 0) {
									result = a;
								} else {
									a = getStIndex(my + 1, mx);
									if (a >= 0) {
										result = a;
									} else {
										a = getStIndex(my + 1, mx + 1);
										if (a >= 0) {
											result = a;
										} else {
											result = (-1);
										}
									}
								}
							}
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// A type-24 tile maps its index through StBuild.m_st. A type-6 tile with an index &gt;= 0 goes
	/// through FoBuild.m_fo and then Form.m_st. Every other tile gives -1.
	/// </summary>
	public int getStIndex(int my, int mx) {
		int a;
		int b;
		int result;

		b = getMapTyp(my, mx);
		a = getMapIdx(my, mx);
		if (b == 24) {
			result = StBuild.m_st[a];
		} else if (b != 6 || a < 0) {
			result = (-1);
		} else {
			result = Form.m_st[FoBuild.m_fo[a]];
		}
		return result;
	}

	/// <summary>
	/// Heisoku.addFoBuild returns the new index, or a negative code that is passed back unchanged.
	/// On success every tile that Sub.getUseMeshRail lists between (fy,fx) and (ty,tx) becomes type
	/// 6 with index a, and that entry's cost goes to m_la[5] and out of the fund.
	/// </summary>
	public int constructFoBuild(byte yard, int fz, int fy, int fx, int tz, int ty, int tx, int si, int fi) {
		int[] ba = null;
		int a = Heisoku.addFoBuild(yard, fz, fy, fx, tz, ty, tx, si, fi, getYM());
		int result;
		if (a < 0) {
			result = a;
		} else {
			ba = Sub.getUseMeshRail(fy, fx, ty, tx, 19);
			setMapTyp(ba, 6);
			setMapIdx(ba, a);
			long b = FoBuild.getCost(a);
			m_la[5] += b;
			addFund(-b);
			result = a;
		}
		return result;
	}

	public int constructFoBuild(byte yard, int fz, int fy, int fx, int tz, int ty, int tx) {
		return constructFoBuild(yard, fz, fy, fx, tz, ty, tx, (-1), (-1));
	}

	public int constructFoBuild(byte yard) {
		// Builds from m_iFZ/m_iFY/m_iFX to the point held in m_sdwa[12..14].
		return constructFoBuild(yard, m_iFZ, m_iFY, m_iFX, m_sdwa[12], m_sdwa[13], m_sdwa[14]);
	}

	/// <summary>
	/// Scans the eight slots of block bf in Block.m_swaDH and returns the first Destination whose
	/// getBI(…,1) equals bt, or -1. For example, bf=3 scans entries 24 to 31.
	/// </summary>
	public int searchDestinationH(int bf, int bt) {
		int d = 0;
		while (d < 8) {
			int a = Block.m_swaDH[bf * 8 + d];
			if (bt == Destination.getBI(a, 1)) {
				d = a;
				return d;
			} else {
				d++;
			}
		}
		return -1;
	}

	/// <summary>
	/// Same scan as searchDestinationH, but over Block.m_swaDO.
	/// </summary>
	public int searchDestinationO(int bf, int bt) {
		int d = 0;
		while (d < 8) {
			int a = Block.m_swaDO[bf * 8 + d];
			if (bt == Destination.getBI(a, 1)) {
				d = a;
				return d;
			} else {
				d++;
			}
		}
		return -1;
	}

	public int createDestination(int fmy, int fmx, int tmy, int tmx, byte walk, byte force)
	{
		int[] ba = null;
		int a;
		int b;
		int e;
		int f;
		int g;
		int h;
		int[] d;
		int x;
		int[] da;
		int[] ea;
		// Tile coordinates are scaled by m_swa[6] because createTransferW divides them back to
		// tiles.
		ba = createTransferW(0, fmy * m_swa[6], fmx * m_swa[6], tmy * m_swa[6], tmx * m_swa[6], walk);
		if (ba != null)
		{
			// When the ends are within walking reach but walk is 0, createTransferW returns an
			// empty array, and the method gives up here without trying trains or roads.
			if (walk != 0)
			{
				return Destination.add(fmy, fmx, tmy, tmx, ba);
			}
			return (-1);
		}
		// The station search radius shrinks as m_sba[17] grows; for example, m_sba[17]=4 gives
		// (9-4)*5 = 25.
		x = (9 - m_sba[17]) * 5;
		da = Station.getStList(fmy, fmx, x);
		ea = Station.getStList(tmy, tmx, x);
		// The first pair (m from da, l from ea) for which Train.searchRoute finds a route is used
		// and the method returns. Later pairs are tried only while searchRoute gives null.
		for (int j = 0; j < da.Length; j++)
		{
			for (int i = 0; i < ea.Length; i++)
			{
				int m = da[j];
				int l = ea[i];
				int[] fa = Train.searchRoute(m, l);
				if (fa == null)
				{
					continue;
				}
				// Three legs: a walk to station m in ba[0], the train trip from m to l (type 6) in
				// ba[1], and a walk from l to the target in ba[2].
				ba = new int[3];
				d = createTransferW(1, fmy * m_swa[6], fmx * m_swa[6], (int)Station.m_y[m] * m_swa[6], (int)Station.m_x[m] * m_swa[6], 1);
				if (d == null)
				{
					return (-1);
				}
				ba[0] = d[0];
				d = createTransferW(1, (int)Station.m_y[l] * m_swa[6], (int)Station.m_x[l] * m_swa[6], tmy * m_swa[6], tmx * m_swa[6], 1);
				if (d == null)
				{
					Transfer.remove(ba[0]);
					return (-1);
				}
				ba[2] = d[0];
				ba[1] = Transfer.add(6, (int)Station.m_y[m], (int)Station.m_x[m], (int)Station.m_y[l], (int)Station.m_x[l], fa);
				if (ba[1] < 0)
				{
					Transfer.remove(ba[0]);
					Transfer.remove(ba[2]);
					return (-1);
				}
				int p = Destination.add(fmy, fmx, tmy, tmx, ba);
				// A -2 from Destination.add with force set triggers renewDestination(1) and one
				// retry; any other result is returned as it is.
				if (p == (-2) && force != 0)
				{
					renewDestination(1);
					p = Destination.add(fmy, fmx, tmy, tmx, ba);
				}
				return p;
			}
		}
		// Road fallback: both ends need a road beside them, and h,g and f,e are those road tiles,
		// found by stepping in the direction that was returned.
		b = Map.searchRoadNei4(fmy, fmx, 0);
		a = Map.searchRoadNei4(tmy, tmx, 0);
		if (b < 0)
		{
			return (-1);
		}
		if (a < 0)
		{
			return (-1);
		}
		h = fmy + Sub.getVY4(b);
		g = fmx + Sub.getVX4(b);
		f = tmy + Sub.getVY4(a);
		e = tmx + Sub.getVX4(a);
		// Only d[1] to d[d.Length-2] are read as crossing indices. The last entry is read as a
		// direction, which puts (y3,x3) one step past the last crossing.
		d = Crossing.getViaList(h, g, f, e);
		if (d == null)
		{
			return (-1);
		}
		int lv = d[d.Length - 1];
		int c1 = d[1];
		int c2 = d[d.Length - 2];
		int y1 = Crossing.m_my[c1];
		int x1 = Crossing.m_mx[c1];
		int y2 = Crossing.m_my[c2];
		int x2 = Crossing.m_mx[c2];
		int y3 = y2 + Sub.getVY4(lv);
		int x3 = x2 + Sub.getVX4(lv);
		// Five legs in order: t0 (type 2) from the start to the road, t1 (type 3) to the first
		// crossing, t2 (type 5) along the crossings, t3 (type 4) from the last crossing to the
		// road beside the target, and t4 (type 2) to the target.
		int r0 = Route.add(fmy, fmx, h, g);
		if (r0 < 0)
		{
			return (-1);
		}
		int t0 = Transfer.add(2, fmy, fmx, h, g, r0, -2);
		if (t0 < 0)
		{
			Transfer.removeRoute(r0);
			return (-1);
		}
		int r1 = Route.add(h, g, y1, x1);
		if (r1 < 0)
		{
			Destination.removeTransfer(t0);
			return (-1);
		}
		int t1 = Transfer.add(3, h, g, y1, x1, r1, -2);
		if (t1 < 0)
		{
			Transfer.removeRoute(r1);
			Destination.removeTransfer(t0);
			return (-1);
		}
		int[] q = new int[0];
		// One Route for each consecutive crossing pair. For example, d.Length=6 gives routes
		// d[1]→d[2], d[2]→d[3] and d[3]→d[4]; with d.Length=3, q stays empty.
		for (int k = 1; k < d.Length - 2; k++)
		{
			int rk = Route.add(Crossing.m_my[d[k]], Crossing.m_mx[d[k]], Crossing.m_my[d[k + 1]], Crossing.m_mx[d[k + 1]]);
			if (rk < 0)
			{
				Transfer.removeRoute(q);
				Destination.removeTransfer(t0);
				Destination.removeTransfer(t1);
				return (-1);
			}
			q = TUJLib.arrayadd(q, rk);
		}
		int t2 = Transfer.add(5, y1, x1, y2, x2, q);
		if (t2 < 0)
		{
			Transfer.removeRoute(q);
			Destination.removeTransfer(t0);
			Destination.removeTransfer(t1);
			return (-1);
		}
		int r3 = Route.add(y2, x2, y3, x3);
		int r4 = Route.add(y3, x3, f, e);
		if (r3 < 0 || r4 < 0)
		{
			Transfer.removeRoute(r3);
			Transfer.removeRoute(r4);
			Destination.removeTransfer(t0);
			Destination.removeTransfer(t1);
			Destination.removeTransfer(t2);
			return (-1);
		}
		int t3 = Transfer.add(4, y2, x2, f, e, r3, r4);
		if (t3 < 0)
		{
			Transfer.removeRoute(r3);
			Transfer.removeRoute(r4);
			Destination.removeTransfer(t0);
			Destination.removeTransfer(t1);
			Destination.removeTransfer(t2);
			return (-1);
		}
		int r5 = Route.add(f, e, tmy, tmx);
		if (r5 < 0)
		{
			Destination.removeTransfer(t0);
			Destination.removeTransfer(t1);
			Destination.removeTransfer(t2);
			Destination.removeTransfer(t3);
			return (-1);
		}
		int t4 = Transfer.add(2, f, e, tmy, tmx, r5, -2);
		if (t4 < 0)
		{
			Transfer.removeRoute(r5);
			Destination.removeTransfer(t0);
			Destination.removeTransfer(t1);
			Destination.removeTransfer(t2);
			Destination.removeTransfer(t3);
			return (-1);
		}
		ba = new int[5];
		ba[0] = t0;
		ba[1] = t1;
		ba[2] = t2;
		ba[3] = t3;
		ba[4] = t4;
		return Destination.add(fmy, fmx, tmy, tmx, ba);
	}

	public int createDestination(int f, int t, byte walk, byte force)
	{
		int result;
		// Equal or negative building indices give -1; otherwise the two buildings' map positions
		// are used.
		if (f == t || f < 0 || t < 0)
		{
			result = (-1);
		}
		else
		{
			result = createDestination((int)Building.m_my[f], (int)Building.m_mx[f], (int)Building.m_my[t], (int)Building.m_mx[t], walk, force);
		}
		return result;
	}

	public int[] createTransferW(int typ, int fy, int fx, int ty, int tx, byte make)
	{
		int[] result;
		int[] m;
		int[] o;
		int[] bb;
		int a;
		int c;
		int e;
		int j;
		int q;
		int s;
		int t;
		int u;
		int v;
		int y;
		int z;
		int aa;
		int ab;
		// (t,s) is the start tile and (ab,aa) the target tile. q caps both the Manhattan distance
		// and the number of fill steps; for example, m_sba[17]=3 gives q=64.
		t = fy / m_swa[6];
		s = fx / m_swa[6];
		ab = ty / m_swa[6];
		aa = tx / m_swa[6];
		q = (7 - m_sba[17]) * 16;
		if (abs(t - ab) + abs(s - aa) > q)
		{
			return null;
		}
		// make=0 only reports reach: an empty array when in range, null when not.
		if (make == 0)
		{
			return new int[0];
		}
		z = t;
		y = s;
		v = t;
		u = s;
		System.GC.Collect();
		// A distance array for the whole map. The start gets 1, a cell first reached at step j
		// gets j+1, and 0 means unreached; what lies on a tile is ignored.
		result = new int[m_swa[0] * m_swa[1]];
		result[t * m_swa[1] + s] = 1;
		// The window z..v, y..u grows by one tile each step and is clamped to the map, so only
		// cells that can hold the value j are scanned.
		for (j = 1; j < q; j++)
		{
			for (int i = z; i <= v; i++)
			{
				for (int h = y; h <= u; h++)
				{
					if (result[i * m_swa[1] + h] == j)
					{
						int g = (i - 1) * m_swa[1] + h;
						if (i > 0 && result[g] == 0)
						{
							result[g] = j + 1;
						}
						g = (i + 1) * m_swa[1] + h;
						if (i < m_swa[0] - 1 && result[g] == 0)
						{
							result[g] = j + 1;
						}
						g = i * m_swa[1] + h - 1;
						if (h > 0 && result[g] == 0)
						{
							result[g] = j + 1;
						}
						g = i * m_swa[1] + h + 1;
						if (h < m_swa[1] - 1 && result[g] == 0)
						{
							result[g] = j + 1;
						}
					}
				}
			}
			// Stops once the target is numbered. For a target 3 tiles away, j=3 numbers it 4 and
			// breaks; if j reaches q first, the result is null.
			if (result[ab * m_swa[1] + aa] > 0)
			{
				break;
			}
			if (z > 0) { z--; }
			if (y > 0) { y--; }
			if (v < m_swa[0] - 1) { v++; }
			if (u < m_swa[1] - 1) { u++; }
		}
		if (j == q)
		{
			return null;
		}
		// m holds y,x pairs from the target back to the start. Each move takes the longest run of
		// strictly falling values, with ties going up, down, left, right in that order, so every
		// pair is a corner. Example: target (10,10) numbered 4 and start (7,10): the upward run is
		// 3, so m = 10,10,7,10. Reaching q+2 entries gives null.
		m = new int[q + 2];
		a = 0;
		m[a] = ab;
		a++;
		m[a] = aa;
		a++;
		e = ab;
		c = aa;
		while (e != t || c != s)
		{
			int db = createRoute_len(result, e, c, -1, 0);
			int ec = createRoute_len(result, e, c, 1, 0);
			int fc = createRoute_len(result, e, c, 0, -1);
			int ca = createRoute_len(result, e, c, 0, 1);
			int r = ((db > ec) ? db : ec);
			r = ((r > fc) ? r : fc);
			r = ((r > ca) ? r : ca);
			if (r == db)
			{
				e = e - db;
			}
			else if (r == ec)
			{
				e = e + ec;
			}
			else if (r == fc)
			{
				c = c - fc;
			}
			else
			{
				c = c + ca;
			}
			m[a] = e;
			a++;
			m[a] = c;
			a++;
			if (a == q + 2)
			{
				return null;
			}
		}
		o = new int[0];
		// Routes run from the start end toward the target, one per pair of neighbouring corners. A
		// -1 is appended to mark the end before Transfer.add is called.
		for (int x = a - 2; x > 0; x -= 2)
		{
			int rt = Route.add(m[x], m[x + 1], m[x - 2], m[x - 1]);
			if (rt < 0)
			{
				Transfer.removeRoute(o);
				return null;
			}
			o = TUJLib.arrayadd(o, rt);
		}
		o = TUJLib.arrayadd(o, (-1));
		int tr = Transfer.add(typ, fy, fx, ty, tx, o);
		if (tr < 0)
		{
			Transfer.removeRoute(o);
			return null;
		}
		// The transfer index goes in slot 0; slots 1 to 7 are -1.
		bb = new int[8];
		bb[0] = tr;
		for (int b = 1; b < 8; b++)
		{
			bb[b] = (-1);
		}
		return bb;
	}

	/// <summary>
	/// Counts the steps from (y,x) in direction (w,v) for as long as createRoute_min allows each
	/// next step.
	/// </summary>
	public int createRoute_len(int[] ma, int y, int x, int w, int v)
	{
		int a = 0;
		while (createRoute_min(ma, y, x, w, v) != 0)
		{
			a++;
			y = y + w;
			x = x + v;
		}
		return a;
	}

	/// <summary>
	/// Gives 1 only when the next cell is inside the map, is numbered (nonzero) and is strictly
	/// lower than the current cell.
	/// </summary>
	public byte createRoute_min(int[] ma, int y, int x, int w, int v)
	{
		byte result;
		int a;
		int b;
		int c;
		c = y + w;
		a = c * m_swa[1];
		b = x + v;
		if (c < 0 || c >= m_swa[0] || b < 0 || b >= m_swa[1])
		{
			result = 0;
		}
		else
		{
			int d;
			int e;

			d = a + b;
			e = ma[d];
			if (e == 0)
			{
				result = 0;
			}
			else
			{
				result = ((e < ma[y * m_swa[1] + x]) ? (byte)1 : (byte)0);
			}
		}
		return result;
	}

	public void setMapTypAll(int t) {
		int a;
		int b = 0;
		while (b < m_swa[0]) {
			for (a = 0; a < m_swa[1]; a++) {
				setMapTyp(b, a, t);
			}
			b++;
		}
	}

	/// <summary>
	/// Resets the fund and blocks and sets every tile to type 4, then grows forest, roads and
	/// buildings, and optionally a rail line.
	/// </summary>
	public void createMap(int by, int bx) {
		int aI;
		int aJ;
		int q;
		int r;
		int au;
		int an;
		int x;
		int l;
		int w;
		int k;
		int[] aS = null;
		int[] ak = null;
		System.GC.Collect();
		setFund(10000000);
		Block.init(by * bx);
		for (int iY = 0; iY < Sub.m_iBY; iY++) {
			for (int iX = 0; iX < Sub.m_iBX; iX++) {
				setMapVal_byx(iY, iX, 0);
			}
		}
		setMapTypAll(4);
		// When m_ia2Pos for m_iWndTitleHajime is 2, the map stays all type 4.
		if (TUWnd2.m_ia2Pos[m_iWndTitleHajime] == 2) {
			return;
		}
		// createMap_hayashi runs once per 128×128-tile area, with m_iIdx counted and a repaint
		// after each.
		for (int m = 0; m < m_swa[0]; m += 128) {
			for (int p = 0; p < m_swa[1]; p += 128) {
				createMap_hayashi(m, p);
				m_iIdx++;
				repaint();
			}
		}
		m_swa[4] = (short)(RND_get(m_swa[0] / 3) + m_swa[0] / 3);
		aI = m_swa[4];
		m_swa[5] = (short)(RND_get(m_swa[1] / 3) + m_swa[1] / 3);
		aJ = m_swa[5];
		m_sdwa[13] = m_swa[4] * m_swa[6];
		m_sdwa[14] = m_swa[5] * m_swa[6];
		// q,r is the centre tile in fine coordinates. The four arms start half a tile beyond it on
		// each side and head right, down, left and up.
		q = aI * m_swa[6] + m_swa[6] / 2;
		r = aJ * m_swa[6] + m_swa[6] / 2;
		createRoad(aI, aJ);
		aS = createMap_extendRoadN(q, r + m_swa[6] / 2, 0, 1);
		aS = TUJLib.arrayadd(aS, createMap_extendRoadN(q + m_swa[6] / 2, r, 1, 0));
		aS = TUJLib.arrayadd(aS, createMap_extendRoadN(q, r - m_swa[6] / 2, 0, -1));
		aS = TUJLib.arrayadd(aS, createMap_extendRoadN(q - m_swa[6] / 2, r, -1, 0));
		// Each arm returns four ints, so aS holds 16. Index 0, 4, 8 and 12 pair each arm end with
		// the next one, and 12 wraps to 0. Together with the four quadrant starts, ak holds 8 y,x
		// points.
		ak = createMap_extendRoadP(aS, 0);
		ak = TUJLib.arrayadd(ak, createMap_extendRoadP(aS, 4));
		ak = TUJLib.arrayadd(ak, createMap_extendRoadP(aS, 8));
		ak = TUJLib.arrayadd(ak, createMap_extendRoadP(aS, 12));
		ak = TUJLib.arrayadd(ak, createMap_extendRoadC(m_swa[0] / 4, m_swa[0] / 8, m_swa[1] / 4, m_swa[1] / 8));
		ak = TUJLib.arrayadd(ak, createMap_extendRoadC(m_swa[0] / 4, m_swa[0] * 5 / 8, m_swa[1] / 4, m_swa[1] / 8));
		ak = TUJLib.arrayadd(ak, createMap_extendRoadC(m_swa[0] / 4, m_swa[0] / 8, m_swa[1] / 4, m_swa[1] * 5 / 8));
		ak = TUJLib.arrayadd(ak, createMap_extendRoadC(m_swa[0] / 4, m_swa[0] * 5 / 8, m_swa[1] / 4, m_swa[1] * 5 / 8));
		m_iIdx = 0;
		// Buildings go at the centre twice, then at the 8 points in ak, then on random type-4
		// tiles beside a road until m_iIdx reaches 288. n is 25, or 37 when RND_get(3) gives 0.
		Building.resize(288);
		createMap_building(aI, aJ);
		createMap_building(aI, aJ);
		for (int aT = 0; aT < 8; aT++) {
			createMap_building(ak[aT * 2], ak[aT * 2 + 1]);
		}
		while (m_iIdx < 288) {
			int aY = RND_get(m_swa[0]);
			int aX = RND_get(m_swa[1]);
			if (getMapTyp(aY, aX) == 4 && searchNeiRoad4(aY, aX, 0) >= 0) {
				int n = 25;
				if (RND_get(3) == 0) {
					n = 37;
				}
				int aU = m_iIdx;
				m_iIdx++;
				constructBuilding_main(aY, aX, n, -1, aU);
			}
		}
		if (m_sba[6] == 0) {
			return;
		}
		System.GC.Collect();
		putDT();
		// The line start moves from the centre: 7 rows down in the upper half, else 6 up, and 4
		// columns toward the middle. an is the direction the line runs along the columns.
		if (aI < Map.m_my / 2) {
			aI = aI + 7;
			au = -1;
		} else {
			aI = aI - 6;
			au = 1;
		}
		if (aJ < Map.m_mx / 2) {
			aJ = aJ + 4;
			an = 1;
		} else {
			aJ = aJ - 4;
			an = -1;
		}
		m_swa[4] = (short)aI;
		m_swa[5] = (short)aJ;
		m_sdwa[13] = m_swa[4] * m_swa[6];
		m_sdwa[14] = m_swa[5] * m_swa[6];
		x = aI * m_swa[6];
		// Row l for the stations: au=-1 gives (-4)/2 = -2, so l=aI-2; au=1 gives 2/2 = 1, so
		// l=aI+1.
		l = aI + (au * 3 - 1) / 2;
		w = aJ * m_swa[6];
		k = w + m_swa[6] * 106 * an;
		// The rail runs on fine row x at height 80, from one tile before w to one tile past k,
		// which lies 106 tiles out.
		addRail(0, 11, 80, x, (int)(w - m_swa[6] * an), 80, x, (int)(k + m_swa[6] * an));
		// Five platform structures 25 tiles apart, each two tiles long. Each one's 144 Form.m_DD
		// entries are set to 2, and stations are built beside the first two.
		for (int s = 0; s < 5; s++) {
			int j = constructFoBuild(0, 80, x, (w + m_swa[6] * au + m_swa[6] * s * 25 * an), 80, x, (w - m_swa[6] * au + m_swa[6] * s * 25 * an), -1, -1);
			int t = (int)FoBuild.m_fo[j];
			for (int o = 0; o < 144; o++) {
				Form.m_DD[t * 144 + o] = 2;
			}
			if (s <= 1) {
				constructStation(0, l, aJ + s * 25 * an);
			}
		}
		// A sixth structure, yard 1, goes at the far end 106 tiles out.
		constructFoBuild(1, 80, x, (w + m_swa[6] * au + m_swa[6] * 106 * an), 80, x, (w - m_swa[6] * au + m_swa[6] * 106 * an), -1, -1);
		buyTrain_main(0, 1, 0);
		// Train 0 is placed at the line start, facing the way of the first rail one tile before w.
		int[] aO = Rail.getAll_RZYX(80, x, w - m_swa[6] * an);
		Train.setRail(0, 80, x, w, Rail.getVectorY(aO[0]), Rail.getVectorX(aO[0]));
	}

	/// <summary>
	/// Random walk from the fine point (ry,rx). Segments last RND_get(c*4)+c*2 steps, with
	/// c=9-m_sba[17]; for example, c=4 gives 8 plus up to RND_get(16). From the third segment on, a
	/// zero side component may become -1, 0 or 1, and a nonzero one returns to 0 half the time at a
	/// tile boundary. Diagonal steps are half a tile. It stops when the midpoint tile sits at index
	/// 5 or size-6 on either axis, and returns the end point and direction.
	/// </summary>
	public int[] createMap_extendRoadN(int ry, int rx, int vy, int vx) {
		int iA, iB, iC, iD;
		int[] ia = null;
		ia = new int[4];
		int iJ = ry;
		int iI = rx;
		int iH = vy;
		int iG = vx;
		int iF;
		int n = 0;

		for (byte bGo = 1; bGo != 0; n++) {
			iC = 9 - m_sba[17];
			iF = RND_get(iC * 4) + iC * 2;
			if (n > 1) {
				if (vy == 0) {
					if (iH == 0) {
						iH += RND_get(3) - 1;
					} else if (iI % m_swa[6] == 0 && RND_get(2) == 0) {
						iH = 0;
					}
				} else if (iG == 0) {
					iG += RND_get(3) - 1;
				} else if (iJ % m_swa[6] == 0 && RND_get(2) == 0) {
					iG = 0;
				}
			}
			for (; iF > 0; iF--) {
				iD = iJ;
				iB = iI;
				if (iH != 0 && iG != 0) {
					iD += iH * (int)(m_swa[6] / 2);
					iB += iG * (int)(m_swa[6] / 2);
				} else {
					iD += iH * m_swa[6];
					iB += iG * m_swa[6];
				}
				iC = (iJ + iD) / 2 / m_swa[6];
				iA = (iI + iB) / 2 / m_swa[6];
				iJ = iD;
				iI = iB;
				createRoad(iC, iA);
				if (iC == 5 || iC == m_swa[0] - 6 || iA == 5 || iA == m_swa[1] - 6) {
					bGo = 0;
					break;
				}
			}
		}
		ia[0] = iJ;
		ia[1] = iI;
		ia[2] = iH;
		ia[3] = iG;
		return ia;
	}

	public int[] createMap_extendRoadP(int[] p, int idx)
	{
		int iA;
		int iB;
		// The partner end is the next arm's, wrapping around the array.
		int iC = (idx + 4) % p.Length;
		iB = (p[idx] + p[iC]) / 2 / m_swa[6];
		iA = (p[idx + 1] + p[iC + 1]) / 2 / m_swa[6];
		// The midpoint of the two ends is pushed away from the map centre by RND_get of a quarter
		// of the map, then clamped to 3..size-4.
		if (iB < m_swa[0] / 2)
		{
			iB = iB - RND_get(m_swa[0] / 4);
			iB = ((iB > 3) ? iB : 3);
		}
		else
		{
			iB = iB + RND_get(m_swa[0] / 4);
			iB = ((iB < m_swa[0] - 4) ? iB : m_swa[0] - 4);
		}
		if (iA < m_swa[1] / 2)
		{
			iA = iA - RND_get(m_swa[1] / 4);
			iA = ((iA > 3) ? iA : 3);
		}
		else
		{
			iA = iA + RND_get(m_swa[1] / 4);
			iA = ((iA < m_swa[1] - 4) ? iA : m_swa[1] - 4);
		}
		createMap_extendRoadP_main(curve(p, idx, 90), iB, iA);
		createMap_extendRoadP_main(curve(p, iC, -90), iB, iA);
		int[] result;
		result = new int[2];
		result[0] = iB;
		result[1] = iA;
		return result;
	}

	/// <summary>
	/// Steps from p[0],p[1] in direction p[2],p[3], laying a road on each midpoint tile, and ends
	/// when that tile equals (my,mx). From the third step on, once ten steps have passed or the
	/// tile is at the map edge, each step re-aims by the sign of the remaining offset.
	/// </summary>
	public void createMap_extendRoadP_main(int[] p, int my, int mx) {
		int iA;
		int iB;
		int iC;
		int iF;
		int i = p[2];
		int iH = p[3];
		int iG = 0;
		int iI = p[0];
		int iJ = p[1];
		while (true) {
			iA = iI;
			iB = iJ;
			if (i == 0) {
				iB += iH * m_swa[6];
			} else if (iH == 0) {
				iA += i * m_swa[6];
			} else {
				iA += i * (int)(m_swa[6] / 2);
				iB += iH * (int)(m_swa[6] / 2);
			}
			iC = (iI + iA) / 2 / m_swa[6];
			iF = (iJ + iB) / 2 / m_swa[6];
			createRoad(iC, iF);
			if (iC == my && iF == mx) {
				break;
			}
			iI = iA;
			iJ = iB;
			if (iG >= 2 && (iG >= 10 || iC <= 0 || iC >= m_swa[0] - 1 || iF <= 0 || iF >= m_swa[1] - 1)) {
				i = getSign(my - iC);
				iH = getSign(mx - iF);
			}
			iG++;
		}
	}

	/// <summary>
	/// Draws tiles until one has no road beside it, roads it, and sends an arm out from the middle
	/// of each of its four edges.
	/// </summary>
	public int[] createMap_extendRoadC(int rmy, int smy, int rmx, int smx)
	{
		int iA;
		int iB;
		do
		{
			iB = smy + RND_get(rmy);
			iA = smx + RND_get(rmx);
		} while (searchNeiRoad4(iB, iA, 0) >= 0);
		createRoad(iB, iA);
		createMap_extendRoadC_main(iB * m_swa[6] + m_swa[6] / 2, iA * m_swa[6] + m_swa[6], 0, 1);
		createMap_extendRoadC_main(iB * m_swa[6] + m_swa[6], iA * m_swa[6] + m_swa[6] / 2, 1, 0);
		createMap_extendRoadC_main(iB * m_swa[6] + m_swa[6] / 2, iA * m_swa[6], 0, -1);
		createMap_extendRoadC_main(iB * m_swa[6], iA * m_swa[6] + m_swa[6] / 2, -1, 0);
		int[] result;
		result = new int[2];
		result[0] = iB;
		result[1] = iA;
		return result;
	}

	/// <summary>
	/// An arm stops, after its first step, when createRoad returns 15, 19, 21, 22 or 23, or when
	/// the tile comes within 2 of the map edge. From step 6 on it may turn every fourth step, in
	/// the same way as createMap_extendRoadN.
	/// </summary>
	public void createMap_extendRoadC_main(int ry, int rx, int vy, int vx)
	{
		int iA;
		int iB = vy;
		int iC;
		int iD = 0;
		int iE;
		int iF;
		int iH = vx;
		while (true) {
			iE = ry;
			iC = rx;
			if (iB == 0) {
				iC += iH * m_swa[6];
			} else if (iH == 0) {
				iE += iB * m_swa[6];
			} else {
				iE += iB * (int)(m_swa[6] / 2);
				iC += iH * (int)(m_swa[6] / 2);
			}
			int iG;
			iA = (iE + ry) / 2 / m_swa[6];
			iG = (iC + rx) / 2 / m_swa[6];
			iF = createRoad(iA, iG);
			if (iD > 0) {
				if (iF == 15 || iF == 19 || iF == 21 || iF == 22 || iF == 23) break;
			}
			ry = iE;
			rx = iC;
			if (iD > 5 && iD % 4 == 0) {
				if (vy == 0) {
					if (iB == 0) {
						iB += RND_get(3) - 1;
					} else if (rx % m_swa[6] == 0 && RND_get(2) == 0) {
						iB = 0;
					}
				} else if (iH == 0) {
					iH += RND_get(3) - 1;
				} else if (ry % m_swa[6] == 0 && RND_get(2) == 0) {
					iH = 0;
				}
			}
			if (iA < 2) break;
			if (iA > m_swa[0] - 3) break;
			if (iG < 2) break;
			if (iG > m_swa[1] - 3) break;
			iD++;
		}
	}

	/// <summary>
	/// Steps back half a tile along the end's direction, turns that direction by an degrees
	/// (keeping only the signs of its sine and cosine), then steps half a tile in the new
	/// direction.
	/// </summary>
	public int[] curve(int[] p, int idx, int an) {
		int[] ia;
		int iA;
		ia = null;
		ia = new int[4];
		ia[0] = p[idx] - p[idx + 2] * (int)(m_swa[6] / 2);
		ia[1] = p[idx + 1] - p[idx + 3] * (int)(m_swa[6] / 2);
		iA = (TUJLib.getAngleYX360(p[idx + 2], p[idx + 3]) + 360 + an) % 360;
		ia[2] = TUJLib.getSign(FastMath.sin(iA));
		ia[3] = TUJLib.getSign(FastMath.cos(iA));
		ia[0] += ia[2] * (int)(m_swa[6] / 2);
		ia[1] += ia[3] * (int)(m_swa[6] / 2);
		return ia;
	}

	/// <summary>
	/// Returns -2 outside the map, -1 on a type-24 tile, and otherwise createRoad_main's result for
	/// the tile. Any of the four neighbours that is road is then passed to createRoad_main again.
	/// </summary>
	public int createRoad(int my, int mx) {
		int iA;
		int iB;
		int result;
		if (my < 0 || my >= (int)Map.m_my || mx < 0 || mx >= (int)Map.m_mx) {
			result = (-2);
		} else if (getMapTyp(my, mx) == 24) {
			result = (-1);
		} else {
			int res;
			res = createRoad_main(my, mx);
			for (iA = 0; iA < 4; iA++) {
				iB = my + getVY4(iA);
				int iC = mx + getVX4(iA);
				if (isRoad(iB, iC) != 0) {
					createRoad_main(iB, iC);
				}
			}
			result = res;
		}
		return result;
	}

	public void createRoad() {
		// Runs only when m_sqwCost >= 0, and charges m_sqwCost whatever createRoad returns.
		if (m_sqwCost >= 0) {
			createRoad(m_swa[4], m_swa[5]);
			addFund(-m_sqwCost);
		}
	}
}
