///**
// * Main表示クラス
// */
partial class MainCanvas : Canvas {

	///**
	// * 道を拡張
	// * @param y マップ座標Y
	// * @param x マップ座標X
	// * @param vy 座標Y方向ベクトル
	// * @param vx 座標X方向ベクトル
	// * @return 結果
	// */
	public byte extendRoad(int my, int mx, int vy, int vx) {
		// The first call lays road on the start cell and its result is ignored. Only the call on
		// the neighbouring cell (my+vy, mx+vx) decides the result: 1 when createRoad returns zero
		// or more, else 0.
		createRoad(my, mx);
		return (byte)( (createRoad(my + vy, mx + vx) >= 0) ? 1 : 0 );
	}

	/// <summary>
	/// Picks a random building id for type t through rndID, then builds the same way as
	/// constructBuilding2.
	/// </summary>
	public void constructBuilding(int my, int mx, int t, int owner) {
		constructBuilding2(my, mx, t, rndID(t), owner);
	}

	public void constructBuilding2(int my, int mx, int t, int id, int owner) {
		// Sets the cell type first, then stores the index that Building.add returns in the map
		// index grid. Finally it resets the ground slot of the 8x8 block that holds the cell.
		setMapTyp(my, mx, t);
		setMapIdx(my, mx, Building.add(my, mx, t, id, owner));
		clearGroundID(my, mx);
	}

	public void constructBuilding_main(int my, int mx, int t, int id, int owner, int a) {
		// Unlike constructBuilding2, the map index is the caller's value a, not the one
		// Building.add_main returns, and the ground slot is left as it is.
		setMapTyp(my, mx, t);
		setMapIdx(my, mx, a);
		Building.add_main(my, mx, t, id, owner, a);
	}

	public void constructBuilding_main(int my, int mx, int t, int owner, int a) {
		constructBuilding_main(my, mx, t, rndID(t), owner, a);
	}

	public void clearGroundID(int[] am) {
		// am is a flat list of (y, x) pairs: y at each even index, x right after it.
		for (int a = 0; a < (am).Length; a += 2) {
			clearGroundID(am[a], am[a+1]);
		}
	}

	public void clearGroundID(int my, int mx) {
		// Cells are grouped into 8x8 blocks numbered row by row. For example my=17, mx=9 with
		// Map.m_pux=10 gives 2*10+1=21. The modulo keeps the index inside the 2401 slots of the
		// ground arrays.
		int i = my / 8 * Map.m_pux + mx / 8;
		clearGroundID(i % 2401);
	}

	public void clearGroundID(int ig) {
		// -1 marks the slot as having no ground id. The PutObj and the DL flag are only reset when
		// their arrays exist.
		m_iaGroundID[ig] = -1;
		if (m_poa != null && m_poa[ig] != null)
			m_poa[ig].init();
		if (m_baGroundP_DL != null && m_baGroundP_DL[ig] != 0)
			m_baGroundP_DL[ig] = 0;
	}

	public void clearGroundID() {
		for (int a = 0; a < 2401; a++) {
			clearGroundID(a);
		}
	}

	public void clearPutObj() {
		// Needs m_poa to be allocated. A missing slot gets a new PutObj, and an existing one is
		// reset in place.
		for (int a = 2400; a >= 0; a--) {
			if (m_poa[a] == null) {
				m_poa[a] = new PutObj();
			} else {
				m_poa[a].init();
			}
		}
	}

	public int rndID(int t) {
		int[] ia = null;

		ia = getBuildingList(t);
		// The list always starts with entry 0, so a type with no matching building still gives an
		// id. Entry 0 can also be drawn when matches exist.
		return ia[RND_get(ia.Length)];
	}

	public int[] getBuildingList(int t) {
		int a;
		int[] ia = null;
		int oi;
		int hi = 0;

		oi = 0;
		// Types from 37 up set oi = t-36 and leave hi at 0; lower types set hi = t-24 and leave oi
		// at 0. For example t=38 gives oi=2, hi=0, and t=27 gives hi=3, oi=0. Entries must match
		// both tables.
		if (t >= 37) {
			oi = t - 37 + 1;
		} else {
			hi = t - 25 + 1;
		}
		ia = new int[1];
		ia[0] = 0;
		for (a = 0; a < m_iMPCnt; a++) {
			if (hi == m_iMPHL[a] && oi == m_iMPOL[a]) {
				ia = TUJLib.arrayadd(ia, a + 65536); //TYPE_BUILD << 16
			}
		}
		return ia;
	}

