/*
 * Stores stations as parallel static arrays indexed by station number, where m_y of -1 marks a
 * free slot. add reuses free slots up to m_max, fills in defaults and generates a unique name. The
 * build and remove wrappers call StBuild and Form first and then checkStation or changeStation.
 * Those two move a station's cell onto a remaining station building or form building, or free the
 * station when neither is left. resize must keep every array the same length, with m_sName holding
 * 18 bytes per station.
 */
using System;
using System.Runtime.CompilerServices;


internal partial class Station
{
	/// <summary>
	/// add refuses any free index at or above this bound.
	/// </summary>
	public static int m_max;

	public static short[] m_y;

	public static short[] m_x;

	public static int[] m_PDH;

	public static int[] m_PDO;

	public static int[] m_PLM;

	public static int[] m_PTM;

	/// <summary>
	/// Station n's name occupies bytes n*18 to n*18+17, ending at the first zero byte if it is
	/// shorter.
	/// </summary>
	public static sbyte[] m_sName;

	/// <summary>
	/// There is one waiting-ride list per slot; the entries are created by arrayresize, so none is
	/// null after a resize.
	/// </summary>
	public static WaitingRide[] m_wrT;

	public static string[] m_sPlaceName;

	public static string[] m_sPlaceAdd;

	public static int add(byte yard, int y, int x)
	{
		// A valid station already on the same cell is returned as it is, so one cell never gets
		// two stations from add.
		for (int i = 0; i < size(); i++)
		{
			if (isValid(i) != 0 && m_y[i] == y && m_x[i] == x)
			{
				return i;
			}
		}
		int num = 0;
		while (num < size() && m_y[num] != -1)
		{
			num++;
		}
		int result;
		// If m_max is 3 and slots 0 to 2 are all in use, num becomes 3 and add returns -1 without
		// growing the arrays.
		if (num >= m_max)
		{
			result = -1;
		}
		else
		{
			if (num == size())
			{
				Station.resize(num + 1);
			}
			m_y[num] = (short)y;
			m_x[num] = (short)x;
			m_PLM[num] = 0;
			m_PTM[num] = 0;
			m_PDH[num] = 100;
			m_PDO[num] = 0;
			// A yard is marked by a negative m_PLM, which isYard reads, and it also gets m_PDH 0
			// instead of 100.
			if (yard != 0)
			{
				m_PLM[num] = -1;
				m_PDH[num] = 0;
			}
			// This runs after m_PLM is set because setNameAuto calls isYard to decide on the yard
			// suffix.
			Station.setNameAuto(num, y, x);
			result = num;
		}
		return result;
	}

	public static int addFoBuild(byte yard, int ri, int fz, int fy, int fx, int tz, int ty, int tx, int si, int fi, int gym)
	{
		if (si < 0)
		{
			// A negative si means no station was given, so a nearby station is found or a new one
			// is created.
			si = getStIndexNeighbor(yard, fz, fy, fx, tz, ty, tx);
		}
		return Form.addFoBuild(yard, si, fi, ri, fz, fy, fx, tz, ty, tx, gym);
	}

	public static int addStBuild(byte yard, int my, int mx, int st, int gym)
	{
		if (st < 0)
		{
			st = Station.add(yard, my, mx);
		}
		int result = StBuild.add(my, mx, st, gym);
		// If the station's current cell has no station building, the station moves onto the
		// building just added.
		if (result >= 0 && StBuild.searchIndex(m_y[st], m_x[st]) < 0)
		{
			m_y[st] = (short)my;
			m_x[st] = (short)mx;
		}
		return result;
	}

	public static void addWaitingRide(int n, int tr)
	{
		m_wrT[n].addTraveler(tr);
	}

	public static void delWaitingRide(int n, int tr)
	{
		m_wrT[n].delTraveler(tr);
	}

	public static int count()
	{
		int num = 0;
		for (int num2 = size() - 1; num2 >= 0; num2--)
		{
			if (isValid(num2) != 0)
			{
				num++;
			}
		}
		return num;
	}

	public static int countNoYard()
	{
		int num = 0;
		for (int num2 = size() - 1; num2 >= 0; num2--)
		{
			if (isValid(num2) != 0 && isYard(num2) == 0)
			{
				num++;
			}
		}
		return num;
	}

