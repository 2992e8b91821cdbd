// Replacement of the Windows API for Linux/Mono: kernel32 files (CreateFileA, GetFileSize, ReadFile, WriteFile,
// CloseHandle) through FileStream. A file handle is a FileStream in the handle table (Handles.cs).
// File names are Shift-JIS; '\' becomes '/'.
using System.IO;
using System.Runtime.InteropServices;

unsafe static partial class Win32
{
	internal static readonly void* INVALID_HANDLE_VALUE = (void*)-1;

	internal static void* CreateFile(sbyte* name, uint access, uint share, uint disposition)
	{
		string path = FromSJIS(name);
		if(string.IsNullOrEmpty(path)) return INVALID_HANDLE_VALUE;
		path = path.Replace('\\', '/');
		FileMode mode;
		switch(disposition)
		{
			case 1: mode = FileMode.CreateNew; break;		// CREATE_NEW
			case 2: mode = FileMode.Create; break;			// CREATE_ALWAYS
			case 3: mode = FileMode.Open; break;			// OPEN_EXISTING
			case 4: mode = FileMode.OpenOrCreate; break;	// OPEN_ALWAYS
			case 5: mode = FileMode.Truncate; break;		// TRUNCATE_EXISTING
			default: return INVALID_HANDLE_VALUE;
		}
		bool r = (access & 0x80000000) != 0, w = (access & 0x40000000) != 0;	// GENERIC_READ, GENERIC_WRITE
		// An access mask with neither GENERIC_READ nor GENERIC_WRITE opens the file for reading
		// here, unlike Windows, where zero access only allows querying attributes.
		FileAccess fa = r && w ? FileAccess.ReadWrite : w ? FileAccess.Write : FileAccess.Read;
		try { return W32Handles.Add(new FileStream(path, mode, fa, (FileShare)(share & 7))); }
		catch(System.Exception) { return INVALID_HANDLE_VALUE; }
	}

	internal static uint GetFileSize(void* h, uint* high)
	{
		FileStream f = W32Handles.Get<FileStream>(h);
		if(f == null) return 0xFFFFFFFF;
		long n = f.Length;
		if(high != null) *high = (uint)(n >> 32);
		return (uint)n;
	}

	public static int ReadFile(void* h, void* buf, uint n, uint* read, void* overlapped)
	{
		if(read != null) *read = 0;
		FileStream f = W32Handles.Get<FileStream>(h);
		if(f == null || (buf == null && n > 0)) return 0;
		try
		{
			byte[] a = new byte[System.Math.Min(n, 1 << 20)];
			uint done = 0;
			while(done < n)
			{
				int k = f.Read(a, 0, (int)System.Math.Min(n - done, (uint)a.Length));
				if(k <= 0) break;
				Marshal.Copy(a, 0, (System.IntPtr)((byte*)buf + done), k);
				done += (uint)k;
			}
			if(read != null) *read = done;
			return 1;
		}
		catch(System.Exception) { return 0; }
	}

	public static int WriteFile(void* h, void* buf, uint n, uint* written, void* overlapped)
	{
		if(written != null) *written = 0;
		FileStream f = W32Handles.Get<FileStream>(h);
		if(f == null || (buf == null && n > 0)) return 0;
		try
		{
			byte[] a = new byte[System.Math.Min(n, 1 << 20)];
			uint done = 0;
			while(done < n)
			{
				int k = (int)System.Math.Min(n - done, (uint)a.Length);
				Marshal.Copy((System.IntPtr)((byte*)buf + done), a, 0, k);
				f.Write(a, 0, k);
				done += (uint)k;
			}
			f.Flush();
			if(written != null) *written = done;
			return 1;
		}
		catch(System.Exception) { return 0; }
	}

	public static int CloseHandle(void* h)
	{
		// Only file handles are closed here; any other handle gives 0, unlike Windows CloseHandle,
		// which closes any kernel object handle.
		if(!(W32Handles.Get(h) is FileStream)) return 0;
		((FileStream)W32Handles.Remove(h)).Dispose();
		return 1;
	}
}
