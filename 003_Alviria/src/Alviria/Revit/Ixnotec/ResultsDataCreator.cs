/*
 * Turns a view type code into a configured results-data object, builds its element map and then
 * its data, and keeps the value range it reports. Set XOffset, YOffset, ViewOption and
 * UnitVectorLength before calling CreateResultsData, since they are copied into each new data
 * object. Read MinValue and MaxValue after the call. Slice views take their slice list and colours
 * from shared singletons.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace Alviria.Revit.Ixnotec
{
    public class ResultsDataCreator
    {
        double xOffset;
        double yOffset;
        double minValue;
        double maxValue;
        double unitVectorLength;
        int viewOption;
        public ResultsDataCreator()
        {
            this.xOffset = 0;
            this.yOffset = 0;
            // One meter in internal units is the default arrow length handed to vector-field and
            // slice data.
            this.unitVectorLength = Utils.UnitConverter.ToInternalFromMeters(1);
            // MinValue starts at double.MaxValue and MaxValue at double.MinValue, the most
            // negative double, so the range reads as empty until a call fills it.
            this.minValue = double.MaxValue;
            this.maxValue = double.MinValue;
            this.viewOption = -1;
        }
        public double XOffset
        {
            get
            {
                return this.xOffset;
            }
            set
            {
                this.xOffset = value;
            }
        }
        public double YOffset
        {
            get
            {
                return this.yOffset;
            }
            set
            {
                this.yOffset = value;
            }
        }
        public double MinValue
        {
            get
            {
                return this.minValue;
            }
            set
            {
                this.minValue = value;
            }
        }
        public double MaxValue
        {
            get
            {
                return this.maxValue;
            }
            set
            {
                this.maxValue = value;
            }
        }
        public double UnitVectorLength
        {
            get { return this.unitVectorLength; }
            set { this.unitVectorLength = value; }
        }
        public int ViewOption
        {
            get { return this.viewOption; }
            set { this.viewOption = value; }
        }

        // создает данные результатов для вида viewType, заносит их в службу отображения и запоминает их диапазон
        public int CreateResultsData(Document doc, FlatText.IxnotecModel model, int modeling, int caseNum, int valueType, int dataType, int viewType, int group)
        {
            ResultsData data = null;
            // Codes outside the listed cases return -1 at once and leave the stored range
            // untouched.
            switch ((ResultsViewType)viewType)
            {
                case ResultsViewType.RVT_OBJECT: data = new ObjectResultsData(); break;
                case ResultsViewType.RVT_ELEMENT: data = new ElementResultsData(); break;
                case ResultsViewType.RVT_GRADIENT:
                // Gradient and marker views share one class, and the exact view is told apart
                // later through ViewTypeCode. The path-graph and diagram pair below works the same
                // way.
                case ResultsViewType.RVT_MARKERS: data = new GradientResultsData(); break;
                case ResultsViewType.RVT_PATH_GRAPH:
                case ResultsViewType.RVT_DIAGRAM: data = new DiagramResultsData(); break;
                case ResultsViewType.RVT_VECTOR_FIELD: data = new VectorFieldResultsData() { UnitVectorLength = this.unitVectorLength }; break;
                case ResultsViewType.RVT_EPIURE: data = new EpiureDataResults(); break;
                case ResultsViewType.RVT_LAYERS: data = new ZoneResultsData(); break;
                case ResultsViewType.RVT_SLICE_GRADIENT:
                case ResultsViewType.RVT_SLICE_MARKERS:
                // The slice object already gets doc, model and the codes in its constructor, but
                // the shared setters below still run on it.
                case ResultsViewType.RVT_SLICE_VECTORS: data = CreateSliceResultsData(doc, model, modeling, caseNum, valueType, viewType); break;
                default: return -1;
            }
            data.SetDocument(doc);
            data.SetPyrotextModel(model);
            data.ModelingNumber = modeling;
            data.CaseNumber = caseNum;
            data.ValueTypeCode = valueType;
            data.ViewTypeCode = viewType;
            data.GroupNumber = group;
            data.ViewOption = this.viewOption;
            data.XOffset = this.xOffset;
            data.YOffset = this.yOffset;
            // CreateData runs only when the map step returns 0. Any nonzero map result is returned
            // as is.
            int result = data.CreateElementsMap();
            if (result == 0)
            {
                result = data.CreateData();
            }
            // The range is copied even when the result is nonzero, so it may come from an
            // incomplete build.
            this.minValue = data.MinValue;
            this.maxValue = data.MaxValue;
            return result;
        }

        // срезы берутся из таблицы срезов панели расчета
        private unsafe ResultsData CreateSliceResultsData(Document doc, FlatText.IxnotecModel model, int modeling, int caseNum, int valueType, int viewType)
        {
            // GetSliceInfos writes the draw flag through the pointer, which is why the method is
            // unsafe.
            bool draw = false;
            System.Collections.Generic.List<SliceInfo> slices = ManagePanelHolder.Instance.Calculation.GetSliceInfos(&draw);
            // When the draw flag is false or no list comes back, an empty slice list is passed
            // instead of null.
            return new SliceResultsDataGeneral(doc, model, draw && slices != null ? slices : new System.Collections.Generic.List<SliceInfo>(), viewType, valueType, caseNum, modeling, this.unitVectorLength,
                SliceCfg.Instance.SliceColor, SliceCfg.Instance.SliceContourColor, SliceCfg.Instance.MeshContourColor);
        }
    }
}
