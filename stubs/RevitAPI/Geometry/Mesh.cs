// Stand-in for the Revit API (not the host's code): Mesh and MeshTriangle (with ear-clipping triangulation of planar loops).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
	public class MeshTriangle : GeometryObject
	{
		readonly Mesh m; readonly int[] idx;
		internal MeshTriangle(Mesh mesh, int[] i) { m = mesh; idx = i; }
		public XYZ get_Vertex(int i) => m.Vertices[idx[i]];
		public int get_Index(int i) => idx[i];
	}

	public class Mesh : GeometryObject
	{
		readonly List<XYZ> verts; readonly List<int[]> tris;
		public Mesh(IList<XYZ> vertices, IList<int[]> triangles) { verts = vertices.ToList(); tris = triangles.ToList(); }
		public IList<XYZ> Vertices => verts;
		public int NumTriangles => tris.Count;
		public MeshTriangle get_Triangle(int i) => new MeshTriangle(this, tris[i]);
		/// <summary>
		/// This stub always reports false, even when the triangles close up. Revit's Mesh.IsClosed
		/// tells whether the mesh actually is closed.
		/// </summary>
		public bool IsClosed => false;
		internal override GeometryObject Transformed(Transform t) => new Mesh(verts.Select(t.OfPoint).ToList(), tris);
		internal override IEnumerable<XYZ> BoxPoints() => verts;

		// outer loop counter-clockwise and holes clockwise in the plane's UV
		internal static Mesh FromPolygons(List<List<XYZ>> loops, Plane pl)
		{
			var pts = new List<XYZ>(); var poly = new List<int>();
			int Add(XYZ p) { pts.Add(p); return pts.Count - 1; }
			poly.AddRange(loops[0].Select(Add));
			UV P(int i) => pl.ToUV(pts[i]);
			foreach (var hole in loops.Skip(1).OrderByDescending(h => h.Max(p => pl.ToUV(p).U)))
			{
				var hi = hole.Select(Add).ToList();
				int m = hi.OrderByDescending(i => P(i).U).First(), mPos = hi.IndexOf(m);
				int best = -1; double bd = double.MaxValue;
				for (int k = 0; k < poly.Count; k++)
				{
					double d = P(poly[k]).DistanceTo(P(m));
					if (d < bd && Visible(P(m), P(poly[k]), poly, hi, P)) { bd = d; best = k; }
				}
				if (best < 0) best = Enumerable.Range(0, poly.Count).OrderBy(k => P(poly[k]).DistanceTo(P(m))).First();
				var ins = new List<int>();
				for (int k = 0; k <= hi.Count; k++) ins.Add(hi[(mPos + k) % hi.Count]);
				ins.Add(poly[best]);
				poly.InsertRange(best + 1, ins);
			}
			var tris = new List<int[]>(); var r = new List<int>(poly);
			int guard = 0;
			while (r.Count > 3 && guard++ < 10000)
			{
				bool cut = false;
				for (int i = 0; i < r.Count && !cut; i++)
				{
					int a = r[(i + r.Count - 1) % r.Count], b = r[i], c = r[(i + 1) % r.Count];
					UV A = P(a), B = P(b), C = P(c);
					if ((B - A).CrossProduct(C - B) <= 1e-12) continue;
					bool empty = r.All(k => k == a || k == b || k == c || P(k).IsAlmostEqualTo(A) || P(k).IsAlmostEqualTo(B) || P(k).IsAlmostEqualTo(C) || !InTri(P(k), A, B, C));
					if (empty) { tris.Add(new[] { a, b, c }); r.RemoveAt(i); cut = true; }
				}
				if (!cut) { tris.Add(new[] { r[r.Count - 1], r[0], r[1] }); r.RemoveAt(0); }
			}
			if (r.Count == 3) tris.Add(r.ToArray());
			tris.RemoveAll(t => Math.Abs((P(t[1]) - P(t[0])).CrossProduct(P(t[2]) - P(t[0]))) < 1e-14);
			return new Mesh(pts, tris);
		}
		static bool InTri(UV p, UV a, UV b, UV c) => (b - a).CrossProduct(p - a) >= 0 && (c - b).CrossProduct(p - b) >= 0 && (a - c).CrossProduct(p - c) >= 0;
		static bool Visible(UV m, UV v, List<int> poly, List<int> hole, Func<int, UV> P)
		{
			foreach (var l in new[] { poly, hole })
				for (int i = 0; i < l.Count; i++)
				{
					UV a = P(l[i]), b = P(l[(i + 1) % l.Count]);
					if (a.IsAlmostEqualTo(m) || b.IsAlmostEqualTo(m) || a.IsAlmostEqualTo(v) || b.IsAlmostEqualTo(v)) continue;
					double d1 = (b - a).CrossProduct(m - a), d2 = (b - a).CrossProduct(v - a), d3 = (v - m).CrossProduct(a - m), d4 = (v - m).CrossProduct(b - m);
					if (d1 * d2 < 0 && d3 * d4 < 0) return false;
				}
			return true;
		}
	}
}
