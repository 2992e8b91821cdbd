/*
 * Keeps every train in one set of static parallel arrays indexed by slot number, where a slot is
 * free while m_n holds -1. add reuses the first free slot or grows every array together through
 * resize. Each train owns a chain of stock records in Train_rs, from m_rs at the head to m_re at
 * the tail, and most position queries pass m_rs on to Train_rs. A timetable of Dia.LFD entries per
 * train is recorded by arrive and leave during a test run and checked against on later runs.
 * searchForm sets the next target and remaining distance, and researchNextCount picks a time step
 * from each train's speed and that distance.
 */
using System;

unsafe partial class Train
{
	/// <summary>
	/// add returns -1 once the chosen slot index reaches this limit.
	/// </summary>
	public static int m_max;
	/// <summary>
	/// Scale factor: getMaxSP_um multiplies speeds by it and getAcceleration squares it; m_timesc
	/// 250 gives (250/125)^2*2 = 8.
	/// </summary>
	public static int m_timesc;
	/// <summary>
	/// Train number per slot; resize fills new slots with -1 and remove writes -1, which isValid
	/// reads as a free slot.
	/// </summary>
	public static short[] m_n;

	/// <summary>
	/// Car count: capacity is 100 per car and length_cm 200 per car.
	/// </summary>
	public static sbyte[] m_rc;
	/// <summary>
	/// Head of the train's Train_rs chain; cars link through Train_rs.m_ac[rs*2+1] until -1, and
	/// reverse swaps this with m_re.
	/// </summary>
	public static short[] m_rs;
	public static short[] m_re;

	/// <summary>
	/// Form the train heads for: -1 when none was found, Kokyou.dBuildNijoukido while the train is
	/// not placed.
	/// </summary>
	public static short[] m_NF;
	/// <summary>
	/// Remaining distance to the form; advance lowers it and searchForm_setNP sets it.
	/// </summary>
	public static long[] m_NP;
	public static sbyte[] m_di;
	/// <summary>
	/// Speed; a negative value acts as a wait, since researchNextCount caps its step at -m_SP and
	/// moveRail sets -1000.
	/// </summary>
	public static int[] m_SP;
	/// <summary>
	/// Motion mode: searchForm_checkBD sets 3, 4 or 5, and reverse and setRail reset it to 0; in
	/// mode 3 getMaxSP_um uses the fixed Kokyou speed.
	/// </summary>
	public static sbyte[] m_ac;

	public static long[] m_lLastMS;

	public static sbyte[] m_Typ;
	public static int[] m_Clr;
	public static long[] m_IncomeD;
	public static long[] m_IncomeM;
	public static long[] m_IncomeY;

	/// <summary>
	/// Current timetable entry per train, -1 after clearDia; entry i of train n lives at
	/// n*Dia.LFD+i in the three flat arrays below.
	/// </summary>
	public static short[] m_DiaIdx;
	public static short[] m_aDiaFo;
	public static int[] m_aDiaAr;
	/// <summary>
	/// A negative leave time ends the timetable; getDiaSize returns the first such index.
	/// </summary>
	public static int[] m_aDiaLe;

	public static int[] m_BuyColor;
	/// <summary>
	/// Dia.LSZ bytes per train, zero-terminated unless the name fills them.
	/// </summary>
	public static sbyte[] m_sName;

	public static int[] m_iPassenger;
	/// <summary>
	/// Step counts cached by researchNextCount; a positive value is reused instead of being
	/// computed again.
	/// </summary>
	public static int[] m_iNextCount;

	/// <summary>
	/// Default names for the first five types; add clamps larger type numbers to the last entry.
	/// </summary>
	public static string[] m_sSpecName = {
		"超低速",
		"低速",
		"中速",
		"高速",
		"超高速"
	};

	/// <summary>
	/// Its length sets the number of train types in init; getMaxSP_km multiplies an entry by 10 and
	/// getPrice divides it by 5.
	/// </summary>
	public static short[] m_swSpecSpeed = {
		20, 30, 40, 60, 120, 160,
		200, 250, 300, 360, 430, 500
	};

	/// <summary>
	/// Finds the first invalid slot or grows the arrays by one; when the slot index reaches m_max
	/// it returns -1, and a grown slot keeps m_n -1 so it stays free.
	/// </summary>
	public static int add(int tn, int tp, int rc, int gym)
	{
		int ti;

		ti = 0;
		while (ti < size() && isValid(ti) != 0)
			++ti;
		if (ti == size())
			resize(ti + 1);

		if (ti >= m_max)
			return -1;

		m_n[ti] = (short)tn;
		m_rc[ti] = (sbyte)rc;

		m_Typ[ti] = (sbyte)tp;
		m_Clr[ti] = m_BuyColor[tp];
		m_IncomeD[ti] = 0;
		m_IncomeM[ti] = 0;
		m_IncomeY[ti] = 0;

		setName(ti, m_sSpecName[(tp < m_sSpecName.Length) ? tp : m_sSpecName.Length - 1]);

		clearDia(ti);

		// Train_rs.add builds the stock chain for rc cars; the loop below follows its links so
		// that m_re ends on the last record.
		m_rs[ti] = Train_rs.add(rc, -1, gym);

		int rs = m_rs[ti];
		while (rs != -1)
		{
			m_re[ti] = (short)rs;
			rs = Train_rs.m_ac[rs * 2 + 1];
		}

		// A new train starts unplaced, with no passengers and no form.
		setNonPlacement(ti);

		return ti;
	}//int add

	/// <summary>
	/// Loads at most up to 255% of capacity and returns the amount taken: 4 cars give a limit of
	/// 1020, so with 1000 aboard and p 50 it adds 20.
	/// </summary>
	public static int addPassenger(int n, int p)
	{
		int sp = getCapacity(n) * 255 / 100 - m_iPassenger[n];
		int delta = (sp < p) ? sp : p;

		m_iPassenger[n] += delta;

		return(delta);
	}

