/*
 * Integer codes for the flat-text model: object kinds for links, passes, borders, stairs, vents,
 * axes, meshes, layouts and obstacles, image formats, and several single-value settings. Each
 * value is written explicitly, so a member keeps its number if members are reordered.
 */
namespace Alviria.Revit.Ixnotec.FlatText
{
    // Object kinds of links, results and groups; the OBJ_*/Comp/OBJECT/HOLE names are the same kinds.
    public enum LinkObjectType
    {
        /// <summary>
        /// Several names share one value, so LinkObjectType.OBJ_COMP == LinkObjectType.Comp is
        /// true. ToString on a shared value may return any of its names, e.g. 2 may print as
        /// LOT_PASS, OBJ_PASS or HOLE.
        /// </summary>
        LOT_UNKNOWN = 0, OBJ_UNKNOWN = 0,
        LOT_COMP = 1, OBJ_COMP = 1, Comp = 1, OBJECT = 1,
        LOT_PASS = 2, OBJ_PASS = 2, HOLE = 2,
        /// <summary>
        /// LOT_VENTV (3), LOT_VENTH (4) and LOT_RAILING (6) have no alias, and MATERIAL (7) has
        /// only its own name.
        /// </summary>
        LOT_VENTV = 3, LOT_VENTH = 4,
        LOT_STAIR = 5, OBJ_STAIR = 5,
        LOT_RAILING = 6, MATERIAL = 7
    }
    public enum PassTypeSymbol { PTS_ROOM_PASSABLE_BORDER = 0, PTS_DOOR = 1 }
    public enum BorderSymbol { BS_WALL = 0, BS_FLOOR_EDGE_FENCING = 1 }
    public enum WallSymbol { WS_CUSTOM_WALL = 0 }
    public enum VolumeSymbol { VS_COEF = 0 }
    public enum StairTypeSymbol { STS_LANDING = 0, STS_RUN = 1 }
    public enum StairRunParamsType { SRPT_RISER_SIZE = 0, SRPT_TREAD_SIZE = 1 }
    public enum VentHoleType { VHT_VENT = 0, VHT_WINDOW = 1, VHT_GLASSED_WINDOW = 2, VHT_OPEN_FRAME = 3 }
    public enum VentGeometryType { VGT_VERTICAL_RECTANGLE = 0, VGT_FLOOR_HOLE = 1 }
    public enum LevAxeSymbol { LAS_UNKNOWN = 0, LAS_LEVEL = 1, LAS_X_AXIS = 2, LAS_Y_AXIS = 3, LAS_CUSTOM_AXIS = 4 }
    public enum AxisSymbol { AS_UNKNOWN = 0, AS_TWO_POINTS = 1, AS_POINT_AND_VECTOR = 2, AS_POINT_AND_ANGLE = 3 }
    public enum MeshType { Unknown = 0, Empty = 1, Triangle = 2, Polygon = 3, TriangleMesh = 4, IndexedFaceSet = 5 }
    /// <summary>
    /// Many enums from here on hold a single member equal to 0, which is also the default value of
    /// an unset field of that type.
    /// </summary>
    public enum BurningType { FT_BT_FORM_INDEPENDENT = 0 }
    public enum ReferenceType { RT_NO_CONTROL_VALUE_ONE = 0, RT_WITH_CONTROL_VALUE_ONE = 1 }
    public enum FireCalculationType { FCT_ALL = 0, FCT_FIRE_FACTOR_DYNAMIC = 1 }
    public enum VolumeCalculationType { VCT_AVERAGE = 0 }
    public enum TimeCalculationType { TCT_AVERAGE = 0 }
    public enum PunktType { PT_MODEL = 0, PT_OBJECT = 1 }
    public enum PunktOriginType { OT_BBOX_CENTER = 0 }
    public enum PunktAxisDirection { AD_GLOBAL = 0 }
    public enum EvacuationType { ET_SAFE = 0 }
    public enum PeopleLocationType { PLT_UNIFORM = 0 }
    public enum JobType { JT_DEFAULT = 0 }
    public enum JobDumpType { JDT_AVERAGE_RESULTS = 0 }
    public enum TSpanType { TST_ALL_TIME = 0 }
    public enum TitulItemType { FT_TTT_UNKNOWN = 0, FT_TTT_ID = 1, FT_TTT_NAME = 2, FT_TTT_VERSION = 3 }
    public enum LayoutElementType { FT_LET_FLOOR = 0, FT_LET_SECTION = 1, FT_LET_FIRE_COMPARTMENT = 2, FT_LET_FUNCTIONAL_PART = 3 }
    public enum LayoutElementDefinitionType { FT_LEDT_DIMENSIONS = 0, FT_LEDT_GROUP = 1 }
    public enum ObstTypeSymbol { OTS_RECT_PRISM_CENTER = 0, OTS_RECT_PRISM_BOTTOM_LEFT_CORNER = 1, OTS_ARBITRARY_PRISM = 2 }
    /// <summary>
    /// Both enums declare TGED_UNIDIRECTIONAL = 0, but as different types they need a cast before
    /// they can be compared.
    /// </summary>
    public enum FGraphItemEdgeDirection { TGED_UNIDIRECTIONAL = 0 }
    public enum TGraphItemEdgeDirection { TGED_UNIDIRECTIONAL = 0 }
    public enum AImgFormat { BMP = 0, GIF = 1, JPG = 2, PNG = 3, SVG = 4 }
}
