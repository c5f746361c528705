/*
 * Holds global tuning values, file paths and display settings as static members, and fills them
 * from a text file in Init. Doubles sit in private s_ fields behind public static properties,
 * while paths, colours and integers are public static fields. Init finds either kind by name
 * through reflection and parses the text to the member's type. Until Init sets a member it keeps
 * its default: 0 for numbers, null for strings and colours.
 */
namespace Alviria.Revit.Utils;

public class Configuration
{
	/// <summary>
	/// Init searches only public members, so a line naming a private s_ field is ignored; the
	/// property name must be used instead.
	/// </summary>
	private static double s_AnalyticalLevelTolerance;

	private static double s_RoomHeightRatio;

	private static double s_WindowTauCoefRatio;

	private static double s_WindowSillElevation_Lz;

	private static double s_WindowBoundaryOffset_B0;

	private static double s_WindowDefaultReflectanceCoef;

	private static double s_SlopedWallDetection_dZ;

	private static double s_CurtainWallPanelRelativeRoomSearchDistance;

	private static double s_CurtainWallPanelGroupAlgorithmParam_dW;

	private static double s_CurtainWallPanelGroupAlgorithmParam_dH;

	private static double s_CurtainWallPanelGroupAlgorithmParam_dU;

	private static double s_CurtainWallPanelGroupAlgorithmParam_dV;

	private static double s_FlatContourBuilder_Pw;

	private static double s_FlatContourBuilder_Ml;

	private static double s_FlatMaxDoorFrameWidth;

	private static double s_FlatDoorFrameBoundaryOffset;

	private static double s_PointsEqualityTolerance;

	private static double s_RoomSeparatorMinLength;

	public static string MaterialsFilepath;

	public static string ClassificatorFilepath;

	public static Autodesk.Revit.DB.Color PropertyObjectBrush;

	public static Autodesk.Revit.DB.Color PropertyObjectPen;

	public static int PropertyObjectTransparency;

	public static int PropertyObjectLineWeight;

	public static double AnalyticalLevelTolerance
	{
		get
		{
			return s_AnalyticalLevelTolerance;
		}
		set
		{
			s_AnalyticalLevelTolerance = value;
		}
	}

	public static double RoomHeightRatio
	{
		get
		{
			return s_RoomHeightRatio;
		}
		set
		{
			s_RoomHeightRatio = value;
		}
	}

	public static double WindowTauCoefRatio
	{
		get
		{
			return s_WindowTauCoefRatio;
		}
		set
		{
			s_WindowTauCoefRatio = value;
		}
	}

	public static double WindowSillElevation_Lz
	{
		get
		{
			return s_WindowSillElevation_Lz;
		}
		set
		{
			s_WindowSillElevation_Lz = value;
		}
	}

	public static double WindowBoundaryOffset_B0
	{
		get
		{
			return s_WindowBoundaryOffset_B0;
		}
		set
		{
			s_WindowBoundaryOffset_B0 = value;
		}
	}

	public static double WindowDefaultReflectanceCoef
	{
		get
		{
			return s_WindowDefaultReflectanceCoef;
		}
		set
		{
			s_WindowDefaultReflectanceCoef = value;
		}
	}

	public static double SlopedWallDetection_dZ
	{
		get
		{
			return s_SlopedWallDetection_dZ;
		}
		set
		{
			s_SlopedWallDetection_dZ = value;
		}
	}

	public static double CurtainWallPanelRelativeRoomSearchDistance
	{
		get
		{
			return s_CurtainWallPanelRelativeRoomSearchDistance;
		}
		set
		{
			s_CurtainWallPanelRelativeRoomSearchDistance = value;
		}
	}

	public static double CurtainWallPanelGroupAlgorithmParam_dW
	{
		get
		{
			return s_CurtainWallPanelGroupAlgorithmParam_dW;
		}
		set
		{
			s_CurtainWallPanelGroupAlgorithmParam_dW = value;
		}
	}

	public static double CurtainWallPanelGroupAlgorithmParam_dH
	{
		get
		{
			return s_CurtainWallPanelGroupAlgorithmParam_dH;
		}
		set
		{
			s_CurtainWallPanelGroupAlgorithmParam_dH = value;
		}
	}