	/// <summary>
	/// Moves the train l units closer to its form, clamped to m_NP; it returns 0 only when
	/// Train_rs.advance returns 0 and distance still remains, and returns 1 at once for l of 0 or
	/// less.
	/// </summary>
	public static byte advance(int ti, long l)
	{
		if (l <= 0)
			return(1);

		if (l > m_NP[ti])
			l = m_NP[ti];

		m_NP[ti] -= l;

		return((Train_rs.advance(m_re[ti], l, ti) == 0)
			&& (m_NP[ti] > 0)
			? (byte)0 : (byte)1);
	}//advance

	/// <summary>
	/// i is the entry after the current one; during a test run this arrival is recorded there, and
	/// 1 is returned while the table still has room.
	/// </summary>
	public static byte arrive(int n, int ms, int fn)
	{
		int i = n * Dia.LFD + m_DiaIdx[n] + 1;

		if (isTestRun(n) != 0)
		{
			m_aDiaFo[i] = (short)fn;
			m_aDiaAr[i] = ms;
			++m_DiaIdx[n];

			return (byte)((m_DiaIdx[n] < Dia.LFD-1) ? 1 : 0);
		}

		// On a completed timetable the index steps forward and wraps to 0 at the terminator.
		++m_DiaIdx[n];
		if (m_aDiaLe[i] < 0)
			m_DiaIdx[n] = 0;

		// A different form or time of day (modulo Sub.dDay) discards the timetable; clearDia sets
		// the index to -1, so the recursive call takes the test-run branch and records this
		// arrival as entry 0.
		if (m_aDiaFo[i] != fn || m_aDiaAr[i] % Sub.dDay != ms % Sub.dDay)
		{
			clearDia(n);
			arrive(n, ms, fn);
		}

		return(1);
	}

	/// <summary>
	/// Resets index and times; form entries are left as they are.
	/// </summary>
	public static void clearDia(int n)
	{
		m_DiaIdx[n] = -1;
		for (int i = 0; i < Dia.LFD; ++i)
		{
			m_aDiaAr[n * Dia.LFD + i] = Dia.dNull;
			m_aDiaLe[n * Dia.LFD + i] = Dia.dNull;
		}
	}//clearDia

	/// <summary>
	/// Reallocates when the length disagrees with size(), otherwise zeroes in place.
	/// </summary>
	public static void clearPassenger()
	{
		// 乗客数テーブルがおかしくなった場合の初期化
		int l = m_iPassenger.Length;
		if (l != size())
			m_iPassenger = new int[size()];
		else
			for (int i = l - 1; i >= 0; --i)
				m_iPassenger[i] = 0;
	}

	public static int count()
	{
		int i;
		int n = 0;

		for (i = size() - 1; i >= 0; --i)
			if (isValid(i) != 0)
				++n;

		return n;
	}//count

	public static int getCapacity(int ti)
	{
		return m_rc[ti] * 100;
	}

	public static int getGYM(int ti)
	{
		return Train_rs.m_gym[m_rs[ti]];
	}

	public static long getValue(int ti, int ym)
	{
		return Train_rs.getValueAll(getPrice(m_Typ[ti]), m_rs[ti], ym);
	}

	/// <summary>
	/// Entry before the current one, wrapping to the last entry from getDiaSize when the index is 0
	/// or -1.
	/// </summary>
	public static int getStartDiaIdx(int n)
	{
		int i = m_DiaIdx[n] - 1;
		if (i < 0)
			i = getDiaSize(n) - 1;
		return n * Dia.LFD + i;
	}

	public static int getStartForm(int n)
	{
		return m_aDiaFo[getStartDiaIdx(n)];
	}

	public static int getStartStation(int n)
	{
		return Form.m_st[getStartForm(n)];
	}

	public static int getStartMS(int n)
	{
		return m_aDiaLe[getStartDiaIdx(n)];
	}

	/// <summary>
	/// True while the timetable is incomplete: no index, index at the last slot, or a next entry
	/// with no leave time.
	/// </summary>
	public static byte isTestRun(int n)
	{
		int i = m_DiaIdx[n];
		return (byte)((i < 0 || i >= Dia.LFD - 1 || Train.m_aDiaLe[n * Dia.LFD + i + 1] == Dia.dNull) ? 1 : 0);
	}//isTestRun

	public static void init()
	{
		int i;
		int nt = m_swSpecSpeed.Length;

		// resize(0) empties every per-train array.
		resize(0);

		m_BuyColor = new int[nt];
		for (i = 0; i < nt; ++i)
		{
			// Colour per type as red*65536+green*256+blue: type 0 gives 0, 153, 170; type 5 gives
			// 127, 153, 170; type 11 gives 255, 255, 85.
			m_BuyColor[i] =
				(i / 4 * 255/2) *65536+
				((i / 2 & 1) * 102+153) * 256+
				(i & 1) * 85 + 170 - i / 4 * 85;
		}
	}//init

	public static void init_ary()
	{
		m_iNextCount = new int[size()];
	}

	/// <summary>
	/// Stopped at a form: negative speed, no distance left and a valid form.
	/// </summary>
	public static byte isStopStation(int n)
	{
		return (byte)((m_SP[n] < 0 && m_NP[n] == 0 && m_NF[n] >= 0) ? 1 : 0);
	}

	/// <summary>
	/// Integer steps: speed/5 goes to Sub.pow_2_8, then *10000 /256000 truncates before the final
	/// *2500.
	/// </summary>
	public static int getPrice(int t)
	{
		return (int)(
			Sub.pow_2_8(m_swSpecSpeed[t] / 5) * 10000L / 256000L * 2500L);
	}