	public int diffVector(int a, int b) {
		// Distance on a ring of 8 directions, from 0 to 4. For example a=1, b=7 gives ka=6, so the
		// result is 8-6=2.
		int ka = abs(a - b);
		return ka < 4 ? ka : (8 - ka);
	}

	public float distance(int a, int b) {
		float ka;
		int s;
		int sy;

		// Straight-line distance between the stored coordinates of stations a and b.
		sy = Station.m_y[a] - Station.m_y[b];
		s = Station.m_x[a] - Station.m_x[b];
		ka = TUJLib.sqrt_f(sy * sy + s * s);
		return ka;
	}

	public int getScheduledSpeed(float l, long ms) {
		// The sum is done in double before the cast, so l times the power of two times 360000 does
		// not overflow int before dividing by ms.
		return (int)(l * (double)pow_2(m_sba[17] - 1) * 360000d / (float)ms);
	}

	public void drawArrow() {
		int y, x;
		int[] yp, xp;
		int vx, vy;
		int[] VYX;
		yp = null;
		xp = null;
		// No arrow is drawn when m_sba[5] is above 1.
		if (m_sba[5] > 1) return;
		int q = (m_iBlockSize + 1) / 2;
		VYX = getArrowVYX();
		// The direction vector from getArrowVYX is scaled by q/50, where q is half the block size
		// rounded up.
		vy = VYX[0] * q / 50;
		vx = VYX[1] * q / 50;
		
		y = getPYfromRY(m_sdwa[13]);
		x = getSXfromRX(m_sdwa[14]);
		
		yp = new int[3]; xp = new int[3];
		// The tip lies two vector lengths ahead. Pixel Y grows downward, so the Y part is
		// subtracted.
		yp[0] = y - vy * 2; xp[0] = x + vx * 2;
		// The base centre is moved back a quarter vector. The two base corners use swapped
		// components (vy on x, vx on y), which puts them half a vector either side, square to the
		// arrow.
		y = y + vy / 4; x = x - vx / 4;
		xp[1] = x + vy / 2; yp[1] = y + vx / 2;
		xp[2] = x - vy / 2; yp[2] = y - vx / 2;
		m_tug.setColor(0xFF0000);
		m_tug.m_g.fillPolygon(xp, yp, 3);
	}

	public int eviction(int y, int x) {
		int t;
		t = getMapTyp(y, x);
		// Off-map cells, types 6, 2, 24 and roads give int.MaxValue. Types 3 and 4 give 0 and type
		// 5 gives 2. Other types up to 36 give t-23, so 25 gives 2; higher types give t-35, so 37
		// gives 2.
		return t == -1 ? int.MaxValue : 
		(t == 6 || isRoad(t) != 0 || t == 24 || t == 2) ? int.MaxValue :
		(t == 4 || t == 3) ? 0 :
		(t == 5) ? 2 :
		(t <= 36) ? (t - 25 + 2) : (t - 37 + 2) ;
	}

	public int getDiffAngle(int z, int y, int x, int w, int v) {
		int[] iRZYX = null;
		iRZYX = Rail.getAll_RZYX(z, y, x);
		// -1 means no rail at the point and -2 means more than one rail. Only a single rail is
		// compared with the direction (w, v).
		return (iRZYX == null) ? -1 : ((iRZYX).Length == 1) ? Rail.diffAngleYX360(w, v, iRZYX[0]) : -2;
	}

