/*
 * Small code sets for analytical models: where room geometry comes from (room, shell or ceiling),
 * the subtypes of external shell objects, and the roles of lighting shell objects.
 */
namespace Alviria.Revit.Analysis
{
    public enum AnalyticalRoomGeometryType
    {
        ARGT_FromRoom = 0, ARGT_FromShell = 1, ARGT_FromCeiling = 2
    }

    public enum AnalyticalExternallShellObjectSubType
    {
        AESOST_Custom = 0, AESOST_VerticalWall = 1, AESOST_SlopedWall = 2
    }

    public enum LightingAnalyticalModelExternalShellObjectType
    {
        LAMESOT_Unknown = 0, LAMESOT_Visible = 1, LAMESOT_Main = 2, LAMESOT_Addition = 3
    }
}
