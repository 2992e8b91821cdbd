/// <summary>
/// Keeps a table of track points, each a z, y, x position with an 18-byte block and a map cell, in
/// parallel static arrays that share one slot number. A slot is free when its m_y is -1. addIndex
/// reuses the first free slot, or grows every array by one up to m_max. init must run first,
/// because size reads m_y.Length. The remove methods only mark slots free and never shrink the
/// arrays.
/// </summary>
class Bunki {
	/// <summary>
	/// Upper bound on slots; once size reaches it, addIndex, and so add, return -1.
	/// </summary>
	public static int m_max;
	public static sbyte[] m_sbaDia;
	public static short[] m_z;
	public static int[] m_y;
	public static int[] m_x;
	public static short[] m_my;
	public static short[] m_mx;

	public static int add(int z, int y, int x, int d) {
		int v;
		int[] _a;
		_a = null;
		v = addIndex();
		if (v < 0) return v;
		m_z[v] = (short)z;
		m_y[v] = y;
		m_x[v] = x;
		for (int i = 0; i < 18; i += 1) {
			m_sbaDia[v * 18 + i] = (sbyte)0;
		}
		_a = Rail.getAll_RZYX(z, y, x);
		// When d runs parallel to one rail at the point (compared modulo 180, so opposite headings
		// match), it is replaced by the other rail's angle; if neither matches, d is kept.
		if ((Rail.getAngleYX360(_a[0], y, x) % 180) == (d % 180)) {
			d = Rail.getAngleYX360(_a[1], y, x);
		}
		else if ((Rail.getAngleYX360(_a[1], y, x) % 180) == (d % 180)) {
			d = Rail.getAngleYX360(_a[0], y, x);
		}
		// The cell is the point moved half a map cell along d, divided by Map.m_ms and truncated;
		// for example y 100 with m_ms 40 and a zero sine term gives 100 / 40 = 2.
		m_my[v] = (short)(int)(((float)y + (double)FastMath.sin(d) * (double)(float)Map.m_ms / 2.0) / (float)Map.m_ms);
		m_mx[v] = (short)(int)(((float)x + (double)FastMath.cos(d) * (double)(float)Map.m_ms / 2.0) / (float)Map.m_ms);
		return v;
	}

	public static int addIndex() {
		int i;
		i = 0;
		while (i < size()) {
			if (m_y[i] == -1) break;
			i += 1;
		}
		// No free slot was found, so grow by exactly one; if the cap is already reached, return -1
		// and change nothing.
		if (i == size()) {
			if (i == m_max) return -1;
			resize(i + 1);
		}
		return i;
	}

	public static void copyDia(int n, sbyte[] sba) {
		for (int i = 0; i < 18; i += 1) {
			sba[i] = m_sbaDia[n * 18 + i];
		}
	}

	public static int count() {
		int n;
		int j;
		int i;
		n = 0;
		i = size() - 1;
		for (j = i; j >= 0; j += -1) {
			if (isValid(j) != 0) {
				n += 1;
			}
		}
		return n;
	}

	public static void init(int m) {
		m_max = m;
		resize(0);
	}

	public static byte isElevated(int n) {
		return (m_z[n] != 0) ? (byte)1 : (byte)0;
	}

	/// <param name="z">も入力されている</param>
	public static byte isSet(int z, int y, int x, int d, int w, int v) {
		int[] _a;
		_a = null;
		if (searchIndex(z, y, x) >= 0) return (byte)0;
		_a = Rail.getAll_RZYX(z, y, x);
		if (_a == null) return (byte)0;
		if ((_a.Length == 1) && ((Rail.isStart(_a[0], z, y, x) != 0) || (Rail.isEnd(_a[0], z, y, x) != 0))) return (byte)0;
		{
			byte b = (byte)0;
			for (int j = 0; j < _a.Length; j += 1) {
				int sa = TUJLib.diffAngle90(d, Rail.getAngleYX360(_a[j], y, x));
				// b becomes 1 if any rail's angle differs from d by more than 0 and at most 47 per
				// diffAngle90; the early returns still reject the point if any rail lies on both
				// (y, x) and (w, v) at z or already has a building.
				b = (byte)(b | (sa > 0 && sa <= 47 ? 1 : 0));
				if ((Rail.isPointOnLine(_a[j], z, y, x) != 0) && (Rail.isPointOnLine(_a[j], z, w, v) != 0)) return (byte)0;
				if (FoBuild.searchIndex_ri(_a[j]) >= 0) return (byte)0;
			}
			return (b != 0) ? (byte)1 : (byte)0;
		}
	}

