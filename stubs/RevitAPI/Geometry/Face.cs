// Stand-in for the Revit API (not the host's code): faces (planar, cylindrical), edges and their arrays.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
	public class GeoArray<T> : IEnumerable<T>
	{
		internal readonly List<T> Items;
		internal GeoArray(IEnumerable<T> items) { Items = items.ToList(); }
		public int Size => Items.Count;
		public bool IsEmpty => Items.Count == 0;
		[System.Runtime.CompilerServices.IndexerName("At")] public T this[int i] => Items[i];
		public T get_Item(int i) => Items[i];
		public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
	}
	public class EdgeArray : GeoArray<Edge> { internal EdgeArray(IEnumerable<Edge> e) : base(e) { } }
	public class EdgeArrayArray : GeoArray<EdgeArray> { internal EdgeArrayArray(IEnumerable<EdgeArray> e) : base(e) { } }
	public class FaceArray : GeoArray<Face> { internal FaceArray(IEnumerable<Face> f) : base(f) { } }

	public class Edge : GeometryObject
	{
		internal Curve Curve;
		internal Face[] Faces = new Face[2];
		internal Edge(Curve c, Face f) { Curve = c; Faces[0] = f; }
		public Curve AsCurve() => Curve.Clone();
		public Curve AsCurveFollowingFace(Face f) => f == Faces[1] ? Curve.CreateReversed() : Curve.Clone();
		public Face GetFace(int i) => Faces[i];
		public double ApproximateLength => Curve.Length;
		public IList<XYZ> Tessellate() => Curve.Tessellate();
		public XYZ Evaluate(double p) => Curve.Evaluate(p, true);
		internal override IEnumerable<XYZ> BoxPoints() => Curve.Tessellate();
	}

	public abstract class Face : GeometryObject
	{
		internal List<CurveLoop> Loops = new List<CurveLoop>();
		internal List<List<Edge>> EdgeLoopList = new List<List<Edge>>();
		protected void MakeEdges() { EdgeLoopList = Loops.Select(l => l.Curves.Select(c => new Edge(c, this)).ToList()).ToList(); }
		public EdgeArrayArray EdgeLoops => new EdgeArrayArray(EdgeLoopList.Select(l => new EdgeArray(l)));
		public IList<CurveLoop> GetEdgesAsCurveLoops() => Loops.Select(CurveLoop.CreateViaCopy).ToList();
		public abstract double Area { get; }
		public abstract XYZ Evaluate(UV uv);
		public abstract XYZ ComputeNormal(UV uv);
		public abstract IntersectionResult Project(XYZ p);
		public abstract Mesh Triangulate();
		/// <summary>
		/// The level of detail is ignored here, whereas Revit uses it to choose between coarser and
		/// finer triangulations.
		/// </summary>
		public Mesh Triangulate(double level) => Triangulate();
		public abstract Surface GetSurface();
		public abstract BoundingBoxUV GetBoundingBox();
		public abstract bool IsInside(UV uv);
		public ElementId MaterialElementId { get; internal set; } = ElementId.InvalidElementId;
		/// <summary>
		/// These two values are fixed here, whereas Revit reports them for each face.
		/// </summary>
		public bool OrientationMatchesSurfaceOrientation => true;
		public bool IsTwoSided => false;
		internal abstract override GeometryObject Transformed(Transform t);
		internal override IEnumerable<XYZ> BoxPoints() => Loops.SelectMany(l => l.Points());
		// signed volume and first moment of the cone from the origin over this face (outward orientation)
		internal virtual void VolumeTerms(ref double vol, ref XYZ mom)
		{
			var m = Triangulate();
			for (int i = 0; i < m.NumTriangles; i++) { var t = m.get_Triangle(i); Tet(t.get_Vertex(0), t.get_Vertex(1), t.get_Vertex(2), ref vol, ref mom); }
		}
		internal static void Tet(XYZ a, XYZ b, XYZ c, ref double vol, ref XYZ mom)
		{
			var v = a.DotProduct(b.CrossProduct(c)) / 6; vol += v; mom += (a + b + c) * (v / 4);
		}
		public SetComparisonResult Intersect(Curve c) => Intersect(c, out _);
		/// <summary>
		/// The curve is tessellated and tested against the face's triangle mesh, so hits on arcs or
		/// cylindrical faces are approximate, whereas Revit intersects the exact geometry.
		/// </summary>
		public SetComparisonResult Intersect(Curve c, out IntersectionResultArray results)
		{
			results = new IntersectionResultArray();
			var m = Triangulate(); var pts = c.Tessellate(); int inside = 0;
			foreach (var p in pts) { var r = Project(p); if (r != null && r.Distance < 1e-6) inside++; }
			if (inside == pts.Count) return SetComparisonResult.Subset;
			for (int k = 0; k + 1 < pts.Count; k++)
				for (int i = 0; i < m.NumTriangles; i++)
				{
					var t = m.get_Triangle(i);
					var q = SegTri(pts[k], pts[k + 1], t.get_Vertex(0), t.get_Vertex(1), t.get_Vertex(2));
					if (q == null || results.Any(r => r.XYZPoint.IsAlmostEqualTo(q, 1e-6))) continue;
					var pr = Project(q);
					results.Append(new IntersectionResult { XYZPoint = q, UVPoint = pr?.UVPoint, Parameter = c.Project(q).Parameter });
				}
			return results.Size > 0 ? SetComparisonResult.Overlap : SetComparisonResult.Disjoint;
		}
		static XYZ SegTri(XYZ p0, XYZ p1, XYZ a, XYZ b, XYZ c)
		{
			XYZ d = p1 - p0, e1 = b - a, e2 = c - a, h = d.CrossProduct(e2);
			double det = e1.DotProduct(h); if (Math.Abs(det) < 1e-14) return null;
			XYZ s = p0 - a; double u = s.DotProduct(h) / det; if (u < -1e-9 || u > 1 + 1e-9) return null;
			var q = s.CrossProduct(e1); double v = d.DotProduct(q) / det; if (v < -1e-9 || u + v > 1 + 1e-9) return null;
			double t = e2.DotProduct(q) / det; return t < -1e-9 || t > 1 + 1e-9 ? null : p0 + d * t;
		}
	}

	public class PlanarFace : Face
	{
		readonly Plane plane;
		public XYZ Origin => plane.Origin;
		public XYZ FaceNormal => plane.Normal;
		public XYZ XVector => plane.XVec;
		public XYZ YVector => plane.YVec;
		// loops: outer first or any order; they are oriented counter-clockwise (outer) / clockwise (holes) about the normal
		public PlanarFace(XYZ normal, IList<CurveLoop> loops)
		{
			normal = normal.Normalize();
			var c0 = loops[0].Curves[0];
			var x = c0.GetEndPoint(1) - c0.GetEndPoint(0); x = (x - normal * normal.DotProduct(x)).Normalize();
			if (x.IsZeroLength()) x = Plane.CreateByNormalAndOrigin(normal, XYZ.Zero).XVec;
			plane = Plane.CreateByOriginAndBasis(c0.GetEndPoint(0), x, normal.CrossProduct(x));
			var areas = loops.Select(l => Signed(UVs(l))).ToList();
			int outer = areas.Select(Math.Abs).ToList().IndexOf(areas.Max(a => Math.Abs(a)));
			for (int i = 0; i < loops.Count; i++)
			{
				var l = CurveLoop.CreateViaCopy(loops[i]);
				if ((i == outer) != (areas[i] > 0)) l.Flip();
				if (i == outer) Loops.Insert(0, l); else Loops.Add(l);
			}
			MakeEdges();
		}
		internal static PlanarFace FromPoints(XYZ normal, IEnumerable<IList<XYZ>> loops)
		{
			var ls = new List<CurveLoop>();
			foreach (var pts in loops)
			{
				var p = new List<XYZ>();
				foreach (var q in pts) if (p.Count == 0 || p[p.Count - 1].DistanceTo(q) > 1e-9) p.Add(q);
				while (p.Count > 1 && p[0].DistanceTo(p[p.Count - 1]) <= 1e-9) p.RemoveAt(p.Count - 1);
				if (p.Count < 3) continue;
				ls.Add(CurveLoop.Create(p.Select((q, i) => (Curve)Line.Make(q, p[(i + 1) % p.Count])).ToList()));
			}
			return ls.Count == 0 || normal.IsZeroLength() ? null : new PlanarFace(normal, ls);
		}
		List<UV> UVs(CurveLoop l) => l.Points().Select(plane.ToUV).ToList();
		static double Signed(List<UV> p) { double s = 0; for (int i = 0; i < p.Count; i++) s += p[i].CrossProduct(p[(i + 1) % p.Count]); return s / 2; }
		public override double Area => Loops.Sum(l => Signed(UVs(l)));
		public override XYZ Evaluate(UV uv) => plane.FromUV(uv);
		public override XYZ ComputeNormal(UV uv) => FaceNormal;
		public override Surface GetSurface() => plane;
		public override bool IsInside(UV uv)
		{
			bool inside = false;
			foreach (var p in Loops.Select(UVs))
				for (int i = 0, j = p.Count - 1; i < p.Count; j = i++)
				{
					if (Curve.PointSeg(new XYZ(uv.U, uv.V, 0), new XYZ(p[i].U, p[i].V, 0), new XYZ(p[j].U, p[j].V, 0)) < 1e-9) return true;
					if ((p[i].V > uv.V) != (p[j].V > uv.V) && uv.U < (p[j].U - p[i].U) * (uv.V - p[i].V) / (p[j].V - p[i].V) + p[i].U) inside = !inside;
				}
			return inside;
		}
		public override IntersectionResult Project(XYZ p)
		{
			var uv = plane.ToUV(p);
			return IsInside(uv) ? new IntersectionResult { XYZPoint = plane.FromUV(uv), UVPoint = uv, Distance = Math.Abs(plane.SignedDistanceTo(p)) } : null;
		}
		public override BoundingBoxUV GetBoundingBox()
		{
			var p = UVs(Loops[0]);
			return new BoundingBoxUV(p.Min(q => q.U), p.Min(q => q.V), p.Max(q => q.U), p.Max(q => q.V));
		}
		internal override void VolumeTerms(ref double vol, ref XYZ mom)
		{
			foreach (var l in Loops) { var p = l.Points(); for (int i = 1; i + 1 < p.Count; i++) Tet(p[0], p[i], p[i + 1], ref vol, ref mom); }
		}
		internal override GeometryObject Transformed(Transform t)
		{
			var n = t.OfVector(FaceNormal).Normalize();
			return new PlanarFace(t.HasReflection ? -n : n, Loops.Select(l => CurveLoop.CreateViaTransform(l, t)).ToList()) { MaterialElementId = MaterialElementId };
		}
		public override Mesh Triangulate() => Mesh.FromPolygons(Loops.Select(l => l.Points()).ToList(), plane);
	}

	public class CylindricalFace : Face
	{
		readonly Arc arc; readonly XYZ dir; readonly double h;
		public XYZ Origin => arc.Center;
		public XYZ Axis => dir;
		public double Radius => arc.Radius;
		// side of an extrusion: the arc swept along the vector; outward normal = tangent x extrusion
		public CylindricalFace(Arc bottom, XYZ extrusion)
		{
			arc = bottom; h = extrusion.GetLength(); dir = extrusion / h;
			XYZ a = arc.GetEndPoint(0), b = arc.GetEndPoint(1);
			Loops.Add(CurveLoop.Create(new List<Curve> { arc, Line.CreateBound(b, b + extrusion), arc.CreateTransformed(Transform.CreateTranslation(extrusion)).CreateReversed(), Line.CreateBound(a + extrusion, a) }));
			MakeEdges();
		}
		public override double Area => arc.Length * h;
		public override XYZ Evaluate(UV uv) => arc.RawPoint(uv.U) + dir * uv.V;
		public override XYZ ComputeNormal(UV uv) => arc.RawDerivative(uv.U).CrossProduct(dir).Normalize();
		/// <summary>
		/// A plane tangent at the arc's start point is returned here, whereas Revit returns a
		/// cylindrical surface for a cylindrical face.
		/// </summary>
		public override Surface GetSurface() => Plane.CreateByNormalAndOrigin(ComputeNormal(new UV(arc.GetEndParameter(0), 0)), arc.GetEndPoint(0));
		public override bool IsInside(UV uv) => uv.U >= arc.GetEndParameter(0) - 1e-9 && uv.U <= arc.GetEndParameter(1) + 1e-9 && uv.V >= -1e-9 && uv.V <= h + 1e-9;
		public override IntersectionResult Project(XYZ p)
		{
			var r = arc.Project(p); double v = (p - r.XYZPoint).DotProduct(dir);
			if (v < -1e-9 || v > h + 1e-9) return null;
			var uv = new UV(r.Parameter, v); var q = Evaluate(uv);
			return new IntersectionResult { XYZPoint = q, UVPoint = uv, Distance = q.DistanceTo(p) };
		}
		public override BoundingBoxUV GetBoundingBox() => new BoundingBoxUV(arc.GetEndParameter(0), 0, arc.GetEndParameter(1), h);
		internal override GeometryObject Transformed(Transform t) => new CylindricalFace((Arc)arc.CreateTransformed(t), t.OfVector(dir * h)) { MaterialElementId = MaterialElementId };
		public override Mesh Triangulate()
		{
			var b = arc.Tessellate(); var v = b.Concat(b.Select(p => p + dir * h)).ToList(); var tri = new List<int[]>();
			for (int i = 0, n = b.Count; i + 1 < n; i++) { tri.Add(new[] { i, i + 1, n + i + 1 }); tri.Add(new[] { i, n + i + 1, n + i }); }
			return new Mesh(v, tri);
		}
	}
}
