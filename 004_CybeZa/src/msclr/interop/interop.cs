using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace msclr.interop
{
	internal class context_node_base
	{
		public static bool _Needs_Context = true;
	}

	internal class NativeBuffer : context_node_base, IDisposable
	{
		private unsafe sbyte* _ptr;

		~NativeBuffer()
		{
			Dispose(false);
		}

		// A call to this indicates a deterministic finalization
		private void Dispose_deterministic()
		{
			Dispose_nondeterministic();
		}

		private unsafe void Dispose_nondeterministic()
		{
			NativeMethods.DeleteArray((void*)_ptr);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// deterministic
				Dispose_deterministic();
			}
			else
			{
				// non-deterministic
				Dispose_nondeterministic();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	internal class UnicodeStringHolder : context_node_base, IDisposable
	{
		private IntPtr _ip;

		public unsafe UnicodeStringHolder(char** _to_object, string _from_object)
		{
			_ip = Marshal.StringToHGlobalUni(_from_object);
			*_to_object = (char*)_ip.ToPointer();
		}

		~UnicodeStringHolder()
		{
			Dispose(false);
		}

		// A call to this indicates a deterministic finalization
		private void Dispose_deterministic()
		{
			Dispose_nondeterministic();
		}

		private void Dispose_nondeterministic()
		{
			if (_ip != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(_ip);
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// deterministic
				Dispose_deterministic();
			}
			else
			{
				// non-deterministic
				Dispose_nondeterministic();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	internal partial class marshal_context : IDisposable
	{
		// List of targets to clean up
		internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

		public marshal_context()
		{
		}

		// A call to this indicates a deterministic finalization
		private void Dispose_deterministic()
		{
			LinkedList<object>.Enumerator it_end = _clean_up_list.GetEnumerator();
			if (!it_end.MoveNext())
				return;
			do
			{
				IDisposable obj = it_end.Current as IDisposable;
				if (obj != null)
					obj.Dispose();
			}
			while (it_end.MoveNext());
		}

		// This dispose doesn't implement the full pattern since it is not
		// expected to have a finalizer
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				Dispose_deterministic();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public class Marker
		{
			public Marker()
			{
			}
		}
	}
}
