// Stand-in for the Revit API (not the host's code): built-in categories, parameters and storage types (own values).
namespace Autodesk.Revit.DB
{
	public enum BuiltInCategory
	{
		INVALID = -1, OST_DoorsGlassProjection = -3001, OST_Floors, OST_GenericModel, OST_Mass,
		OST_Rooms, OST_SWallRectOpening, OST_Stairs, OST_Walls, OST_WindowsGlassProjection, OST_Levels, OST_Views,
		OST_Materials, OST_IOSModelGroups, OST_StairsRuns, OST_StairsLandings, OST_Phases, OST_ProjectInformation,
		// values the add-in also compares as raw numbers
		OST_Doors = -2000023, OST_DoorsPanel = -2000025, OST_Windows = -2000014, OST_RoomSeparationLines = -2000066
	}
	public enum BuiltInParameter
	{
		INVALID = -1, ALL_MODEL_INSTANCE_COMMENTS = -5001, ALL_MODEL_MARK, ALL_MODEL_TYPE_MARK, DATUM_VISIBLETOTYPEVIEWS, DOOR_HEIGHT, DOOR_WIDTH,
		FAMILY_ROUGH_HEIGHT_PARAM, FAMILY_ROUGH_WIDTH_PARAM, FLOOR_HEIGHTABOVELEVEL_PARAM, LEVEL_IS_BUILDING_STORY,
		MODEL_GRAPHICS_STYLE, OPENING_COLLAR_THICKNESS, PHASE_CREATED, PHASE_DEMOLISHED, STAIRS_BASE_LEVEL_PARAM, VIEW_DETAIL_LEVEL, VIEW_PHASE,
		WINDOW_HEIGHT, WINDOW_TYPE_ID, WINDOW_WIDTH, MATERIAL_ID_PARAM,
		// values the add-in also reads as raw numbers
		FLOOR_ATTR_THICKNESS_PARAM = -1001900, ROOM_LOWER_OFFSET = -1006925, ROOM_NUMBER = -1001203
	}
	public enum StorageType { None, Integer, Double, String, ElementId }
}