	/// <summary>
	/// Doubled index for getDiaMin2, where even means arrival and odd means leave; a moving train
	/// past entry 0 points at that entry's leave.
	/// </summary>
	public static int getDiaIdx2(int n)
	{
		int i = m_DiaIdx[n] * 2;
		return (isStopStation(n) == 0 && i > 0) ? i + 1 : i;
	}

	public static int getDiaMin2(int n, int d2)
	{
		int ms;
		int i = n * Dia.LFD;
		int idx = d2 / 2;

		ms = (d2 % 2 == 0) ? m_aDiaAr[i + idx] : m_aDiaLe[i + idx];

		// Milliseconds to minute of day: 3,723,000 ms gives 62; negative markers pass through
		// unchanged.
		return (ms < 0) ? ms : ms / 1000 / 60 % 1440;
	}

	// 指定した駅の間に直通運転できる列車があるか
	public static byte isConnect(int st0, int st1)
	{
		int i;

		// The same station never counts as connected; otherwise any train linking both stations
		// makes the result 1.
		if (st0 == st1)
			return(0);

		byte r = 0;
		for (i = size() - 1; i >= 0; --i)
			r |= isConnect(i, st0, st1);

		return r;
	}

	/// <summary>
	/// A train connects the stations only if it is in service, neither station is a yard, and both
	/// occur among its entries before the first negative arrival.
	/// </summary>
	public static byte isConnect(int n, int st0, int st1)
	{
		if (isService(n) == 0)
			return (0);

		if (Station.isYard(st0) != 0 || Station.isYard(st1) != 0)
			return(0);

		byte hit0 = 0;
		byte hit1 = 0;
		int a;
		int i0 = n * Dia.LFD;

		for (a = 0;
			           a < Dia.LFD
			&& m_aDiaAr[i0 + a    ] >= 0;
			++a)
		{
			int st = Form.m_st[m_aDiaFo[i0 + a]];

			hit0 |= (byte)(st == st0 ? 1 : 0);
			hit1 |= (byte)(st == st1 ? 1 : 0);
		}

		return (byte)(hit0 & hit1);
	}

	/// <summary>
	/// Breadth-first search over stations: stArray holds the hop level, 1 for f, and levels stop at
	/// 8.
	/// </summary>
	public static int[] searchRoute(int f, int t)
	{
		int i;
		int j;
		int k;
		int num;
		int[] stArray = null;
		int[] returnArray = null;
		int stations = Station.size();

		stArray    = new int[stations];
		returnArray = null;
		stArray[f] = 1;

		byte hit = 1;
		for (int a = 1; a < 8 && hit != 0; ++a)
		{
			hit = 0;
			for (j = 0; j < stations; ++j)
			{
				if (stArray[j] != a)
					continue;

				for (k = 0; k < stations; ++k)
				{
					if (stArray[k] > 0)
						continue;

					if (Train.isConnect(j, k) == 0)
						continue;

					// k is marked one level deeper; when it is t, the path is rebuilt backwards by
					// picking at each level the first station connected to the one after it.
					stArray[k] = a + 1;
					hit = 1;

					if (k != t)
						continue;

					returnArray = new int[a + 1];
					// Each station in the result is ORed with Rail.LFC0000; when t is not reached,
					// or t equals f, the result stays null.
					returnArray[a] = t | Rail.LFC0000;
					int ns1 = t;

					for (i = a; i > 0; --i) 
					{
						for (num = 0; num < stations; ++num)
						{
							if (stArray[num] != i)
								continue;
							if (isConnect(ns1, num) != 0)
							{
								ns1 = num;
								returnArray[i - 1] = num | Rail.LFC0000;
								break;
							}
						}
					}
					return (returnArray);
				}
			}
		}
		return (returnArray);
	}// int[] searchRoute()

	/// <summary>
	/// Only a test run records leave times; a completed timetable returns 1 at once.
	/// </summary>
	public static byte leave(int n, int ms)
	{
		if (isTestRun(n) == 0)
			return(1);

		int i0 = n * Dia.LFD;

		// Times earlier than the first leave gain a week, so offsets from entry 0 do not go
		// negative.
		if (ms < m_aDiaLe[i0])
			ms += Sub.dWeek;

		int ms2 = ms % Sub.dDay;
		int a, i = i0 + m_DiaIdx[n];

		// 回送ダイヤの始め
		// 同時刻に戻って来るならば無視する
		for (a = 0; a < m_DiaIdx[n] - 1; ++a)
		{
			// The loop closes when an earlier pair of forms (a, a+1) matches the last pair and a+1
			// left at this same time of day.
			if (m_aDiaFo[i0 + a    ] != m_aDiaFo[i - 1]
			 || m_aDiaFo[i0 + a + 1] != m_aDiaFo[i  ]
			 || m_aDiaLe[i0 + a + 1] % Sub.dDay != ms2)
				continue;

			// a から始まるダイヤを排除
			int delta = m_DiaIdx[n] - a;
			int j;
			for (j = 0; j < delta; ++j)
			{
				m_aDiaFo[i0 + j] = m_aDiaFo[i0 + j + (a + 1)];
				m_aDiaAr[i0 + j] = m_aDiaAr[i0 + j + (a + 1)];
				m_aDiaLe[i0 + j] = m_aDiaLe[i0 + j + (a + 1)];
			}
			m_aDiaLe[i0 + delta    ] = -1;
			m_aDiaLe[i0 + delta - 1] = -1;

			m_aDiaAr[i0] = m_aDiaAr[i0 + delta + a];
			m_DiaIdx[n] = 0;

			return(1);
		}

		// Sub.dWeek(7日間) 以上停車時間が長い場合もこっち。
		m_aDiaLe[i] = ms;

		// Returns 0 once recording spans a week or more from the first leave.
		return ((ms - m_aDiaLe[i0] < Sub.dWeek) ? (byte)1 : (byte)0);
	}//leave