	public static int countYard()
	{
		int num = 0;
		for (int num2 = size() - 1; num2 >= 0; num2--)
		{
			if (isValid(num2) != 0 && isYard(num2) != 0)
			{
				num++;
			}
		}
		return num;
	}

	public static int[] getList()
	{
		int[] array = null;
		array = new int[0];
		for (int i = 0; i < size(); i++)
		{
			if (isValid(i) != 0)
			{
				// Each valid index is passed to TUJLib.arrayadd together with its waiting count,
				// and the result is handed to TUJLib.sortAry.
				array = TUJLib.arrayadd(array, i, getWaitingNum(i));
			}
		}
		return TUJLib.sortAry(array, 2, 1, 1);
	}

	public static int getGYM(int n)
	{
		// This takes the smaller of the station-building value and the form value for the same
		// station.
		return ((StBuild.getGYM_si(n) < Form.getGYM_si(n)) ? StBuild.getGYM_si(n) : Form.getGYM_si(n));
	}

	public static int getValue(int n, int ym)
	{
		return StBuild.getValue_si(n, ym) + Form.getValue_si(n, ym);
	}

	public static J_String getName(int my, int mx)
	{
		return getName(searchIndex_myx(my, mx));
	}

	public static J_String getName(int n)
	{
		// An out-of-range index gives an empty J_String instead of failing.
		if (n < 0 || size() <= n)
		{
			return new J_String();
		}
		int i = 0;
		// The name length is the number of bytes before the first zero, up to 18 when there is no
		// zero.
		while (i < 18 && m_sName[n * 18 + i] != 0)
		{
			i++;
		}
		return new J_String(m_sName, n * 18, i);
	}

	[CLSCompliant(false)]
	public unsafe static sbyte* getNamecp(sbyte* cp, int n)
	{
		// All 18 bytes are copied and cp[18] is set to zero, so cp must have room for 19 bytes.
		for (int i = 0; i < 18; i++)
		{
			cp[i] = m_sName[n * 18 + i];
		}
		cp[18] = 0;
		return cp;
	}

	public static J_String getName_Form(int n)
	{
		return getName(Form.m_st[n]);
	}

	public static int getStIndexNeighbor(byte yard, int fz, int fy, int fx, int tz, int ty, int tx)
	{
		int[] array = null;
		array = Sub.getUseMeshRail(fy, fx, ty, tx, 19);
		array = Sub.extendMesh9(array);
		// The mesh array holds (y, x) pairs, and the first pair that resolves to a station wins.
		for (int i = 0; i < array.Length; i += 2)
		{
			int num = searchStIndex_myx(array[i], array[i + 1]);
			if (num >= 0)
			{
				return num;
			}
		}
		// If no station is found, one is created at the midpoint converted to mesh units. For
		// example, fy 100 and ty 300 with Map.m_ms 10 give (400/2)/10 = 20.
		return add(yard, (fy + ty) / 2 / Map.m_ms, (fx + tx) / 2 / Map.m_ms);
	}

	public static int[] getStList(int my, int mx, int len)
	{
		int[] array = null;
		array = new int[0];
		for (int num = size() - 1; num >= 0; num--)
		{
			if (isValid(num) == 0)
			{
				continue;
			}
			if (isYard(num) != 0)
			{
				continue;
			}
			// This is the Manhattan distance on the mesh. A station at (7,4) seen from (5,5) has
			// distance 3, so it is included when len is 3 or more, and yards are skipped.
			if ((double)FastMath.abs(my - m_y[num]) + (double)FastMath.abs(mx - m_x[num]) <= (float)len)
			{
				array = TUJLib.arrayadd(array, num);
			}
		}
		return array;
	}

	public static int getWaitingNum(int n)
	{
		return m_wrT[n].getNum();
	}

