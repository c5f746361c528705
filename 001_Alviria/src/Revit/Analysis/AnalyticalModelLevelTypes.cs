/*
 * Level kinds; the last three names are aliases of the floor and stair landing values.
 */
namespace Alviria.Revit.Analysis
{
    public enum AnalyticalModelLevelTypes
    {
        AMLT_Floor = 0, AMLT_Ceiling = 1, AMLT_StairLanding = 2,
        ATLevel_floor = AMLT_Floor, Floor = AMLT_Floor, FloorHelper = AMLT_StairLanding
    }
}