	public static int getDiaSize(int n)
	{
		int j = n * Dia.LFD;
		for (int i = 0; i < Dia.LFD; ++i)
			if (m_aDiaLe[j + i] < 0)
				return(i);

		// -1 means no terminator was found.
		return(-1);
	}

	public static int length_cm(int ti)
	{
		return m_rc[ti] * 200;
	}//length_cm

	public static long length_um(int ti)
	{
		return length_cm(ti) * 1800000L;
	}

	public static int getAcceleration(int n)
	{
		// n is not used; every train shares this acceleration.
		int a = m_timesc / 125;
		return a * a * 2;
	}

	public static long getArriveDT(int n, int i)
	{
		// Offset from the current entry's arrival, moved forward by whole days, added to
		// m_lLastMS.
		int dt = getDiaAr(n, i) - getDiaAr(n);
		while (dt < 0)
			dt += Sub.dDay;

		return m_lLastMS[n] + dt;
	}

	public static int getAngleYX360(int ti, int n)
	{
		return Train_rs.getAngleYX360(m_rs[ti], n);
	}
	public static float getAngleYX360f(int ti, int n)
	{
		// A negative n counts from the end: n -1 on a 4-car train asks for index 3.
		return (n < 0) ? Train_rs.getAngleYX360f(m_rs[ti], m_rc[ti]+n)
			: Train_rs.getAngleYX360f(m_rs[ti], n);
	}
	public static int getAngle16(int ti, int n)
	{
		return TUJLib.getAngle16from360(getAngleYX360(ti, n));
	}
	public static float getAngleZ(int ti, int n)
	{
		return (n < 0) ? Train_rs.getAngleZ(m_rs[ti], m_rc[ti]+n)
			: Train_rs.getAngleZ(m_rs[ti], n);
	}

	public static int getDiaIdx(int n)
	{
		return (n >= Train.m_DiaIdx.Length) ? -1 : Train.m_DiaIdx[n];
	}//getDiaIdx

	public static int getDiaFo(int n, int i)
	{
		return Train.m_aDiaFo[n * Dia.LFD + i];
	}//getDiaFo

	public static int getDiaSt(int n, int i)
	{
		return Form.m_st[Train.getDiaFo(n, i)];
	}//getDiaSt

	public static int getDiaAr(int n)
	{
		return getDiaAr(n, Train.m_DiaIdx[n]);
	}//getDiaAr

	public static int getDiaAr(int n, int i)
	{
		return (i < 0) ? Dia.dNull : Train.m_aDiaAr[n*Dia.LFD + i];
	}//getDiaAr

	public static int getLastDiaAr(int n)
	{
		int i = m_DiaIdx[n];
		if (i < 0)
			i = getDiaSize(n) - 1;

		return Train.getDiaAr(n, i);
	}//getLastDiaAr

	public static int getDiaLe(int n, int i)
	{
		return (i < 0) ? Dia.dNull : Train.m_aDiaLe[n*Dia.LFD + i];
	}//getDiaLe

	public static int getDiaLe_Last(int n)
	{
		return getDiaLe(n, getDiaSize(n) - 1);
	}

	public static int getMaxSP_km(int n)
	{
		return m_swSpecSpeed[m_Typ[n]] * 10;
	}

	public static int getMaxSP_um(int n)
	{
		// Mode 3 uses the fixed Kokyou speed; otherwise the smaller of the type limit and the rail
		// limit, scaled by m_timesc.
		return (m_ac[n] == 3) ? 
			m_timesc * Kokyou.dKokyouSpeed 
			: ((getMaxSP_km(n) < Train_rs.getRailMaxSP_km(m_rs[n])) ? 
			getMaxSP_km(n) : Train_rs.getRailMaxSP_km(m_rs[n])) * m_timesc;
	}

	public static int[] getMYX(int n, int p)
	{
		int[] r = Train.getRYX(n, p);
		// The coordinates are divided in place.
		r[0] /= Map.m_ms;
		r[1] /= Map.m_ms;
		return r;
	}//getMYX

	public static J_String getNameFromNo(int no, int m)
	{
		return getName(toIndex(no), m);
	}

	public static J_String getName(int ti, int m)
	{
		if (ti < 0)
			return new J_String();

		int i = 0;
		while (i < Dia.LSZ && m_sName[ti * Dia.LSZ + i] != 0)
			++i;

		return new J_String(m_sName, ti * Dia.LSZ, i);
	}

	public static int getRotationDay(int ti)
	{
		// Days between the first and last leave, wrapped by 7 when negative, plus one: days 6 and
		// 1 give -5+7+1 = 3.
		int dt = (getDiaLe_Last(ti) - getDiaLe(ti, 0)) / Sub.dDay;
		return ((dt < 0) ? dt + 7 : dt) + 1;
	}

	public static int getRI(int ti, int p)
	{
		return Train_rs.getRI(m_rs[ti], p);
	}

	public static long getRP(int ti, int p)
	{
		return Train_rs.getRP(m_rs[ti], p);
	}

	public static int getRSIndex(int ti, int n)
	{
		return Train_rs.getRSIndex(m_rs[ti], n);
	}

	public static int[] getRYX(int ti, int p)
	{
		return Train_rs.getRYX(m_rs[ti], p);
	}//getRYX

	public static float[] getSeat(int ti, byte ed)
	{
		float[] r = null;
		float[] r1 = null;

		if (ed != 0)
		{
			// Two points per car: ed picks the last two, otherwise the first two, and the result
			// is 31/32 of the end point and 1/32 of its neighbour.
			int p = m_rc[ti] << 1;
			r = getRZYXf(ti, p - 1);
			r1 = getRZYXf(ti, p - 2);
		}
		else
		{
			r = getRZYXf(ti, 0);
			r1 = getRZYXf(ti, 1);
		}
		r[0] = (float)((r[0]*31d+r1[0])/32d);
		r[1] = (float)((r[1]*31d+r1[1])/32d);
		r[2] = (float)((r[2]*31d+r1[2])/32d);

		return r;
	}//getSeat

