// Replacement of the Windows API for Linux/Mono: the handle types of windef.h/winbase.h and the handle table.
// A handle (HDC__*, HBITMAP__*, HFONT__*, a pen, an HGLRC, a file, an internet handle) is an index into the one
// table below, cast to the pointer type; index 0 is NULL. Exception: an HWND__* is the X11 window id of the
// Windows Forms control (under Mono Control.Handle is the X window id).
using System.Collections.Generic;

public struct HWND__ {}
public struct HINSTANCE__ {}
public struct HDC__ {}
public struct HBITMAP__ {}
public struct HFONT__ {}
public struct HGLRC__ {}
/// <summary>
/// Empty here, unlike windef.h, where RECT holds left, top, right and bottom.
/// </summary>
public struct tagRECT {}
public struct tagPOINT {}
public struct _SECURITY_ATTRIBUTES {}

// The one handle table shared by Win32 and Module1.
static unsafe class W32Handles
{
	static readonly List<object> s_table = new List<object> { null };
	static readonly Queue<int> s_free = new Queue<int>();	// freed slots, reused oldest first

	public static void* Add(object o)
	{
		lock(s_table)
		{
			int i;
			if(s_free.Count > 64) { i = s_free.Dequeue(); s_table[i] = o; }
			else { i = s_table.Count; s_table.Add(o); }
			return (void*)(System.IntPtr)i;
		}
	}

	public static object Get(void* h)
	{
		long i = (long)h;
		lock(s_table) return i > 0 && i < s_table.Count ? s_table[(int)i] : null;
	}

	public static T Get<T>(void* h) where T : class { return Get(h) as T; }

	// Takes the object out of the table; returns it (null for an invalid handle).
	public static object Remove(void* h)
	{
		long i = (long)h;
		lock(s_table)
		{
			if(i <= 0 || i >= s_table.Count || s_table[(int)i] == null) return null;
			object o = s_table[(int)i];
			s_table[(int)i] = null;
			s_free.Enqueue((int)i);
			return o;
		}
	}
}
