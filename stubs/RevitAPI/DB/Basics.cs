// Stand-in for the Revit API (not the host's code): element types, families, levels, phases, project info, materials, colours, sketch planes, model curves.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace Autodesk.Revit.DB
{
	public class ElementType : Element
	{
		public ElementType(Document doc, string name) : base(doc) { Name = name; }
	}
	public class Family : Element
	{
		Document familyDocument;
		public Family(Document doc, string name, BuiltInCategory category) : base(doc) { Name = name; FamilyCategory = doc.GetCategory(category); }
		internal Category FamilyCategory { get; }
		/// <summary>The family's own document (its definition elements), opened by Document.EditFamily.</summary>
		internal Document FamilyDocument => familyDocument?.IsValidObject == true ? familyDocument : (familyDocument = CreateFamilyDocument());
		// a door family holds its panel (a box 50 mm thick in the wall's middle, sized by its first type), in family coordinates
		Document CreateFamilyDocument()
		{
			var fd = new Document(Name) { IsFamilyDocument = true };
			var s = Document.AllElements.OfType<FamilySymbol>().FirstOrDefault(f => f.Family == this);
			if (s != null && FamilyCategory?.BuiltInCategory == BuiltInCategory.OST_Doors)
				new FamilyGeometry(fd, BuiltInCategory.OST_DoorsPanel, Shapes.Box(new XYZ(-s.Width / 2, -0.082, 0), XYZ.BasisX, s.Width, XYZ.BasisY, 0.164, XYZ.BasisZ, s.Height));
			return fd;
		}
	}
	/// <summary>A solid of a family's definition (e.g. a door panel) in a family document.</summary>
	internal class FamilyGeometry : Element
	{
		readonly Solid solid;
		internal FamilyGeometry(Document fd, BuiltInCategory category, Solid s) : base(fd) { Category = fd.GetCategory(category); solid = s; }
		internal override IList<GeometryObject> Shape() => new List<GeometryObject> { solid };
	}
	public class FamilySymbol : ElementType
	{
		/// <summary>
		/// FamilySymbol has no public constructor in Revit, and its size is read through
		/// parameters, not through Width and Height properties. Here a test builds the symbol with
		/// its size, and window symbols also get a Glass material.
		/// </summary>
		public FamilySymbol(Family family, string name, double width, double height) : base(family.Document, name)
		{
			Family = family; Category = family.FamilyCategory; Width = width; Height = height;
			if (Category?.BuiltInCategory == BuiltInCategory.OST_Windows) GlassMaterialId = GlassMaterial(Document);
		}
		public Family Family { get; }
		/// <summary>A window's glazing material (a material whose appearance has a glazing reflectance); invalid for other types.</summary>
		internal ElementId GlassMaterialId { get; } = ElementId.InvalidElementId;
		static ElementId GlassMaterial(Document doc)
		{
			var m = doc.AllElements.OfType<Material>().FirstOrDefault(x => x.Name == "Glass");
			if (m != null) return m.Id;
			m = (Material)doc.GetElement(Material.Create(doc, "Glass"));
			m.AppearanceAssetId = new AppearanceAssetElement(doc, "Glass", new Visual.Asset("Glass", new[] { new Visual.AssetProperty("glazing_reflectance", 0.08) })).Id;
			m.Transparency = 80;
			return m.Id;
		}
		/// <summary>Rough opening size (feet).</summary>
		public double Width { get; set; }
		public double Height { get; set; }
		protected override Parameter BuiltInParameterFor(BuiltInParameter bip)
		{
			switch (bip)
			{
				case BuiltInParameter.DOOR_WIDTH: case BuiltInParameter.WINDOW_WIDTH: case BuiltInParameter.FAMILY_ROUGH_WIDTH_PARAM:
					return Bind("Width", StorageType.Double, bip, () => Width, v => Width = (double)v);
				case BuiltInParameter.DOOR_HEIGHT: case BuiltInParameter.WINDOW_HEIGHT: case BuiltInParameter.FAMILY_ROUGH_HEIGHT_PARAM:
					return Bind("Height", StorageType.Double, bip, () => Height, v => Height = (double)v);
				case BuiltInParameter.WINDOW_TYPE_ID: return AddParameter("Type Mark", StorageType.String, bip);
			}
			return base.BuiltInParameterFor(bip);
		}
	}
	public class Level : Element
	{
		Level(Document doc, double elevation) : base(doc) { Elevation = elevation; Name = "Level " + Id; Category = doc.GetCategory(BuiltInCategory.OST_Levels); }
		public static Level Create(Document doc, double elevation) => new Level(doc, elevation);
		public double Elevation { get; set; }
		internal bool IsBuildingStory { get; set; } = true;
		protected override Parameter BuiltInParameterFor(BuiltInParameter bip) => bip == BuiltInParameter.LEVEL_IS_BUILDING_STORY
			? Bind("Building Story", StorageType.Integer, bip, () => IsBuildingStory ? 1 : 0, v => IsBuildingStory = (int)v != 0) : base.BuiltInParameterFor(bip);
	}
	public class Phase : Element
	{
		public Phase(Document doc, string name) : base(doc) { Name = name; Category = doc.GetCategory(BuiltInCategory.OST_Phases); }
	}
	public class PhaseArray : IEnumerable<Phase>
	{
		readonly List<Phase> items;
		internal PhaseArray(IEnumerable<Phase> p) { items = p.ToList(); }
		public int Size => items.Count;
		public bool IsEmpty => items.Count == 0;
		public Phase get_Item(int i) => items[i];
		public IEnumerator<Phase> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
	}
	public enum ElementOnPhaseStatus { None, Past, Existing, Demolished, New, Temporary, Future, NotApplicable }
	public class ProjectInfo : Element
	{
		internal ProjectInfo(Document doc) : base(doc) { Name = "Project Information"; Category = doc.GetCategory(BuiltInCategory.OST_ProjectInformation); }
	}
	public partial class Document
	{
		ProjectInfo projectInfo;
		public PhaseArray Phases => new PhaseArray(elements.Values.OfType<Phase>());
		public ProjectInfo ProjectInformation => projectInfo ?? (projectInfo = new ProjectInfo(this));
		/// <summary>
		/// Revit throws ArgumentNullException for a null family, and InvalidOperationException
		/// while a transaction is open. This stub throws ArgumentException for null and has no
		/// transaction rule. It also reuses the cached family document while that document stays
		/// valid.
		/// </summary>
		public Document EditFamily(Family family) => family?.FamilyDocument ?? throw new Exceptions.ArgumentException("family");
	}
	public partial class Element
	{
		int PhaseIndex(ElementId id) { var ph = Document.Phases.ToList(); return ph.FindIndex(p => p.Id == id); }
		public ElementOnPhaseStatus GetPhaseStatus(ElementId phaseId)
		{
			int p = PhaseIndex(phaseId), c = PhaseIndex(CreatedPhaseId), d = PhaseIndex(DemolishedPhaseId);
			if (p < 0) return ElementOnPhaseStatus.NotApplicable;
			if (c < 0 && CreatedPhaseId == ElementId.InvalidElementId) c = 0;
			if (c > p) return ElementOnPhaseStatus.Future;
			if (d >= 0 && d < p) return ElementOnPhaseStatus.Past;
			if (d == p) return ElementOnPhaseStatus.Demolished;
			return c == p ? ElementOnPhaseStatus.New : ElementOnPhaseStatus.Existing;
		}
	}
	public class Color
	{
		public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }
		public byte Red { get; set; }
		public byte Green { get; set; }
		public byte Blue { get; set; }
		/// <summary>
		/// IsValid is fixed at true in this stub. In Revit it is false for an uninitialized colour
		/// value.
		/// </summary>
		public bool IsValid => true;
	}
	public class Material : Element
	{
		Material(Document doc, string name) : base(doc) { Name = name; Category = doc.GetCategory(BuiltInCategory.OST_Materials); }
		public static ElementId Create(Document doc, string name)
		{
			if (new FilteredElementCollector(doc).OfClass(typeof(Material)).Any(m => m.Name == name)) throw new Exceptions.ArgumentException("The name '" + name + "' is already in use.");
			return new Material(doc, name).Id;
		}
		public Color Color { get; set; } = new Color(127, 127, 127);
		public int Transparency { get; set; }
		public int Smoothness { get; set; } = 50;
		public ElementId AppearanceAssetId { get; set; } = ElementId.InvalidElementId;
	}
	public class SketchPlane : Element
	{
		SketchPlane(Document doc, Plane plane) : base(doc) { plane_ = plane; }
		readonly Plane plane_;
		public static SketchPlane Create(Document doc, Plane plane) => new SketchPlane(doc, plane);
		public Plane GetPlane() => plane_;
	}
	public class CurveElement : Element
	{
		internal CurveElement(Document doc, Curve curve, SketchPlane plane) : base(doc) { GeometryCurve = curve; SketchPlane = plane; Location = new LocationCurve(curve); }
		public Curve GeometryCurve { get; set; }
		public SketchPlane SketchPlane { get; set; }
		internal override IList<GeometryObject> Shape() => new List<GeometryObject> { GeometryCurve };
		internal override bool IsDependentOn(Element e) => e == SketchPlane;
	}
	public class ModelCurve : CurveElement { internal ModelCurve(Document doc, Curve c, SketchPlane p) : base(doc, c, p) { } }
	public class ModelLine : ModelCurve { internal ModelLine(Document doc, Curve c, SketchPlane p) : base(doc, c, p) { } }
}