	public static float[] getRZYXf(int ti, int p)
	{
		return Train_rs.getRZYXf(m_rs[ti], p);
	}

	public static int[] getRCYX(int ti, int n)
	{
		return Train_rs.getRCYX(m_rs[ti], n);
	}//getRCYX

	public static float[] getRCYX(int n)
	{
		return TUJLib.getCenter(getRYX(n, 0), getRYX(n, 1));
	}//getRCYX

	public static float[] getRCYXf(int ti, int n)
	{
		return Train_rs.getRCYXf(m_rs[ti], n);
	}//getRCYXf

	public static int getRCZ(int ti, int n)
	{
		return Train_rs.getRCZ(m_rs[ti], n);
	}//getRCZ

	public static float getRCZf(int ti, int n)
	{
		return Train_rs.getRCZf(m_rs[ti], n);
	}//getRCZf

	public static int getRCY(int ti, int n)
	{
		return Train_rs.getRCY(m_rs[ti], n);
	}//getRCY

	public static float getRCYf(int ti, int n)
	{
		return Train_rs.getRCYf(m_rs[ti], n);
	}//getRCYf

	public static int getRCX(int ti, int n)
	{
		return Train_rs.getRCX(m_rs[ti], n);
	}//getRCX

	public static float getRCXf(int ti, int n)
	{
		return Train_rs.getRCXf(m_rs[ti], n);
	}//getRCXf

	public static int getRZ(int ti, int n)
	{
		return Train_rs.getRZ(m_rs[ti], n);
	}//getRZ

	public static int getRY(int ti, int n)
	{
		return Train_rs.getRY(m_rs[ti], n);
	}//getRY

	public static int getRX(int ti, int n)
	{
		return Train_rs.getRX(m_rs[ti], n);
	}//getRX

	public static int getTakeP(int n)
	{
		return m_iPassenger[n];
	}

	public static int getTakeRate(int n)
	{
		return getTakeP(n) / m_rc[n];
	}

	public static int[] getVectorYX(int ti, int n)
	{
		// Car n's vector from its points 2n and 2n+1.
		return TUJLib.subVector(getRYX(ti, n * 2), getRYX(ti, n * 2 + 1));
	}

	public static int getVY(int ti, int n)
	{
		return getVectorYX(ti, n)[0];
	}

	public static int getVX(int ti, int n)
	{
		return getVectorYX(ti, n)[1];
	}

	public static byte isArrange(int n)
	{
		// Valid and placed; isService also needs a completed timetable.
		return (isValid(n) != 0 && m_NF[n] != Kokyou.dBuildNijoukido) ? (byte)1 : (byte)0;
	}//isArrange

	public static byte isService(int n)
	{
		return (isArrange(n) != 0 && Train.isTestRun(n) == 0) ? (byte)1 : (byte)0;
	}

	public static byte isElevated(int n)
	{
		return Train_rs.isElevated_st(m_rs[n]);
	}

	public static byte isMiddle(int n, int s)
	{
		return (s > 0 && s < m_rc[n] - 1) ? (byte)1 : (byte)0;
	}

	public static byte isLast(int n, int s)
	{
		return s == m_rc[n] - 1 ? (byte)1 : (byte)0;
	}

	public static byte isValid(int n)
	{
		return (n < 0 || n >= size() || m_n[n] == -1) ? (byte)0 : (byte)1;
	}

	public static byte moveRail(int ti, int rb)
	{
		byte asr;
		if (Train_rs.moveRail(ti, m_rs[ti], rb) != 0)
		{
			searchForm(ti);
			asr = 1;
		}
		else
		{
			// On failure the -1000 speed makes researchNextCount cap its step at 1000.
			m_SP[ti] = -1000;
			asr = 0;
		}

		return asr;
	}

	public static byte isNonPlacement(int n)
	{
		// Out-of-range slots count as placed here but as not purchased in isNonPurchase.
		return (byte)((Train.size() <= n || n < 0)
			? 0 : (m_NF[n] == Kokyou.dBuildNijoukido) ? 1 : 0);
	}

	public static byte isNonPlacementFromNo(int n)
	{
		return isNonPlacement(toIndex(n));
	}

	public static byte isNonPurchase(int n)
	{
		return (byte)((Train.size() <= n || n < 0) ? 1
			: (m_n[n] == -1) ? 1 : 0);
	}

	public static byte isNonPurchaseFromNo(int n)
	{
		return isNonPurchase(toIndex(n));
	}

	public static byte isOnTheWay(int ti)
	{
		return (byte)((isOnTheRail(ti) != 0 && m_NP[ti] > 0) ? 1 : 0);
	}

	public static byte isOnTheRail(int ti)
	{
		return (byte)((Train_rs.m_arp[m_rs[ti] << 1] > 0) ? 1 : 0);
	}//isOnTheRail

	public static byte isYard(int ti)
	{
		return (byte)((isStopStation(ti) != 0 && Station.isYard_fi(m_NF[ti]) != 0) ? 1 : 0);
	}

	/// <summary>
	/// Every placed train leaves Heisoku before any is registered again; a train that fails
	/// registration is unplaced.
	/// </summary>
	public static void renewHeisoku()
	{
		int n, i;
		for (n = 0; n < Train.size(); ++n)
			if (Train.isArrange(n) != 0)
				Heisoku.delTrain(n);

		for (i = 0; i < Train.size(); ++i)
			if (Train.isArrange(i) != 0 && 
				Train_rs.setHeisoku(i, m_rs[i], 1) == 0)
			{
				Train.setNonPlacement(i);
			}
	}

