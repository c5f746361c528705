// Stand-in for the Revit API (not the host's code): views (3D, plan), view family types, visibility and graphic overrides.
using System;
using System.Collections.Generic;
using System.Linq;
namespace Autodesk.Revit.DB
{
	public enum ViewType { Undefined, FloorPlan, CeilingPlan, Elevation, ThreeD, Schedule, DrawingSheet, DraftingView, Legend, AreaPlan, Section, Detail, Rendering, Internal }
	public enum ViewFamily { Invalid, ThreeDimensional, Walkthrough, ImageView, Schedule, FloorPlan, CeilingPlan, AreaPlan, Elevation, Section, Detail, Drafting, Legend, StructuralPlan }
	public class ViewFamilyType : ElementType
	{
		public ViewFamilyType(Document doc, string name, ViewFamily family) : base(doc, name) { ViewFamily = family; }
		public ViewFamily ViewFamily { get; }
	}
	public partial class View : Element
	{
		readonly HashSet<ElementId> hidden = new HashSet<ElementId>();
		readonly Dictionary<ElementId, OverrideGraphicSettings> overrides = new Dictionary<ElementId, OverrideGraphicSettings>();
		public View(Document document, ViewType type) : base(document) { ViewType = type; Category = document.GetCategory(BuiltInCategory.OST_Views); Name = type + " " + Id; }
		public ViewType ViewType { get; set; }
		public string Title => ViewType + ": " + Name;
		public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Coarse;
		public int DisplayStyle { get; set; }
		public ElementId PhaseId { get; set; } = ElementId.InvalidElementId;
		public virtual XYZ ForwardDirection => -XYZ.BasisZ;
		public virtual XYZ UpDirection => XYZ.BasisY;
		internal XYZ RightDirection => UpDirection.CrossProduct(-ForwardDirection).Normalize();
		internal bool IsElementHidden(ElementId id) => hidden.Contains(id);
		/// <summary>Whether the element shows in this view (not hidden).</summary>
		internal bool Shows(Element e) => !hidden.Contains(e.Id);
		public void HideElements(ICollection<ElementId> ids) { foreach (var i in ids) hidden.Add(i); }
		public void UnhideElements(ICollection<ElementId> ids) { foreach (var i in ids) hidden.Remove(i); }
		public void SetElementOverrides(ElementId id, OverrideGraphicSettings s) => overrides[id] = s;
		public OverrideGraphicSettings GetElementOverrides(ElementId id) => overrides.TryGetValue(id, out var s) ? s : new OverrideGraphicSettings();
		protected override Parameter BuiltInParameterFor(BuiltInParameter bip)
		{
			switch (bip)
			{
				case BuiltInParameter.VIEW_DETAIL_LEVEL: return Bind("Detail Level", StorageType.Integer, bip, () => (int)DetailLevel, v => DetailLevel = (ViewDetailLevel)(int)v);
				case BuiltInParameter.MODEL_GRAPHICS_STYLE: return Bind("Visual Style", StorageType.Integer, bip, () => DisplayStyle, v => DisplayStyle = (int)v);
				case BuiltInParameter.VIEW_PHASE: return Bind("Phase", StorageType.ElementId, bip, () => PhaseId, v => PhaseId = (ElementId)v);
			}
			return base.BuiltInParameterFor(bip);
		}
	}
	public class ViewOrientation3D
	{
		public ViewOrientation3D(XYZ eyePosition, XYZ upDirection, XYZ forwardDirection) { EyePosition = eyePosition; UpDirection = upDirection; ForwardDirection = forwardDirection; }
		public XYZ EyePosition { get; }
		public XYZ UpDirection { get; }
		public XYZ ForwardDirection { get; }
	}
	public partial class View3D : View
	{
		ViewOrientation3D orientation = new ViewOrientation3D(new XYZ(100, -100, 100), new XYZ(-1, 1, 2).Normalize(), new XYZ(-1, 1, -1).Normalize());
		public View3D(Document document) : base(document, ViewType.ThreeD) { }
		public static View3D CreateIsometric(Document document, ElementId viewFamilyTypeId)
		{
			if (!(document.GetElement(viewFamilyTypeId) is ViewFamilyType t) || t.ViewFamily != ViewFamily.ThreeDimensional) throw new Exceptions.ArgumentException("viewFamilyTypeId is not a 3D view family type.");
			return new View3D(document) { TypeId = viewFamilyTypeId };
		}
		public ViewOrientation3D GetOrientation() => orientation;
		public void SetOrientation(ViewOrientation3D o) => orientation = o;
		/// <summary>
		/// An empty body in this stub, unlike Revit, which saves the view's orientation.
		/// </summary>
		public void SaveOrientation() { }
		public override XYZ ForwardDirection => orientation.ForwardDirection;
		public override XYZ UpDirection => orientation.UpDirection;
	}
	public class OverrideGraphicSettings
	{
		public Color ProjectionLineColor { get; private set; }
		public Color CutLineColor { get; private set; }
		public Color SurfaceForegroundPatternColor { get; private set; }
		public Color SurfaceBackgroundPatternColor { get; private set; }
		public int Transparency { get; private set; }
		public int ProjectionLineWeight { get; private set; } = -1;
		public int CutLineWeight { get; private set; } = -1;
		public ElementId SurfaceForegroundPatternId { get; private set; } = ElementId.InvalidElementId;
		public ElementId SurfaceBackgroundPatternId { get; private set; } = ElementId.InvalidElementId;
		public ElementId CutForegroundPatternId { get; private set; } = ElementId.InvalidElementId;
		public ElementId CutBackgroundPatternId { get; private set; } = ElementId.InvalidElementId;
		public ElementId ProjectionLinePatternId { get; private set; } = ElementId.InvalidElementId;
		public ElementId CutLinePatternId { get; private set; } = ElementId.InvalidElementId;
		public OverrideGraphicSettings SetProjectionLineColor(Color c) { ProjectionLineColor = c; return this; }
		public OverrideGraphicSettings SetCutLineColor(Color c) { CutLineColor = c; return this; }
		public OverrideGraphicSettings SetSurfaceForegroundPatternColor(Color c) { SurfaceForegroundPatternColor = c; return this; }
		public OverrideGraphicSettings SetSurfaceBackgroundPatternColor(Color c) { SurfaceBackgroundPatternColor = c; return this; }
		public OverrideGraphicSettings SetSurfaceTransparency(int t) { if (t < 0 || t > 100) throw new Exceptions.ArgumentException("transparency"); Transparency = t; return this; }
		public OverrideGraphicSettings SetProjectionLineWeight(int w) { ProjectionLineWeight = w; return this; }
		public OverrideGraphicSettings SetCutLineWeight(int w) { CutLineWeight = w; return this; }
		public OverrideGraphicSettings SetSurfaceForegroundPatternId(ElementId i) { SurfaceForegroundPatternId = i; return this; }
		public OverrideGraphicSettings SetSurfaceBackgroundPatternId(ElementId i) { SurfaceBackgroundPatternId = i; return this; }
		public OverrideGraphicSettings SetCutForegroundPatternId(ElementId i) { CutForegroundPatternId = i; return this; }
		public OverrideGraphicSettings SetCutBackgroundPatternId(ElementId i) { CutBackgroundPatternId = i; return this; }
		public OverrideGraphicSettings SetProjectionLinePatternId(ElementId i) { ProjectionLinePatternId = i; return this; }
		public OverrideGraphicSettings SetCutLinePatternId(ElementId i) { CutLinePatternId = i; return this; }
	}
	public class FillPattern
	{
		public FillPattern(string name, bool solid) { Name = name; IsSolidFill = solid; }
		public string Name { get; }
		public bool IsSolidFill { get; }
	}
	public class FillPatternElement : Element
	{
		readonly FillPattern pattern;
		public FillPatternElement(Document doc, FillPattern pattern) : base(doc) { this.pattern = pattern; Name = pattern.Name; }
		public FillPattern GetFillPattern() => pattern;
	}
}
namespace Autodesk.Revit.DB
{
	public class LinePattern { public LinePattern(string name) { Name = name; } public string Name { get; } }
	public class LinePatternElement : Element
	{
		readonly LinePattern pattern;
		public LinePatternElement(Document doc, LinePattern pattern) : base(doc) { this.pattern = pattern; Name = pattern.Name; }
		public LinePattern GetLinePattern() => pattern;
		/// <summary>The solid line pattern is built in: it has its own id and no element.</summary>
		public static ElementId GetSolidPatternId() => new ElementId(-3000010);
	}
	/// <summary>A straight grid line (axis).</summary>
	public class Grid : Element
	{
		public Grid(Document doc, Curve curve, string name) : base(doc) { Curve = curve; Name = name; }
		public Curve Curve { get; }
		public bool IsCurved => !(Curve is Line);
		internal override IList<GeometryObject> Shape() => new List<GeometryObject> { Curve };
	}
}
