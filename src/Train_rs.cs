

/// <summary>
/// Keeps every train's cars in parallel static arrays, with two slots per car, one for each end,
/// and handles whole trains by walking the links between cars. add builds a linked chain of cars,
/// and setTrain places that chain on a single rail. advance and moveRail shift the end positions
/// along rails and then refresh the train's block reservations through setHeisoku. renewRZYX turns
/// rail positions into the Z, Y and X coordinates that the midpoint, vector and angle getters read.
/// Freed slots are reused by add, and m_as4 keeps a four-corner footprint per car that
/// searchIndex_syx tests points against.
/// </summary>
internal class Train_rs
{
	/// <summary>
	/// Slot rs*2 holds the previous car (-1 at the head, -2 for a free slot) and slot rs*2+1 holds
	/// the next car (-1 at the tail).
	/// </summary>
	public static short[] m_ac;				// 連結
	public static short[] m_ari;				// rail
	/// <summary>
	/// um2cm divides by 1800000, so one cm is 1800000 of these units.
	/// </summary>
	public static long[] m_arp;				// um
	public static short[] m_gym;				// added year & month
	public static int[] m_az, m_ay, m_ax;		// Z, Y, X
	/// <summary>
	/// Eight ints per car: four corner pairs written from a syx array.
	/// </summary>
	public static int[] m_as4 = null;				// area polygon (4 points)

	/// <summary>
	/// Takes the first free slot, or appends one, then recurses to allocate the remaining rc-1
	/// cars, each pointing back at this one. For example, add(3, -1, ym) builds a head whose front
	/// link is -1, followed by two linked cars, and returns the head.
	/// </summary>
	public static short add(int rc, int fr, int gym)
	{
		short m = 0;
		while (m < size() && isValid(m) != 0)
		{
			m++;
		}
		if (m == size())
		{
			resize(m + 1);
		}
		m_ac[m * 2] = (short)fr;
		m_gym[m] = (short)gym;
		// When rc counts down to zero, this car is the tail and its next link is set to -1.
		rc--;
		if (rc > 0)
		{
			short m2 = add(rc, m, gym);
			m_ac[m * 2 + 1] = m2;
		}
		else
		{
			m_ac[m * 2 + 1] = -1;
		}
		return m;
	}