	public static byte renewRZYX(int n)
	{
		// Unplaced trains return 1, so renewRZYX() lists only placed trains whose renewal returned
		// 0.
		return (isArrange(n) == 0) ? (byte)1 : Train_rs.renewRZYX(m_rs[n]);
	}
	public static int[] renewRZYX()
	{
		int n;
		int[] r = null;

		r = new int[0];
		for (n = 0; n < Train.size(); ++n)
			if (Train.isValid(n) != 0 && renewRZYX(n) == 0)
				r = TUJLib.arrayadd(r, n);

		return r;
	}//renewRZYX

	/// <summary>
	/// Every per-train array must be resized here; timetable arrays grow by Dia.LFD per train and
	/// names by Dia.LSZ.
	/// </summary>
	public static void resize(int i)
	{
		m_n = TUJLib.arrayresize(m_n, i, -1);

		m_rc = TUJLib.arrayresize(m_rc, i);
		m_rs = TUJLib.arrayresize(m_rs, i);
		m_re = TUJLib.arrayresize(m_re, i);

		m_NF = TUJLib.arrayresize(m_NF, i);
		m_NP = TUJLib.arrayresize(m_NP, i);
		m_di = TUJLib.arrayresize(m_di, i);
		m_SP = TUJLib.arrayresize(m_SP, i);
		m_ac = TUJLib.arrayresize(m_ac, i);
		m_lLastMS = TUJLib.arrayresize(m_lLastMS, i);

		m_Typ = TUJLib.arrayresize(m_Typ, i);
		m_Clr = TUJLib.arrayresize(m_Clr, i);
		m_IncomeD = TUJLib.arrayresize(m_IncomeD, i);
		m_IncomeM = TUJLib.arrayresize(m_IncomeM, i);
		m_IncomeY = TUJLib.arrayresize(m_IncomeY, i);

		m_DiaIdx = TUJLib.arrayresize(m_DiaIdx, i);
		m_aDiaFo = TUJLib.arrayresize(m_aDiaFo, i * Dia.LFD);
		m_aDiaAr = TUJLib.arrayresize(m_aDiaAr, i * Dia.LFD);
		m_aDiaLe = TUJLib.arrayresize(m_aDiaLe, i * Dia.LFD);
		m_sName = TUJLib.arrayresize(m_sName, i * Dia.LSZ);

		m_iPassenger = TUJLib.arrayresize(m_iPassenger, i);
		m_iNextCount = TUJLib.arrayresize(m_iNextCount, i);
	}//resize

	public static void resizeDia()
	{
		if (m_DiaIdx == null || m_DiaIdx.Length < size())
			resize(size());
	}

	public static void resizeAuto(int i)
	{
		if (m_n.Length < i)
			resize(i);
	}

	/// <summary>
	/// Returns the largest step no greater than ms that lands on no train's next event, and caches
	/// per-train counts in m_iNextCount.
	/// </summary>
	public static int researchNextCount(int ms)
	{
		int i;
		for (i = 0; i < Train.size(); ++i)
		{
			if (isArrange(i) == 0)
				continue;

			// 次の駅までの時間がすでに計算されているとき
			if (m_iNextCount[i] > 0)
			{
				ms = (ms < m_iNextCount[i]) ? ms : m_iNextCount[i];
				continue;
			}

			if (m_SP[i] < 0)
			{
				ms = (-m_SP[i] < ms) ? -m_SP[i] : ms;
				continue;
			}

			// あと何msで最高速度に達するか
			int mssp = getMaxSP_um(i) - m_SP[i];
			// Above the maximum, speed is clamped; mode 4 drops the form and searches again, and
			// mode 5 rechecks braking.
			if (mssp < 0)
			{
				mssp = 0;
				m_SP[i] = getMaxSP_um(i);
				if (m_ac[i] == 4)
				{
					// ブレーキをかけ始める時刻ならば、
					// そのまま余った moveでブレーキをかける
					m_NF[i] = -1;
					m_NP[i] = 0;
					Train.searchForm(i);
				}
				else if (m_ac[i] == 5)
				{
					// ブレーキ停止監視中に最高速度になったら
					// 加速の必要はないので、即ブレーキ開始
					searchForm_checkBD(i, 1);
				}
			}

			long q = System.Math.Min(Train_rs.m_arp[m_rs[i] << 1], m_NP[i]);
			// Any placed train with no distance left to its rail end or form forces a step of 0.
			if (q <= 0)
				return(0);

			int ac = getAcceleration(i);

			// ブレーキ中
			if (m_ac[i] == 5)
			{
				// Braking ends when speed reaches 0, after m_SP/ac steps; ac turns negative for
				// the formula below.
				ms = System.Math.Min(m_SP[i]/ac, ms);
				ac = -ac;
			}
			else
			{
				if (mssp == 0)
				{
					// 最高速度で進行する必要がある場合
					long count = q / m_SP[i];
					if (count * m_SP[i] != q) ++count;
					if (ms > count) ms = (int)count;
					if (count < int.MaxValue) m_iNextCount[i] = (int)count;
					continue;
				}
				// Steps to reach maximum speed, rounded up: a gap of 20 at ac 2 gives 10.
				int sptmp = mssp / ac;
				if (sptmp * ac != mssp)
					++sptmp;

				ms = System.Math.Min(sptmp, ms);
			}
			// u is the squared speed after covering q and v the squared speed after ms steps;
			// accelerating with v <= u, the distance is not reached within ms.
			long u = q * 2 * ac + (long)m_SP[i] * m_SP[i];
			long v = ms * ac + m_SP[i];
			v *= v;

			if ((ac >= 0 && v <= u)
			 || (ac < 0 && v > u))
				continue;

			// Otherwise the steps to cover q are ceil((sqrt(u)-m_SP)/ac): speed 10, ac 2 and q 24
			// give u 196 and 2 steps.
			int sp = TUJLib.sqrti_sqw_up(u) - m_SP[i];
			int nextCount = sp / ac;
			if (nextCount * ac != sp)
				++nextCount;

			ms = System.Math.Min(ms, nextCount);
			ms = System.Math.Max(1, ms);

			m_iNextCount[i] = nextCount;
		}//for i

		return(ms);
	}

