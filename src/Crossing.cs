/// <summary>
/// Builds a graph of road crossings over Map's cell grid and finds timed routes through it. Each
/// crossing slot holds its cell in m_my/m_mx, and a negative m_my marks the slot invalid. m_aNI and
/// m_aNT hold four entries per slot at n*4+d4, giving the neighbouring crossing index (or -1) and
/// the travel cost for each direction. add places a crossing, and scanNeighbor walks the roads to
/// link it at both ends. getTimeNeed and getViaList search the resulting graph. setRoadCrossing
/// writes the links into the road cells between crossings through Map.
/// </summary>
internal class Crossing
{
	public static short[] m_my;

	public static short[] m_mx;

	public static short[] m_aNI;

	public static short[] m_aNT;

	/// <summary>
	/// If the cell already holds a crossing, returns that slot after relinking its roads, so a
	/// repeated add refreshes the links instead of duplicating the crossing. Otherwise fills the
	/// first invalid slot, or grows the arrays by one.
	/// </summary>
	public static int add(int my, int mx)
	{
		int num = 0;
		while (true)
		{
			if (num >= Crossing.size())
			{
				break;
			}
			if (Crossing.isValid(num) != 0 && Crossing.m_my[num] == my)
			{
				if (Crossing.m_mx[num] == mx)
				{
					Crossing.scanNeighbor(num);
					return num;
				}
			}
			num = checked(num + 1);
		}
		int num2 = 0;
		while (num2 < Crossing.size() && Crossing.isValid(num2) != 0)
		{
			num2 = checked(num2 + 1);
		}
		if (num2 == Crossing.size())
		{
			Crossing.resize(checked(num2 + 1));
		}
		Crossing.m_my[num2] = (short)my;
		Crossing.m_mx[num2] = (short)mx;
		Crossing.scanNeighbor(num2);
		return num2;
	}

	public static int count()
	{
		int num = 0;
		for (int num2 = Crossing.size() - 1; num2 >= 0; num2 = checked(num2 - 1))
		{
			if (Crossing.isValid(num2) != 0)
			{
				num = checked(num + 1);
			}
		}
		return num;
	}

	public static int getNI(int n, int d4)
	{
		return unchecked(Crossing.m_aNI[checked(n * 4 + d4)]);
	}

	public static int getNT(int n, int d4)
	{
		return unchecked(Crossing.m_aNT[checked(n * 4 + d4)]);
	}

	public static int getRoadConnectD4(int my, int mx, int ci)
	{
		int result;
		if (Map.isRoadCross(my, mx) != 0)
		{
			int num = Crossing.searchIndex(my, mx);
			if (Crossing.getNI(num, 0) == ci)
			{
				result = 0;
			}
			else if (Crossing.getNI(num, 1) == ci)
			{
				result = 1;
			}
			else if (Crossing.getNI(num, 2) == ci)
			{
				result = 2;
			}
			else
			{
				result = 3;
			}
		}
		else
		{
			result = Map.getRoadConnectD4(my, mx, ci);
		}
		return result;
	}

	public static int[] getRoadNextMRYX(int my, int mx, int ci)
	{
		return Map.getRoadNext(Crossing.getRoadConnectD4(my, mx, ci));
	}

	/// <summary>
	/// Returns a target point in fine map units: the cell origin (cell index times Map.m_ms) plus
	/// an in-cell offset from Map.getRoadNext. For an adjacent target, at Manhattan distance 1, the
	/// step direction picks the offset. A farther target is looked up as a crossing, and the
	/// direction that links to it picks the offset. The same cell gives null.
	/// </summary>
	public static int[] getRoadNextRYX(int my, int mx, int cy, int cx)
	{
		int[] array = null;
		checked
		{
			int[] result;
			if (my == cy && mx == cx)
			{
				result = null;
			}
			else
			{
				int num = cy - my;
				int num2 = cx - mx;
				if (TUJLib.abs(num) + TUJLib.abs(num2) == 1)
				{
					array = Map.getRoadNext(num, num2);
				}
				else
				{
					array = Crossing.getRoadNextMRYX(my, mx, Crossing.searchIndex(cy, cx));
				}
				array[0] += my * Map.m_ms;
				array[1] += mx * Map.m_ms;
				result = array;
			}
			return result;
		}
	}

