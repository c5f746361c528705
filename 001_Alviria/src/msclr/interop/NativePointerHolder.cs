/*
 * Owns a native pointer and passes it to Module1.krv when disposed. The disposing and
 * non-disposing paths hand over the same _ptr, and Dispose() also suppresses finalization.
 */
using System;
using System.Runtime.InteropServices;

namespace msclr.interop;

internal unsafe class NativePointerHolder : context_node_base, IDisposable
{
	private sbyte* _ptr;

	private void ReleasePointer()
	{
		Module1.krv(_ptr);
		GC.KeepAlive(this);
	}

	private void FinalizePointer()
	{
		Module1.krv(_ptr);
		GC.KeepAlive(this);
	}

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			ReleasePointer();
			GC.KeepAlive(this);
			return;
		}
		FinalizePointer();
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}
