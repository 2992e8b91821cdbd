/// <summary>
/// Tracks numbered blocks, each holding the train that occupies it and up to two signal numbers,
/// while Rail stores each rail's block number in m_iHS. A block slot is free when m_ti is -2 and
/// unoccupied when it is -1. division splits the blocks meeting at a point and places an antenna,
/// and merge joins them again. checkSignalAntennaHeisoku reconciles a point's antenna with what
/// Rail.investigateAntenna reports. renewSignal sets a block's signals to state 0 while a train
/// holds it and to 5 otherwise.
/// </summary>
class Heisoku {
	/// <summary>列車番号</summary>
	public static short[] m_ti;
	/// <summary>進行信号番号</summary>
	public static short[] m_si0;
	/// <summary>支線信号番号</summary>
	public static short[] m_si1;

	/// <summary>通し番号を順に振った閉塞番号</summary>
	public static short add() {
		int v;
		v = 0;
		while (v < size()) {
			if (isValid(v) == 0) break;
			v += 1;
		}
		if (v == size()) {
			resize(v + 1);
		}
		m_ti[v] = -1;
		m_si0[v] = -1;
		m_si1[v] = -1;
		return (short)v;
	}

	/// <summary>停車場建物を作る</summary>
	/// <returns>建物番号。失敗したら-1か-2</returns>
	public static int addFoBuild(
			byte yard,
			int fz, int fy, int fx,
			int tz, int ty, int tx,
			int si, int fi, int gym) {
		int v;
		int fo_n;
		int[] _a;
		_a = null;
		Rail.division(fz, fy, fx);
		Rail.division(tz, ty, tx);
		v = Station.addFoBuild(yard, Rail.getIndex(fz, fy, fx, tz, ty, tx), fz, fy, fx, tz, ty, tx, si, fi, gym);
		if (v < 0) return v;
		fo_n = FoBuild.m_fo[v];
		// Positions are taken both before and after renewFormRIRP and then joined, so points the
		// form has left and points it now covers are all rechecked.
		_a = Form.getRZYX(fo_n);
		Rail.renewFormRIRP(fo_n);
		_a = TUJLib.arrayadd(_a, Form.getRZYX(fo_n));
		checkSignalAntennaHeisoku(_a);
		return v;
	}

	public static void addsi_ri(int ri, int si) {
		addsi(Rail.getHS(ri), si);
	}

	/// <summary>信号番号を登録する</summary>
	public static void addsi(int n, int si) {
		// The first signal fills m_si0, and every later one overwrites m_si1.
		n = n & 16383;
		if (m_si0[n] == -1) {
			m_si0[n] = (short)si;
		}
		else {
			m_si1[n] = (short)si;
		}
	}

	public static byte addSignalAntennaHeisoku(int z, int y, int x, int t) {
		return Antenna.setType(division(z, y, x), t);
	}

	/// <summary>
	/// 信号機扱いになるアンテナを設置する
	/// </summary>
	public static void checkSignalAntennaHeisoku(int z, int y, int x) {
		int ni, sc;
		ni = Antenna.searchIndex(z, y, x);
		sc = Rail.investigateAntenna(z, y, x);
		// With no antenna and none needed, the signal antenna is erased; matching types call
		// Rail.setSignalAdd; otherwise the antenna is added, erased or retyped, and a retype to 0
		// removes the signal.
		if ((ni < 0) && (sc < 0)) {
			Rail.eraseSignalAntenna(z, y, x);
		}
		else if (Antenna.getType(ni) == sc) {
			Rail.setSignalAdd(z, y, x);
		}
		else if ((ni < 0) && (sc >= 0)) {
			addSignalAntennaHeisoku(z, y, x, sc);
		}
		else if ((ni >= 0) && (sc < 0)) {
			eraseSignalAntennaHeisoku(z, y, x);
		}
		else {
			Antenna.setType(ni, sc);
			if (sc == 0) {
				Rail.removeSignal(z, y, x);
			}
			else {
				Rail.setSignalAdd(z, y, x);
			}
		}
	}