	public void extendRail(int s, int typ) {
		int j, k, l, ui;
		int[] iRZYX = null;
		int[] ya = null;
		int[] ZYX = null;
		int cnt, da, fz, dst;
		int a, b, dh, dv, dl, aa;
		int cy, cx, vy, vx;
		int dia, h, v, w, z;
		byte drawType;
		l = m_iCmdPrm;
		m_sqwCost = 0;
		// b,a is the start and cy,cx the cursor, both counted in grid steps of m_swa[7]. The
		// offset is cut by its GCD to the smallest whole step. For example w=6, z=4 gives k=2, so
		// h=3, v=2.
		b = m_iFY / m_swa[7];
		a = m_iFX / m_swa[7];
		cy = m_sdwa[13] / m_swa[7];
		cx = m_sdwa[14] / m_swa[7];
		w = cy - b;
		z = cx - a;
		k = TUJLib.getGCD(w, z);
		h = w / k;
		v = z / k;
		dia = TUJLib.getAngleYX360(h, v);
		fz = m_iFZ;
		// An existing rail at the start must run nearly along or against the new direction. Angles
		// between 28 and 152 degrees stop here. The -1 and -2 results pass this check.
		if ((dh = getDiffAngle(fz, m_iFY, m_iFX, h, v)) > 27 && dh < 153)
			return;
		if (l != 32767) {
			// 数値指定あり
			dst = (int)((double)l * FastMath.sqrt(h * h + v * v));
		} else {
			// Without a given number, the height gain per step is the start-to-cursor height
			// difference times the step length (in m_swa[6] units) over the flat start-to-cursor
			// distance.
			dh = m_sdwa[13] - m_iFY;
			dv = m_sdwa[14] - m_iFX;
			dst = (int)((float)(m_sdwa[12] - m_iFZ)
					* (double)TUJLib.sqrt_f(h * m_swa[6] * h * m_swa[6] + v * m_swa[6] * v * m_swa[6])
					/ TUJLib.sqrt_f(dh * dh + dv * dv));
		}
		da = m_swa[6] / m_swa[7];
		// fz is kept multiplied by da so that fractional gains in dst add up. It is divided by da
		// wherever a height is needed.
		fz = fz * da;
		dh = m_iFY;
		dv = m_iFX;
		m_sqwCost = 0;
		vy = h * m_swa[7]; // 方向
		vx = v * m_swa[7];
		// Command 1311 needs the start between -19 and the ground at the first step. Command 1211
		// skips the check, and every other command needs the start not below the ground there.
		if (m_iCmdNow == 1311) {
			if (m_iFZ < -19 || m_iFZ > Map.getZ_RYX(dh + vy, dv + vx))
				return;
		} else if (m_iCmdNow != 1211 && m_iFZ < Map.getZ_RYX(dh + vy, dv + vx)) {
			return;
		}
		if (b + h < 0 || b + h > Map.m_gy || a + v < 0 || a + v > Map.m_gx)
			return;
		cnt = 0;
		dl = 0;
		aa = 0;
		// Each pass checks the current grid point, then moves one step. On a stop after the first
		// step, b and a step back so the end stays on the last accepted point.
		for (;;) {
			dh = b * m_swa[7];
			dv = a * m_swa[7];
			dl = dl + h;
			aa = aa + v;
			iRZYX = Rail.searchRailEnd(fz / da, dh, dv);
			if (iRZYX != null) {
				// More than two rail ends, or a two-end point tied to a FoBuild entry, ends the
				// extension.
				if ((iRZYX).Length > 2) {
					// 十字路、または別方向の分岐路線
					if (cnt > 0) {
						b = b - h;
						a = a - v;
					}
					break;
				}
				if ((iRZYX).Length == 2 && (FoBuild.searchIndex_ri(iRZYX[0]) >= 0 || FoBuild.searchIndex_ri(iRZYX[1]) >= 0)) {
					if (cnt > 0) {
						b = b - h;
						a = a - v;
					}
					break;
				}
				// This break only leaves the inner loop. The outer loop is left below when cnt is
				// not 0, so after the first step any rail end met becomes the endpoint.
				for (j = 0; j < (iRZYX).Length; j++) {
					// 接続の向きに違和感がある。
					if (TUJLib.diffAngle90(dia, Rail.getAngleYX360(iRZYX[j])) > 30) {
						if (cnt > 0) {
							b = b - h;
							a = a - v;
						}
						break;
					}
				}
				if (cnt != 0 || (iRZYX).Length > 2) break;
			}
			// At a start with no rail end, or on reaching the cursor, the point is refused when a
			// rail lies there and Bunki.isSet returns 0.
			if ((cnt == 0 && iRZYX == null) || (b == cy && a == cx)) {
				ZYX = Rail.getAll_RZYX(fz / da, dh, dv);
				if (ZYX != null && Bunki.isSet(fz / da, dh, dv, dia, Rail.getVectorY(ZYX[0]), Rail.getVectorX(ZYX[0])) == 0) {
					if (cnt > 0) {
						b = b - h;
						a = a - v;
					}
					break;
				}
			}
			if (cnt != 0) {
				// Purchasable cells from the start to the current point are scanned from the last
				// pair back. ui is left above 0 only if a type-24 cell was found.
				ya = getUseMeshRail_Buy(m_iFY, m_iFX, dh, dv, 19);
				for (ui = ya.Length; ui > 0; ui -= 2) {
					if (getMapTyp(ya[ui - 2], ya[ui - 1]) == 24) {
						break;
					}
				}
				if (ui != 0) {
					b = b - h;
					a = a - v;
					break;
				}
				if (b == cy && a == cx) break;
				// Caps the total offset so that it stays below 32000 in grid units.
				if (abs(dl * m_swa[7]) >= 32000 || abs(aa * m_swa[7]) >= 32000) break;
				// j is the height at the next step. The auto mode stays within 1 of the ground,
				// and the numeric mode may not sink more than 1 below it.
				j = (fz + dst) / da;
				if (m_iCmdNow == 1311) {
					// 一区間：トンネル造りながらは長く伸ばせないように制限する。
					if (j < -19 || j > Map.getZ_RYX(dh + vy, dv + vx)) break;
				} else if (m_iCmdNow != 1211) {
					if (l == 32767) {
						if (FastMath.abs((float)(j - Map.getZ_RYX(dh + vy, dv + vx))) > 1.0f) break;
					} else if (j + 1 < Map.getZ_RYX(dh + vy, dv + vx)) break;
				}
				if (b + h < 0 || b + h > Map.m_gy || a + v < 0 || a + v > Map.m_gx) break;
			}
			cnt = cnt + 1;
			fz = fz + dst;
			b = b + h;
			a = a + v;
		}
		fz = fz / da;
		dh = b * m_swa[7];
		dv = a * m_swa[7];
		// Cost is based on the 3D offset from the start to the reached point.
		w = fz - m_iFZ;
		h = dh - m_iFY;
		z = dv - m_iFX;
		m_sqwCost = m_sqwCost + getRailCost(w, h, z, m_iRailSpd);
		if (s == 0) {
			// Preview only: draws the piece in yellow and sets the repaint flag when the previewed
			// end moved.
			drawType = (byte)((l != 32767) ? 1 : 0);
			putRail(m_iFZ, m_iFY, m_iFX, fz, dh, dv, 0xFFFF00, drawType);
			if (m_iNZ != fz || m_iNY != dh || m_iNX != dv) {
				m_bRepaint = 1;
			}
			m_sdwa[12] = fz;
			m_iNZ = fz;
			m_iNY = dh;
			m_iNX = dv;
		} else {
			// Commit: the reached point becomes the new start. The cursor and the view centre move
			// by the same offset and are then clamped to the range from m_swa[6] to the map size
			// times m_swa[6].
			addRail(typ, m_iRailSpd, m_iFZ, m_iFY, m_iFX, fz, dh, dv);
			m_iFZ = fz;
			m_iFY = dh;
			m_iFX = dv;
			m_sdwa[12] = fz + w;
			m_sdwa[13] = dh + h;
			m_sdwa[14] = dv + z;
			m_sdwa[15] = m_sdwa[15] + h;
			m_sdwa[16] = m_sdwa[16] + z;
			m_sdwa[13] = (m_sdwa[13] < Map.m_my * m_swa[6]) ? m_sdwa[13] : (Map.m_my * m_swa[6]);
			m_sdwa[14] = (m_sdwa[14] < Map.m_mx * m_swa[6]) ? m_sdwa[14] : (Map.m_mx * m_swa[6]);
			m_sdwa[13] = (m_sdwa[13] > m_swa[6]) ? m_sdwa[13] : m_swa[6];
			m_sdwa[14] = (m_sdwa[14] > m_swa[6]) ? m_sdwa[14] : m_swa[6];
			m_sdwa[15] = (m_sdwa[15] < Map.m_my * m_swa[6]) ? m_sdwa[15] : (Map.m_my * m_swa[6]);
			m_sdwa[16] = (m_sdwa[16] < Map.m_mx * m_swa[6]) ? m_sdwa[16] : (Map.m_mx * m_swa[6]);
			m_sdwa[15] = (m_sdwa[15] > m_swa[6]) ? m_sdwa[15] : m_swa[6];
			m_sdwa[16] = (m_sdwa[16] > m_swa[6]) ? m_sdwa[16] : m_swa[6];
			m_iPutRailFZ = m_iFZ;
			m_iPutRailFY = m_iFY;
			m_iPutRailFX = m_iFX;
			m_iPutRailTZ = m_sdwa[12];
			m_iPutRailTY = m_sdwa[13];
			m_iPutRailTX = m_sdwa[14];
			// The previous view position is saved before m_la[15]/[16] advance by the offset times
			// m_swa[6]*10.
			m_lSCY = m_la[15];
			m_lSCX = m_la[16];
			m_la[15] = m_la[15] + h * m_swa[6] * 10;
			m_la[16] = m_la[16] + z * m_swa[6] * 10;
		}
	}

