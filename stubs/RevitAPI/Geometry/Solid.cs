// Stand-in for the Revit API (not the host's code): Solid (faces with shared edges; volume, area and centroid computed).
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
	public partial class Solid : GeometryObject
	{
		/// <summary>
		/// Setting the faces joins them by their edges: an edge that matches an earlier edge of
		/// another face, reversed and within 1e-6, takes that face as its second face. Volume and
		/// centroid add up per-face terms.
		/// </summary>
		internal List<Face> FaceList = new List<Face>();
		List<Edge> edges = new List<Edge>();
		internal Solid(IEnumerable<Face> faces) { SetFaces(faces); }
		internal void SetFaces(IEnumerable<Face> faces)
		{
			FaceList = faces.Where(f => f != null).ToList(); edges = new List<Edge>();
			foreach (var f in FaceList)
				foreach (var loop in f.EdgeLoopList)
					for (int i = 0; i < loop.Count; i++)
					{
						var e = loop[i]; XYZ a = e.Curve.GetEndPoint(0), b = e.Curve.GetEndPoint(1), m = e.Curve.Evaluate(0.5, true);
						var twin = edges.FirstOrDefault(o => o.Faces[1] == null && o.Faces[0] != f && o.Curve.GetEndPoint(0).IsAlmostEqualTo(b, 1e-6)
							&& o.Curve.GetEndPoint(1).IsAlmostEqualTo(a, 1e-6) && o.Curve.Evaluate(0.5, true).IsAlmostEqualTo(m, 1e-6));
						if (twin != null) { twin.Faces[1] = f; loop[i] = twin; } else edges.Add(e);
					}
		}
		internal bool IsClosed => edges.All(e => e.Faces[1] != null);
		public FaceArray Faces => new FaceArray(FaceList);
		public EdgeArray Edges => new EdgeArray(edges);
		public double SurfaceArea => FaceList.Sum(f => f.Area);
		void Terms(out double v, out XYZ m) { v = 0; m = XYZ.Zero; foreach (var f in FaceList) f.VolumeTerms(ref v, ref m); }
		public double Volume { get { Terms(out var v, out _); return v; } }
		public XYZ ComputeCentroid() { Terms(out var v, out var m); return System.Math.Abs(v) < 1e-12 ? XYZ.Zero : m / v; }
		public BoundingBoxXYZ GetBoundingBox() => BoundingBoxXYZ.Of(BoxPoints()) ?? new BoundingBoxXYZ();
		internal override IEnumerable<XYZ> BoxPoints() => FaceList.SelectMany(f => f.BoxPoints());
		internal override GeometryObject Transformed(Transform t) => new Solid(FaceList.Select(f => (Face)f.Transformed(t)));
		internal Solid Copy() => (Solid)Transformed(Transform.Identity);
	}
}