	public static void checkSignalAntennaHeisoku(int[] zyx) {
		if (zyx == null) return;
		for (int i = 0; i < zyx.Length; i += 3) {
			checkSignalAntennaHeisoku(zyx[i], zyx[i + 1], zyx[i + 2]);
		}
	}

	public static void checkSignalAntennaHeisoku_rail(int ri) {
		if (Rail.isValid(ri) == 0) return;
		checkSignalAntennaHeisoku(Rail.m_iFZ[ri], Rail.m_iFY[ri], Rail.m_iFX[ri]);
		checkSignalAntennaHeisoku(Rail.m_iTZ[ri], Rail.m_iTY[ri], Rail.m_iTX[ri]);
	}

	public static int count() {
		int c;
		c = 0;
		for (int i = size() - 1; i >= 0; i += -1) {
			if (isValid(i) != 0) {
				c += 1;
			}
		}
		return c;
	}

	/// <summary>
	/// 引数に指定されたすべてのレールの平行系統番号を調べて
	/// ２個以上が同じだった場合はそれを分離する
	/// </summary>
	public static void different(int[] ri) {
		int hs, m;
		if (ri == null) return;
		hs = -1;
		// Only the first valid rail's number is the reference; each later rail sharing it gets a
		// fresh block. For numbers 4, 4, 7, 4 the second and fourth rails get new blocks and 7
		// stays.
		for (int i = 0; i < ri.Length; i += 1) {
			m = ri[i];
			if (Rail.isValid(m) == 0) continue;
			if (hs == -1) {
				hs = Rail.m_iHS[m];
			}
			else if (hs == Rail.m_iHS[m]) {
				Rail.m_iHS[m] = add();
			}
		}
	}

	public static void eraseSignalAntennaHeisoku(int z, int y, int x) {
		if (Rail.investigateAntenna(z, y, x) >= 0) {
			return;// 信号機扱いのままが妥当
		}
		// After a successful erase, the rails at the point are merged into one block, and the rail
		// returned by Rail.merge is rechecked.
		if (Rail.eraseSignalAntenna(z, y, x) != 0) {
			merge(z, y, x);
			checkSignalAntennaHeisoku_rail(Rail.merge(z, y, x));
		}
	}

	/// <summary>あるレールの列車番号</summary>
	public static int getTI_ri(int ri) {
		return m_ti[Rail.m_iHS[ri]];
	}

	/// <summary>異なる平行系統どうしを結合する</summary>
	public static void merge(int rf, int rt) {
		remove(Rail.mergeHeisoku(rf, rt));
	}

	/// <summary>単一の平行系統に統合する</summary>
	public static void merge(int z, int y, int x) {
		int[] _a;
		_a = null;
		_a = Rail.getAll_StartEnd(z, y, x);
		if (_a == null) return;
		// Every rail whose block differs from the first rail's is merged with it, and the block
		// number Rail.mergeHeisoku returns is freed.
		for (int i = 1; i < _a.Length; i += 1) {
			if (Rail.getHS(_a[0]) != Rail.getHS(_a[i])) {
				merge(_a[i], _a[0]);
			}
		}
	}

	public static void renewForm(int fo) {
		Rail.renewFormRIRP(fo);
		division(Rail.getPosRZYX_um_Form(fo, 0));
		division(Rail.getPosRZYX_um_Form(fo, 1));
	}

	// ------
	public static void checkRail() {
		for (int i = 0; i < Rail.size(); i += 1) {
			if (Rail.isValid(i) == 0) continue;
			if (Rail.m_iHS[i] == -1) {
				Rail.changeHeisokuOne(i, add());
			}
		}
	}