	public static byte reverse(int ti, byte sf)
	{
		// Head and tail swap; a negative rail position returns 0 before speed is reset, and a
		// waiting train returns 1 keeping its mode.
		int rs = Train_rs.reverse(m_rs[ti], ti);

		short w = m_re[ti];
		m_re[ti] = m_rs[ti];
		m_rs[ti] = w;

		if (Train_rs.getRailPos(rs, 0) < 0)
			return(0);

		if (m_SP[ti] < 0)
			return(1);

		m_ac[ti] = 0;
		m_SP[ti] = 0;
		if (sf != 0)
			searchForm(ti);

		return(1);
	}

	public static void remove(int ti)
	{
		// The slot's other arrays keep their data until add reuses it.
		Train_rs.remove(m_rs[ti]);
		m_n[ti] = -1;
	}

	public static int[] searchLeaveSt(int si)
	{
		int ti;
		int[] r = null;

		r = new int[0];
		for (ti = 0; ti < Train.size(); ++ti)
		{
			if (isService(ti) == 0)
				continue;

			if (si != Train.m_NF[ti])
				continue;

			// Only stopped trains (no distance left, zero speed) standing at form si are listed.
			if (Train.m_NP[ti] <= 0 && Train.m_SP[ti] == 0)
				r = TUJLib.arrayadd(r, ti);
		}

		return r;
	}

	/// <summary>
	/// Time from leaving fs at the current entry to arriving at ts, modulo a day: leave 23:00 and
	/// arrive 01:00 give 2 hours.
	/// </summary>
	public static int searchTimeRequired(int n, int fs, int ts)
	{
		int i = Train.m_DiaIdx[n];
		if (Train.getDiaSt(n, i) != fs)
			return int.MaxValue;

		for (int a = i + 1; a != i; a = (a + 1) % Dia.LFD)
		{
			int fs2 = Train.getDiaSt(n, a);

			if (fs2 == fs)
				return int.MaxValue;

			if (fs2 == ts)
			{
				int dt = Train.getDiaAr(n, a) + Sub.dDay - Train.getDiaLe(n,i);
				return dt % Sub.dDay;
			}

			// At the terminator, a -1 lets the loop increment wrap to entry 0; reaching fs again
			// or the start gives int.MaxValue.
			if (Train.getDiaLe(n, a) < 0)
				a = -1;
		}//for

		return int.MaxValue;
	}//searchTimeRequired

	public static long searchArrive(int n, int fs, int ts)
	{
		if (isService(n) == 0)
			return(0);

		int a = Train.m_DiaIdx[n];
		// A moving train searches from the next entry.
		if (m_SP[n] > 0)
			++a;

		while (Train.getDiaSt(n, a) != fs)
		{
			a = (a + 1) % Dia.LFD;
			if (a == Train.m_DiaIdx[n])
				return(0);

			if (Train.getDiaLe(n, a) < 0)
				a = 0;

			if (a == Train.m_DiaIdx[n])
				return(0);
		}

		long adt = 0;

		int b = a;
		while (true)
		{
			b = (b + 1) % Dia.LFD;
			if (Train.getDiaLe(n, b) < 0)
				b = 0;
			// Passing the current entry adds one rotation of whole days to the time.
			if (b == Train.m_DiaIdx[n])
				adt = Train.getRotationDay(n) * (long)Sub.dDay;
			// 0 means no arrival: a full loop, or fs again before ts.
			if (a == b)
				return 0;

			int st = Train.getDiaSt(n, b);
			if (st == ts)
				return Train.getArriveDT(n, b) + adt;
			if (st == fs)
				return 0;
		}
	}//searchArrive

	/// <summary>
	/// Train with the earliest positive searchArrive time, or -1.
	/// </summary>
	public static int searchFirstArrive(int fs, int ts)
	{
		int a = -1;
		long b = 0;
		for (int i = Train.size() - 1; i >= 0; --i)
		{
			long c = Train.searchArrive(i, fs, ts);

			if ((b > c || b == 0) && c > 0)
			{
				b = c;
				a = i;
			}//if
		}//for

		return a;
	}//searchFirstArrive

	// ブレーキを開始してから停止するまでの距離
	// 理論式、加速度・到達速度のみを条件とする
	public static long getBrakingDistance(int n, int ts)
	{
		return Sub.getBrakingDistance(getAcceleration(n), m_SP[n], ts);
	}

	public static void searchForm(int ti)
	{
		// A train that has a form and distance left keeps them.
		if (m_NF[ti] != -1 && m_NP[ti] > 0)
			return;

		m_NF[ti] = (short)Form.searchIndex_rib(getRI(ti, 0), m_NF[ti]);
		int fi = m_NF[ti];
		if (fi < 0)
		{
			// No form: the distance is the length of the front rail.
			m_NP[ti] = Rail.length_um(getRI(ti, 0));
			return;
		}

		int di = Sub.getDiaIndex();
		// m_di keeps the current dia index minus 16.
		m_di[ti] = (sbyte)(di - 16);

		searchForm_setNP(ti, fi);

		// A form whose Form.getDD gives 4 skips the braking decision.
		if (Form.getDD(fi, di) == 4)
			return;

		// 加速できない場合
		if (FoBuild.getFormTotalLength(fi) < length_cm(ti))
			return;

		// ブレーキを開始する時刻ならば、ブレーキをかける
		searchForm_checkBD(ti, 1);
	}

