/*
 * Holds the terrain as a grid of m_my by m_mx cells, each m_ms fine units wide. Each cell has a
 * type in m_aTyp and two crossing indices in m_aPrm, and m_aSLv holds corner heights with one more
 * row and column than the cells. Types 8 to 23 are roads, and their value minus 8 is a four-bit
 * mask of connected directions. The road helpers read that mask or probe neighbouring cells to
 * steer along roads. The height helpers interpolate between corners, and compress/decompress swap
 * the type and height grids with packed copies.
 */
using System;

internal class Map
{
	public static int m_my;

	public static int m_mx;

	public static int m_ms;

	public static int m_gy;

	public static int m_gx;

	public static int m_gs;

	public static int m_bms;

	public static int m_puy;

	public static int m_pux;

	public static int m_rfy;

	public static int m_rfx;

	public static int m_rty;

	public static int m_rtx;

	/// <summary>
	/// Cell types in row-major order, at index my * m_mx + mx.
	/// </summary>
	public static sbyte[] m_aTyp;

	public static sbyte[] m_aTyC;

	/// <summary>
	/// Two entries per cell at (my * m_mx + mx) * 2 + i, holding crossing indices written by
	/// setRoadCrossing.
	/// </summary>
	public static short[] m_aPrm;

	/// <summary>
	/// Corner heights with a row length of m_mx + 1, so a cell's four corners run from (my, mx) to
	/// (my + 1, mx + 1).
	/// </summary>
	public static short[] m_aSLv;

	public static short[] m_aSLC;