	/// <returns>新しいレールの番号</returns>
	public static int addRail(int typ, int spd, int fz, int fy, int fx, int tz, int ty, int tx) {
		int ri;
		ri = Rail.add(typ, spd, fz, fy, fx, tz, ty, tx);
		if (ri < 0) return -1;
		fz = Rail.m_iFZ[ri];
		fy = Rail.m_iFY[ri];
		fx = Rail.m_iFX[ri];
		tz = Rail.m_iTZ[ri];
		ty = Rail.m_iTY[ri];
		tx = Rail.m_iTX[ri];
		// Only a rail without a block gets a new one, with type 0 antennas at both ends; a signal
		// is then added at each end whose antenna type is above 0, and the far end uses ri ^
		// 16384.
		if (Rail.m_iHS[ri] == -1) {
			Rail.m_iHS[ri] = add();
			Antenna.add(0, fz, fy, fx);
			Antenna.add(0, tz, ty, tx);
		}
		if (Antenna.getType(fz, fy, fx) > 0) {
			addsi_ri(ri, Rail.addSignal(ri));
		}
		if (Antenna.getType(tz, ty, tx) > 0) {
			addsi_ri(ri, Rail.addSignal(ri ^ 16384));
		}
		return ri;
	}

	/// <summary>停車場建物を取り除く</summary>
	/// <returns>取り除いた建物の編成の長さ</returns>
	public static int removeFoBuild(int fz, int fy, int fx, int tz, int ty, int tx) {
		int fb;
		int total;
		fb = FoBuild.searchIndex(fz, fy, fx, tz, ty, tx);
		if (fb < 0) return 0;
		total = FoBuild.getFormTotalLength(FoBuild.m_fo[fb]);
		// The building's own end points are saved before removal, so all four points can be
		// rechecked afterwards; checkRail then gives a new block to any rail left without one.
		int z1 = FoBuild.m_fz[fb];
		int y1 = FoBuild.m_fy[fb];
		int x1 = FoBuild.m_fx[fb];
		int z2 = FoBuild.m_tz[fb];
		int y2 = FoBuild.m_ty[fb];
		int x2 = FoBuild.m_tx[fb];
		Rail.removeFoBuild(fz, fy, fx, tz, ty, tx);
		checkSignalAntennaHeisoku(fz, fy, fx);
		checkSignalAntennaHeisoku(tz, ty, tx);
		checkSignalAntennaHeisoku(z1, y1, x1);
		checkSignalAntennaHeisoku(z2, y2, x2);
		checkRail();
		return total;
	}

	public static byte removeFoBuild_rail(int ri) {
		return Rail.removeFoBuild_rail(ri);
	}

	/// <summary>レールを取り除く</summary>
	public static void removeRail(int ri) {
		Bunki.remove_rail(ri);
		// The rail's Bunki points are removed first; Rail.erase then returns the positions whose
		// antennas are rechecked.
		checkSignalAntennaHeisoku(Rail.erase(ri));
	}

	// ------
	public static void delTrain(int ti) {
		// Every block held by train ti becomes unoccupied, and renewSignal sets its signals to 5.
		for (int i = 0; i < size(); i += 1) {
			if (m_ti[i] == ti) {
				m_ti[i] = -1;
				renewSignal(i);
			}
		}
	}

	/// <summary>アンテナを設置する</summary>
	/// <returns>アンテナ番号</returns>
	public static int division(int z, int y, int x) {
		int[] _a;
		_a = null;
		_a = Rail.getAll_StartEnd(z, y, x);
		if (_a == null) {
			Rail.division(z, y, x);
			_a = Rail.getAll_StartEnd(z, y, x);
		}
		// Fewer than two rails gives -1; two rails already in different blocks give the existing
		// antenna's index without any change.
		if ((_a == null) || (_a.Length == 1)) return -1;
		if ((_a.Length == 2) && (Rail.getHS(_a[0]) != Rail.getHS(_a[1]))) return Antenna.searchIndex(z, y, x);
		int c;
		c = Antenna.add(1, z, y, x);
		// The second rail gets a new block and both rails get signals; with a third rail, each of
		// the first two that still shares its block with the third is split off too, and a type 2
		// antenna is added.
		Rail.changeHeisokuOne(_a[1], add(), _a[0]);
		Rail.addSignal(_a[0]);
		Rail.addSignal(_a[1]);
		renewsi(Rail.m_iHS[_a[0] & 16383]);
		renewsi(Rail.m_iHS[_a[1] & 16383]);
		if (_a.Length == 2) return c;
		addsi_ri(_a[2], Rail.addSignal(_a[2]));
		renewsi(Rail.m_iHS[_a[1] & 16383]);
		_a[0] = _a[0] & 16383;
		_a[1] = _a[1] & 16383;
		_a[2] = _a[2] & 16383;
		if (Rail.m_iHS[_a[0]] == Rail.m_iHS[_a[2]]) {
			Antenna.add(2, z, y, x);
			Rail.changeHeisokuOne(_a[0], add(), _a[2]);
		}
		if (Rail.m_iHS[_a[1]] == Rail.m_iHS[_a[2]]) {
			Antenna.add(2, z, y, x);
			Rail.changeHeisokuOne(_a[1], add(), _a[2]);
		}
		return c;
	}