	/// <summary>
	/// Tries both crossings recorded for the source cell against both for the destination cell,
	/// skipping negative entries. It keeps the getTimeNeed route with the smallest time, then
	/// appends the direction at the reached crossing that leads to the destination cell's other
	/// crossing.
	/// </summary>
	public static int[] getViaList(int fmy, int fmx, int tmy, int tmx)
	{
		checked
		{
			int[] array = null;
			int[] array2 = Map.getCrossingShortest(fmy, fmx);
			int[] array3 = Map.getCrossingShortest(tmy, tmx);
			array = null;
			int num = 0;
			while (num < 2)
			{
				if (array2[num] >= 0)
				{
					int num2 = 0;
					while (num2 < 2)
					{
						if (array3[num2] >= 0)
						{
							int index = array3[num2];
							int index2 = array3[1 - num2];
							int[] array4 = Crossing.getTimeNeed(array2[num], index);
							if (array4 != null && (array == null || unchecked(array4[0]) < unchecked(array[0])))
							{
								array = TUJLib.arrayadd(array4, Crossing.searchNI(index, index2));
							}
						}
						num2++;
					}
				}
				num++;
			}
			return array;
		}
	}

	/// <summary>
	/// tm holds the arrival time plus one, with 0 meaning unreached, and pv holds each crossing's
	/// predecessor. Each round expands the crossings whose time equals t and labels unreached
	/// neighbours with tm + NT; a crossing keeps its first label. t then moves to the smallest
	/// label above it. For a path 0, 1, 2 the result is [tm[2], 0, 1, 2]. Returns null when there
	/// are no crossings, when di is unreachable, or when si equals di.
	/// </summary>
	public static int[] getTimeNeed(int si, int di)
	{
		int[] tm = null;
		int[] pv = null;
		int[] rt = null;
		int[] result;
		int[] r;
		if (Crossing.size() == 0)
		{
			result = null;
		}
		else
		{
			tm = new int[Crossing.size()];
			pv = new int[Crossing.size()];
			checked
			{
				tm[si] = 1;
				int t = 1;
				int tn = int.MaxValue;
				while (tm[di] == 0)
				{
					tn = int.MaxValue;
					for (int i = 0; i < Crossing.size(); i++)
					{
						if (unchecked(tn > tm[i] && tm[i] > t))
						{
							tn = tm[i];
						}
						if (tm[i] != t)
						{
							continue;
						}
						for (int j = 0; j < 4; j++)
						{
							int ni = Crossing.getNI(i, j);
							if (ni >= 0 && tm[ni] == 0)
							{
								tm[ni] = tm[i] + Crossing.getNT(i, j);
								pv[ni] = i;
								if (tn > unchecked(tm[ni]))
								{
									tn = tm[ni];
								}
							}
						}
					}
					// No label above t was found, so nothing more can be reached.
					if (t == tn)
					{
						break;
					}
					t = tn;
				}
				if (tm[di] == 0)
				{
					result = null;
				}
				else
				{
					rt = new int[Crossing.size()];
					int len = 0;
					int ci = di;
					while (ci != si)
					{
						rt[len] = pv[ci];
						ci = rt[len];
						len++;
					}
					if (len < 1)
					{
						result = null;
					}
					else
					{
						r = new int[len + 2];
						r[0] = tm[di];
						for (int k = 1; k <= len; k++)
						{
							r[k] = rt[len - k];
						}
						r[len + 1] = di;
						result = r;
					}
				}
			}
		}
		return result;
	}

	public static void init(int n)
	{
		Crossing.m_my = new short[n];
		Crossing.m_mx = new short[n];
		Crossing.m_aNI = new short[n * 4];
		Crossing.m_aNT = new short[n * 4];
	}

	/// <summary>
	/// When a walk reaches another crossing, that crossing walks back along the returned reverse
	/// direction, so both ends hold the same link.
	/// </summary>
	public static void scanNeighbor(int n)
	{
		int num = Crossing.scanNeighbor_main(n, 0);
		if (num >= 0)
		{
			Crossing.scanNeighbor_main(num >> 2, num & 3);
		}
		num = Crossing.scanNeighbor_main(n, 1);
		if (num >= 0)
		{
			Crossing.scanNeighbor_main(num >> 2, num & 3);
		}
		num = Crossing.scanNeighbor_main(n, 2);
		if (num >= 0)
		{
			Crossing.scanNeighbor_main(num >> 2, num & 3);
		}
		num = Crossing.scanNeighbor_main(n, 3);
		if (num >= 0)
		{
			Crossing.scanNeighbor_main(num >> 2, num & 3);
		}
	}