	public int getRailCost(int len, int typ) {
		// Multiplies before dividing. For example len=250 with a rate of 40 gives 100.
		return len * Rail.getCost(typ) / 100;
	}

	public int getRailCost(int z, int y, int x, int typ) {
		// Uses the 3D length of the offset.
		return getRailCost(TUJLib.sqrt_sqw(z * z + y * y + x * x), typ);
	}

	public void addRail(int typ, int spd, int fz, int fy, int fx, int tz, int ty, int tx) {
		int ang;
		int y, x;
		y = ty - fy;
		x = tx - fx;
		// The probe point is the smallest whole step along the rail, times 4, from each end.
		int divr = TUJLib.getGCD(y, x);
		y = y / divr;
		x = x / divr;
		y = y * 4;
		x = x * 4;
		
		ang = TUJLib.getAngleYX360(ty - fy, tx - fx);
		if (Bunki.isSet(fz, fy, fx, ang, fy + y, fx + x) != 0)
			addPoint(fz, fy, fx, ang, 1);
		// The far end faces the other way, so 180 is added modulo 360. For example 270 becomes 90.
		ang = ang + 180;
		ang = ang % 360;
		if (Bunki.isSet(tz, ty, tx, ang, ty - y, tx - x) != 0)
			addPoint(tz, ty, tx, ang, 1);
		// The Heisoku data, the signals at both ends and the trains are updated before any land is
		// bought.
		Heisoku.addRail(typ, spd, fz, fy, fx, tz, ty, tx);
		Heisoku.checkSignalAntennaHeisoku(fz, fy, fx);
		Heisoku.checkSignalAntennaHeisoku(tz, ty, tx);
		Train.renewHeisoku();
		// Type 3 buys no land. Type 2 buys every cell on the path with flag 1. Other types buy
		// only the purchasable cells with flag 0, then reset the ground slots of the pairs
		// returned.
		if (typ == 3) {
			// 何もしない。
		} else if (typ == 2) {
			clearGroundID(buyTochi(Sub.getUseMeshRail(fy, fx, ty, tx, -1), 1));
		} else {
			clearGroundID(buyTochi(getUseMeshRail_Buy(fy, fx, ty, tx, 19), 0));
		}
	}

