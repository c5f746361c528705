using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

// The native half of the library: memory for the native values, the count of live values and the error list.
internal static unsafe class NativeMethods
{
	private static int liveValues;
	private static readonly List<IntPtr> errs = new List<IntPtr>();

	public static void* @new(ulong size)
	{
		IntPtr p = Marshal.AllocHGlobal((IntPtr)(long)size);
		for (ulong i = 0; i < size; i++)
			((byte*)p)[i] = 0;
		return (void*)p;
	}

	public static void delete(void* p, ulong size)
	{
		if (p != null)
			Marshal.FreeHGlobal((IntPtr)p);
	}

	public static void DeleteArray(void* p)
	{
		if (p != null)
			Marshal.FreeHGlobal((IntPtr)p);
	}

	internal static void CountValue(int delta)
	{
		Interlocked.Add(ref liveValues, delta);
	}

	// Number of physical values held in native memory now (constructed, not yet destructed).
	public static int ExportPhyVal()
	{
		return Volatile.Read(ref liveValues);
	}

	internal static void AddErr(string err)
	{
		lock (errs)
			errs.Add(Marshal.StringToHGlobalUni(err));
	}

	public static void ClearErrs()
	{
		lock (errs)
		{
			foreach (IntPtr p in errs)
				Marshal.FreeHGlobal(p);
			errs.Clear();
		}
	}

	public static int GetErrsCount()
	{
		lock (errs)
			return errs.Count;
	}

	public static char* GetErr(int i)
	{
		lock (errs)
			return (char*)errs[i];
	}
}
