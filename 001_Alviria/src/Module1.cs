/*
 * Sets up exit lists for the module and for the app domain, and resolves method tokens to native
 * function pointers. Each init method allocates only when ShouldInitializeExitLists returns true.
 * It stores one encoded pointer as both begin and end, so the list starts empty.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

internal unsafe partial class Module1
{
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static bool ShouldInitializeExitLists()
	{
		krf();
		return kre();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void CleanupExitLists()
	{
		krg();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_m()
	{
		int result = 0;
		if (ShouldInitializeExitLists())
		{
			// 256 bytes give 32 eight-byte slots, which is the capacity recorded below;
			// AllocHGlobal throws on failure instead of returning null.
			void* basePtr = Marshal.AllocHGlobal(256).ToPointer();
			gbt = (delegate*<void>*)EncodePointer(basePtr);
			gbx = gbt;
			gbu = 32uL;
			result = 1;
		}
		return result;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_app_domain()
	{
		if (ShouldInitializeExitLists())
		{
			void* basePtr = Marshal.AllocHGlobal(256).ToPointer();
			__onexitbegin_app_domain = (delegate*<void>*)EncodePointer(basePtr);
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32uL;
		}
		// Returns 1 even when nothing was allocated, unlike _initatexit_m.
		return 1;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		return typeof(global::f.ThisModule).Module.ModuleHandle;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveMethodFunctionPointer(delegate*<void*> methodToken)
	{
		IntPtr functionPointer = default(IntPtr);
		RuntimeMethodHandle runtimeMethodHandle = default(RuntimeMethodHandle);
		ModuleHandle moduleHandle = GetThisModuleHandle();
		// The token arrives as the pointer's value and is narrowed to a 32-bit metadata token of
		// this module.
		runtimeMethodHandle = moduleHandle.ResolveMethodHandle((int)(nint)methodToken);
		functionPointer = runtimeMethodHandle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}
}
