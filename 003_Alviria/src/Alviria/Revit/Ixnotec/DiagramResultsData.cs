/*
 * Writes scalar results into the display service for the active view: one storage per linked Revit
 * element, filled with a time series at each value point.
 */
using System.Collections.Generic;
using System.Collections;

using Autodesk.Revit.DB;
using Alviria.Revit.Ixnotec.FlatText;
using IVList = System.Collections.Generic.IList<Autodesk.Revit.DB.XYZ>;
using Alviria.Revit.Services;

namespace Alviria.Revit.Ixnotec
{
    public partial class DiagramResultsData : GraphResultsData
    {
        public override int CreateData()
        {
            ResultsDisplayService resultsService = ServiceProvider.Instance.GetService<ResultsDisplayService>();
            // Edges must be filtered before points: CreateDomainEdges drops path regions missing
            // from the region schedule, so only the remaining regions get value points. Its -5 is
            // reported here as -2.
            if (CreateDomainEdges() != 0)
            {
                return -2;
            }
            // Any failure from CreatePathRegionValues, whether -5 or -7, is reported as -1.
            if (CreateDomainPoints() != 0)
            {
                return -1;
            }
            ResultsDisplayItem item = resultsService.CreateResults(doc_.ActiveView.Id);

            foreach (ResultsDataElement element in ElementsMap)
            {
                ValuesStorage storage = item.CreateStorage(element.resultsFace_.RevitElement.Id);
                storage.Clear();
                ScalarValueData data = storage.GetScalarValue(ModelingNumber, CaseNumber, ValueTypeCode);
                if (data == null)
                {
                    data = new ScalarValueData(ModelingNumber, CaseNumber, ValueTypeCode);
                    storage.AddValue(data);
                }
                foreach (KeyValuePair<XYZ, List<double>> keyValue in element.pointsMap_)
                {
                    // Each point keeps its full series, with one value per time step from
                    // GetTimeSeries.
                    ScalarValuePoint point = new ScalarValuePoint(new ValuePoint(keyValue.Key.X, keyValue.Key.Y, keyValue.Key.Z), keyValue.Value);
                    data.AddValuePoint(point);
                }
            }

            return 0;
        }
    }
}
