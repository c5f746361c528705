using System;
using System.Globalization;

namespace CybeZa
{
	// Layout in the 32 bytes: value, absolute tolerance, relative tolerance (doubles), significant digits (int).
	internal partial struct Double
	{
		public static unsafe Double* Construct(Double* p, double v, double ta, double tr, int s)
		{
			double* d = (double*)p;
			d[0] = v; d[1] = Math.Abs(ta); d[2] = Math.Abs(tr);
			*(int*)(d + 3) = s;
			NativeMethods.CountValue(1);
			return p;
		}

		public static unsafe void Destruct(Double* p)
		{
			double* d = (double*)p;
			d[0] = d[1] = d[2] = d[3] = 0;
			NativeMethods.CountValue(-1);
		}

		// Difference a-b beyond the tolerance: >0 greater, <0 less, 0 equal within the larger of both tolerances.
		private static unsafe int Compare(Double* a, Double* b)
		{
			double* x = (double*)a, y = (double*)b;
			double tol = Math.Max(Math.Max(x[1], y[1]), Math.Max(x[2], y[2]) * Math.Max(Math.Abs(x[0]), Math.Abs(y[0])));
			double diff = x[0] - y[0];
			return diff > tol ? 1 : -diff > tol ? -1 : 0;
		}

		public static unsafe bool GreaterThan(Double* a, Double b) => Compare(a, &b) > 0;

		public static unsafe bool LessThan(Double* a, Double b) => Compare(a, &b) < 0;

		public static unsafe bool IsEqual(Double* a, Double b) => Compare(a, &b) == 0;

		// The value rounded to its significant digits (s <= 0: as stored).
		public static unsafe double ToDouble(Double* p)
		{
			double v = *(double*)p;
			int s = *(int*)((double*)p + 3);
			if (s <= 0 || s > 17)
				return v;
			return double.Parse(v.ToString("G" + s, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
		}
	}
}
