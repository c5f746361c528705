/*
 * Wraps a 32-byte native CybeZa.Double: the GalvaVio.Double constructor allocates it through
 * NativeMethods.@new and builds it in place with Construct, the comparison methods and Return hand
 * its pointer to static CybeZa.Double helpers, and ReleaseNative destructs and deletes it. Release
 * runs only from the finalizer, because Dispose acts only when disposing is false.
 */
using System.Runtime.InteropServices;

namespace CybeZa
{
	[StructLayout(LayoutKind.Sequential, Size = 32)]
	internal partial struct Double
	{
		private long storage;

		public static unsafe void Destroy(Double* value)
		{
			Destruct(value);
		}
	}
}

namespace GalvaVio
{
	public class Double
	{
		private unsafe CybeZa.Double* val;

		public unsafe Double(double v, double ta, double tr, int s)
		{
			CybeZa.Double* memory = (CybeZa.Double*)NativeMethods.@new(32ul);
			// Stays false if Construct throws, so the finally block deletes the new buffer before
			// the exception leaves; a null allocation gives a null val.
			bool constructed = false;
			CybeZa.Double* created;
			try
			{
				if (memory != null)
					created = CybeZa.Double.Construct(memory, v, ta, tr, s);
				else
					created = null;
				constructed = true;
			}
			finally
			{
				if (!constructed)
					NativeMethods.delete((void*)memory, 32ul);
			}
			val = created;
		}

		~Double()
		{
			Dispose(false);
		}

		private unsafe void ReleaseNative()
		{
			CybeZa.Double* native = val;
			if (native != null)
			{
				CybeZa.Double.Destruct(native);
				NativeMethods.delete((void*)native, 32ul);
			}
		}

		public unsafe bool op_GreaterThan(Double other)
		{
			return CybeZa.Double.GreaterThan(val, *other.val);
		}

		public unsafe bool op_LessThan(Double other)
		{
			return CybeZa.Double.LessThan(val, *other.val);
		}

		public unsafe bool op_Equality(Double other)
		{
			return CybeZa.Double.IsEqual(val, *other.val);
		}

		public unsafe double Return()
		{
			return CybeZa.Double.ToDouble(val);
		}

		public static int ExportPhyVal()
		{
			return NativeMethods.ExportPhyVal();
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposing)
			{
				ReleaseNative();
			}
		}
	}
}
