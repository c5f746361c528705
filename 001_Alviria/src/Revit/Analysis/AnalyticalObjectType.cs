/*
 * Numbers the kinds of analytical objects and maps each kind to its display label.
 */
namespace Alviria.Revit.Analysis
{
    // Material ids of a model are its TypeId plus these values (door 7, door frame 8).
    public enum AnalyticalObjectType
    {
        /// <summary>
        /// Members without a value count up from the one before: AOT_Room is 1 and AOT_FlatCeiling
        /// is 6, so the explicit door value 7 continues the run without a gap.
        /// </summary>
        AOT_None = 0, AOT_Room, AOT_RoomShell, AOT_RoomCeiling, AOT_Flat, AOT_FlatShell, AOT_FlatCeiling,
        /// <summary>
        /// AOT_Window takes 9 and the count runs on to AOT_WindowGlass at 22; these numbers are
        /// stored as the ObjectType property and cast back on reload, so inserting a member here
        /// would renumber every later kind.
        /// </summary>
        AOT_Door = 7, AOT_DoorFrame = 8, AOT_Window, AOT_WindowFrame, AOT_Opening, AOT_Stair, AOT_StairsRun, AOT_StairsLanding,
        AOT_ExternalShellObject, AOT_ShadingObject, AOT_Other, AOT_RoomDivider, AOT_PropertyObject, AOT_Railing, AOT_CropBox, AOT_WindowGlass
    }

    public static class AnalyticalObjectTypeString
    {
        /// <summary>
        /// Looks up the label for a kind with one switch.
        /// </summary>
        public static string GetString(AnalyticalObjectType type)
        {
            switch (type)
            {
                case AnalyticalObjectType.AOT_Room: return StringConstants.AnalyticalObjectType_Room;
                case AnalyticalObjectType.AOT_RoomShell: return StringConstants.AnalyticalObjectType_RoomShell;
                // Room ceilings reuse the default room ceilings group name instead of an
                // AnalyticalObjectType_ label.
                case AnalyticalObjectType.AOT_RoomCeiling: return StringConstants.DefaultRoomCeilingsGroupName;
                case AnalyticalObjectType.AOT_Flat: return StringConstants.AnalyticalObjectType_Flat;
                case AnalyticalObjectType.AOT_FlatShell: return StringConstants.AnalyticalObjectType_FlatShell;
                case AnalyticalObjectType.AOT_FlatCeiling: return StringConstants.AnalyticalObjectType_FlatCeiling;
                case AnalyticalObjectType.AOT_Door: return StringConstants.AnalyticalObjectType_Door;
                case AnalyticalObjectType.AOT_DoorFrame: return StringConstants.AnalyticalObjectType_DoorFrame;
                // Window glass shares the window label.
                case AnalyticalObjectType.AOT_Window: case AnalyticalObjectType.AOT_WindowGlass: return StringConstants.AnalyticalObjectType_Window;
                case AnalyticalObjectType.AOT_WindowFrame: return StringConstants.AnalyticalObjectType_WindowFrame;
                case AnalyticalObjectType.AOT_Opening: return StringConstants.AnalyticalObjectType_Opening;
                case AnalyticalObjectType.AOT_Stair: return StringConstants.AnalyticalObjectType_Stair;
                case AnalyticalObjectType.AOT_StairsRun: return StringConstants.AnalyticalObjectType_StairsRun;
                case AnalyticalObjectType.AOT_StairsLanding: return StringConstants.AnalyticalObjectType_StairsLanding;
                case AnalyticalObjectType.AOT_ExternalShellObject: return StringConstants.AnalyticalObjectType_ExternalShellObject;
                case AnalyticalObjectType.AOT_ShadingObject: return StringConstants.AnalyticalObjectType_ShadingObject;
                case AnalyticalObjectType.AOT_Other: return StringConstants.AnalyticalObjectType_Other;
                case AnalyticalObjectType.AOT_RoomDivider: return StringConstants.AnalyticalObjectType_RoomsDivider;
                case AnalyticalObjectType.AOT_PropertyObject: return StringConstants.AnalyticalObjectType_PropertyObject;
                case AnalyticalObjectType.AOT_Railing: return StringConstants.AnalyticalObjectType_Railing;
                case AnalyticalObjectType.AOT_CropBox: return StringConstants.AnalyticalObjectType_CropBox;
                // AOT_None, and any integer cast to the enum that matches no case, fall back to
                // the None label.
                default: return StringConstants.AnalyticalObjectType_None;
            }
        }
    }
}