	public static byte isOriginStBuild(int y, int x)
	{
		byte result;
		int num = StBuild.searchStIndex(y, x);
		if (num == -1)
		{
			result = 0;
		}
		else if (num == searchIndex_myx(y, x))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	public static byte isValid(int i)
	{
		return ((i < 0 || size() <= i) ? ((byte)0) : (m_y[i] != -1 ? ((byte)1) : ((byte)0)));
	}

	public static byte isYard(int n)
	{
		// There is no bounds check here, so n must be a valid index.
		return ((m_PLM[n] >= 0) ? ((byte)0) : ((byte)1));
	}

	public static byte isYard_fi(int fi)
	{
		// A negative Form.m_st entry means the form has no station, and it counts as not a yard.
		return ((Form.m_st[fi] >= 0 && m_PLM[Form.m_st[fi]] < 0) ? ((byte)1) : ((byte)0));
	}

	public static byte remove(int n)
	{
		if (isValid(n) == 0)
		{
			return 0;
		}
		// Only m_y is cleared. The other arrays keep their old values until add reuses the slot
		// and overwrites them.
		m_y[n] = -1;
		return 1;
	}

	public static int remove(int y, int x)
	{
		int num = searchIndex_myx(y, x);
		int result;
		if (Station.remove(num) != 0)
		{
			result = num;
		}
		else
		{
			result = -1;
		}
		return result;
	}

	public static void remove_rail(int ri)
	{
		Station.checkStation(Form.remove_rail(ri));
	}

	public static void checkStation(int n)
	{
		if (isValid(n) == 0)
		{
			return;
		}
		// searchIndex_myx returns the lowest valid index on that cell. The station is moved only
		// when that index is n itself, not when a lower station shares the cell.
		int num = searchIndex_myx(m_y[n], m_x[n]);
		if (num < 0 || num == n)
		{
			changeStation(n);
		}
	}

	public static int removeFoBuild(int fz, int fy, int fx, int tz, int ty, int tx)
	{
		// The station index is read before the form building is removed, while the lookup can
		// still find it.
		int num = searchStIndex(fz, fy, fx);
		int result = Form.removeFoBuild(fz, fy, fx, tz, ty, tx);
		checkStation(num);
		return result;
	}

	public static int removeFoBuild_rail(int ri)
	{
		int num = searchStIndex_rail(ri);
		int result = Form.removeFoBuild_rail(ri);
		checkStation(num);
		return result;
	}

	public static int removeStBuild(int y, int x)
	{
		int num = StBuild.searchStIndex(y, x);
		int num2 = StBuild.remove(y, x);
		// The station is moved only when its cell was the cell of the removed building.
		if (num >= 0 && m_y[num] == y && m_x[num] == x)
		{
			changeStation(num);
		}
		return num2;
	}

	public static void changeStation(int n)
	{
		int[] array = null;
		// A station building is preferred; the form building center is used next, and the station
		// is freed when neither exists.
		int num = StBuild.searchStation(n);
		if (num != -1)
		{
			m_y[n] = StBuild.m_my[num];
			m_x[n] = StBuild.m_mx[num];
			return;
		}
		array = Form.searchFoBuild_Station(n);
		if (array != null)
		{
			// The center is converted to mesh units. For example, getCY 255 with Map.m_ms 10 gives
			// 25.
			m_y[n] = (short)(int)((double)FoBuild.getCY(array[0]) / (double)(float)Map.m_ms);
			m_x[n] = (short)(int)((double)FoBuild.getCX(array[0]) / (double)(float)Map.m_ms);
		}
		else
		{
			Station.remove(n);
		}
	}

	public static void clearWaitingRide()
	{
		// Resizing first makes m_wrT match size(), so every index cleared below exists.
		Station.resize();
		for (int num = size() - 1; num >= 0; num--)
		{
			m_wrT[num].clearTraveler();
		}
	}

	public static void resize(int i)
	{
		m_y = TUJLib.arrayresize(m_y, i);
		m_x = TUJLib.arrayresize(m_x, i);
		m_PDH = TUJLib.arrayresize(m_PDH, i);
		m_PDO = TUJLib.arrayresize(m_PDO, i);
		m_PLM = TUJLib.arrayresize(m_PLM, i);
		m_PTM = TUJLib.arrayresize(m_PTM, i);
		// Names take 18 bytes per station, so m_sName grows by i*18.
		m_sName = TUJLib.arrayresize(m_sName, i * 18);
		m_wrT = Station.arrayresize(m_wrT, i);
	}

	public static void resize()
	{
		// m_wrT is reallocated only when its length differs from the station count.
		if (m_wrT == null || m_wrT.Length != size())
		{
			m_wrT = Station.arrayresize(m_wrT, size());
		}
	}

	public static WaitingRide[] arrayresize(WaitingRide[] src, int length)
	{
		WaitingRide[] array = null;
		array = new WaitingRide[length];
		int num = 0;
		if (src != null)
		{
			// Existing entries are kept up to the shorter of the two lengths, and only the new
			// tail gets fresh WaitingRide objects.
			num = ((src.Length >= length) ? length : src.Length);
			for (int i = 0; i < num; i++)
			{
				array[i] = src[i];
			}
		}
		for (int num2 = num; num2 < length; num2++)
		{
			array[num2] = new WaitingRide();
		}
		return array;
	}

	public static int searchIndex_myx(int my, int mx)
	{
		for (int i = 0; i < size(); i++)
		{
			if (isValid(i) == 0)
			{
				continue;
			}
			if (m_y[i] == my && m_x[i] == mx)
			{
				return i;
			}
		}
		return -1;
	}

	public static int searchIndex_Name(J_String s)
	{
		for (int num = size() - 1; num >= 0; num--)
		{
			// The scan runs from the highest index down and compares at most 18 bytes of the name.
			if (isValid(num) != 0 && TUJLib.m_strncmp(m_sName, num * 18, s.getBytes(), 0, 18) == 0)
			{
				return num;
			}
		}
		return -1;
	}

	public static int searchStIndex(int z, int y, int x)
	{
		int result;
		// A station building at the cell takes precedence over a form building found by
		// FoBuild.searchFoIndex.
		int num = StBuild.searchStIndex_gyx(y, x);
		if (num >= 0)
		{
			result = num;
		}
		else
		{
			int st = Form.getSt(FoBuild.searchFoIndex(z, y, x));
			result = st;
		}
		return result;
	}

	public static int searchStIndex_gyx(int gy, int gx)
	{
		int result;
		int num = StBuild.searchStIndex_gyx(gy, gx);
		if (num >= 0)
		{
			result = num;
		}
		else
		{
			int num2 = Form.searchStIndex_gyx(gy, gx);
			result = num2;
		}
		return result;
	}

	public static int searchStIndex_myx(int my, int mx)
	{
		// The station's own cell is checked first, and after that the station of any form on that
		// cell.
		int num = searchIndex_myx(my, mx);
		int result;
		if (num >= 0)
		{
			result = num;
		}
		else
		{
			num = FoBuild.searchFormIndex_myx(my, mx);
			result = ((num >= 0) ? Form.m_st[num] : (-1));
		}
		return result;
	}

	public static int searchStIndex_rail(int ri)
	{
		return FoBuild.searchIndex_rail(ri);
	}

	[CLSCompliant(false)]
	public unsafe static void setName(int n, sbyte* s)
	{
		if (isValid(n) == 0)
		{
			return;
		}
		for (int i = 0; i < 18; i++)
		{
			// Copying stops after the zero byte or after 18 bytes, and an 18-byte name keeps no
			// terminator.
			m_sName[n * 18 + i] = s[i];
			if (s[i] == 0)
			{
				break;
			}
		}
	}

	public static void setName(int n, string s)
	{
		TUJLib.toByteAryNull(m_sName, n * 18, s, 18);
	}

	public static void setName(int n, J_String s)
	{
		J_String j_String = new J_String(s);
		TUJLib.toByteAryNull(m_sName, n * 18, j_String, 18);
	}

	public static void setNameAuto(int n, int y, int x)
	{
		J_String j_String = null;
		// The map is split into an 8 by 8 grid with the row flipped. For example, m_my and m_mx of
		// 800, y 150 and x 760 give py 1 and px 7, so pi = (7-1)*8+7 = 55.
		int py = y * 8 / Map.m_my;
		int px = x * 8 / Map.m_mx;
		int pi = (7 - py) * 8 + px;
		j_String = new J_String();
		j_String.op_Assign(m_sPlaceName[pi]);
		// The yard suffix is added only to this first candidate, which is the bare block name.
		if (isYard(n) != 0)
		{
			j_String.op_AdditionAssignment("操車場");
		}
		if (Station.searchIndex_Name(new J_String(j_String)) < 0)
		{
			J_String s = new J_String(j_String);
			Station.setName(n, s);
		}
		else
		{
			// These are offsets from the block center. With the example above, dy = 150-100-50 = 0
			// and dx = 760-700-50 = 10, so the dx branch picks the positive-dx prefix.
			int dy = y - py * Map.m_my / 8 - Map.m_my / 16;
			int dx = x - px * Map.m_mx / 8 - Map.m_mx / 16;
			if (TUJLib.abs(dy) > TUJLib.abs(dx))
			{
				if (dy > 0)
				{
					j_String.op_Assign("北");
				}
				else
				{
					j_String.op_Assign("南");
				}
			}
			else if (dx > 0)
			{
				j_String.op_Assign("東");
			}
			else
			{
				j_String.op_Assign("西");
			}
			j_String.op_AdditionAssignment(m_sPlaceName[pi]);
			if (Station.searchIndex_Name(new J_String(j_String)) < 0)
			{
				J_String s2 = new J_String(j_String);
				Station.setName(n, s2);
			}
			else
			{
				// The eight values from Sub.RND_getAry(8) set the order in which affixes are
				// tried. Values 0 to 4 are used as prefixes and 5 to 7 as suffixes.
				int[] array = Sub.RND_getAry(8);
				for (int i = 0; i < 8; i++)
				{
					int ai = array[i];
					if (ai < 5)
					{
						j_String.op_Assign(m_sPlaceAdd[ai]);
						j_String.op_AdditionAssignment(m_sPlaceName[pi]);
					}
					else
					{
						j_String.op_Assign(m_sPlaceName[pi]);
						j_String.op_AdditionAssignment(m_sPlaceAdd[ai]);
					}
					if (Station.searchIndex_Name(new J_String(j_String)) < 0)
					{
						J_String s3 = new J_String(j_String);
						Station.setName(n, s3);
						return;
					}
				}
				// As a last resort, a counter starting at 1 plus a fixed suffix is appended, and
				// the counter rises until the name is unused.
				int chome = 1;
				while (true)
				{
					j_String.op_Assign(m_sPlaceName[pi]);
					j_String.op_AdditionAssignment(chome);
					j_String.op_AdditionAssignment("丁目");
					if (Station.searchIndex_Name(new J_String(j_String)) < 0)
					{
						J_String s4 = new J_String(j_String);
						Station.setName(n, s4);
						break;
					}
					chome++;
				}
			}
		}
	}

	public static void setYX(int n, int y, int x)
	{
		if (isValid(n) != 0)
		{
			m_y[n] = (short)y;
			m_x[n] = (short)x;
		}
	}

	public static int size()
	{
		// Station count is taken from m_y alone, so every parallel array must be resized with it.
		return m_y.Length;
	}

	static Station()
	{
		// There are 64 block names, one per grid cell, indexed by pi in setNameAuto, plus 8
		// affixes indexed by its shuffled values.
		string[] array = new string[64]
		{
			"坂戸", "桶川", "上尾", "蓮田", "久喜", "春日部", "野田", "つくば", "高麗川", "狭山",
			"川越", "大宮", "岩槻", "越谷", "三郷", "守谷", "飯能", "入間", "志木", "与野",
			"浦和", "草加", "八潮", "流山", "羽村", "所沢", "朝霞", "戸田", "川口", "竹ノ塚",
			"流山", "柏", "拝島", "村山", "練馬", "板橋", "赤羽", "千住", "松戸", "鎌ヶ谷",
			"立川", "国分寺", "三鷹", "中野", "池袋", "上野", "市川", "船橋", "日野", "府中",
			"調布", "代々木", "新宿", "日本橋", "亀戸", "葛西", "多摩", "稲城", "狛江", "世田谷",
			"渋谷", "品川", "木場", "浦安"
		};
		m_sPlaceName = array;
		array = new string[8] { "新", "上", "中", "下", "武蔵", "本町", "公園", "台" };
		m_sPlaceAdd = array;
	}
}
