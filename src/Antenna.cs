/// <summary>
/// Keeps a growable table of antennas as four parallel static arrays indexed by slot: the type in
/// m_t and the z, y, x position in m_z, m_y, m_x. A type of -1 marks a free slot. remove only sets
/// that mark, and add reuses the lowest free slot before it grows the arrays by one through resize.
/// Lookups by position go through searchIndex, which matches only valid slots, so each method that
/// takes a position first finds the slot and then works by index.
/// </summary>
internal class Antenna
{
    public static sbyte[] m_t;

    public static short[] m_z;

    public static int[] m_y;

    public static int[] m_x;

    /// <summary>
    /// Returns the new slot index. When a valid antenna already sits at that position, it instead
    /// returns -1 minus that antenna's type, so a caller can tell the two cases apart: an existing
    /// type 2 gives -3.
    /// </summary>
    public static int add(int t, int z, int y, int x)
	{
		int num = Antenna.searchIndex(z, y, x);
		int result;
		if (num != -1)
		{
			result = -1 - Antenna.m_t[num];
		}
		else
		{
			num = 0;
			while (num < Antenna.size())
			{
				if (Antenna.isValid(num) == 0)
				{
					break;
				}
				num = num + 1;
			}
			if (num == Antenna.size())
			{
				Antenna.resize(num + 1);
			}
			Antenna.m_t[num] = (sbyte)t;
			Antenna.m_z[num] = (short)z;
			Antenna.m_y[num] = y;
			Antenna.m_x[num] = x;
			result = num;
		}
		return result;
	}

	public static int getType(int z, int y, int x)
	{
		return Antenna.getType(Antenna.searchIndex(z, y, x));
	}

	public static int getType(int n)
	{
		return Antenna.isValid(n) != 0 ? Antenna.m_t[n] : -1;
	}

	public static byte isElevated(int n)
	{
		return Antenna.m_z[n] != 0 ? ((byte)1) : ((byte)0);
	}

	public static byte isValid(int n)
	{
		checked
		{
			byte result;
			if (n < 0 || n >= Antenna.size())
			{
				result = 0;
			}
			else if (Antenna.m_t[n] == -1)
			{
				result = 0;
			}
			else
			{
				result = 1;
			}
			return result;
		}
	}

	/// <summary>
	/// Only type 0 entries move. The result is -1 when nothing is at the source and -2 for any
	/// other type. Moving onto an occupied position removes the moved entry, and the target too if
	/// it is type 0, and returns -3. Otherwise the slot's position is updated in place and its
	/// index is returned.
	/// </summary>
	public static int move(int fz, int fy, int fx, int tz, int ty, int tx)
	{
		int num = Antenna.searchIndex(fz, fy, fx);
		int result;
		if (num < 0)
		{
			result = -1;
		}
		else if (Antenna.m_t[num] != 0)
		{
			result = -2;
		}
		else
		{
			int num2 = Antenna.searchIndex(tz, ty, tx);
			if (num2 >= 0)
			{
				Antenna.remove(num);
				if (Antenna.m_t[num2] == 0)
				{
					Antenna.remove(num2);
				}
				result = -3;
			}
			else
			{
				Antenna.m_z[num] = (short)tz;
				Antenna.m_y[num] = ty;
				Antenna.m_x[num] = tx;
				result = num;
			}
		}
		return result;
	}

	public static byte remove(int z, int y, int x)
	{
		return Antenna.remove(Antenna.searchIndex(z, y, x));
	}

	public static byte remove(int[] zyx)
	{
		return Antenna.remove(Antenna.searchIndex(zyx));
	}

	public static byte remove(int n)
	{
		byte result;
		if (n < 0 || n >= Antenna.size())
		{
			result = 0;
		}
		else
		{
			Antenna.m_t[n] = -1;
			result = 1;
		}
		return result;
	}

	public static void resize(int n)
	{
		Antenna.m_t = TUJLib.arrayresize(Antenna.m_t, n, -1);
		Antenna.m_z = TUJLib.arrayresize(Antenna.m_z, n);
		Antenna.m_y = TUJLib.arrayresize(Antenna.m_y, n);
		Antenna.m_x = TUJLib.arrayresize(Antenna.m_x, n);
	}

	/// <summary>
	/// Scans from the last slot down, skipping free slots.
	/// </summary>
	public static int searchIndex(int z, int y, int x)
	{
		checked
		{
			for (int num = Antenna.size() - 1; num >= 0; num--)
			{
				if (Antenna.isValid(num) != 0 && Antenna.m_z[num] == z && Antenna.m_y[num] == y && Antenna.m_x[num] == x)
				{
					return num;
				}
			}
			return -1;
		}
	}

	public static int searchIndex(int[] zyx)
	{
		return Antenna.searchIndex(zyx[0], zyx[1], zyx[2]);
	}

	public static byte setType(int n, int t)
	{
		byte result;
		if (Antenna.isValid(n) == 0)
		{
			result = 0;
		}
		else
		{
			Antenna.m_t[n] = (sbyte)t;
			result = 1;
		}
		return result;
	}

	public static int size()
	{
		int result;
		if (Antenna.m_t == null)
		{
			result = 0;
		}
		else
		{
			result = Antenna.m_t.Length;
		}
		return result;
	}
}
