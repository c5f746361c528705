/*
 * Holds the settings of a fire analysis model: geometry and room filters, tolerances, phase and
 * property type ids, and the source of the calculation parameters.
 */
namespace Alviria.Revit.Analysis
{
    public class FireModelParameters : AnalyticalModelParameters
    {
        public bool UnusualDoorsGeometry { get; set; }
        public bool UnusualWindowsGeometry { get; set; }
        public bool IncludeWindows { get; set; }
        public bool IgnoreUnplacedRooms { get; set; }
        public bool IgnoreUnboundedRooms { get; set; }
        public double OpeningsTolerance { get; set; }
        public double RoomsIntersectionAreaTolerance { get; set; }
        public double RoomsIntersectionVolumeTolerance { get; set; }
        public double StairsTolerance { get; set; }
        public int PropertiesTypeId { get; set; }
        public int CreationPhaseId { get; set; }
        public int DemolitionPhaseId { get; set; }
        public int SubTypeId { get; set; }
        public CalculationParametersType CalculationParametersType { get; set; }

        /// <summary>
        /// Defaults: fire model type, windows included, property type and both phase ids -1,
        /// subtype 1, default calculation parameters; the other flags stay false and the tolerances
        /// 0 until set.
        /// </summary>
        public FireModelParameters()
        {
            TypeId = AnalyticalModelTypes.AMT_FireAnalyticalModel;
            IncludeWindows = true;
            PropertiesTypeId = -1;
            CreationPhaseId = -1;
            DemolitionPhaseId = -1;
            SubTypeId = 1;
            CalculationParametersType = CalculationParametersType.CPT_DEFAULT;
        }
    }
}
