/*
 * Numbered failure codes for object creation. L100 is fixed at 100 and each later member counts up
 * by one, so L114_WindowFrameCreationFailed is 114.
 */
namespace Alviria.Revit.Utils
{
    public enum ErrorCodes
    {
        L100_GroupCreationFailed = 100, L101_MaterialsCreationFailed, L102_ExternalShellObjectCreationFailed, L103_GroupNotFound,
        L104_ShadingObjectCreationFailed, L105_DoorCreationFailed, L106_DoorGeometryCreationFailed, L107_WindowCreationFailed,
        L108_WindowGeometryCreationFailed, L109_RunCreationFailed, L110_LandingCreationFailed, L111_RoomCreationFailed,
        L112_FlatCreationFailed, L113_FlatsCreationFailed, L114_WindowFrameCreationFailed
    }
}
