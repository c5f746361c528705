// Stand-in for the Revit API (not the host's code): Surface and Plane.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
	/// <summary>
	/// A plane keeps normalized X and Y axes and a normal from their cross product. Points map to
	/// plane coordinates by dot products with the axes, and Project reports the unsigned distance.
	/// </summary>
	public abstract class Surface
	{
		public abstract void Project(XYZ p, out UV uv, out double distance);
	}

	public class Plane : Surface
	{
		public XYZ Origin { get; }
		public XYZ Normal { get; }
		public XYZ XVec { get; }
		public XYZ YVec { get; }
		Plane(XYZ o, XYZ x, XYZ y) { Origin = o; XVec = x.Normalize(); YVec = y.Normalize(); Normal = XVec.CrossProduct(YVec).Normalize(); }
		public static Plane CreateByOriginAndBasis(XYZ o, XYZ x, XYZ y) => new Plane(o, x, y);
		public static Plane CreateByNormalAndOrigin(XYZ n, XYZ o)
		{
			n = n.Normalize();
			var x = (Math.Abs(n.Z) > 0.9 ? XYZ.BasisX : XYZ.BasisZ.CrossProduct(n)).Normalize();
			if (Math.Abs(n.Z) > 0.9) x = (x - n * n.DotProduct(x)).Normalize();
			return new Plane(o, x, n.CrossProduct(x));
		}
		public static Plane CreateByThreePoints(XYZ a, XYZ b, XYZ c)
		{
			var n = (b - a).CrossProduct(c - a);
			if (n.GetLength() < 1e-12) throw new ArgumentException("The points are collinear.");
			var x = (b - a).Normalize();
			return new Plane(a, x, n.Normalize().CrossProduct(x));
		}
		internal static XYZ NewellNormal(IList<XYZ> pts)
		{
			double x = 0, y = 0, z = 0;
			for (int i = 0; i < pts.Count; i++)
			{
				XYZ a = pts[i], b = pts[(i + 1) % pts.Count];
				x += (a.Y - b.Y) * (a.Z + b.Z); y += (a.Z - b.Z) * (a.X + b.X); z += (a.X - b.X) * (a.Y + b.Y);
			}
			return new XYZ(x, y, z);
		}
		public UV ToUV(XYZ p) { var d = p - Origin; return new UV(d.DotProduct(XVec), d.DotProduct(YVec)); }
		public XYZ FromUV(UV uv) => Origin + XVec * uv.U + YVec * uv.V;
		public double SignedDistanceTo(XYZ p) => (p - Origin).DotProduct(Normal);
		public override void Project(XYZ p, out UV uv, out double distance) { uv = ToUV(p); distance = Math.Abs(SignedDistanceTo(p)); }
	}
}
