// Stand-in for the Revit API (not the host's code): GeometryObject, GeometryElement, GeometryInstance, Options, Point, PolyLine.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
	/// <summary>
	/// Transforms never change an object in place; they build new objects, and an instance applies
	/// its own transform on top. Bounding boxes gather the box points of every part. Each object
	/// takes a serial Id from a static counter. An instance's own geometry is built once and then
	/// cached.
	/// </summary>
	public enum ViewDetailLevel { Undefined = 0, Coarse = 1, Medium = 2, Fine = 3 }

	public abstract partial class GeometryObject
	{
		static int next;
		public int Id { get; } = ++next;
		internal virtual GeometryObject Transformed(Transform t) => this;
		internal virtual IEnumerable<XYZ> BoxPoints() => Enumerable.Empty<XYZ>();
	}

	public partial class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
	{
		readonly List<GeometryObject> items;
		public GeometryElement(IEnumerable<GeometryObject> objects) { items = objects.ToList(); }
		public GeometryElement GetTransformed(Transform t) => new GeometryElement(items.Select(o => o.Transformed(t)));
		internal override GeometryObject Transformed(Transform t) => GetTransformed(t);
		internal override IEnumerable<XYZ> BoxPoints() => items.SelectMany(o => o.BoxPoints());
		public BoundingBoxXYZ GetBoundingBox() => BoundingBoxXYZ.Of(BoxPoints());
		public IEnumerator<GeometryObject> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
	}

	public class GeometryInstance : GeometryObject
	{
		readonly GeometryElement symbol;
		public Transform Transform { get; }
		public GeometryInstance(GeometryElement symbolGeometry, Transform transform) { symbol = symbolGeometry; Transform = transform; }
		public GeometryElement SymbolGeometry => symbol;
		public GeometryElement GetSymbolGeometry() => symbol;
		public GeometryElement GetSymbolGeometry(Transform t) => symbol.GetTransformed(t);
		GeometryElement inst;
		public GeometryElement GetInstanceGeometry() => inst ?? (inst = symbol.GetTransformed(Transform));
		public GeometryElement GetInstanceGeometry(Transform t) => symbol.GetTransformed(t.Multiply(Transform));
		internal override GeometryObject Transformed(Transform t) => new GeometryInstance(symbol, t.Multiply(Transform));
		internal override IEnumerable<XYZ> BoxPoints() => GetInstanceGeometry().BoxPoints();
	}

	public class Options
	{
		public bool ComputeReferences { get; set; }
		public bool IncludeNonVisibleObjects { get; set; }
		public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Medium;
		public View View { get; set; }
	}

	public class Point : GeometryObject
	{
		public XYZ Coord { get; }
		Point(XYZ p) { Coord = p; }
		public static Point Create(XYZ p) => new Point(p);
		internal override GeometryObject Transformed(Transform t) => new Point(t.OfPoint(Coord));
		internal override IEnumerable<XYZ> BoxPoints() { yield return Coord; }
	}

	public class PolyLine : GeometryObject
	{
		readonly List<XYZ> pts;
		PolyLine(IEnumerable<XYZ> p) { pts = p.ToList(); }
		public static PolyLine Create(IList<XYZ> p) => new PolyLine(p);
		public int NumberOfCoordinates => pts.Count;
		public IList<XYZ> GetCoordinates() => pts.ToList();
		public XYZ GetCoordinate(int i) => pts[i];
		internal override GeometryObject Transformed(Transform t) => new PolyLine(pts.Select(t.OfPoint));
		internal override IEnumerable<XYZ> BoxPoints() => pts;
	}
}
