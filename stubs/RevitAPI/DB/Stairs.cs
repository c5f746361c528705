// Stand-in for the Revit API (not the host's code): stairs with runs and landings, multistory stairs.
using System;
using System.Collections.Generic;
using System.Linq;
namespace Autodesk.Revit.DB.Architecture
{
	public class Stairs : Element
	{
		/// <summary>Stairs from a base level up to a top level.</summary>
		public Stairs(Document doc, Level baseLevel, Level topLevel) : base(doc) { LevelId = baseLevel.Id; TopLevelId = topLevel.Id; Category = doc.GetCategory(BuiltInCategory.OST_Stairs); }
		internal ElementId TopLevelId { get; }
		public double BaseElevation => (Document.GetElement(LevelId) as Level)?.Elevation ?? 0;
		public double TopElevation => (Document.GetElement(TopLevelId) as Level)?.Elevation ?? BaseElevation;
		public double Height => TopElevation - BaseElevation;
		public ElementId MultistoryStairsId { get; internal set; } = ElementId.InvalidElementId;
		public ICollection<ElementId> GetStairsRuns() => Document.AllElements.OfType<StairsRun>().Where(r => r.StairsId == Id).Select(r => r.Id).ToList();
		public ICollection<ElementId> GetStairsLandings() => Document.AllElements.OfType<StairsLanding>().Where(r => r.StairsId == Id).Select(r => r.Id).ToList();
		internal override IList<GeometryObject> Shape()
		{
			var parts = GetStairsRuns().Concat(GetStairsLandings()).SelectMany(i => Document.GetElement(i).Shape() ?? new List<GeometryObject>()).ToList();
			return parts.Count == 0 ? null : parts;
		}
		protected override Parameter BuiltInParameterFor(BuiltInParameter bip) => bip == BuiltInParameter.STAIRS_BASE_LEVEL_PARAM
			? Bind("Base Level", StorageType.ElementId, bip, () => LevelId, v => LevelId = (ElementId)v) : base.BuiltInParameterFor(bip);
	}
	public class MultistoryStairs : Element
	{
		/// <summary>Groups stairs that repeat over several levels.</summary>
		public MultistoryStairs(Document doc, IEnumerable<Stairs> stairs) : base(doc) { Category = doc.GetCategory(BuiltInCategory.OST_Stairs); foreach (var s in stairs) s.MultistoryStairsId = Id; }
		IEnumerable<Stairs> Members => Document.AllElements.OfType<Stairs>().Where(s => s.MultistoryStairsId == Id);
		public ISet<ElementId> GetAllConnectedLevels() => new HashSet<ElementId>(Members.Select(s => s.LevelId));
		public Stairs GetStairsOnLevel(ElementId levelId) => Members.FirstOrDefault(s => s.LevelId == levelId);
	}
	public abstract class StairsComponent : Element
	{
		protected StairsComponent(Stairs stairs, BuiltInCategory category) : base(stairs.Document) { StairsId = stairs.Id; LevelId = stairs.LevelId; Category = stairs.Document.GetCategory(category); }
		internal ElementId StairsId { get; }
		public Stairs GetStairs() => (Stairs)Document.GetElement(StairsId);
		/// <summary>Elevations relative to the stairs' base.</summary>
		public double BaseElevation { get; set; }
		internal override bool IsDependentOn(Element e) => e.Id == StairsId;
		internal abstract CurveLoop Footprint();
		public CurveLoop GetFootprintBoundary() => Footprint();
		/// <summary>The components whose footprints touch this one; the end type says which end of each side meets.</summary>
		public IList<StairsComponentConnection> GetConnections()
		{
			var s = GetStairs();
			return s.GetStairsRuns().Concat(s.GetStairsLandings()).Where(i => i != Id).Select(i => (StairsComponent)Document.GetElement(i))
				.Select(o => (o, mine: EndTouching(o), theirs: o.EndTouching(this))).Where(x => x.mine.HasValue && x.theirs.HasValue)
				.Select(x => new StairsComponentConnection(x.o.Id, x.mine.Value, x.theirs.Value)).ToList();
		}
		internal virtual StairsComponentConnectionEndType? EndTouching(StairsComponent other) => Touches(other, Shapes.Points(Footprint())) ? StairsComponentConnectionEndType.ET_Landing : (StairsComponentConnectionEndType?)null;
		internal bool Touches(StairsComponent other, IList<XYZ> pts)
		{
			var poly = Shapes.Points(other.Footprint());
			return pts.Any(p => Shapes.InPolygon(poly, p.X, p.Y) || other.Footprint().Any(c => c.Project(new XYZ(p.X, p.Y, c.GetEndPoint(0).Z))?.Distance < 1e-6));
		}
	}
	public enum StairsComponentConnectionEndType { ET_Landing = 0, ET_RunStart = 1, ET_RunEnd = 2, Foot = ET_RunStart }
	public class StairsComponentConnection
	{
		internal StairsComponentConnection(ElementId peer, StairsComponentConnectionEndType mine, StairsComponentConnectionEndType theirs) { PeerElementId = peer; ConnectionType = mine; PeerConnectionType = theirs; }
		public ElementId PeerElementId { get; }
		public ElementId ElementId => PeerElementId;
		public StairsComponentConnectionEndType ConnectionType { get; }
		public StairsComponentConnectionEndType PeerConnectionType { get; }
	}
	public class StairsRun : StairsComponent
	{
		readonly Line path;
		/// <summary>A straight run along a path line (in plan), of a width, climbing from base to top elevation (relative to the stairs).</summary>
		public StairsRun(Stairs stairs, Line path, double width, double baseElevation, double topElevation) : base(stairs, BuiltInCategory.OST_StairsRuns) { this.path = path; this.width = width; BaseElevation = baseElevation; TopElevation = topElevation; }
		public double TopElevation { get; set; }
		public double Height => TopElevation - BaseElevation;
		readonly double width;
		public double Length => path.Length;
		public CurveLoop GetStairsPath() => CurveLoop.Create(new List<Curve> { path });
		internal override CurveLoop Footprint()
		{
			XYZ a = path.GetEndPoint(0), b = path.GetEndPoint(1), s = new XYZ(-path.Direction.Y, path.Direction.X, 0) * (width / 2);
			return Shapes.Loop(new[] { a - s, b - s, b + s, a + s });
		}
		internal override IList<GeometryObject> Shape() => new List<GeometryObject> { Shapes.Extrude(new[] { Footprint() }, GetStairs().BaseElevation + BaseElevation, Math.Max(Height, 1e-3)) };
		/// <summary>Start when the other touches the run's start edge (at the path start), end when it touches the end edge.</summary>
		internal override StairsComponentConnectionEndType? EndTouching(StairsComponent other)
		{
			var f = Shapes.Points(Footprint());
			if (Touches(other, new[] { (f[0] + f[3]) / 2 })) return StairsComponentConnectionEndType.ET_RunStart;
			if (Touches(other, new[] { (f[1] + f[2]) / 2 })) return StairsComponentConnectionEndType.ET_RunEnd;
			return null;
		}
	}
	public class StairsLanding : StairsComponent
	{
		readonly CurveLoop footprint;
		/// <summary>A landing of a footprint (in plan) whose top is at an elevation relative to the stairs.</summary>
		public StairsLanding(Stairs stairs, CurveLoop footprint, double baseElevation, double thickness) : base(stairs, BuiltInCategory.OST_StairsLandings) { this.footprint = footprint; BaseElevation = baseElevation; Thickness = thickness; }
		public double Thickness { get; set; }
		/// <summary>
		/// This stub gives a landing an empty path loop, unlike Revit, which returns the landing's
		/// walking path.
		/// </summary>
		public CurveLoop GetStairsPath() => CurveLoop.Create(new List<Curve>());
		internal override CurveLoop Footprint() => footprint;
		internal override IList<GeometryObject> Shape() => new List<GeometryObject> { Shapes.Extrude(new[] { footprint }, GetStairs().BaseElevation + BaseElevation - Thickness, Thickness) };
	}
	public class RailingType : ElementType
	{
		public RailingType(Document doc, string name, double topRailHeight) : base(doc, name) { TopRailHeight = topRailHeight; }
		public double TopRailHeight { get; set; }
	}
	public class Railing : Element
	{
		readonly List<Curve> path;
		/// <summary>A railing of a type along a path (in plan) on a level.</summary>
		public Railing(Document doc, IList<Curve> path, Level level, RailingType type) : base(doc) { this.path = path.ToList(); LevelId = level.Id; TypeId = type.Id; }
		public IList<Curve> GetPath() => path.ToList();
	}
}