	/// <summary>
	/// Walks cell by cell from crossing n in direction d0, following bends, until it leaves the
	/// road (link -1) or reaches a crossing. At a crossing it stores the link and cost at both
	/// ends. It returns that crossing's index packed with the reverse direction, for example ci 5
	/// and d4 3 give 23; otherwise it returns -1.
	/// </summary>
	public static int scanNeighbor_main(int n, int d4)
	{
		int result;
		checked
		{
			int d0 = d4;
			int my = Crossing.m_my[n];
			int mx = Crossing.m_mx[n];
			while (d4 >= 0)
			{
				int vY = Sub.getVY4(d4);
				int vX = Sub.getVX4(d4);
				my += vY;
				mx += vX;
				if (Map.isRoad(my, mx) == 0)
				{
					Crossing.setNI(n, d0, -1);
					result = -1;
					return result;
				}
				if (Map.isRoadCross(my, mx) != 0)
				{
					int ci = Crossing.searchIndex(my, mx);
					Crossing.setNI(n, d0, ci);
					// The cost is twice the Manhattan distance between the two cells, not the
					// walked length: 3 rows and 1 column apart gives 8.
					int nt = (TUJLib.abs(my - Crossing.m_my[n]) + TUJLib.abs(mx - Crossing.m_mx[n])) * 2;
					Crossing.setNT(n, d0, nt);
					d4 = (d4 + 2) % 4;
					Crossing.setNI(ci, d4, n);
					Crossing.setNT(ci, d4, nt);
					result = ci << 2 | d4;
					return result;
				}
				// At a bend, takes the first road neighbour from direction 0 unless it is the cell
				// just left, in which case it searches past it. No neighbour gives -1, which ends
				// the loop.
				int d = Map.searchRoadNei4(my, mx, d4);
				if (d == d4)
				{
					continue;
				}
				d = Map.searchRoadNei4(my, mx, 0);
				if (d == (d4 + 2) % 4)
				{
					d4 = Map.searchRoadNei4(my, mx, d + 1);
				}
				else
				{
					d4 = d;
				}
			}
			Crossing.setNI(n, d0, -1);
		}
		result = -1;
		return result;
	}

	public static int searchIndex(int my, int mx)
	{
		int num = 0;
		while (true)
		{
			if (num >= Crossing.size())
			{
				break;
			}
			if (Crossing.isValid(num) != 0 && Crossing.m_my[num] == my)
			{
				if (Crossing.m_mx[num] == mx)
				{
					return num;
				}
			}
			num = checked(num + 1);
		}
		return -1;
	}

	public static int searchNI(int n, int t)
	{
		int num = 0;
		while (true)
		{
			if (num < 4)
			{
				if (Crossing.getNI(n, num) == t)
				{
					break;
				}
				num = checked(num + 1);
				continue;
			}
			return -1;
		}
		return num;
	}

	public static void setNI(int n, int d4, int v)
	{
		if (Crossing.isValid(n) != 0)
		{
			Crossing.m_aNI[unchecked(n * 4 + d4)] = (short)v;
		}
	}

	public static void setNT(int n, int d4, int v)
	{
		if (Crossing.isValid(n) != 0)
		{
			Crossing.m_aNT[unchecked(n * 4 + d4)] = (short)v;
		}
	}

	public static byte isValid(int n)
	{
		checked
		{
			byte result;
			if (n < 0 || n >= Crossing.size())
			{
				result = 0;
			}
			else
			{
				if (Crossing.m_my[n] >= 0)
				{
					result = 1;
				}
				else
				{
					result = 0;
				}
			}
			return result;
		}
	}

	public static void resize(int n)
	{
		checked
		{
			Crossing.m_my = TUJLib.arrayresize(Crossing.m_my, n);
			Crossing.m_mx = TUJLib.arrayresize(Crossing.m_mx, n);
			Crossing.m_aNI = TUJLib.arrayresize(Crossing.m_aNI, n * 4);
			Crossing.m_aNT = TUJLib.arrayresize(Crossing.m_aNT, n * 4);
		}
	}

	/// <summary>
	/// Records the neighbour's index, not n's, in the road cells walked from n toward it.
	/// </summary>
	public static void setRoadCrossing(int n, int d4)
	{
		if (Crossing.isValid(n) != 0)
		{
			Map.setRoadCrossingFollow(Crossing.m_my[n], Crossing.m_mx[n], d4, Crossing.getNI(n, d4));
		}
	}

	public static void setRoadCrossing(int n)
	{
		for (int i = 0; i < 4; i++)
		{
			Crossing.setRoadCrossing(n, i);
		}
	}

	public static void setRoadCrossingAll()
	{
		for (int num = 0; num < Crossing.size(); num = checked(num + 1))
		{
			Crossing.setRoadCrossing(num);
		}
	}

	public static int size()
	{
		return Crossing.m_my.Length;
	}
}
