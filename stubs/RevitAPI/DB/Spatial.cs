// Stand-in for the Revit API (not the host's code): spatial elements (rooms) with boundary loops and their geometry calculator.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Architecture;
namespace Autodesk.Revit.DB
{
	public enum SpatialElementBoundaryLocation { Finish, Center, CoreBoundary, CoreCenter }
	public class SpatialElementBoundaryOptions
	{
		public SpatialElementBoundaryLocation SpatialElementBoundaryLocation { get; set; } = SpatialElementBoundaryLocation.Finish;
		public bool StoreFreeBoundaryFaces { get; set; }
	}
	public class BoundarySegment
	{
		readonly Curve curve;
		/// <summary>A piece of a room's boundary and the element (wall, separation line) that bounds it there.</summary>
		public BoundarySegment(Curve curve, ElementId elementId) { this.curve = curve; ElementId = elementId ?? ElementId.InvalidElementId; }
		public Curve GetCurve() => curve;
		public ElementId ElementId { get; }
		public ElementId LinkElementId => ElementId.InvalidElementId;
	}
	public abstract class SpatialElement : Element
	{
		protected readonly List<IList<BoundarySegment>> Boundary;
		protected SpatialElement(Document doc, Level level, IList<IList<BoundarySegment>> boundary) : base(doc)
		{
			LevelId = level.Id; Boundary = boundary.Select(l => (IList<BoundarySegment>)l.ToList()).ToList();
			if (Boundary.Count > 0) { var c = Centroid(); Location = new LocationPoint(new XYZ(c.X, c.Y, Level.Elevation)); }
		}
		public string Number { get; set; } = "";
		public Level Level => Document.GetElement(LevelId) as Level;
		/// <summary>Offset of the bottom from the level (the top stays put).</summary>
		public double BaseOffset { get; set; }
		internal double Bottom => (Level?.Elevation ?? 0) + BaseOffset;
		internal List<List<XYZ>> Polygons => Boundary.Select(l => Shapes.Points(l.Select(s => s.GetCurve()))).ToList();
		public double Area { get { var p = Polygons; return p.Count == 0 ? 0 : Math.Abs(Shapes.Area(p[0])) - p.Skip(1).Sum(h => Math.Abs(Shapes.Area(h))); } }
		public double Perimeter => Boundary.SelectMany(l => l).Sum(s => s.GetCurve().Length);
		XYZ Centroid()
		{
			var p = Polygons[0]; double a = Shapes.Area(p), cx = 0, cy = 0;
			for (int i = 0; i < p.Count; i++) { var q = p[(i + 1) % p.Count]; double k = p[i].X * q.Y - q.X * p[i].Y; cx += (p[i].X + q.X) * k; cy += (p[i].Y + q.Y) * k; }
			return Math.Abs(a) < 1e-12 ? p[0] : new XYZ(cx / (6 * a), cy / (6 * a), 0);
		}
		/// <summary>
		/// The options are ignored, so Finish, Center and core locations all give the same segments
		/// here, unlike Revit, where the boundary location changes the segments returned.
		/// </summary>
		public IList<IList<BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions options) => Boundary.Select(l => (IList<BoundarySegment>)l.ToList()).ToList();
		internal abstract double ShapeHeight { get; }
		internal Solid Body() => Boundary.Count == 0 || ShapeHeight <= 0 ? null
			: Shapes.Extrude(Boundary.Select(l => CurveLoop.Create(l.Select(s => s.GetCurve()).ToList())).ToList(), Bottom, ShapeHeight);
		internal override IList<GeometryObject> Shape() { var b = Body(); return b == null ? null : new List<GeometryObject> { b }; }
	}
	public class SpatialElementGeometryCalculator
	{
		public SpatialElementGeometryCalculator(Document doc, SpatialElementBoundaryOptions options) { Document = doc; Options = options; }
		public SpatialElementGeometryCalculator(Document doc) : this(doc, new SpatialElementBoundaryOptions()) { }
		public Document Document { get; }
		public SpatialElementBoundaryOptions Options { get; }
		public static bool CanCalculateGeometry(SpatialElement spatial) => spatial != null && spatial.Body() != null;
		public SpatialElementGeometryResults CalculateSpatialElementGeometry(SpatialElement spatial)
		{
			var solid = spatial.Body() ?? throw new Exceptions.InvalidOperationException("The spatial element is not enclosed or has no height.");
			return new SpatialElementGeometryResults(spatial, solid);
		}
	}
	public enum SubfaceType { Top, Bottom, Side }
	public class LinkElementId
	{
		internal LinkElementId(ElementId host) { HostElementId = host; }
		public ElementId HostElementId { get; }
	}
	public class SpatialElementBoundarySubface
	{
		readonly Face face;
		internal SpatialElementBoundarySubface(Face face, SubfaceType type, ElementId bounding) { this.face = face; SubfaceType = type; SpatialBoundaryElement = new LinkElementId(bounding); }
		public SubfaceType SubfaceType { get; }
		public LinkElementId SpatialBoundaryElement { get; }
		public Face GetSubface() => face;
		/// <summary>
		/// Both getters return the whole face, and GetBoundaryFaceInfo gives one subface per face,
		/// unlike Revit, where a face bounded by several elements splits into a subface for each.
		/// </summary>
		public Face GetSpatialElementFace() => face;
	}
	public class SpatialElementGeometryResults
	{
		readonly SpatialElement spatial; readonly Solid solid;
		internal SpatialElementGeometryResults(SpatialElement s, Solid solid) { spatial = s; this.solid = solid; }
		public Solid GetGeometry() => solid;
		/// <summary>Top and bottom faces have no bounding element here; a side face is bounded by the element of the boundary segment it stands on.</summary>
		public IList<SpatialElementBoundarySubface> GetBoundaryFaceInfo(Face face)
		{
			var r = new List<SpatialElementBoundarySubface>();
			if (face == null) return r;
			var n = face.ComputeNormal(new UV(0, 0));
			if (n.Z > 0.5) { r.Add(new SpatialElementBoundarySubface(face, SubfaceType.Top, ElementId.InvalidElementId)); return r; }
			if (n.Z < -0.5) { r.Add(new SpatialElementBoundarySubface(face, SubfaceType.Bottom, ElementId.InvalidElementId)); return r; }
			var c = Shapes.Center(face);
			var seg = spatial.GetBoundarySegments(null).SelectMany(l => l)
				.OrderBy(s => { var p = s.GetCurve().Project(new XYZ(c.X, c.Y, s.GetCurve().GetEndPoint(0).Z)); return p == null ? double.MaxValue : p.Distance; }).FirstOrDefault();
			r.Add(new SpatialElementBoundarySubface(face, SubfaceType.Side, seg?.ElementId ?? ElementId.InvalidElementId));
			return r;
		}
	}
}
namespace Autodesk.Revit.DB.Architecture
{
	public class Room : SpatialElement
	{
		/// <summary>A room on a level bounded by loops of segments (first loop the outer one), of the given unbounded height.</summary>
		public Room(Document doc, Level level, IList<IList<BoundarySegment>> boundary, double unboundedHeight) : base(doc, level, boundary)
		{
			UnboundedHeight = unboundedHeight; Category = doc.GetCategory(BuiltInCategory.OST_Rooms);
		}
		public double UnboundedHeight { get; set; }
		public Level UpperLimit { get; set; }
		internal override double ShapeHeight => (UpperLimit?.Elevation ?? (Level?.Elevation ?? 0) + UnboundedHeight) - Bottom;
		protected override Parameter BuiltInParameterFor(BuiltInParameter bip) =>
			bip == BuiltInParameter.ROOM_LOWER_OFFSET ? Bind("Base Offset", StorageType.Double, bip, () => BaseOffset, v => BaseOffset = (double)v)
			: bip == BuiltInParameter.ROOM_NUMBER ? Bind("Number", StorageType.String, bip, () => Number, v => Number = (string)v) : base.BuiltInParameterFor(bip);
		public double Volume => Area * ShapeHeight;
		public GeometryElement ClosedShell => get_Geometry(new Options());
		public bool IsPointInRoom(XYZ p)
		{
			if (Boundary.Count == 0 || p.Z < Bottom - 1e-9 || p.Z > Bottom + ShapeHeight + 1e-9) return false;
			var polys = Polygons;
			return Shapes.InPolygon(polys[0], p.X, p.Y) && !polys.Skip(1).Any(h => Shapes.InPolygon(h, p.X, p.Y));
		}
	}
}