	/// <summary>
	/// Returns 1 after allocating all three grids and setting every corner height to 80. m_puy and
	/// m_pux round up to whole blocks of 8 cells, so 100 rows give 13.
	/// </summary>
	public static byte init(int my, int mx, int ms, int gs)
	{
		Map.m_my = my;
		Map.m_mx = mx;
		Map.m_ms = ms;
		Map.m_bms = 800 / ms;
		Map.m_puy = (my + 7) / 8;
		Map.m_pux = (mx + 7) / 8;
		Map.init_gs(gs);
		Map.m_aTyp = null;
		Map.m_aPrm = null;
		Map.m_aSLv = null;
		GC.Collect();
		int my2 = my + 1;
		Map.m_aTyp = new sbyte[my * mx];
		Map.m_aPrm = new short[my * mx * 2];
		Map.m_aSLv = new short[my2 * (mx + 1)];
		GC.Collect();
		byte result;
		if (Map.m_aTyp == null || Map.m_aPrm == null || Map.m_aSLv == null)
		{
			result = 0;
		}
		else
		{
			if (Map.m_aTyC == null)
			{
				Map.m_aTyC = new sbyte[0];
			}
			if (Map.m_aSLC == null)
			{
				Map.m_aSLC = new short[0];
			}
			int num = my2 * (mx + 1) - 1;
			while (num >= 0)
			{
				Map.m_aSLv[num] = 80;
				num--;
			}
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// The number of gs-sized blocks spanning the map, plus one: 100 cells of size 10 with gs 32
	/// give 1000 / 32 + 1 = 32.
	/// </summary>
	public static void init_gs(int gs)
	{
		Map.m_gs = gs;
		Map.m_gy = Map.m_my * Map.m_ms / gs + 1;
		Map.m_gx = Map.m_mx * Map.m_ms / gs + 1;
	}

	/// <summary>
	/// Sets type 0 on each cell whose four corner heights all equal -32768.
	/// </summary>
	public static void checkTypSea()
	{
		int num = Map.m_my - 1;
		while (num >= 0)
		{
			for (int i = Map.m_mx - 1; i >= 0; i--)
			{
				if (Map.getSLv(num, i) == -32768 && Map.getSLv(num, i + 1) == -32768 && Map.getSLv(num + 1, i) == -32768 && Map.getSLv(num + 1, i + 1) == -32768)
				{
					Map.setTyp(num, i, 0);
				}
			}
			num--;
		}
	}

	/// <summary>
	/// Packs only the type and height grids; m_aPrm is not included.
	/// </summary>
	public static void compress()
	{
		Map.m_aTyC = TUJLib.compressSB(Map.m_aTyp);
		Map.m_aSLC = TUJLib.compressSW(Map.m_aSLv);
	}

	public static void decompress()
	{
		Map.m_aTyp = null;
		Map.m_aSLv = null;
		GC.Collect();
		Map.m_aTyp = TUJLib.decompressSB(Map.m_aTyC);
		Map.m_aSLv = TUJLib.decompressSW(Map.m_aSLC);
		Map.freeCompressArea();
	}

	public static void freeCompressArea()
	{
		Map.m_aTyC = new sbyte[0];
		Map.m_aSLC = new short[0];
		GC.Collect();
	}

	public static long getArea()
	{
		return (long)Map.m_my * (long)Map.m_mx * Map.m_ms / 10L;
	}

	public static int[] getCrossingShortest(int my, int mx)
	{
		int[] array = null;
		array = new int[2];
		array[0] = Map.getPrm(my, mx, 0);
		array[1] = Map.getPrm(my, mx, 1);
		return array;
	}

	/// <summary>
	/// Reads the mask (type - 8): 13 (bits 0 and 2) gives 0, 18 (bits 1 and 3) gives 90, 14 and 17
	/// give 45, and anything else gives 135.
	/// </summary>
	public static int getRoadD(int my, int mx)
	{
		int typ = Map.getTyp(my, mx);
		int result;
		if (typ == 13)
		{
			result = 0;
		}
		else if (typ == 14 || typ == 17)
		{
			result = 45;
		}
		else if (typ == 18)
		{
			result = 90;
		}
		else
		{
			result = 135;
		}
		return result;
	}

	/// <summary>
	/// Returns the lowest set bit at or above st in the type's direction mask, or -1 if there is
	/// none. For type 15 (mask 7), st 0 gives 0 and st 2 gives 2.
	/// </summary>
	public static int getRoadD4(int my, int mx, int st)
	{
		int typ = Map.getTyp(my, mx) - 8;
		int result;
		for (int i = st; i < 4; i++)
		{
			if ((typ & (1 << i)) != 0)
			{
				result = i;
				return result;
			}
		}
		result = -1;
		return result;
	}

	public static int[] getRoadNext(int d4)
	{
		int[] array = new int[2];
		if (d4 == 0)
		{
			array[0] = 66;
			array[1] = 100;
		}
		else if (d4 == 1)
		{
			array[0] = 100;
			array[1] = 34;
		}
		else if (d4 == 2)
		{
			array[0] = 34;
			array[1] = 0;
		}
		else
		{
			array[0] = 0;
			array[1] = 66;
		}
		return array;
	}

	public static int[] getRoadNext(int vy, int vx)
	{
		checked
		{
			int[] result;
			if (vy == 0 && vx == 1)
			{
				result = Map.getRoadNext(0);
			}
			else if (vy == 1 && vx == 0)
			{
				result = Map.getRoadNext(1);
			}
			else if (vy == 0 && vx == -1)
			{
				result = Map.getRoadNext(2);
			}
			else if (vy == -1 && vx == 0)
			{
				result = Map.getRoadNext(3);
			}
			else
			{
				result = new int[2] { 50, 50 };
			}
			return result;
		}
	}

	/// <summary>
	/// Picks roadD or its opposite so the heading stays closer to d. A difference of 0 to 90 from
	/// TUJLib.diffAngle360 keeps roadD, and 91 to 181 adds 180.
	/// </summary>
	public static int getRoadNextD360(int my, int mx, int d)
	{
		int roadD = Map.getRoadD(my, mx);
		return roadD + TUJLib.diffAngle360(d, roadD) / 91 * 180;
	}

	/// <summary>
	/// Returns the first road neighbour that is not the reverse of d4 ((d4 + 2) &amp; 3, so 1
	/// excludes 3), found by probing cells rather than reading the type mask.
	/// </summary>
	public static int getRoadNextD4(int my, int mx, int d4)
	{
		int num = Map.searchRoadNei4(my, mx, 0);
		checked
		{
			if (num == (d4 + 2 & 3))
			{
				num = Map.searchRoadNei4(my, mx, num + 1);
			}
			return num;
		}
	}

	/// <summary>
	/// For a plain road cell, picks the exit toward crossing ci from which m_aPrm slot holds ci and
	/// from the cell's type.
	/// </summary>
	public static int getRoadConnectD4(int my, int mx, int ci)
	{
		int typ = Map.getTyp(my, mx);
		int result;
		if (Map.getPrm(my, mx, 0) == ci)
		{
			if (typ == 13 || typ == 17)
			{
				result = 0;
			}
			else if (typ == 20)
			{
				result = 2;
			}
			else
			{
				result = 1;
			}
		}
		else if (typ == 11)
		{
			result = 0;
		}
		else if (typ == 14 || typ == 13)
		{
			result = 2;
		}
		else
		{
			result = 3;
		}
		return result;
	}

	public static int[] getRoadRTYX(int my, int mx, int ty, int tx)
	{
		int[] array = null;
		array = Map.getRoadNext(ty - my, tx - mx);
		checked
		{
			array[0] += my * Map.m_ms;
			array[1] += mx * Map.m_ms;
			return array;
		}
	}

	public static int[] getRoadRTYX(int my, int mx, int d4)
	{
		int[] array = null;
		array = Map.getRoadNext(d4);
		checked
		{
			array[0] += my * Map.m_ms;
			array[1] += mx * Map.m_ms;
			return array;
		}
	}

	public static int[] getRoadNextRYX(int my, int mx, int d4)
	{
		int roadD = Map.getRoadD4(my, mx, 0);
		checked
		{
			if (roadD == (d4 + 2 & 3))
			{
				roadD = Map.getRoadD4(my, mx, roadD + 1);
			}
			return Map.getRoadRTYX(my, mx, roadD);
		}
	}

	/// <summary>
	/// Only the upper bounds are checked; past them the result is -1.
	/// </summary>
	public static int getTyp(int my, int mx)
	{
		int result;
		if (my >= Map.m_my || mx >= Map.m_mx)
		{
			result = -1;
		}
		else
		{
			result = Map.m_aTyp[my * Map.m_mx + mx];
		}
		return result;
	}

	public static int getPrm(int my, int mx, int i)
	{
		return Map.m_aPrm[(my * Map.m_mx + mx) * 2 + i];
	}

	public static int getSLv(int gmy, int gmx)
	{
		return Map.m_aSLv[gmy * (Map.m_mx + 1) + gmx];
	}

	public static int getRYMax()
	{
		return Map.m_my * Map.m_ms;
	}

	public static int getRXMax()
	{
		return Map.m_mx * Map.m_ms;
	}

	public static int getZ(int gy, int gx)
	{
		return Map.m_aSLv[gy * (Map.m_mx + 1) + gx];
	}

	/// <summary>
	/// Linear interpolation along y between two corner rows. With m_ms 10, y 23 and heights 80 and
	/// 100, the result is 80 + 20 * 3 / 10 = 86.
	/// </summary>
	public static float getZ_RY(int y, int gx)
	{
		float result;
		if (y % Map.m_ms == 0)
		{
			result = Map.getZ(y / Map.m_ms, gx);
		}
		else
		{
			int num = y / Map.m_ms;
			int z = Map.getZ(num, gx);
			int z2 = Map.getZ(num + 1, gx);
			int num2 = y - num * Map.m_ms;
			float num4 = (float)(z2 - z);
			num4 = (float)((double)num4 * num2 / Map.m_ms + z);
			result = num4;
		}
		return result;
	}

	public static float getZ_RX(int gy, int x)
	{
		float result;
		if (x % Map.m_ms == 0)
		{
			result = Map.getZ(gy, x / Map.m_ms);
		}
		else
		{
			int num = x / Map.m_ms;
			int z = Map.getZ(gy, num);
			int z2 = Map.getZ(gy, num + 1);
			int num2 = x - num * Map.m_ms;
			float num4 = (float)(z2 - z);
			num4 = (float)((double)num4 * num2 / Map.m_ms + z);
			result = num4;
		}
		return result;
	}

	/// <summary>
	/// Adds the y and x interpolation offsets to the cell's corner height. Points off the map
	/// return -99999.
	/// </summary>
	public static float getZ_RYX(int y, int x)
	{
		float result;
		if (y < 0 || y > Map.getRYMax() || x < 0 || x > Map.getRXMax())
		{
			result = -99999f;
		}
		else
		{
			int num = y / Map.m_ms;
			int num2 = x / Map.m_ms;
			float z = Map.getZ_RY(y, num2);
			float z2 = Map.getZ_RX(num, x);
			float z3 = Map.getZ(num, num2);
			result = (float)(z3 + ((double)z - (double)z3) + ((double)z2 - (double)z3));
		}
		return result;
	}

	public static int getAZ(int my, int mx)
	{
		return (Map.m_aSLv[my * (Map.m_mx + 1) + mx] + Map.m_aSLv[my * (Map.m_mx + 1) + mx + 1] + Map.m_aSLv[(my + 1) * (Map.m_mx + 1) + mx] + Map.m_aSLv[(my + 1) * (Map.m_mx + 1) + mx + 1]) / 4;
	}

	/// <summary>
	/// Slope along (vy, vx): the row my + 1 corner sum minus the row my sum, weighted by vy, plus
	/// the column mx + 1 sum minus the column mx sum, weighted by vx.
	/// </summary>
	public static float getZAngle(int my, int mx, float vy, float vx)
	{
		int z = Map.getZ(my, mx);
		int z2 = Map.getZ(my, checked(mx + 1));
		int z3 = Map.getZ(checked(my + 1), mx);
		int z4 = Map.getZ(checked(my + 1), mx + 1);
		return (float)((double)(z3 + z4 - (z + z2)) * (double)vy + (double)(z2 + z4 - (z + z3)) * (double)vx);
	}

	public static byte isHorizontal(int my, int mx)
	{
		checked
		{
			byte result;
			if (Map.getZ(my, mx) == Map.getZ(my, mx + 1) && Map.getZ(my, mx + 1) == Map.getZ(my + 1, mx) && Map.getZ(my + 1, mx) == Map.getZ(my + 1, mx + 1))
			{
				result = 1;
			}
			else
			{
				result = 0;
			}
			return result;
		}
	}

	public static byte isHouse(int my, int mx)
	{
		return Map.isHouse(Map.getTyp(my, mx));
	}

	public static byte isHouse(int type)
	{
		checked
		{
			byte result;
			if (type >= 25 && type <= 36)
			{
				result = 1;
			}
			else
			{
				result = 0;
			}
			return result;
		}
	}

	public static byte isOffice(int my, int mx)
	{
		return Map.isOffice(Map.getTyp(my, mx));
	}

	public static byte isOffice(int type)
	{
		checked
		{
			byte result;
			if (type >= 37 && type <= 48)
			{
				result = 1;
			}
			else
			{
				result = 0;
			}
			return result;
		}
	}

	public static byte isRoad(int t)
	{
		checked
		{
			byte result;
			if (t >= 8 && t <= 23)
			{
				result = 1;
			}
			else
			{
				result = 0;
			}
			return result;
		}
	}

	public static byte isRoad(int my, int mx)
	{
		checked
		{
			byte result;
			if (my < 0 || my >= Map.m_my || mx < 0 || mx >= Map.m_mx)
			{
				result = 0;
			}
			else
			{
				result = Map.isRoad((int)Map.m_aTyp[my * Map.m_mx + mx]);
			}
			return result;
		}
	}

	/// <summary>
	/// These are the road types whose mask has three or four bits set: masks 7, 11, 13, 14 and 15.
	/// </summary>
	public static byte isRoadCross(int t)
	{
		byte result;
		switch (t)
		{
		case 15:
		case 19:
		case 21:
		case 22:
		case 23:
			result = 1;
			break;
		default:
			result = 0;
			break;
		}
		return result;
	}

	public static byte isRoadCross(int my, int mx)
	{
		return Map.isRoadCross((int)Map.m_aTyp[checked(my * Map.m_mx + mx)]);
	}

	public static int searchRoadNei4(int my, int mx, int d4)
	{
		int result;
		checked
		{
			for (int i = d4; i < 4; i++)
			{
				if (Map.isRoad(my + Sub.getVY4(i), mx + Sub.getVX4(i)) != 0)
				{
					result = i;
					return result;
				}
			}
			result = -1;
			return result;
		}
	}

	public static void setPrm(int my, int mx, int i, int v)
	{
		Map.setPrm(my * Map.m_mx + mx, i, v);
	}

	public static void setPrm(int n, int i, int v)
	{
		checked
		{
			Map.m_aPrm[2 * n + i] = (short)v;
		}
	}

	public static void setPrmAll(int my, int mx, int v0, int v1)
	{
		Map.setPrm(my * Map.m_mx + mx, 0, v0);
		Map.setPrm(my * Map.m_mx + mx, 1, v1);
	}

	public static void setTyp(int[] ma, int v)
	{
		checked
		{
			for (int num = ma.Length - 2; num >= 0; num -= 2)
			{
				Map.setTyp(ma[num], ma[num + 1], v);
			}
		}
	}

	public static void setTyp(int my, int mx, int v)
	{
		checked
		{
			if (my >= 0 && my < Map.m_my && mx >= 0 && mx < Map.m_mx)
			{
				Map.m_aTyp[my * Map.m_mx + mx] = (sbyte)v;
			}
		}
	}

	/// <summary>
	/// The bounds allow m_my and m_mx themselves, because there is one more corner than cells in
	/// each dimension.
	/// </summary>
	public static void setSLv(int my, int mx, short v)
	{
		checked
		{
			if (my <= Map.m_my && mx <= Map.m_mx)
			{
				Map.m_aSLv[my * (Map.m_mx + 1) + mx] = v;
			}
		}
	}

	/// <summary>
	/// Moves a corner height toward v as the weighted average (old * bef + v * now) / (bef + now):
	/// old 80, v 100 and weights 1 and 1 give 90. With bef 0 the plain set runs first, so the blend
	/// then sees no change.
	/// </summary>
	public static void setSLvBlend(int my, int mx, short v, float bef, float now)
	{
		if (bef == 0f)
		{
			Map.setSLv(my, mx, v);
		}
		checked
		{
			if (my <= Map.m_my)
			{
				if (mx <= Map.m_mx)
				{
					float num = (float)Map.m_aSLv[my * (Map.m_mx + 1) + mx];
					if (num != (float)v)
					{
						num = (float)((double)num * (double)bef);
						num = (float)((double)num + (double)v * (double)now);
						num = (float)((double)num / ((double)bef + (double)now));
						Map.m_aSLv[my * (Map.m_mx + 1) + mx] = (short)num;
					}
				}
			}
		}
	}

	/// <summary>
	/// Headings from 0 to 179 write m_aPrm slot 0, and 180 to 359 write slot 1.
	/// </summary>
	public static void setRoadCrossing(int my, int mx, int d, int ci)
	{
		Map.setPrm(my, mx, d / 180, ci);
	}

	/// <summary>
	/// Walks from the crossing cell in direction d4, updating the heading and the next direction at
	/// each step. It stores ci in the slot for that heading in every cell it enters, the final
	/// crossing cell included. It stops at a crossing or when no road continues. A negative ci
	/// writes nothing.
	/// </summary>
	public static void setRoadCrossingFollow(int my, int mx, int d4, int ci)
	{
		if (ci >= 0)
		{
			checked
			{
				int num = d4 * 90;
				do
				{
					my += Sub.getVY4(d4);
					mx += Sub.getVX4(d4);
					num = Map.getRoadNextD360(my, mx, num);
					d4 = Map.getRoadNextD4(my, mx, d4);
					Map.setRoadCrossing(my, mx, num, ci);
				}
				while (d4 >= 0 && Map.isRoadCross(my, mx) == 0);
			}
		}
	}
}