	public static byte isStraight(int[] rzyx, int t) {
		return isStraight(searchIndexRZYX(rzyx), t);
	}

	public static byte isStraight(int n, int t) {
		// 144 is 18 bytes times 8 bits, so this addresses index t within slot n's block.
		return isStraight(n * 144 + t);
	}

	public static byte isStraight(int i) {
		return TUJLib.toBitFromASB(m_sbaDia, i) == 0 ? (byte)1 : (byte)0;
	}

	public static byte isValid(int i) {
		if (size() <= i || i < 0 || m_y[i] == -1) return (byte)0;
		return (byte)1;
	}

	public static void pasteDia(int n, sbyte[] sba) {
		for (int i = 0; i < 18; i += 1) {
			m_sbaDia[n * 18 + i] = sba[i];
		}
	}

	public static byte remove(int z, int y, int x) {
		// Scans from the top and clears only the highest matching slot, marking it free through
		// m_y; the other arrays keep their old values.
		for (int i = size() - 1; i >= 0; i += -1) {
			if (isValid(i) == 0) continue;
			if ((m_z[i] != z) || (m_y[i] != y) || (m_x[i] != x)) continue;
			m_y[i] = -1;
			return (byte)1;
		}
		return (byte)0;
	}

	public static void remove_rail(int ri) {
		remove(Rail.m_iFZ[ri], Rail.m_iFY[ri], Rail.m_iFX[ri]);
		remove(Rail.m_iTZ[ri], Rail.m_iTY[ri], Rail.m_iTX[ri]);
	}

	public static void resize(int i) {
		m_sbaDia = TUJLib.arrayresize(m_sbaDia, (int)(i * 18));
		m_z = TUJLib.arrayresize(m_z, i);
		m_y = TUJLib.arrayresize(m_y, i, -1);
		m_x = TUJLib.arrayresize(m_x, i);
		m_my = TUJLib.arrayresize(m_my, i);
		m_mx = TUJLib.arrayresize(m_mx, i);
	}

	public static int[] searchIndex(int y, int x) {
		int[] a;
		a = new int[0];
		for (int i = 0; i < size(); i += 1) {
			if ((m_y[i] != y) || (m_x[i] != x)) continue;
			a = TUJLib.arrayadd(a, i);
		}
		return a;
	}

	public static int searchIndex(int z, int y, int x) {
		for (int i = 0; i < size(); i += 1) {
			if ((m_z[i] != z) || (m_y[i] != y) || (m_x[i] != x)) continue;
			return i;
		}
		return -1;
	}

	public static int searchIndex(int y, int x, byte be) {
		for (int i = 0; i < size(); i += 1) {
			if ((isElevated(i) != be) || (m_y[i] != y) || (m_x[i] != x)) continue;
			return i;
		}
		return -1;
	}

	public static int[] searchIndex(int[] yx) {
		return searchIndex(yx[0], yx[1]);
	}

	public static int searchIndexRZYX(int[] zyx) {
		return searchIndex(zyx[0], zyx[1], zyx[2]);
	}

	public static int searchIndexM(int my, int mx) {
		for (int i = 0; i < size(); i += 1) {
			if ((m_my[i] != my) || (m_mx[i] != mx)) continue;
			return i;
		}
		return -1;
	}

	public static int size() {
		return m_y.Length;
	}
}