	public static int division(int[] zyx) {
		if (zyx == null) return -1;
		return division(zyx[0], zyx[1], zyx[2]);
	}

	public static void erase_Rail(int rn) {
		remove(Rail.eraseHeisoku(rn));
	}

	/// <summary>あるレールの列車番号</summary>
	public static int getTI_Rail(int rn) {
		return m_ti[Rail.m_iHS[rn]];
	}

	/// <returns>-1以外指定地点のアンテナ、-1指定地点にアンテナなし</returns>
	public static int searchAntenna(int z, int y, int x) {
		int[] _a;
		_a = null;
		_a = Rail.getAll_StartEnd(z, y, x);
		// Returns 0 for three rails at the point, 1 for two rails in different blocks, and -1
		// otherwise, without consulting Antenna.
		if ((_a == null) || (_a.Length == 1)) return -1;
		if (_a.Length == 3) return 0;
		if (Rail.getHS(_a[0]) != Rail.getHS(_a[1])) return 1;
		return -1;
	}

	/// <summary>あるレールの列車番号を変更する</summary>
	public static void setTI_Rail(int rn, int v) {
		m_ti[Rail.m_iHS[rn]] = (short)v;
	}

	// ------
	public static byte isValid(int n) {
		if ((n < 0) || (n >= size())) return (byte)0;
		if (m_ti[n] == -2) return (byte)0;
		return (byte)1;
	}

	/// <summary>通し番号を順に割り振った閉塞の番号を取り除く</summary>
	public static byte remove(int n) {
		if ((n < 0) || (n >= size())) return (byte)0;
		// Only marks the slot free; its signal numbers, and any rails still using the number, are
		// left as they are.
		m_ti[n] = -2;
		return (byte)1;
	}

	/// <summary>平行系統内でのレールの進行信号の色を指定する</summary>
	public static void renewSignal(int n) {
		if (m_ti[n] >= 0) {
			Signal.setSt(m_si0[n], 0);
			Signal.setSt(m_si1[n], 0);
		}
		else {
			Signal.setSt(m_si0[n], 5);
			Signal.setSt(m_si1[n], 5);
		}
	}

	public static void renewsi(int n) {
		int[] _a;
		_a = null;
		m_si0[n] = -1;
		m_si1[n] = -1;
		// Only the first two signals from Rail.getSignalAll are kept; with none, both stay -1.
		_a = Rail.getSignalAll(n);
		if (_a == null) return;
		m_si0[n] = (short)_a[0];
		if (_a.Length == 2) {
			m_si1[n] = (short)_a[1];
		}
	}

	public static void resize(int n) {
		m_ti = TUJLib.arrayresize(m_ti, n, -2);
		m_si0 = TUJLib.arrayresize(m_si0, n, -1);
		m_si1 = TUJLib.arrayresize(m_si1, n, -1);
	}

	public static int size() {
		// Returns 0 before the first resize, while m_ti is still null.
		if (m_ti == null) return 0;
		return m_ti.Length;
	}
}