	public static void searchForm_setNP(int ti, int fi)
	{
		// 実際にrzに存在する長さを算出
		m_NP[ti] = Form.getLength_um(fi);// 編成の全長
		m_NP[ti] += length_um(ti);// 列車の全長
		m_NP[ti] /= 2;// 列車の中心
		m_NP[ti] += getRP(ti, 0);// 列車の先頭から中心までの距離
		// Result is the distance from the train's centre to the form's centre.
		m_NP[ti] -= Rail.length_um(getRI(ti, 0));// 編成中心までの距離
	}

	public static void searchForm_checkBD(int ti, byte ac)
	{
		long bd = getBrakingDistance(ti, 0);
		// If braking fits, mode 3 accelerates when allowed and below Kokyou speed; otherwise mode
		// 4 subtracts bd so m_NP counts to the brake start, and if it does not fit, mode 5 brakes
		// now.
		if (bd < m_NP[ti])
		{
			if (ac != 0 && m_SP[ti] < m_timesc * Kokyou.dKokyouSpeed)
				m_ac[ti] = 3;
			else
			{
				m_ac[ti] = 4;
				// 現駅から制動距離だけ引いておく
				m_NP[ti] -= bd;
			}
		}
		else
			m_ac[ti] = 5;
	}//searchForm_checkBD

	public static void setAS4R()
	{
		int n;
		for (n = Train.size() - 1; n >= 0; --n)
		{
			if (isValid(n) == 0)
				continue;

			if (isArrange(n) != 0)
				Train_rs.setAS4R(m_rs[n]);
			else
				Train_rs.eraseAS4R(m_rs[n]);
		}
	}

	public static void eraseAS4(int ti, int n)
	{
		Train_rs.eraseAS4(m_rs[ti], n);
	}

	public static void setAS4(int ti, int n, int[] syx)
	{
		Train_rs.setAS4(m_rs[ti], n, syx);
	}

	public static int fromTRS(int rs)
	{
		// Maps a stock record to the train whose m_rs equals Train_rs.getSI(rs), or -1.
		return searchIndex_rs(Train_rs.getSI(rs));
	}

	public static int[] searchIndex_syx(int sy, int sx)
	{
		int i;
		int[] r = null;

		r = Train_rs.searchIndex_syx(sy, sx);
		for (i = 0; i < r.Length; ++i)
			r[i] = Train.fromTRS(r[i]);

		return r;
	}

	public static int searchIndex_rs(int st)
	{
		if (st < 0)
			return(-1);

		for (int i = 0; i < Train.size(); ++i)
			if (isValid(i) != 0 && Train.m_rs[i] == st)
				return(i);

		return(-1);
	}

	// 指定した車両が存在している駅 or 指定した車両が最後に訪れた駅
	public static int searchStIndex(int n)
	{
		return Form.searchIndex_ri(getRI(n, 0) & Rail.IFC);
	}

	public static void sell(int ti)
	{
		remove(ti);
	}

	public static void setNonPlacement(int ti)
	{
		Heisoku.delTrain(ti);
		m_NP[ti] = 0;
		m_NF[ti] = Kokyou.dBuildNijoukido;

		m_iPassenger[ti] = 0;

		Train_rs.setNonPlacement(m_rs[ti]);
	}

	public static void setNonPlacement_Rail(int[] rn)
	{
		// Only every fifth entry is read as a rail number.
		for (int i = 0; i < rn.Length; i += 5)
			setNonPlacement_Rail(rn[i]);
	}

	public static void setNonPlacement_Rail(int rn)
	{
		int ti;
		for (ti = 0; ti < size(); ++ti)
		{
			if (isValid(ti) == 0)
				continue;

			for (int trs = m_rs[ti]; trs != -1; trs = Train_rs.m_ac[trs*2+1])
			{
				// Each car's two rail indices are masked with Rail.IFC; a train touching rn on
				// several cars is unplaced once per match.
				if ((Train_rs.m_ari[trs*2  ] & Rail.IFC) == rn
				 || (Train_rs.m_ari[trs*2+1] & Rail.IFC) == rn)
				{
					setNonPlacement(ti);
				}
			}//for
		}
	}

	public static void setName(int n, string s)
	{
		TUJLib.toByteAryNull(m_sName, n * Dia.LSZ, s, Dia.LSZ);
	}

	public static void setName(int n, sbyte* s)
	{
		// Copies at most Dia.LSZ bytes, stopping after the terminator; invalid slots are ignored.
		if (isValid(n) == 0) return;

		for (int i = 0; i < Dia.LSZ; ++i)
		{
			m_sName[n*Dia.LSZ + i] = *(s+i);
			if (*(s+i) == 0) break;
		}
	}

	public static void setName(int n, J_String s)
	{
		J_String so = new J_String(s);
		TUJLib.toByteAryNull(m_sName, n * Dia.LSZ, so, Dia.LSZ);
	}

	public static byte setRail(int n, int z, int y, int x, int w, int v)
	{
		int rs = Rail.getRB_rzyxwv(z, y, x, w, v);
		// No rail at those coordinates returns 0 and changes nothing.
		if (rs < 0)
			return(0);

		int ri = rs & Rail.IFC;
		Heisoku.setTI_Rail(ri, n);
		Train_rs.setTrain(m_rs[n], rs, y, x);

		// A newly placed train starts at rest and empty, then searches its first form.
		m_SP[n] = 0;
		m_ac[n] = 0;

		m_iPassenger[n] = 0;

		searchForm(n);

		return(1);
	}

	public static int size()
	{
		return m_n.Length;
	}

	public static int toIndex(int a)
	{
		// First slot holding number a, or -1.
		for (int i = 0; i < size(); ++i)
			if (m_n[i] == a)
				return(i);
		return(-1);
	}
}//class
