// Stand-in for the Revit API (not the host's code): XYZ and UV value types.
using System;

namespace Autodesk.Revit.DB
{
	public class XYZ
	{
		public const double Eps = 1e-9;
		public double X { get; }
		public double Y { get; }
		public double Z { get; }
		public XYZ() { }
		public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
		public static XYZ Zero => new XYZ(0, 0, 0);
		public static XYZ BasisX => new XYZ(1, 0, 0);
		public static XYZ BasisY => new XYZ(0, 1, 0);
		public static XYZ BasisZ => new XYZ(0, 0, 1);
		/// <summary>
		/// Any index other than 0 or 1 reads Z here, while Revit's XYZ indexer throws
		/// ArgumentOutOfRangeException for an index outside 0 to 2.
		/// </summary>
		public double this[int i] => i == 0 ? X : i == 1 ? Y : Z;
		public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		public static XYZ operator -(XYZ a) => new XYZ(-a.X, -a.Y, -a.Z);
		public static XYZ operator *(XYZ a, double k) => new XYZ(a.X * k, a.Y * k, a.Z * k);
		public static XYZ operator *(double k, XYZ a) => a * k;
		public static XYZ operator /(XYZ a, double k) => new XYZ(a.X / k, a.Y / k, a.Z / k);
		public XYZ Add(XYZ o) => this + o;
		public XYZ Subtract(XYZ o) => this - o;
		public XYZ Multiply(double k) => this * k;
		public XYZ Divide(double k) => this / k;
		public XYZ Negate() => -this;
		public double DotProduct(XYZ o) => X * o.X + Y * o.Y + Z * o.Z;
		public XYZ CrossProduct(XYZ o) => new XYZ(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X);
		public double TripleProduct(XYZ b, XYZ c) => DotProduct(b.CrossProduct(c));
		public double GetLength() => Math.Sqrt(DotProduct(this));
		public XYZ Normalize() { var l = GetLength(); return l < Eps ? Zero : this / l; }
		public bool IsZeroLength() => GetLength() < Eps;
		public bool IsUnitLength() => Math.Abs(GetLength() - 1) < Eps;
		public double DistanceTo(XYZ o) => (this - o).GetLength();
		public bool IsAlmostEqualTo(XYZ o) => IsAlmostEqualTo(o, Eps);
		public bool IsAlmostEqualTo(XYZ o, double tol) => Math.Abs(X - o.X) <= tol && Math.Abs(Y - o.Y) <= tol && Math.Abs(Z - o.Z) <= tol;
		public double AngleTo(XYZ o) => Math.Atan2(CrossProduct(o).GetLength(), DotProduct(o));
		public double AngleOnPlaneTo(XYZ o, XYZ n)
		{
			double a = Math.Atan2(n.DotProduct(CrossProduct(o)), DotProduct(o));
			return a < 0 ? a + 2 * Math.PI : a;
		}
		public override string ToString() => $"({X:0.000000000}, {Y:0.000000000}, {Z:0.000000000})";
	}

	public class UV
	{
		public double U { get; }
		public double V { get; }
		public UV() { }
		public UV(double u, double v) { U = u; V = v; }
		public static UV Zero => new UV(0, 0);
		public static UV BasisU => new UV(1, 0);
		public static UV BasisV => new UV(0, 1);
		/// <summary>
		/// Any index other than 0 reads V here, while Revit's UV indexer throws
		/// ArgumentOutOfRangeException for an index other than 0 or 1.
		/// </summary>
		public double this[int i] => i == 0 ? U : V;
		public static UV operator +(UV a, UV b) => new UV(a.U + b.U, a.V + b.V);
		public static UV operator -(UV a, UV b) => new UV(a.U - b.U, a.V - b.V);
		public static UV operator -(UV a) => new UV(-a.U, -a.V);
		public static UV operator *(UV a, double k) => new UV(a.U * k, a.V * k);
		public static UV operator *(double k, UV a) => a * k;
		public static UV operator /(UV a, double k) => new UV(a.U / k, a.V / k);
		public UV Add(UV o) => this + o;
		public UV Subtract(UV o) => this - o;
		public UV Multiply(double k) => this * k;
		public UV Divide(double k) => this / k;
		public UV Negate() => -this;
		public double DotProduct(UV o) => U * o.U + V * o.V;
		public double CrossProduct(UV o) => U * o.V - V * o.U;
		public double GetLength() => Math.Sqrt(DotProduct(this));
		public UV Normalize() { var l = GetLength(); return l < XYZ.Eps ? Zero : this / l; }
		public bool IsZeroLength() => GetLength() < XYZ.Eps;
		public double DistanceTo(UV o) => (this - o).GetLength();
		public bool IsAlmostEqualTo(UV o) => IsAlmostEqualTo(o, XYZ.Eps);
		public bool IsAlmostEqualTo(UV o, double tol) => Math.Abs(U - o.U) <= tol && Math.Abs(V - o.V) <= tol;
		public double AngleTo(UV o) { var a = Math.Atan2(CrossProduct(o), DotProduct(o)); return a < 0 ? a + 2 * Math.PI : a; }
		public override string ToString() => $"({U:0.000000000}, {V:0.000000000})";
	}
}