	public int getCostConstructRail(int fz, int fy, int fx, int tz, int ty, int tx) {
		int l = TUJLib.getLength(fy, fx, ty, tx);
		// Costs four times more per length when either end is above height 0.
		return (fz > 0 || tz > 0) ? l * 2 : l / 2;
	}

	public long getCostBuyGround(int[] am) {
		long sq = 0;
		for (int a = 0; a < (am).Length; a += 2) {
			// Summed in long so that many prices do not overflow int.
			sq += getPrice(am[a], am[a+1]);
		}
		return sq;
	}

	public int[] getUseMeshRail_Buy(int fy, int fx, int ty, int tx, int len) {
		int a, b;
		int[] ia = null;
		int[] iaReturn = null;
		ia = Sub.getUseMeshRail(fy, fx, ty, tx, len);
		iaReturn = new int[0];
		for (a = 0; a < (ia).Length; a += 2) {
			b = getMapTyp(ia[a], ia[a + 1]);
			// Cells of type 6, 1 or 7 are skipped. The rest keep their order as (y, x) pairs.
			switch (b) {
			case 6:
			case 1:
			case 7:
				break;
			default:
				iaReturn = TUJLib.arrayadd(iaReturn, ia[a]);
				iaReturn = TUJLib.arrayadd(iaReturn, ia[a + 1]);
				break;
			}
		}
		return iaReturn;
	}

	public int getAngle(int pa, int pb) {
		int a, b, c_;
		a = pa;
		b = pb;
		int qa = getDirection(a);
		c_ = getDirection(b);
		a = abs(qa - c_);
		// Both values become directions 0..3, and the result is their distance on a ring of 4,
		// from 0 to 2. For example 0 and 3 gives 1.
		return (a < 2) ? a : 4 - a;
	}

	public int getClrR(int c) {
		return getByteFromInt(c, 2);
	}

	public int getClrG(int c) {
		return getByteFromInt(c, 1);
	}

	public int getClrB(int c) {
		return getByteFromInt(c, 0);
	}

	public int getByteFromInt(int v, int n) {
		// The value for n=2 is not masked, so bits above bit 23 stay in the result.
		return (n == 0) ? (v & 0xFF) : ((n == 1) ? ((v >> 8) & 0xFF) : (v >> 16));
	}

	public int getDiaRecordTime() {
    return (int)(m_la[0] % Sub.dWeek);
	}

	public int getMYfromSY(int y) {
		return getMYfromRY(getRYfromSY(y));
	}

	public int getMYfromPY(int y) {
		return getMYfromRY(getRYfromPY(y));
	}

	public int getMYfromRY(int y) {
		return y / m_swa[6];
	}

