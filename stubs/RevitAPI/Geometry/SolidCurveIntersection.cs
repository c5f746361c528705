// Stand-in for the Revit API (not the host's code): curve segments inside/outside a solid (face crossings + point-in-solid ray test).
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
	/// <summary>
	/// The curve is cut at its end parameters and at every face crossing. A piece is kept when its
	/// midpoint falls on the wanted side by a ray-crossing parity test against the solid's
	/// triangles. Kept pieces that touch merge into one segment.
	/// </summary>
	public enum SolidCurveIntersectionMode { CurveSegmentsInside, CurveSegmentsOutside }
	public class SolidCurveIntersectionOptions { public SolidCurveIntersectionMode ResultType { get; set; } }
	public class CurveSegmentExtents { public double StartParameter { get; internal set; } public double EndParameter { get; internal set; } }

	public class SolidCurveIntersection
	{
		readonly List<(double a, double b)> segs; readonly Curve curve;
		internal SolidCurveIntersection(Curve c, List<(double, double)> s) { curve = c; segs = s; }
		public int SegmentCount => segs.Count;
		public Curve GetCurveSegment(int i) { var c = curve.Clone(); c.MakeBound(segs[i].a, segs[i].b); return c; }
		public CurveSegmentExtents GetCurveSegmentExtents(int i) => new CurveSegmentExtents { StartParameter = segs[i].a, EndParameter = segs[i].b };
	}

	public partial class Solid
	{
		List<XYZ[]> Tris() => FaceList.SelectMany(f => { var m = f.Triangulate(); return Enumerable.Range(0, m.NumTriangles).Select(i => { var t = m.get_Triangle(i); return new[] { t.get_Vertex(0), t.get_Vertex(1), t.get_Vertex(2) }; }); }).ToList();
		internal bool Contains(XYZ p, List<XYZ[]> tris)
		{
			var d = new XYZ(0.5773, 0.5774, 0.5771); int n = 0;
			foreach (var t in tris)
			{
				XYZ e1 = t[1] - t[0], e2 = t[2] - t[0], h = d.CrossProduct(e2); double det = e1.DotProduct(h);
				if (System.Math.Abs(det) < 1e-14) continue;
				XYZ s = p - t[0]; double u = s.DotProduct(h) / det; if (u < 0 || u > 1) continue;
				var q = s.CrossProduct(e1); double v = d.DotProduct(q) / det; if (v < 0 || u + v > 1) continue;
				if (e2.DotProduct(q) / det > 0) n++;
			}
			return n % 2 == 1;
		}
		public SolidCurveIntersection IntersectWithCurve(Curve c, SolidCurveIntersectionOptions o)
		{
			var tris = Tris(); var ps = new List<double> { c.GetEndParameter(0), c.GetEndParameter(1) };
			foreach (var f in FaceList) { f.Intersect(c, out var r); ps.AddRange(r.Select(x => x.Parameter)); }
			ps = ps.Distinct().OrderBy(x => x).ToList();
			bool inside = o?.ResultType != SolidCurveIntersectionMode.CurveSegmentsOutside;
			var segs = new List<(double, double)>();
			for (int i = 0; i + 1 < ps.Count; i++)
			{
				if (ps[i + 1] - ps[i] < 1e-9 || Contains(c.RawPoint((ps[i] + ps[i + 1]) / 2), tris) != inside) continue;
				if (segs.Count > 0 && System.Math.Abs(segs[segs.Count - 1].Item2 - ps[i]) < 1e-9) segs[segs.Count - 1] = (segs[segs.Count - 1].Item1, ps[i + 1]);
				else segs.Add((ps[i], ps[i + 1]));
			}
			return new SolidCurveIntersection(c, segs);
		}
	}
}
