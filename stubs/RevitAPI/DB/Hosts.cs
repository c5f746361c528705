// Stand-in for the Revit API (not the host's code): walls, floors, openings and family instances (doors, windows) hosted in walls.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Architecture;
namespace Autodesk.Revit.DB
{
	public enum WallKind { Unknown = -1, Basic, Curtain, Stacked }
	public class WallType : ElementType
	{
		public WallType(Document doc, string name, double width, WallKind kind = WallKind.Basic) : base(doc, name) { Width = width; Kind = kind; }
		public double Width { get; set; }
		public WallKind Kind { get; set; }
	}
	public class HostObject : Element
	{
		public HostObject(Document doc) : base(doc) { }
		/// <summary>
		/// Only hosting links count here: includeShadows, includeEmbeddedWalls and
		/// includeSharedEmbeddedInserts are ignored, so embedded walls and shadows never appear,
		/// whereas Revit honours each flag.
		/// </summary>
		public IList<ElementId> FindInserts(bool addRectOpenings, bool includeShadows, bool includeEmbeddedWalls, bool includeSharedEmbeddedInserts) =>
			Document.AllElements.Where(e => (e is FamilyInstance f && f.Host == this) || (addRectOpenings && e is Opening o && o.Host == this)).Select(e => e.Id).ToList();
	}
	public class Wall : HostObject
	{
		Wall(Document doc, Curve curve, WallType type, Level level, double height, double offset) : base(doc)
		{
			Location = new LocationCurve(curve); WallType = type; TypeId = type.Id; LevelId = level.Id; Height = height; BaseOffset = offset;
			Category = doc.GetCategory(BuiltInCategory.OST_Walls); Name = type.Name;
		}
		/// <summary>A straight wall on a level along a line (its centre line), of the given type and unconnected height.</summary>
		public static Wall Create(Document doc, Curve curve, ElementId wallTypeId, ElementId levelId, double height, double offset, bool flip, bool structural)
		{
			// Arcs are rejected here, while Revit's Wall.Create also accepts arcs.
			if (!(curve is Line)) throw new Exceptions.ArgumentException("Only straight walls are supported.");
			// The structural flag is ignored in this stub, unlike Revit, which sets the wall's
			// structural usage from it.
			var w = new Wall(doc, curve, (WallType)doc.GetElement(wallTypeId), (Level)doc.GetElement(levelId), height, offset);
			w.Flipped = flip; return w;
		}
		public WallType WallType { get; set; }
		public double Width => WallType.Width;
		public double Height { get; set; }
		public double BaseOffset { get; set; }
		bool Flipped;
		public CurtainGrid CurtainGrid => WallType.Kind == WallKind.Curtain ? new CurtainGrid(this) : null;
		Line Axis => (Line)((LocationCurve)Location).Curve;
		double Base => ((Document.GetElement(LevelId) as Level)?.Elevation ?? 0) + BaseOffset;
		/// <summary>The exterior side: the line direction turned clockwise in plan (reversed when flipped).</summary>
		public XYZ Orientation { get { var d = Axis.Direction; var o = new XYZ(d.Y, -d.X, 0).Normalize(); return Flipped ? -o : o; } }
		internal override bool IsDependentOn(Element e) => e.Id == LevelId;
		// rectangles (along, bottom, width, height) cut by the inserts, in the wall's elevation plane
		IEnumerable<(ElementId id, double u0, double u1, double z0, double z1)> Cuts()
		{
			var a = Axis; var p0 = a.GetEndPoint(0);
			foreach (var id in FindInserts(true, false, false, false))
			{
				var e = Document.GetElement(id);
				if (e is FamilyInstance fi && fi.Symbol != null && fi.Location is LocationPoint lp)
				{
					double u = (lp.Point - p0).DotProduct(a.Direction);
					yield return (id, u - fi.Symbol.Width / 2, u + fi.Symbol.Width / 2, lp.Point.Z, lp.Point.Z + fi.Symbol.Height);
				}
				else if (e is Opening o && o.BoundaryRect != null)
				{
					double u0 = (o.BoundaryRect[0] - p0).DotProduct(a.Direction), u1 = (o.BoundaryRect[1] - p0).DotProduct(a.Direction);
					yield return (id, Math.Min(u0, u1), Math.Max(u0, u1), Math.Min(o.BoundaryRect[0].Z, o.BoundaryRect[1].Z), Math.Max(o.BoundaryRect[0].Z, o.BoundaryRect[1].Z));
				}
			}
		}
		/// <summary>The wall's elevation profile (with notches and holes for its inserts) extruded through its width.</summary>
		Solid Body()
		{
			var a = Axis; XYZ p0 = a.GetEndPoint(0), d = a.Direction, n = Orientation; double len = a.Length, b = Base, top = b + Height, eps = 1e-6;
			var start = p0 - n * (Width / 2);
			XYZ P(double u, double z) => new XYZ(start.X + d.X * u, start.Y + d.Y * u, z);
			var cuts = Cuts().Where(c => c.u1 > eps && c.u0 < len - eps && c.z1 > b + eps && c.z0 < top - eps).OrderBy(c => c.u0).ToList();
			var outer = new List<XYZ> { P(0, b) };
			var holes = new List<CurveLoop>();
			foreach (var c in cuts)
			{
				double u0 = Math.Max(c.u0, 0), u1 = Math.Min(c.u1, len), z1 = Math.Min(c.z1, top - eps);
				if (c.z0 <= b + eps) { outer.Add(P(u0, b)); outer.Add(P(u0, z1)); outer.Add(P(u1, z1)); outer.Add(P(u1, b)); }
				else holes.Add(Shapes.Loop(new[] { P(u0, c.z0), P(u0, z1), P(u1, z1), P(u1, c.z0) }));
			}
			outer.Add(P(len, b)); outer.Add(P(len, top)); outer.Add(P(0, top));
			var pts = outer.Where((p, i) => i == 0 || !p.IsAlmostEqualTo(outer[i - 1])).ToList();
			var loops = new List<CurveLoop> { Shapes.Loop(pts) }; loops.AddRange(holes);
			return GeometryCreationUtilities.CreateExtrusionGeometry(loops, n, Width);
		}
		internal override IList<GeometryObject> Shape() => new List<GeometryObject> { Body() };
		internal override ICollection<ElementId> Generators(GeometryObject o)
		{
			var r = new List<ElementId>();
			if (!(o is Face f)) return r;
			var a = Axis; XYZ p0 = a.GetEndPoint(0); var c = Shapes.Center(f);
			if (f is PlanarFace pf && Math.Abs(pf.FaceNormal.DotProduct(Orientation)) > 0.999) return r;
			double u = (c - p0).DotProduct(a.Direction), eps = 1e-6;
			foreach (var cut in Cuts())
				if (u >= cut.u0 - eps && u <= cut.u1 + eps && c.Z >= cut.z0 - eps && c.Z <= cut.z1 + eps) r.Add(cut.id);
			return r;
		}
	}
	public class CurtainGrid
	{
		readonly Wall wall;
		internal CurtainGrid(Wall w) { wall = w; }
		public ICollection<ElementId> GetPanelIds() => wall.Document.AllElements.OfType<Panel>().Where(p => p.Host == wall).Select(p => p.Id).ToList();
	}
	/// <summary>A panel of a curtain wall (its symbol's width x height at a point of the wall).</summary>
	public class Panel : FamilyInstance { public Panel(Document doc, FamilySymbol symbol, XYZ point, Wall host, Level level) : base(doc, symbol, point, host, level) { } }
	public class Floor : HostObject
	{
		/// <summary>
		/// Floors are built directly here, while Revit creates them through Floor.Create and has no
		/// public Floor constructor.
		/// </summary>
		public Floor(Document doc, IList<CurveLoop> profile, Level level, double thickness) : base(doc) { Profile = profile; LevelId = level.Id; Thickness = thickness; Category = doc.GetCategory(BuiltInCategory.OST_Floors); }
		public IList<CurveLoop> Profile { get; }
		public double Thickness { get; set; }
		public double HeightOffset { get; set; }
		double Top => ((Document.GetElement(LevelId) as Level)?.Elevation ?? 0) + HeightOffset;
		internal override IList<GeometryObject> Shape() => new List<GeometryObject> { Shapes.Extrude(Profile, Top - Thickness, Thickness) };
		protected override Parameter BuiltInParameterFor(BuiltInParameter bip)
		{
			if (bip == BuiltInParameter.FLOOR_ATTR_THICKNESS_PARAM) return Bind("Thickness", StorageType.Double, bip, () => Thickness, null);
			if (bip == BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM) return Bind("Height Offset From Level", StorageType.Double, bip, () => HeightOffset, v => HeightOffset = (double)v);
			return base.BuiltInParameterFor(bip);
		}
	}
	public class Opening : Element
	{
		/// <summary>A rectangular opening cut in a wall between two opposite corners.</summary>
		public Opening(Document doc, Wall host, XYZ corner0, XYZ corner1) : base(doc) { Host = host; BoundaryRect = new List<XYZ> { corner0, corner1 }; IsRectBoundary = true; Category = doc.GetCategory(BuiltInCategory.OST_SWallRectOpening); LevelId = host.LevelId; }
		public Element Host { get; }
		public IList<XYZ> BoundaryRect { get; }
		public bool IsRectBoundary { get; }
		internal override bool IsDependentOn(Element e) => e == Host;
		internal override IList<GeometryObject> Shape()
		{
			if (!(Host is Wall w) || !(w.Location is LocationCurve lc)) return null;
			var d = ((Line)lc.Curve).Direction; XYZ a = BoundaryRect[0], b = BoundaryRect[1];
			double len = (b - a).DotProduct(d); var n = w.Orientation;
			var o = new XYZ(a.X, a.Y, Math.Min(a.Z, b.Z)) - n * (w.Width / 2);
			return new List<GeometryObject> { Shapes.Box(len >= 0 ? o : o + d * len, d, Math.Abs(len), XYZ.BasisZ, Math.Abs(b.Z - a.Z), n, w.Width) };
		}
	}
	public class FamilyInstance : Element
	{
		XYZ facing;
		/// <summary>A door or window of the given type at a point (centre of its sill line) in a wall, on a level.</summary>
		public FamilyInstance(Document doc, FamilySymbol symbol, XYZ point, Element host, Level level) : base(doc)
		{
			Symbol = symbol; TypeId = symbol.Id; Host = host; LevelId = level?.Id ?? host?.LevelId ?? ElementId.InvalidElementId;
			Location = new LocationPoint(point); Category = symbol.Category; Name = symbol.Name;
		}
		public FamilySymbol Symbol { get; set; }
		public Element Host { get; set; }
		public FamilyInstance SuperComponent { get; set; }
		public ICollection<ElementId> GetSubComponentIds() => Document.AllElements.OfType<FamilyInstance>().Where(f => f.SuperComponent == this).Select(f => f.Id).ToList();
		/// <summary>
		/// Settable in this stub, whereas Revit's FacingOrientation is read-only and changes only
		/// by flipping the instance.
		/// </summary>
		public XYZ FacingOrientation { get => facing ?? (Host as Wall)?.Orientation ?? XYZ.BasisY; set => facing = value; }
		XYZ HandOrientation => FacingOrientation.CrossProduct(XYZ.BasisZ).Negate().Normalize();
		XYZ Point => ((LocationPoint)Location).Point;
		double Depth => (Host as Wall)?.Width ?? 0.5;
		internal override bool IsDependentOn(Element e) => e == Host || e == Symbol || e == SuperComponent;
		public Transform GetTotalTransform() => new Transform(Transform.Identity) { Origin = Point, BasisX = HandOrientation, BasisY = FacingOrientation, BasisZ = XYZ.BasisZ };
		public Transform GetTransform() => GetTotalTransform();
		Room RoomAt(double side, ElementId phaseId)
		{
			var p = Point + FacingOrientation * (side * (Depth / 2 + 0.5)) + XYZ.BasisZ * 0.5;
			return Document.AllElements.OfType<Room>().FirstOrDefault(r => (phaseId == null || r.GetPhaseStatus(phaseId) != ElementOnPhaseStatus.Future) && r.IsPointInRoom(p));
		}
		/// <summary>ToRoom lies on the facing side, FromRoom on the other.</summary>
		public Room ToRoom => RoomAt(1, null);
		public Room FromRoom => RoomAt(-1, null);
		public Room Room => RoomAt(0, null);
		public Room get_ToRoom(Phase phase) => RoomAt(1, phase?.Id);
		public Room get_FromRoom(Phase phase) => RoomAt(-1, phase?.Id);
		/// <summary>The symbol's box (width x wall depth x height), local to the instance; a window adds its glass pane (10 mm, 50 mm in from the box).</summary>
		internal override IList<GeometryObject> Shape()
		{
			if (Symbol == null) return null;
			// The geometry is a plain box sized from the symbol, not the family's modelled
			// geometry as in Revit.
			var local = new List<GeometryObject> { Shapes.Box(new XYZ(-Symbol.Width / 2, -Depth / 2, 0), XYZ.BasisX, Symbol.Width, XYZ.BasisY, Depth, XYZ.BasisZ, Symbol.Height) };
			if (Symbol.GlassMaterialId != ElementId.InvalidElementId)
				local.Add(Shapes.Box(new XYZ(-Symbol.Width / 2 + 0.164, -0.016, 0.164), XYZ.BasisX, Symbol.Width - 0.328, XYZ.BasisY, 0.033, XYZ.BasisZ, Symbol.Height - 0.328, Symbol.GlassMaterialId));
			return new List<GeometryObject> { new GeometryInstance(new GeometryElement(local), GetTotalTransform()) };
		}
		protected override Parameter BuiltInParameterFor(BuiltInParameter bip) => bip == BuiltInParameter.DOOR_WIDTH || bip == BuiltInParameter.DOOR_HEIGHT || bip == BuiltInParameter.WINDOW_WIDTH || bip == BuiltInParameter.WINDOW_HEIGHT
			? Symbol?.get_Parameter(bip) : base.BuiltInParameterFor(bip);
	}
}
