/*
 * Collects objects in _clean_up_list and, when disposed, disposes each item that implements
 * IDisposable, in list order; other items are left alone.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace msclr.interop;

internal class marshal_context : IDisposable
{
	internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

	private void CleanUpObjects()
	{
		foreach (object item in _clean_up_list)
		{
			if (item is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
		GC.KeepAlive(this);
	}

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		// Cleanup runs only on the explicit Dispose path.
		if (disposing)
		{
			CleanUpObjects();
			GC.KeepAlive(this);
		}
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}