	public int getRYfromSY(int y) {
		// Pixel-to-map conversion: a screen offset from the frame centre is scaled by
		// m_swa[6]/m_iBlockSize and added to the view centre m_sdwa[15]. For example, with height
		// 480, y=240 maps to m_sdwa[15].
		y = y - Frame.getHeight() / 2;
		y = y * m_swa[6] / m_iBlockSize;
		return y + m_sdwa[15];
	}

	public double getRYfromSYf(int y) {
    double d = Frame.getHeight() / 2d;
		double z = y - d;
    z = z * m_swa[6] / m_iBlockSize;
		return z + m_sdwa[15];
	}

	public int getRYfromPY(int y) {
		// P coordinates count from the top and S coordinates from the bottom, so Height-y-1
		// converts between them.
		return getRYfromSY(Frame.getHeight() - y - 1);
	}

	public double getRYfromPYf(int y) {
		return getRYfromSYf(Frame.getHeight() - y - 1);
	}

	public int getRYfromMY(int y) {
		// A real coordinate is the map cell times m_swa[6]; the C variants add half a cell to
		// reach its centre.
		return y * m_swa[6];
	}

	public int getRYfromMYC(int y) {
		return getRYfromMY(y) + m_swa[6] / 2;
	}

  // 関数名が紛らわしいので注意
	public int getSYfromMY(int y) {
		return getSYfromRY(y * m_swa[6]);
	}

	public int getPYfromMY(int y) {
		return Frame.getHeight() - getSYfromMY(y) - 1;
	}

	public int getPYfromMY_AY() {
		return getPYfromMY(m_swa[4]);
	}

	public int getSYfromRY(int y) {
		// Both terms are divided separately, so rounding can differ from the inverse in
		// getRYfromSY. For example RY=640, centre 512, block 16, m_swa[6]=64 and height 480 give
		// 160-128+240=272.
		y = y * m_iBlockSize / m_swa[6];
		y = y - m_sdwa[15] * m_iBlockSize / m_swa[6];
		return y + (Frame.getHeight() / 2);
	}

	public int getPYfromRY(int y) {
		return Frame.getHeight() - getSYfromRY(y) - 1;
	}

	public int getMXfromSX(int x) {
		return getMXfromRX(getRXfromSX(x));
	}

	public int getMXfromRX(int x) {
		return x / m_swa[6];
	}

	public int getRXfromSX(int x) {
		x = x - Frame.getWidth() / 2;
		x = x * m_swa[6] / m_iBlockSize;
		return x + m_sdwa[16];
	}

	public double getRXfromSXf(int x) {
    double d = Frame.getWidth() / 2d;
		double z = x - d;
		z = z * m_swa[6] / m_iBlockSize;
		return z + m_sdwa[16];
	}

	public int getRXfromMX(int x) {
		return x * m_swa[6];
	}

	public int getRXfromMXC(int x) {
		return getRXfromMX(x) + m_swa[6] / 2;
	}

	public int getSXfromMX(int x) {
		return getSXfromRX(x * m_swa[6]);
	}

	public int getSXfromMX_AX() {
		return getSXfromMX(m_swa[5]);
	}

	public int getSXfromRX(int x) {
		x = x * m_iBlockSize / m_swa[6];
		x = x - m_sdwa[16] * m_iBlockSize / m_swa[6];
		return x + Frame.getWidth() / 2;
	}

	public double getBYfromPY(int y) {
		double ko = getRYfromPYf(y);
		// The vertical axis is flipped against the total map height in real units, then scaled to
		// bitmap rows.
		ko = m_swa[6] * m_swa[0] - ko;
		ko = ko * m_iBMPHeight / (m_swa[6] * m_swa[0]);
		return ko;
	}

	public double getBXfromSX(int x) {
		double ko, ko2;
		ko2 = getRXfromSXf(x);
		// Scales without flipping, using the map width in real units.
		ko = ko2 * m_iBMPWidth / (m_swa[6] * m_swa[1]);
		return ko;
	}

	public double getBHfromSH(int h) {
		return ((double)m_iBMPHeight * (double)h / m_iBlockSize / m_swa[0]);
	}

	public double getBWfromSW(int w) {
		return ((double)m_iBMPWidth * (double)w / m_iBlockSize / m_swa[1]);
	}

	public int getDiaTime() {
		// Index of the 10-minute slot within a day, from 0 to 143. For example 09:35 gives 57.
		return (int)(m_la[0] / 1000 / 60 / 10 % (24 * 6));
	}

	public int getDirection(int p) {
		// Bits 0 or 4 give 0, 1 or 5 give 1, 2 or 6 give 2, and 3 or 7 give 3. No bit gives 0.
		return ((p & 17) != 0) ? (0) : ((p & 34) != 0) ? (1) : ((p & 68) != 0) ? (2) : ((p & 136) != 0) ? (3) : (0);
	}

