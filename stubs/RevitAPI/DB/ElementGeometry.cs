// Stand-in for the Revit API (not the host's code): an element's geometry, built from its own shape.
using System.Collections.Generic;
using System.Linq;
namespace Autodesk.Revit.DB
{
	public partial class Element
	{
		/// <summary>The element's shape in model coordinates; null when it has none.</summary>
		internal virtual IList<GeometryObject> Shape() => null;
		/// <summary>Which other elements made a given face of the shape (e.g. the insert that cut an opening).</summary>
		internal virtual ICollection<ElementId> Generators(GeometryObject o) => new List<ElementId>();
		public GeometryElement get_Geometry(Options options)
		{
			var s = Shape();
			return s == null ? null : new GeometryElement(s).WithOwner(this);
		}
		public BoundingBoxXYZ get_BoundingBox(View view) => Shape() == null ? null : new GeometryElement(Shape()).GetBoundingBox();
		public ICollection<ElementId> GetGeneratingElementIds(GeometryObject geometryObject) => Generators(geometryObject);
		/// <summary>The materials of the faces of the element's shape (paint excluded).</summary>
		public ICollection<ElementId> GetMaterialIds(bool returnPaintMaterials)
		{
			IEnumerable<Face> Faces(GeometryObject g) => g is Solid s ? s.Faces.Cast<Face>() : g is GeometryInstance i ? i.GetInstanceGeometry().SelectMany(Faces) : g is GeometryElement e ? e.SelectMany(Faces) : Enumerable.Empty<Face>();
			return (Shape() ?? new List<GeometryObject>()).SelectMany(Faces).Select(f => f.MaterialElementId).Where(m => m != ElementId.InvalidElementId).Distinct().ToList();
		}
		public bool IsHidden(View view) => view != null && view.IsElementHidden(Id);
		public bool CanBeHidden(View view) => view != null && !(this is View);
	}
	internal static class Shapes
	{
		/// <summary>A box extrusion: the rectangle (origin, u*len, v*wid) extruded along w by height.</summary>
		internal static Solid Box(XYZ origin, XYZ u, double len, XYZ v, double wid, XYZ w, double height, ElementId material = null)
		{
			var p = new[] { origin, origin + u * len, origin + u * len + v * wid, origin + v * wid };
			var loop = Loop(p);
			return GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { loop }, w, height, material == null ? null : new SolidOptions(material, ElementId.InvalidElementId));
		}
		internal static CurveLoop Loop(IList<XYZ> p)
		{
			var c = new List<Curve>();
			for (int i = 0; i < p.Count; i++) c.Add(Line.CreateBound(p[i], p[(i + 1) % p.Count]));
			return CurveLoop.Create(c);
		}
		internal static Solid Extrude(IList<CurveLoop> loops, double bottom, double height)
		{
			var moved = loops.Select(l => CurveLoop.CreateViaTransform(l, Transform.CreateTranslation(new XYZ(0, 0, bottom - l.First().GetEndPoint(0).Z)))).ToList();
			return GeometryCreationUtilities.CreateExtrusionGeometry(moved, XYZ.BasisZ, height);
		}
		internal static double Area(IList<XYZ> p)
		{
			double a = 0;
			for (int i = 0; i < p.Count; i++) { var q = p[(i + 1) % p.Count]; a += p[i].X * q.Y - q.X * p[i].Y; }
			return a / 2;
		}
		internal static bool InPolygon(IList<XYZ> p, double x, double y)
		{
			bool inside = false;
			for (int i = 0, j = p.Count - 1; i < p.Count; j = i++)
				if ((p[i].Y > y) != (p[j].Y > y) && x < (p[j].X - p[i].X) * (y - p[i].Y) / (p[j].Y - p[i].Y) + p[i].X) inside = !inside;
			return inside;
		}
		internal static List<XYZ> Points(IEnumerable<Curve> loop) => loop.SelectMany(c => c.Tessellate().Take(c.Tessellate().Count - 1)).ToList();
		internal static XYZ Center(Face f) { var b = f.GetBoundingBox(); return f.Evaluate(new UV((b.Min.U + b.Max.U) / 2, (b.Min.V + b.Max.V) / 2)); }
	}
}
