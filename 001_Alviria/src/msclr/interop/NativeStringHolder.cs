/*
 * Copies a managed string into unmanaged UTF-16 memory and frees that memory on Dispose.
 */
using System;
using System.Runtime.InteropServices;

namespace msclr.interop;

internal unsafe class NativeStringHolder : context_node_base, IDisposable
{
	private IntPtr _ip;

	public NativeStringHolder(char** _to_object, string _from_object)
	{
		// The caller's pointer is valid only until Dispose. A null string yields IntPtr.Zero, so
		// the caller gets a null pointer and FreeString skips freeing.
		_ip = Marshal.StringToHGlobalUni(_from_object);
		*_to_object = (char*)_ip.ToPointer();
		GC.KeepAlive(this);
	}

	private void FreeString()
	{
		if (_ip != IntPtr.Zero)
		{
			Marshal.FreeHGlobal(_ip);
		}
		GC.KeepAlive(this);
	}

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			FreeString();
			GC.KeepAlive(this);
			return;
		}
		FreeString();
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}
