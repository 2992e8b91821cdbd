
/// <summary>
/// Keeps a table of slot states in m_st, where -1 marks a free slot. add reuses the lowest free
/// index or grows the array by one, then stores 5 there. remove frees a slot, and setSt writes only
/// to occupied slots.
/// </summary>
internal class Signal
{
	public static sbyte[] m_st;

	public static int add()
	{
		int num = 0;
		while (num < size() && isValid(num) != 0)
		{
			num++;
		}
		if (num == size())
		{
			Signal.resize(num + 1);
		}
		m_st[num] = 5;
		return num;
	}

	public static byte isValid(int n)
	{
		return ((n >= 0 && n < size()) ? ((byte)((m_st[n] != -1) ? 1u : 0u)) : ((byte)0));
	}

	public static byte remove(int n)
	{
		byte result;
		if (n < 0 || n >= size())
		{
			result = 0;
		}
		else
		{
			m_st[n] = -1;
			result = 1;
		}
		return result;
	}

	public static void resize(int n)
	{
		m_st = TUJLib.arrayresize(m_st, n, -1);
	}

	public static void setSt(int n, int v)
	{
		if (isValid(n) != 0)
		{
			m_st[n] = (sbyte)v;
		}
	}

	public static int size()
	{
		return ((m_st != null) ? m_st.Length : 0);
	}
}
