/*
 * Writes path-region results of the active view as vectors instead of scalars. Each time-step
 * value becomes a vertical vector of that length pointing down along -Z. Unlike the diagram
 * variant, it doesn't filter the path regions first.
 */
using System.Collections.Generic;
using System.Collections;

using Autodesk.Revit.DB;
using Alviria.Revit.Ixnotec.FlatText;
using IVList = System.Collections.Generic.IList<Autodesk.Revit.DB.XYZ>;
using Alviria.Revit.Services;

namespace Alviria.Revit.Ixnotec
{
    public partial class EpiureDataResults : GraphResultsData
    {
        public override int CreateData()
        {
            ResultsDisplayService resultsService = ServiceProvider.Instance.GetService<ResultsDisplayService>();
            // -1 covers both a missing region schedule and a missing value schedule.
            if (CreateDomainPoints() != 0)
            {
                return -1;
            }
            ResultsDisplayItem item = resultsService.CreateResults(doc_.ActiveView.Id);
            // Negative values flip upward: a value of 2.5 gives (0, 0, -2.5), and -1 gives (0, 0,
            // 1).
            XYZ gravity = XYZ.BasisZ.Negate();
            foreach (ResultsDataElement element in ElementsMap)
            {
                ValuesStorage storage = item.CreateStorage(element.resultsFace_.RevitElement.Id);
                storage.Clear();
                VectorValueData data = storage.GetVectorValue(ModelingNumber, CaseNumber, ValueTypeCode);
                if (data == null)
                {
                    data = new VectorValueData(ModelingNumber, CaseNumber, ValueTypeCode);
                    storage.AddValue(data);
                }
                // Reads pointsMap_ because the base fills scalar series; vectorsMap_ stays empty
                // here.
                foreach (KeyValuePair<XYZ, List<double>> keyValue in element.pointsMap_)
                {
                    List<ValuePoint> vectors = new List<ValuePoint>();
                    foreach (double vectorData in keyValue.Value)
                    {
                        XYZ vector = gravity.Multiply(vectorData);
                        vectors.Add(new ValuePoint(vector.X, vector.Y, vector.Z));
                    }
                    VectorValuePoint point = new VectorValuePoint(new ValuePoint(keyValue.Key.X, keyValue.Key.Y, keyValue.Key.Z), vectors);
                    data.AddValuePoint(point);
                }
            }
            return 0;
        }

    }
}