	public static double CurtainWallPanelGroupAlgorithmParam_dU
	{
		get
		{
			return s_CurtainWallPanelGroupAlgorithmParam_dU;
		}
		set
		{
			s_CurtainWallPanelGroupAlgorithmParam_dU = value;
		}
	}

	public static double CurtainWallPanelGroupAlgorithmParam_dV
	{
		get
		{
			return s_CurtainWallPanelGroupAlgorithmParam_dV;
		}
		set
		{
			s_CurtainWallPanelGroupAlgorithmParam_dV = value;
		}
	}

	public static double FlatContourBuilder_Pw
	{
		get
		{
			return s_FlatContourBuilder_Pw;
		}
		set
		{
			s_FlatContourBuilder_Pw = value;
		}
	}

	public static double FlatContourBuilder_Ml
	{
		get
		{
			return s_FlatContourBuilder_Ml;
		}
		set
		{
			s_FlatContourBuilder_Ml = value;
		}
	}

	public static double FlatMaxDoorFrameWidth
	{
		get
		{
			return s_FlatMaxDoorFrameWidth;
		}
		set
		{
			s_FlatMaxDoorFrameWidth = value;
		}
	}

	public static double FlatDoorFrameBoundaryOffset
	{
		get
		{
			return s_FlatDoorFrameBoundaryOffset;
		}
		set
		{
			s_FlatDoorFrameBoundaryOffset = value;
		}
	}

	public static double PointsEqualityTolerance
	{
		get
		{
			return s_PointsEqualityTolerance;
		}
		set
		{
			s_PointsEqualityTolerance = value;
		}
	}

	public static double RoomSeparatorMinLength
	{
		get
		{
			return s_RoomSeparatorMinLength;
		}
		set
		{
			s_RoomSeparatorMinLength = value;
		}
	}

	// cfg.txt: "Name = value" lines ('#' comments); Name is a static member below, paths are relative to the file,
	// colours are "r g b".
	public static void Init(string path)
	{
		// A missing file is not an error; all members keep their current values.
		if (!System.IO.File.Exists(path))
			return;
		var inv = System.Globalization.CultureInfo.InvariantCulture;
		foreach (string raw in System.IO.File.ReadAllLines(path))
		{
			// Everything after the first '#' is dropped, so a line starting with '#' becomes empty
			// and is skipped.
			string line = raw.Split('#')[0];
			int eq = line.IndexOf('=');
			// Skips lines without '=' and lines beginning with '='. Only the first '=' divides the
			// line, so the value may contain more of them.
			if (eq <= 0)
				continue;
			string name = line.Substring(0, eq).Trim(), value = line.Substring(eq + 1).Trim();
			var flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static;
			// Matching is case-sensitive, and a property wins over a field of the same name. An
			// unknown name leaves type null, and the line is skipped.
			var prop = typeof(Configuration).GetProperty(name, flags);
			var field = typeof(Configuration).GetField(name, flags);
			System.Type type = prop != null ? prop.PropertyType : field?.FieldType;
			object v;
			// Invariant culture makes "0.25" parse the same under every machine locale; malformed
			// text throws and stops reading the remaining lines.
			if (type == typeof(double)) v = double.Parse(value, inv);
			else if (type == typeof(int)) v = int.Parse(value, inv);
			else if (type == typeof(string)) v = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path)), value);
			else if (type == typeof(Autodesk.Revit.DB.Color))
			{
				// "200, 120 40" gives red 200, green 120 and blue 40. Fewer than three parts
				// throws IndexOutOfRangeException, and a part above 255 throws OverflowException.
				string[] c = value.Split(new[] { ' ', '\t', ',' }, System.StringSplitOptions.RemoveEmptyEntries);
				v = new Autodesk.Revit.DB.Color(byte.Parse(c[0]), byte.Parse(c[1]), byte.Parse(c[2]));
			}
			else continue;
			// Statics are set with a null target; members of types other than double, int, string
			// and Color never reach here because their lines were skipped.
			if (prop != null) prop.SetValue(null, v); else field.SetValue(null, v);
		}
	}
}
