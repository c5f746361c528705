// Stand-in for the Revit API (not the host's code): CurveLoop (ordered, joined curves).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
	/// <summary>
	/// Append checks each join against the previous curve's end within 1e-6. Planarity, the plane
	/// and the winding all come from the Newell normal of the curves' tessellated points. Flip
	/// reverses both the order and each curve.
	/// </summary>
	public class CurveLoop : IEnumerable<Curve>
	{
		const double Tol = 1e-6;
		internal List<Curve> Curves = new List<Curve>();
		public CurveLoop() { }
		public static CurveLoop Create(IList<Curve> curves)
		{
			var l = new CurveLoop();
			foreach (var c in curves) l.Append(c);
			return l;
		}
		public static CurveLoop CreateViaCopy(CurveLoop src) => Create(src.Curves.Select(c => c.Clone()).ToList());
		public static CurveLoop CreateViaTransform(CurveLoop src, Transform t) => Create(src.Curves.Select(c => c.CreateTransformed(t)).ToList());
		public void Append(Curve c)
		{
			if (Curves.Count > 0 && !Curves[Curves.Count - 1].GetEndPoint(1).IsAlmostEqualTo(c.GetEndPoint(0), Tol))
				throw new ArgumentException("The curves do not form a contiguous loop.");
			Curves.Add(c);
		}
		public int NumberOfCurves() => Curves.Count;
		public bool IsOpen() => Curves.Count == 0 || !Curves[Curves.Count - 1].GetEndPoint(1).IsAlmostEqualTo(Curves[0].GetEndPoint(0), Tol);
		public double GetExactLength() => Curves.Sum(c => c.Length);
		internal List<XYZ> Points() { var l = new List<XYZ>(); foreach (var c in Curves) { var t = c.Tessellate(); l.AddRange(t.Take(t.Count - 1)); } return l; }
		public bool HasPlane()
		{
			var pts = Points(); var n = Plane.NewellNormal(pts);
			if (n.GetLength() < 1e-12) return false;
			n = n.Normalize(); return pts.All(p => Math.Abs((p - pts[0]).DotProduct(n)) < Tol);
		}
		public Plane GetPlane()
		{
			if (!HasPlane()) throw new InvalidOperationException("The curve loop is not planar.");
			var pts = Points(); var n = Plane.NewellNormal(pts).Normalize();
			var x = Curves[0].ComputeDerivatives(0, true).BasisX.Normalize();
			x = (x - n * n.DotProduct(x)).Normalize();
			return Plane.CreateByOriginAndBasis(Curves[0].GetEndPoint(0), x, n.CrossProduct(x));
		}
		public bool IsCounterclockwise(XYZ normal) => Plane.NewellNormal(Points()).DotProduct(normal) > 0;
		public void Flip() { Curves.Reverse(); Curves = Curves.Select(c => c.CreateReversed()).ToList(); }
		public void Transform(Transform t) { Curves = Curves.Select(c => c.CreateTransformed(t)).ToList(); }
		public IEnumerator<Curve> GetEnumerator() => Curves.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => Curves.GetEnumerator();
	}
}