	public DJFont getDJFont() {
		// States below 15 always use m_fontM, whatever m_sba[16] holds.
		return (m_sba[16] == 0 || m_iState < 15) ? m_fontM : ((m_sba[16] == 1) ? m_fontS : m_fontT);
	}

	public DJFont getDJFontBig() {
		return (m_sba[16] == 0 || m_iState < 15) ? m_fontM : ((m_sba[16] == 1) ? m_fontS : m_fontT);
	}

	public DJFont getDJFontSmall() {
		return (m_sba[16] == 0) ? m_fontS : m_fontT;
	}

	public int getFontSize() {
		return getDJFont().getHeight();
	}

	public int getFontSizeBig() {
		return getDJFontBig().getHeight();
	}

	public int getFontSizeSmall() {
		return getDJFontSmall().getHeight();
	}

	public void setFontSmall() {
		m_tug.setFont(getDJFontSmall());
	}

	public void setFontStandard() {
		m_tug.setFont(getDJFont());
	}

	public int getHour(int ams) {
		// Counts the total hours on the clock plus ams milliseconds; it is not wrapped to a day.
		return (int)(((m_la[0] + ams) / 1000 / 60 / 60));
	}

	public int getHour() {
		return getHour(0);
	}

	public long getLandValue(int v) {
		return pow_2_16(v / 2) / 4;
	}

	public long getLandValue_myx(int my, int mx) {
		return getLandValue(getMapVal_byx(my / Map.m_bms, mx / Map.m_bms));
	}

	public long getLandValue_byx(int by, int bx) {
		return getLandValue(getMapVal_byx(by, bx));
	}

	public int getTextWidth() {
		return Frame.getWidth() * 2 / getFontSize();
	}

	public int getVector(int d) {
		// The index of the lowest set bit among the low 8, or -1 when none is set.
		return ((int)(d & 1 ) == 1) ? (0) : ((d & 2) == 2) ? (1) : ((d & 4) == 4) ? (2) : ((d & 8) == 8) ? (3) : ((d & 16) == 16) ? (4) : ((d & 32) == 32) ? (5) : ((d & 64) == 64) ? (6) : ((d & 128) == 128) ? (7) : (-1);
	}

	public int getVectorDiff(int v, int w) {
		int a = abs(v - w);
		// Distance on a ring of 8, from 0 to 4.
		return (a > 4) ? (8 - a) : a;
	}

	public int getVectorDiffFromD(int a, int b) {
		return getVectorDiff(getVector(a), getVector(b));
	}

	public int getMapVal_myx(int my, int mx) {
		return getMapVal_byx(my / Map.m_bms, mx / Map.m_bms);
	}

	public int getMapVal_byx(int by, int bx) {
		// 座標が地図の範囲外
		return (by < 0 || by >= Sub.m_iBY || bx < 0 || bx >= Sub.m_iBX) ? -1 : Block.getLandValue(by * Sub.m_iBX + bx);
	}

	public float getNeiMapValAvg_myx(int my, int mx) { return getNeiMapValAvg_byx(my / Map.m_bms, mx / Map.m_bms); }

	public float getNeiMapValAvg_byx(int by, int bx) {
		int a, b;
		int ko = 0;
		b = 0;
		a = getMapVal_byx(by - 1, bx);
		if (a >= 0) {
			ko += a;
			b++;
		}
		a = getMapVal_byx(by, bx - 1);
		if (a >= 0) {
			ko += a;
			b++;
		}
		a = getMapVal_byx(by, bx + 1);
		if (a >= 0) {
			ko += a;
			b++;
		}
		a = getMapVal_byx(by + 1, bx);
		if (a >= 0) {
			ko += a;
			b++;
		}
		// Off-map neighbours are not counted. If all four are off-map, 0f/0f gives NaN.
		return (float)((float)ko / (float)b);
	}

	public int getNeiMapValMax_byx(int by, int bx) {
		int a;
		// Starting at 0 means the -1 of off-map neighbours never wins, so the result is at least
		// 0.
		int ko = 0;
		a = getMapVal_byx(by - 1, bx);
		if (a > ko) ko = a;
		a = getMapVal_byx(by, bx - 1);
		if (a > ko) ko = a;
		a = getMapVal_byx(by, bx + 1);
		if (a > ko) ko = a;
		a = getMapVal_byx(by + 1, bx);
		if (a > ko) ko = a;
		return ko;
	}

