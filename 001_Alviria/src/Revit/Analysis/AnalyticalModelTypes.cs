/*
 * Model kind codes spaced by 100; a model of type 100 looks up its door material under 107.
 */
namespace Alviria.Revit.Analysis
{
    public enum AnalyticalModelTypes
    {
        AMT_UnknownAnalyticalModel = 0,
        AMT_LightingAnalyticalModel = 100,
        AMT_FireAnalyticalModel = 200,
        AMT_MassesAnalyticalModel = 300
    }
}
