/*
 * One result element: a model object, given by kind and number, tied to its Revit face, together
 * with its path region numbers and the series stored per value point.
 */
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Alviria.Revit.Ixnotec.FlatText;
using IVList = System.Collections.Generic.IList<Autodesk.Revit.DB.XYZ>;

namespace Alviria.Revit.Ixnotec
{
    public class ResultsDataElement
    {
        public int objectNum_;
        public LinkObjectType type_;
        public ResultsFace resultsFace_;
        public Dictionary<XYZ, List<double>> pointsMap_;
        public Dictionary<XYZ, List<XYZ>> vectorsMap_;
        public List<ResultsFace> dependentResultFaces_;
        public Dictionary<string, double> params_;
        public List<int> pathRegs_ = new List<int>();

        public ResultsDataElement()
        {
            // -1 and OBJ_UNKNOWN mark an element that isn't yet bound to a model object;
            // CreateResultsDataElement sets both.
            objectNum_ = -1;
            type_ = LinkObjectType.OBJ_UNKNOWN;
            resultsFace_ = null;
            pointsMap_ = new Dictionary<XYZ, List<double>>();
            vectorsMap_ = new Dictionary<XYZ, List<XYZ>>();
            dependentResultFaces_ = new List<ResultsFace>();
            params_ = new Dictionary<string, double>();
        }
    }
}
