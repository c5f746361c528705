// Stand-in for the Revit API (not the host's code): analysis display styles and their settings records.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Analysis
{
	/// <summary>
	/// Display styles here are plain records. Each CreateAnalysisDisplayStyle overload passes its
	/// settings object, colors and legend to one private factory. That factory throws when a style
	/// with the same name is already in the document, and otherwise stores the three objects as
	/// given. The two setters replace those objects, and intermediate colors go into and out of the
	/// color settings as new lists.
	/// </summary>
	public enum AnalysisDisplayStyleColorSettingsType { GradientColor, SolidColorRanges }
	public enum AnalysisDisplayStyleVectorPosition { FromDataPoint, ToDataPoint, DataPointAtMiddle }
	public enum AnalysisDisplayStyleVectorTextType { ShowMagnitude, ShowNone }
	public enum AnalysisDisplayStyleVectorArrowheadScale { NoScaling, Length, Magnitude }

	public class AnalysisDisplayColorEntry
	{
		public Color Color { get; set; }
		public double Value { get; set; }
		public AnalysisDisplayColorEntry(Color color) { Color = color; }
		public AnalysisDisplayColorEntry(Color color, double value) { Color = color; Value = value; }
	}

	public class AnalysisDisplayColorSettings
	{
		List<AnalysisDisplayColorEntry> intermediate = new List<AnalysisDisplayColorEntry>();
		public AnalysisDisplayStyleColorSettingsType ColorSettingsType { get; set; }
		public Color MinColor { get; set; } = new Color(0, 0, 255);
		public Color MaxColor { get; set; } = new Color(255, 0, 0);
		public void SetIntermediateColors(IList<AnalysisDisplayColorEntry> colors) => intermediate = colors.ToList();
		public IList<AnalysisDisplayColorEntry> GetIntermediateColors() => intermediate.ToList();
	}

	public class AnalysisDisplayLegendSettings
	{
		public bool ShowLegend { get; set; } = true;
		public double Rounding { get; set; }
		public bool ShowUnits { get; set; } = true;
		public bool ShowDataDescription { get; set; } = true;
		public bool ShowDataName { get; set; } = true;
		public int NumberOfSteps { get; set; } = 10;
	}

	public class AnalysisDisplayColoredSurfaceSettings { public bool ShowGridLines { get; set; } public bool ShowContourLines { get; set; } public int Transparency { get; set; } }
	public class AnalysisDisplayMarkersAndTextSettings { public double MarkerSize { get; set; } = 0.003; public bool ShowText { get; set; } public double Rounding { get; set; } }
	public class AnalysisDisplayDiagramSettings { public int Transparency { get; set; } public bool OutlineOnly { get; set; } }
	public class AnalysisDisplayDeformedShapeSettings { public double MarkerSize { get; set; } public bool ShowText { get; set; } }
	public class AnalysisDisplayVectorSettings
	{
		public int ArrowLineWeight { get; set; } = 1;
		public AnalysisDisplayStyleVectorArrowheadScale ArrowheadScale { get; set; }
		public AnalysisDisplayStyleVectorPosition VectorPosition { get; set; }
		public AnalysisDisplayStyleVectorTextType TextType { get; set; }
	}

	public class AnalysisDisplayStyle : Element
	{
		public object Settings { get; private set; }
		public AnalysisDisplayColorSettings ColorSettings { get; private set; }
		public AnalysisDisplayLegendSettings LegendSettings { get; private set; }
		AnalysisDisplayStyle(Document doc, string name, object settings, AnalysisDisplayColorSettings colors, AnalysisDisplayLegendSettings legend) : base(doc)
		{ Name = name; Settings = settings; ColorSettings = colors; LegendSettings = legend; }
		static AnalysisDisplayStyle Make(Document d, string n, object s, AnalysisDisplayColorSettings c, AnalysisDisplayLegendSettings l)
		{
			if (FindByName(d, n) != ElementId.InvalidElementId) throw new Autodesk.Revit.Exceptions.ArgumentException("An analysis display style with this name already exists.");
			return new AnalysisDisplayStyle(d, n, s, c, l);
		}
		public static AnalysisDisplayStyle CreateAnalysisDisplayStyle(Document d, string n, AnalysisDisplayColoredSurfaceSettings s, AnalysisDisplayColorSettings c, AnalysisDisplayLegendSettings l) => Make(d, n, s, c, l);
		public static AnalysisDisplayStyle CreateAnalysisDisplayStyle(Document d, string n, AnalysisDisplayMarkersAndTextSettings s, AnalysisDisplayColorSettings c, AnalysisDisplayLegendSettings l) => Make(d, n, s, c, l);
		public static AnalysisDisplayStyle CreateAnalysisDisplayStyle(Document d, string n, AnalysisDisplayDiagramSettings s, AnalysisDisplayColorSettings c, AnalysisDisplayLegendSettings l) => Make(d, n, s, c, l);
		public static AnalysisDisplayStyle CreateAnalysisDisplayStyle(Document d, string n, AnalysisDisplayVectorSettings s, AnalysisDisplayColorSettings c, AnalysisDisplayLegendSettings l) => Make(d, n, s, c, l);
		public static AnalysisDisplayStyle CreateAnalysisDisplayStyle(Document d, string n, AnalysisDisplayDeformedShapeSettings s, AnalysisDisplayColorSettings c, AnalysisDisplayLegendSettings l) => Make(d, n, s, c, l);
		public static ElementId FindByName(Document d, string name) => d.AllElements.OfType<AnalysisDisplayStyle>().FirstOrDefault(s => s.Name == name)?.Id ?? ElementId.InvalidElementId;
		public void SetColorSettings(AnalysisDisplayColorSettings c) => ColorSettings = c;
		public void SetLegendSettings(AnalysisDisplayLegendSettings l) => LegendSettings = l;
	}
}
