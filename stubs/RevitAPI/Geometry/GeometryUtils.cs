// Stand-in for the Revit API (not the host's code): extrusion solids (exact), transformed solids, and plain booleans/half-space cuts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
	public enum BooleanOperationsType { Union, Difference, Intersect }

	public class SolidOptions
	{
		public ElementId MaterialId { get; set; }
		public ElementId GraphicsStyleId { get; set; }
		public SolidOptions(ElementId materialId, ElementId graphicsStyleId) { MaterialId = materialId; GraphicsStyleId = graphicsStyleId; }
	}

	public static class GeometryCreationUtilities
	{
		public static Solid CreateExtrusionGeometry(IList<CurveLoop> profile, XYZ direction, double distance) => CreateExtrusionGeometry(profile, direction, distance, null);
		public static Solid CreateExtrusionGeometry(IList<CurveLoop> profile, XYZ direction, double distance, SolidOptions options)
		{
			if (profile == null || profile.Count == 0 || profile.Any(l => l.IsOpen() || !l.HasPlane())) throw new ArgumentException("The input curve loops must be closed and planar.");
			var d = direction.Normalize() * distance;
			if (d.GetLength() < 1e-9) throw new ArgumentException("The extrusion distance is too small.");
			var n = profile[0].GetPlane().Normal; if (n.DotProduct(d) < 0) n = -n;
			if (Math.Abs(n.DotProduct(d.Normalize())) < 1e-9) throw new ArgumentException("The extrusion direction lies in the profile plane.");
			double Area(CurveLoop l) => Plane.NewellNormal(l.Points()).DotProduct(n);
			var outer = profile.OrderByDescending(l => Math.Abs(Area(l))).First();
			var loops = profile.Select(l => { var c = CurveLoop.CreateViaCopy(l); if ((l == outer) != (Area(l) > 0)) c.Flip(); return c; }).ToList();
			var faces = new List<Face> { new PlanarFace(-n, loops), new PlanarFace(n, loops.Select(l => CurveLoop.CreateViaTransform(l, Transform.CreateTranslation(d))).ToList()) };
			foreach (var c in loops.SelectMany(l => l.Curves))
			{
				if (c is Arc a) { faces.Add(new CylindricalFace(a, d)); continue; }
				var p = c.Tessellate().ToList(); // a line gives one quad; other curves are faceted
				for (int i = 0; i + 1 < p.Count; i++)
					faces.Add(new PlanarFace((p[i + 1] - p[i]).CrossProduct(d), new[] { CurveLoop.Create(new List<Curve> { Line.Make(p[i], p[i + 1]), Line.Make(p[i + 1], p[i + 1] + d), Line.Make(p[i + 1] + d, p[i] + d), Line.Make(p[i] + d, p[i]) }) }));
			}
			// Only the material id is applied to the faces. The graphics style id in the options
			// is ignored here, whereas Revit gives that style to the created solid.
			if (options?.MaterialId != null) foreach (var f in faces) f.MaterialElementId = options.MaterialId;
			return new Solid(faces);
		}
	}

	public static class SolidUtils
	{
		public static Solid CreateTransformed(Solid solid, Transform t) => (Solid)solid.Transformed(t);
		public static Solid Clone(Solid solid) => solid.Copy();
	}

	public static class BooleanOperationsUtils
	{
		// keeps the part on the side the plane's normal points to
		public static Solid CutWithHalfSpace(Solid solid, Plane plane) => Clip(solid, plane.Origin, -plane.Normal);
		public static void CutWithHalfSpaceModifyingOriginalSolid(Solid solid, Plane plane) => solid.SetFaces(CutWithHalfSpace(solid, plane).FaceList);

		// exact where the cutter is convex (planar faces); otherwise its bounding box stands in for it
		public static Solid ExecuteBooleanOperation(Solid a, Solid b, BooleanOperationsType type)
		{
			if (type == BooleanOperationsType.Intersect)
			{
				if (!Convex(b) && Convex(a)) { var t = a; a = b; b = t; }
				var r = a; foreach (var (o, n) in Cutter(b)) r = Clip(r, o, n);
				return r;
			}
			if (type == BooleanOperationsType.Difference) return Subtract(a, b);
			if (Convex(a)) return new Solid(a.Copy().FaceList.Concat(Subtract(b, a).FaceList));
			if (Convex(b)) return new Solid(b.Copy().FaceList.Concat(Subtract(a, b).FaceList));
			// When neither solid is convex, the union here just puts both face lists together,
			// overlap included. Revit computes the true union of the two solids instead.
			return new Solid(a.Copy().FaceList.Concat(b.Copy().FaceList));
		}
		static Solid Subtract(Solid a, Solid b)
		{
			var pieces = new List<Face>(); var rest = a;
			foreach (var (o, n) in Cutter(b)) { var piece = Clip(rest, o, -n); if (piece.BoxPoints().Any(p => (p - o).DotProduct(n) > 1e-9)) pieces.AddRange(piece.FaceList); rest = Clip(rest, o, n); }
			return new Solid(pieces);
		}
		static List<(XYZ, XYZ)> Cutter(Solid b)
		{
			if (Convex(b)) return b.FaceList.Cast<PlanarFace>().Select(f => (f.Origin, f.FaceNormal)).ToList();
			var bb = b.GetBoundingBox();
			return new List<(XYZ, XYZ)> { (bb.Min, -XYZ.BasisX), (bb.Min, -XYZ.BasisY), (bb.Min, -XYZ.BasisZ), (bb.Max, XYZ.BasisX), (bb.Max, XYZ.BasisY), (bb.Max, XYZ.BasisZ) };
		}
		static bool Convex(Solid s)
		{
			if (s.FaceList.Count < 4 || s.FaceList.Any(f => !(f is PlanarFace))) return false;
			var pts = s.BoxPoints().ToList();
			return s.FaceList.Cast<PlanarFace>().All(f => pts.All(p => (p - f.Origin).DotProduct(f.FaceNormal) < 1e-6));
		}
		// keeps the part with (p - o).n <= 0; the cut is closed by the convex hull of the section
		static Solid Clip(Solid s, XYZ o, XYZ n)
		{
			double D(XYZ p) => (p - o).DotProduct(n);
			var faces = new List<Face>(); var sec = new List<XYZ>();
			foreach (var f in s.FaceList)
			{
				var polys = f is PlanarFace pf ? new[] { (pf.FaceNormal, pf.Loops.Select(l => l.Points()).ToList()) }
					: Enumerable.Range(0, f.Triangulate().NumTriangles).Select(i => f.Triangulate().get_Triangle(i)).Select(t => { var p = new List<XYZ> { t.get_Vertex(0), t.get_Vertex(1), t.get_Vertex(2) }; return (Plane.NewellNormal(p), new List<List<XYZ>> { p }); }).ToArray();
				foreach (var (nn, loops) in polys)
				{
					if (loops.SelectMany(l => l).All(p => D(p) <= 1e-9)) { faces.Add(f is PlanarFace ? (Face)f.Transformed(Transform.Identity) : PlanarFace.FromPoints(nn, loops)); continue; }
					var cut = new List<IList<XYZ>>();
					foreach (var l in loops)
					{
						var r = new List<XYZ>();
						for (int i = 0; i < l.Count; i++)
						{
							XYZ p = l[i], q = l[(i + 1) % l.Count]; double dp = D(p), dq = D(q);
							if (dp <= 1e-9) r.Add(p);
							if ((dp < -1e-9 && dq > 1e-9) || (dp > 1e-9 && dq < -1e-9)) { var x = p + (q - p) * (dp / (dp - dq)); r.Add(x); sec.Add(x); }
							else if (Math.Abs(dp) <= 1e-9) sec.Add(p);
						}
						if (r.Count >= 3) cut.Add(r);
					}
					var nf = PlanarFace.FromPoints(nn, cut);
					if (nf != null) { nf.MaterialElementId = f.MaterialElementId; faces.Add(nf); }
				}
			}
			var cap = Hull(sec, n);
			if (cap.Count >= 3) faces.Add(PlanarFace.FromPoints(n, new[] { cap }));
			return new Solid(faces);
		}
		static List<XYZ> Hull(List<XYZ> pts, XYZ n)
		{
			if (pts.Count < 3) return pts;
			var pl = Plane.CreateByNormalAndOrigin(n, pts[0]);
			var p = pts.Select(q => (uv: pl.ToUV(q), q)).OrderBy(t => t.uv.U).ThenBy(t => t.uv.V).ToList();
			var h = new List<(UV uv, XYZ q)>();
			for (int pass = 0; pass < 2; pass++, p.Reverse())
			{
				int start = h.Count;
				foreach (var t in p)
				{
					while (h.Count >= start + 2 && (h[h.Count - 1].uv - h[h.Count - 2].uv).CrossProduct(t.uv - h[h.Count - 2].uv) <= 1e-12) h.RemoveAt(h.Count - 1);
					h.Add(t);
				}
				h.RemoveAt(h.Count - 1);
			}
			return h.Select(t => t.q).ToList();
		}
	}
}
