// Stand-in for the Revit API (not the host's code): affine Transform.
using System;

namespace Autodesk.Revit.DB
{
	public class Transform
	{
		public XYZ Origin { get; set; } = XYZ.Zero;
		public XYZ BasisX { get; set; } = XYZ.BasisX;
		public XYZ BasisY { get; set; } = XYZ.BasisY;
		public XYZ BasisZ { get; set; } = XYZ.BasisZ;
		public Transform(Transform t) { Origin = t.Origin; BasisX = t.BasisX; BasisY = t.BasisY; BasisZ = t.BasisZ; }
		Transform() { }
		public static Transform Identity => new Transform();
		public static Transform CreateTranslation(XYZ v) => new Transform { Origin = v };
		public static Transform CreateRotation(XYZ axis, double angle) => CreateRotationAtPoint(axis, angle, XYZ.Zero);
		public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ p)
		{
			var k = axis.Normalize(); double c = Math.Cos(angle), s = Math.Sin(angle);
			XYZ R(XYZ v) => v * c + k.CrossProduct(v) * s + k * (k.DotProduct(v) * (1 - c));
			var t = new Transform { BasisX = R(XYZ.BasisX), BasisY = R(XYZ.BasisY), BasisZ = R(XYZ.BasisZ) };
			t.Origin = p - t.OfVector(p);
			return t;
		}
		public static Transform CreateReflection(Plane pl)
		{
			var n = pl.Normal.Normalize();
			XYZ F(XYZ v) => v - n * (2 * n.DotProduct(v));
			var t = new Transform { BasisX = F(XYZ.BasisX), BasisY = F(XYZ.BasisY), BasisZ = F(XYZ.BasisZ) };
			t.Origin = pl.Origin - t.OfVector(pl.Origin);
			return t;
		}
		public XYZ OfVector(XYZ v) => BasisX * v.X + BasisY * v.Y + BasisZ * v.Z;
		public XYZ OfPoint(XYZ p) => Origin + OfVector(p);
		public Transform Multiply(Transform r) => new Transform { Origin = OfPoint(r.Origin), BasisX = OfVector(r.BasisX), BasisY = OfVector(r.BasisY), BasisZ = OfVector(r.BasisZ) };
		public static Transform operator *(Transform a, Transform b) => a.Multiply(b);
		public double Determinant => BasisX.TripleProduct(BasisY, BasisZ);
		public double Scale => Math.Pow(Math.Abs(Determinant), 1.0 / 3);
		public bool HasReflection => Determinant < 0;
		public bool IsIdentity => IsTranslation && Origin.IsZeroLength();
		public bool IsTranslation => BasisX.IsAlmostEqualTo(XYZ.BasisX) && BasisY.IsAlmostEqualTo(XYZ.BasisY) && BasisZ.IsAlmostEqualTo(XYZ.BasisZ);
		public Transform ScaleBasis(double k) => new Transform { Origin = Origin, BasisX = BasisX * k, BasisY = BasisY * k, BasisZ = BasisZ * k };
		public Transform Inverse
		{
			get
			{
				var d = Determinant;
				if (Math.Abs(d) < 1e-15) throw new InvalidOperationException("Transform is not invertible.");
				XYZ a = BasisX, b = BasisY, c = BasisZ;
				// rows of the inverse are the cross products divided by the determinant
				XYZ r0 = b.CrossProduct(c) / d, r1 = c.CrossProduct(a) / d, r2 = a.CrossProduct(b) / d;
				var t = new Transform { BasisX = new XYZ(r0.X, r1.X, r2.X), BasisY = new XYZ(r0.Y, r1.Y, r2.Y), BasisZ = new XYZ(r0.Z, r1.Z, r2.Z) };
				t.Origin = -t.OfVector(Origin);
				return t;
			}
		}
		/// <summary>
		/// Any index other than 0 or 1 returns BasisZ in this stub, while Revit's Basis accessor
		/// throws ArgumentOutOfRangeException for an index outside 0 to 2.
		/// </summary>
		public XYZ get_Basis(int i) => i == 0 ? BasisX : i == 1 ? BasisY : BasisZ;
		public bool AlmostEqual(Transform o) => Origin.IsAlmostEqualTo(o.Origin) && BasisX.IsAlmostEqualTo(o.BasisX) && BasisY.IsAlmostEqualTo(o.BasisY) && BasisZ.IsAlmostEqualTo(o.BasisZ);
	}
}