	public int getNeiMapValMax_myx(int my, int mx) {
		return getNeiMapValMax_byx(my / Map.m_bms, mx / Map.m_bms);
	}

	public int getMapTyp(int y, int x) {
		// 指定された座標が地図の範囲外
		return (y < 0 || y >= m_swa[0] || x < 0 || x >= m_swa[1]) ? -1 : Map.m_aTyp[y * m_swa[1] + x];
	}

	public int getMapIdx(int y, int x) {
		// 指定された座標が地図の範囲外
		return (y < 0 || y >= m_swa[0] || x < 0 || x >= m_swa[1]) ? -1 : m_sdwaMapIdx[y * m_swa[1] + x];
	}

	public int getRoadNeighbor(int y, int x) {
		int a;
		a = 0;
		// Counts the road cells directly above, below, left and right, from 0 to 4.
		if (isRoad(getMapTyp(y - 1, x)) != 0) a++;
		if (isRoad(getMapTyp(y + 1, x)) != 0) a++;
		if (isRoad(getMapTyp(y, x - 1)) != 0) a++;
		if (isRoad(getMapTyp(y, x + 1)) != 0) a++;
		return a;
	}

	public int[] getArrowVYX() {
		return TUJLib.getVector_Len(m_iArrowY, m_iArrowX, 100);
	}

	public void startGame_main1() {
		Heisoku.resize(0);
		Rail.resize(0);
		Train.resize(0);
		Train_rs.resize(0);
		Antenna.resize(0);
		Signal.resize(0);
		FoBuild.resize(0);
		Form.resize(0);
		Station.resize(0);
		StBuild.resize(0);
		RoadExtend.resize(0);
		Traveler.resize(0);
		Destination.resize(0);
		Transfer.resize(0);
		Route.resize(0);
		// A slot whose m_y is -1 counts as unused.
		for (int i = 0; i < Bunki.size(); i++) {
			Bunki.m_y[i] = -1;
		}
		for (int i = 0; i < Station.size(); i++) {
			Station.m_y[i] = -1;
		}
		for (int i = 0; i < 47; i++) {
			// i is split into three base-3 digits, and each one darkens two colour channels. For
			// example i=13 gives g=f=h=1, so 0xFFFFFF-0x222200-0x220022-0x002222 = 0xBBBBBB.
			int g = (i % 3), f = ((i / 3) % 3), h = (i / 9);
			BuyTrainClr[i] = 0xFFFFFF - (g * 0x222200) - (f * 0x220022) - (h * 0x002222);
		}
		m_la[4] = 0;
		m_la[5] = 0;
		m_la[6] = 0;
		m_la[7] = 0;
		m_la[8] = 0;
		m_la[9] = 0;
		m_la[10] = 0;
		m_la[13] = 0;
		m_la[11] = 0;
		m_la[12] = 0;
		// The clock starts at 90 days and 9 hours in milliseconds, and 32 days earlier when
		// m_sba[6] is above 0.
		m_la[0] = (90L * 24 + 9) * 60 * 60 * 1000;
		if (m_sba[6] > 0) {
			m_la[0] = m_la[0] - 32L * 24 * 60 * 60 * 1000;
		}
		initTimeScale();
		createMap(Sub.m_iBY, Sub.m_iBX);
		m_sba[3] = 8;
		m_la[9] = 0;
		m_swa[2] = 12;
		m_swa[3] = 315;
		// The view centres on cell (m_swa[4], m_swa[5]) in real units. m_la[15..18] keep the same
		// position times 1000.
		m_sdwa[15] = m_swa[6] * m_swa[4];
		m_sdwa[16] = m_swa[6] * m_swa[5];
		m_la[17] = m_sdwa[15] * 1000;
		m_la[15] = m_la[17];
		m_la[18] = m_sdwa[16] * 1000;
		m_la[16] = m_la[18];
		// The area is divided by 65536 in integers first, so an area below 65536 gives zero funds.
		// Position 2 of the title window gives ten times the funds.
		if (TUWnd2.m_ia2Pos[m_iWndTitleHajime] == 2) {
			setFund(Map.getArea() / 65536L * 1000000L);
		} else {
			setFund(Map.getArea() / 65536L * 100000L);
		}
		m_sdwa[17] = 0;
		m_la[2] = 0;
	}

  public void initTimeScale() {
    // Route, Traveler and Train all get the same scale, pow_2(6 - m_sba[17]) times 125.
    Route.m_timesc = pow_2(6 - m_sba[17]) * 125;
    Traveler.m_timesc = Route.m_timesc;
    Train.m_timesc = Traveler.m_timesc;
  }
}