	/// <summary>
	/// Walks from ed toward the head through the previous links, subtracting l from both ends of
	/// each car, then repeats advance_main until a pass changes nothing. If any end changed rail,
	/// the train's blocks are released and reserved again. Returns 1 when the head's end 0 position
	/// is zero or below.
	/// </summary>
	public static byte advance(int ed, long l, int ti)
	{
		int m;
		for (int i = ed; i != -1; i = m_ac[i * 2])
		{
			m = i * 2;
			m_arp[m + 0] -= l;
			m_arp[m + 1] -= l;
		}

		byte b = 0;
		byte b2;
		do
		{
			// b accumulates across passes, so it is nonzero if any pass moved an end.
			byte b3 = advance_main(ed);
			b |= b3;
			b2 = b3;
		}
		while (b2 != 0);
		int Si = getSI(ed);
		if (b != 0)
		{
			Heisoku.delTrain(ti);
			setHeisoku(ti, Si, 1);
		}
		byte result;
		if (getRailPos(Si, 0) <= 0L)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Returns 1 if any end was reassigned during the pass.
	/// </summary>
	public static byte advance_main(int ed)
	{
		byte b = 0;
		byte b3;
		do
		{
			b3 = 0;
			for (int i = ed; i != -1; i = m_ac[i * 2])
			{
				int num = i * 2;
				// End 1 has run off its rail, so it moves to the rail joined at the far side and
				// gains that rail's length, or it snaps back to end 0's rail at 198 cm (356400000
				// units) ahead of end 0.
				if (m_arp[num + 1] <= 0L)
				{
					b = 1;
					// XOR with LFC0000 flips the direction flag so the connection is looked up
					// from the other side.
					int num2 = m_ari[num + 1] ^ Rail.LFC0000;
					if (Rail.getConnect(num2, 1) < 0)
					{
						m_ari[num + 1] = (short)(Rail.getConnect(num2, 0) ^ Rail.LFC0000);
						m_arp[num + 1] += Rail.length_um(m_ari[num + 1] & Rail.IFC);
					}
					else
					{
						m_ari[num + 1] = m_ari[num + 0];
						m_arp[num + 1] = m_arp[num + 0] + 356400000L;
					}
					if (m_arp[num + 1] < 0L && b == 0)
					{
						b3 = 1;
					}
				}
				// End 0 took past zero follows the previous car's end 1 at a 2 cm (3600000) gap;
				// the head has no previous car and ends the pass.
				if (m_arp[num + 0] <= 0L)
				{
					if (m_ac[i * 2] == -1)
					{
						break;
					}
					b = 1;
					num = m_ac[num + 0] * 2 + 1;
					m_ari[i * 2 + 0] = m_ari[num + 0];
					m_arp[i * 2 + 0] = m_arp[num + 0] + 3600000L;
					if (m_arp[i * 2] < 0L && b == 0)
					{
						b3 = 1;
					}
				}
			}
		}
		while (b3 != 0);
		return b;
	}

	public static int count()
	{
		int num = 0;
		for (int i = size() - 1; i >= 0; i--)
		{
			if (isValid(i) != 0)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Collects the chain from st forward into an array sized for at most 99 cars, then trims it to
	/// the count found.
	/// </summary>
	public static int[] getAllRS(int st)
	{
		int[] array = null;
		array = new int[99];
		int i = 0;
		do
		{
			array[i] = st;
			i++;
		}
		while ((st = m_ac[st * 2 + 1]) != -1);
		return TUJLib.arrayresize(array, i);
	}

	/// <summary>
	/// Car n's end 0 is reached through p = n*2. When both ends share a rail, the rail's own angle
	/// is used with its direction flipped; otherwise the angle comes from the vector between the
	/// two ends.
	/// </summary>
	public static int getAngleYX360(int st, int n)
	{
		int index = getIndex(st, n * 2);
		if (m_ari[index] == m_ari[index + 1])
		{
			return Rail.getAngleYX360(m_ari[index] ^ Rail.LFC0000);
		}
		return TUJLib.getAngleYX360(getVectorYX(st, n));
	}

	public static float getAngleYX360f(int st, int n)
	{
		int index = getIndex(st, n * 2);
		if (m_ari[index] == m_ari[index + 1])
		{
			return Rail.getAngleYX360f(m_ari[index] ^ Rail.LFC0000);
		}
		return TUJLib.getAngleYX360f(getVectorYXf(st, n));
	}

	public static float getAngleZ(int st, int n)
	{
		int rsIndex = getRSIndex(st, n);
		if (m_ari[rsIndex * 2] == m_ari[rsIndex * 2 + 1])
		{
			return Rail.getAngleZ(m_ari[rsIndex * 2] ^ Rail.LFC0000);
		}
		// Slope angle from the height difference of the two ends over 200, which matches the 200
		// cm spacing between cars used in setTrain.
		return FastMath.asin((float)(((double)getRZf(rsIndex * 2) - (double)getRZf(rsIndex * 2 + 1)) / 200.0));
	}

	/// <summary>
	/// p numbers ends across the whole train: car p/2, end p&amp;1. For example, p=5 gives car 2,
	/// end 1, which is slot rs*2+1.
	/// </summary>
	public static int getIndex(int st, int p)
	{
		int num = getRSIndex(st, p / 2);
		if (num == -1)
		{
			return -1;
		}
		return num * 2 + (p & 1);
	}

	public static int getRailMaxSP_km(int n)
	{
		return Rail.getMaxSP_km(getRI(n, 0) & Rail.IFC);
	}

	/// <summary>
	/// Midpoint of the car's two ends; the int division truncates.
	/// </summary>
	public static int getRCZ(int st, int n)
	{
		int rsIndex = getRSIndex(st, n);
		return (m_az[rsIndex * 2] + m_az[rsIndex * 2 + 1]) / 2;
	}

	public static float getRCZf(int st, int n)
	{
		int rsIndex = getRSIndex(st, n);
		return (float)(((float)m_az[rsIndex * 2] + (float)m_az[rsIndex * 2 + 1]) / 2.0);
	}

	public static int getRCY(int rs)
	{
		return (m_ay[rs * 2] + m_ay[rs * 2 + 1]) / 2;
	}

	public static int getRCY(int st, int n)
	{
		return getRCY(getRSIndex(st, n));
	}

	public static float getRCYf(int rs)
	{
		return (float)(((float)m_ay[rs * 2] + (float)m_ay[rs * 2 + 1]) / 2.0);
	}

	public static float getRCYf(int st, int n)
	{
		return getRCYf(getRSIndex(st, n));
	}

	public static int getRCX(int rs)
	{
		return (m_ax[rs * 2] + m_ax[rs * 2 + 1]) / 2;
	}

	public static int getRCX(int st, int n)
	{
		return getRCX(getRSIndex(st, n));
	}

	public static float getRCXf(int rs)
	{
		return (float)(((float)m_ax[rs * 2] + (float)m_ax[rs * 2 + 1]) / 2.0);
	}

	public static float getRCXf(int st, int n)
	{
		return getRCXf(getRSIndex(st, n));
	}

	public static int[] getRCYX(int st, int n)
	{
		int[] array = null;
		array = new int[2];
		array[0] = getRCY(st, n);
		array[1] = getRCX(st, n);
		return array;
	}

	public static float[] getRCYXf(int st, int n)
	{
		float[] array = null;
		array = new float[2];
		array[0] = getRCYf(st, n);
		array[1] = getRCXf(st, n);
		return array;
	}

	public static int getRZ(int st, int p)
	{
		return m_az[getIndex(st, p)];
	}

	public static int getRY(int st, int p)
	{
		return m_ay[getIndex(st, p)];
	}

	public static int getRX(int st, int p)
	{
		return m_ax[getIndex(st, p)];
	}

	public static int getRI(int st, int p)
	{
		return m_ari[getIndex(st, p)];
	}

	public static long getRP(int st, int p)
	{
		return m_arp[getIndex(st, p)];
	}

	public static int getVY(int rs)
	{
		return m_ay[rs * 2 + 1] - m_ay[rs * 2];
	}

	public static int getVX(int rs)
	{
		return m_ax[rs * 2 + 1] - m_ax[rs * 2];
	}

	/// <summary>
	/// Converts the stored end position to cm before asking the rail for its coordinates.
	/// </summary>
	public static int[] getRYX(int st, int p)
	{
		return Rail.getPosRYX(getRailIndex(st, p), um2cm(getRailPos(st, p)));
	}

	public static float[] getRYXf(int st, int p)
	{
		return Rail.getPosRYXf(getRailIndex(st, p), um2cmf(getRailPos(st, p)));
	}

	public static int getRailIndex(int st, int p)
	{
		return m_ari[getIndex(st, p)];
	}

	public static long getRailPos(int st, int p)
	{
		return m_arp[getIndex(st, p)];
	}

	/// <summary>
	/// Follows n next links from st, so n=0 returns st itself.
	/// </summary>
	public static int getRSIndex(int st, int n)
	{
		for (int i = 0; i < n; i++)
		{
			st = m_ac[st * 2 + 1];
		}
		return st;
	}

	/// <summary>
	/// Months elapsed since the car was added, taking ym in the same encoding as m_gym.
	/// </summary>
	public static int getPassageMonth(int rs, int ym)
	{
		return ym - m_gym[rs];
	}

	public static int getValue(int pr, int rs, int ym)
	{
		return Sub.getAssets(pr, 13, getPassageMonth(rs, ym));
	}

	public static long getValueAll(int pr, int st, int ym)
	{
		long num = 0L;
		for (int i = st; i != -1; i = m_ac[i * 2 + 1])
		{
			num += getValue(pr, i, ym);
		}
		return num;
	}

	public static int[] getVectorYX(int st, int n)
	{
		return TUJLib.subVector(getRYX(st, n * 2), getRYX(st, n * 2 + 1));
	}

	public static float[] getVectorYXf(int st, int n)
	{
		return TUJLib.subVector(getRYXf(st, n * 2), getRYXf(st, n * 2 + 1));
	}

	/// <summary>
	/// Returns 0 when any two neighbouring corners coincide, including the wrap from the fourth
	/// corner back to the first. An erased footprint, set to -1 throughout, therefore fails this
	/// check.
	/// </summary>
	public static byte isAS4(int n)
	{
		if (m_as4[n * 8 + 0] == m_as4[n * 8 + 2] && m_as4[n * 8 + 1] == m_as4[n * 8 + 3])
		{
			return 0;
		}
		if (m_as4[n * 8 + 2] == m_as4[n * 8 + 4] && m_as4[n * 8 + 3] == m_as4[n * 8 + 5])
		{
			return 0;
		}
		if (m_as4[n * 8 + 4] == m_as4[n * 8 + 6] && m_as4[n * 8 + 5] == m_as4[n * 8 + 7])
		{
			return 0;
		}
		if (m_as4[n * 8 + 6] == m_as4[n * 8 + 0] && m_as4[n * 8 + 7] == m_as4[n * 8 + 1])
		{
			return 0;
		}
		return 1;
	}

	/// <summary>
	/// Returns 1 when either end sits above the terrain height returned by Map.getZ_RYX.
	/// </summary>
	public static byte isElevated(int rs)
	{
		int num = rs * 2;
		byte result;
		if (!((float)m_az[num + 0] > Map.getZ_RYX(m_ay[num + 0], m_ax[num + 0]))
			&& !((float)m_az[num + 1] > Map.getZ_RYX(m_ay[num + 1], m_ax[num + 1])))
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return result;
	}

	public static byte isElevated_st(int st)
	{
		int i;
		for (i = st; i != -1; i = m_ac[i * 2 + 1])
		{
			if (isElevated(i) != 0)
			{
				// Setting i to 1 marks a hit; the loop only reaches -1 when no car is elevated.
				i = 1;
				break;
			}
		}
		if (i != -1)
		{
			return 1;
		}
		return 0;
	}

	public static byte isValid(int n)
	{
		if (n < 0 || n >= size())
		{
			return 0;
		}
		if (m_ac[n * 2] == -2)
		{
			return 0;
		}
		return 1;
	}

	/// <summary>
	/// Tentatively moves car st's end 0 onto rail rb, adding rb's length to its position, and
	/// checks the blocks with bs=0. On a conflict the old rail and position are restored and 0 is
	/// returned; otherwise the reservations are redone for the new layout.
	/// </summary>
	public static byte moveRail(int ti, int st, int rb)
	{
		short num = m_ari[st * 2];
		long num2 = m_arp[st * 2];
		m_ari[st * 2] = (short)rb;
		m_arp[st * 2] = m_arp[st * 2] + Rail.length_um(rb & Rail.IFC);
		if (setHeisoku(ti, st, 0) == 0)
		{
			m_ari[st * 2] = num;
			m_arp[st * 2] = num2;
			return 0;
		}
		Heisoku.delTrain(ti);
		setHeisoku(ti, st, 1);
		return 1;
	}

	public static void remove(int st)
	{
		int num = st;
		while (num != -1)
		{
			// remove_rs only overwrites slot rs*2, so the next link read after it is still intact.
			remove_rs(num);
			num = m_ac[num * 2 + 1];
		}
	}

	public static void remove_rs(int rs)
	{
		m_ac[rs * 2] = -2;
	}

	/// <summary>
	/// Returns the head of n's train by following previous links until a negative value, or -1 if n
	/// is not a valid slot.
	/// </summary>
	public static int getSI(int n)
	{
		if (isValid(n) == 0)
		{
			return -1;
		}
		while (m_ac[n * 2] >= 0)
		{
			n = m_ac[n * 2];
		}
		return n;
	}

	/// <summary>
	/// Stops at the first car whose blocks belong to another train; with bs=1, cars before that car
	/// stay reserved.
	/// </summary>
	public static byte setHeisoku(int ti, int st, byte bs)
	{
		for (int i = st; i != -1; i = m_ac[i * 2 + 1])
		{
			if (setHeisoku_rs(ti, i, bs) == 0)
			{
				return 0;
			}
		}
		return 1;
	}

	/// <summary>
	/// Looks up the block of each end's rail; a block is free if its holder is -1 or ti. Only bs
	/// nonzero claims the blocks and renews their signals.
	/// </summary>
	public static byte setHeisoku_rs(int ti, int rs, byte bs)
	{
		int num = Rail.m_iHS[m_ari[rs * 2 + 0] & Rail.IFC];
		int num2 = Rail.m_iHS[m_ari[rs * 2 + 1] & Rail.IFC];
		if (Heisoku.m_ti[num] != -1 && Heisoku.m_ti[num] != ti)
		{
			return 0;
		}
		if (Heisoku.m_ti[num2] != -1 && Heisoku.m_ti[num2] != ti)
		{
			return 0;
		}
		if (bs != 0)
		{
			Heisoku.m_ti[num] = (short)ti;
			Heisoku.m_ti[num2] = (short)ti;
			Heisoku.renewSignal(num);
			Heisoku.renewSignal(num2);
		}
		return 1;
	}

	public static byte renewRZYX(int st)
	{
		for (int i = st; i != -1; i = m_ac[i * 2 + 1])
		{
			if (renewRZYX_rs(i) == 0)
			{
				return 0;
			}
		}
		return 1;
	}

	/// <summary>
	/// Fails with 0 on the first end whose rail is invalid, so cars after it keep their old
	/// coordinates.
	/// </summary>
	public static byte renewRZYX_rs(int rs)
	{
		int num;
		int num2;
		for (int i = 0; i < 2; i++)
		{
			num = rs * 2 + i;
			int posCM = um2cm(m_arp[num]);
			num2 = m_ari[num];
			if (Rail.isValid(num2) == 0)
			{
				return 0;
			}
			m_az[num] = Rail.getPosRZ(num2, posCM);
			m_ay[num] = Rail.getPosRY(num2, posCM);
			m_ax[num] = Rail.getPosRX(num2, posCM);
		}
		return 1;
	}

	public static float[] getRZYXf(int st, int p)
	{
		int num = getIndex(st, p);
		return Rail.getPosRZYXf_um(m_ari[num], m_arp[num]);
	}

	public static float getRZf(int a)
	{
		return Rail.getPosRZf_um(m_ari[a], m_arp[a]);
	}

	/// <summary>
	/// First shifts the head so that its end 0 position is not negative. It then rebuilds the links
	/// in reverse order, so the old tail becomes the returned head. Finally it mirrors each end
	/// onto the opposite direction and swaps the two ends.
	/// </summary>
	public static int reverse(int st, int ti)
	{
		if (m_arp[st * 2] < 0L)
		{
			advance(st, -m_arp[st * 2], ti);
		}
		int[] allRS = getAllRS(st);
		int num = setAllRS_r(allRS);
		for (int i = num; i != -1; i = m_ac[i * 2 + 1])
		{
			reverse_main(i * 2);
			reverse_main(i * 2 + 1);
			reverseRIRP(i);
		}
		return num;
	}

	/// <summary>
	/// Flips the direction flag and measures the position from the other end of the rail. For
	/// example, on a rail of length 10 a position of 3 becomes 7.
	/// </summary>
	public static void reverse_main(int a)
	{
		m_ari[a] = (short)(m_ari[a] ^ Rail.LFC0000);
		m_arp[a] = Rail.length_um(m_ari[a] & Rail.IFC) - m_arp[a];
	}

	public static void reverseRIRP(int rs)
	{
		rs = rs * 2;
		short num = m_ari[rs + 0];
		m_ari[rs + 0] = m_ari[rs + 1];
		m_ari[rs + 1] = num;
		long num2 = m_arp[rs + 0];
		m_arp[rs + 0] = m_arp[rs + 1];
		m_arp[rs + 1] = num2;
	}

	/// <summary>
	/// If the footprint array is missing or shorter than size()*8, it is grown and an empty result
	/// is returned for this call.
	/// </summary>
	public static int[] searchIndex_syx(int sy, int sx)
	{
		int[] result = null;
		result = new int[0];
		if (m_as4 == null || m_as4.Length < size() * 8)
		{
			m_as4 =TUJLib.arrayresize(m_as4, size() * 8);
			return result;
		}
		for (int i = 0; i < size(); i++)
		{
			if (isValid(i) != 0 && isAS4(i) != 0 && TUJLib.isPointInPolygon(sy, sx, m_as4, i * 8, 4) != 0)
			{
				result = TUJLib.arrayadd(result, i);
			}
		}
		return result;
	}

	/// <summary>
	/// Relinks the cars in array order. Each car's previous link points to the car before it in
	/// rsa, and that car's next link is pointed back at it. Returns rsa[0] as the new head.
	/// </summary>
	public static int setAllRS(int[] rsa)
	{
		int num = -1;
		for (int i = 0; i < rsa.Length; i++)
		{
			int num2 = rsa[i] * 2;
			m_ac[num2] = (short)num;
			num = rsa[i];
			if (m_ac[num2] != -1)
			{
				m_ac[m_ac[num2] * 2 + 1] = (short)rsa[i];
				// Cleared on every car that has a predecessor; the next iteration overwrites it
				// unless this car is last.
				m_ac[num2 + 1] = -1;
			}
		}
		return rsa[0];
	}

	public static int setAllRS_r(int[] rsa)
	{
		return setAllRS(TUJLib.arrayreverse(rsa));
	}

	public static void setNonPlacement(int st)
	{
		int num = st;
		while (num != -1)
		{
			eraseAS4(num);
			num = m_ac[num * 2 + 1];
		}
	}

	/// <summary>
	/// Integer division truncates, so 3599999 gives 1 and 3600000 gives 2.
	/// </summary>
	public static int um2cm(long um)
	{
		return (int)(um / 1800000L);
	}

	public static float um2cmf(long um)
	{
		return (float)((float)um / 1.8E+06);
	}

	public static void resize(int i)
	{
		// -2 is the free marker that isValid tests for.
		m_ac = TUJLib.arrayresize(m_ac, i * 2, -2);
		m_ari = TUJLib.arrayresize(m_ari, i * 2);
		m_arp = TUJLib.arrayresize(m_arp, i * 2);
		m_gym = TUJLib.arrayresize(m_gym, i);
		m_az = TUJLib.arrayresize(m_az, i * 2);
		m_ay = TUJLib.arrayresize(m_ay, i * 2);
		m_ax = TUJLib.arrayresize(m_ax, i * 2);
		m_as4 = TUJLib.arrayresize(m_as4, i * 8);
	}

	public static void eraseAS4(int rs)
	{
		if (m_as4 == null || m_as4.Length < size() * 8)
		{
			m_as4 = TUJLib.arrayresize(m_as4, size() * 8);
		}
		// All corners set to -1 make isAS4 return 0, so searchIndex_syx skips this car.
		for (int i = 0; i < 8; i++)
		{
			m_as4[rs * 8 + i] = -1;
		}
	}

	public static void eraseAS4(int st, int n)
	{
		eraseAS4(getRSIndex(st, n));
	}

	public static void eraseAS4R(int st)
	{
		int num = st;
		while (num != -1)
		{
			eraseAS4(num);
			num = m_ac[num * 2 + 1];
		}
	}

	public static void setAS4(int rs, int[] syx)
	{
		if (isValid(rs) == 0)
		{
			return;
		}
		if (m_as4 == null || m_as4.Length < size() * 8)
		{
			m_as4 = TUJLib.arrayresize(m_as4, size() * 8);
		}
		for (int i = 0; i < 8; i++)
		{
			m_as4[rs * 8 + i] = syx[i];
		}
	}

	public static void setAS4(int st, int n, int[] syx)
	{
		setAS4(getRSIndex(st, n), syx);
	}

	public static void setAS4R(int st)
	{
		int num = st;
		while (num != -1)
		{
			setAS4R_main(num);
			num = m_ac[num * 2 + 1];
		}
	}

	public static void setAS4R_main(int rs)
	{
		// Builds the footprint from the car's midpoint and its end-to-end vector.
		setAS4(rs, TUJLib.getPolygon_CenterVectorLenD(getRCY(rs), getRCX(rs), getVY(rs), getVX(rs), 192, 28));
	}

	/// <summary>
	/// Puts every car on rail rb, with the head centred on the rail position nearest (y, x). For
	/// example, at 500 cm the head's end 0 is at 401 cm and its end 1 at 599 cm, and the next car
	/// starts at 601 cm, since cars are 198 cm long on a 200 cm pitch.
	/// </summary>
	public static void setTrain(int st, int rb, int y, int x)
	{
		long num = Rail.getPos_cm_yx(rb, y, x) * 1800000L - 178200000L;
		for (int i = st; i != -1; i = m_ac[i * 2 + 1])
		{
			m_ari[i * 2 + 0] = (short)rb;
			m_ari[i * 2 + 1] = (short)rb;
			m_arp[i * 2 + 0] = num;
			m_arp[i * 2 + 1] = num + 356400000L;
			num += 360000000L;
		}
	}

	/// <summary>
	/// m_ac holds two shorts per car, so its length halved is the slot count, including freed
	/// slots.
	/// </summary>
	public static int size()
	{
		return m_ac.Length / 2;
	}
}
