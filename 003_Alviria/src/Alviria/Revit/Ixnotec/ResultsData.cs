/*
 * Base for turning a computed model into per-element results for Revit display. It holds the
 * document, the model, and the modeling, case and value-type numbers that select which schedules
 * are read, along with the element list that every step shares. CreateElementsMap builds that list
 * by matching model objects to DirectShape elements. CreateDomainPoints in subclasses fills the
 * value points through CreatePathRegionValues, which places a point at each path region's center
 * with a time series, and CreateData then writes them out. SetDocument and SetPyrotextModel must
 * be called first, because the helpers dereference both.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using Autodesk.Revit.DB;
using Alviria.Revit.Ixnotec.FlatText;
using IVList = System.Collections.Generic.IList<Autodesk.Revit.DB.XYZ>;
using Alviria.Revit.Services;
using Alviria.Revit.Utils;

namespace Alviria.Revit.Ixnotec
{
    public abstract class ResultsData
    {
        protected Document doc_;
        protected IxnotecModel pyrotextModel_;
        /// <summary>
        /// Defaults only; GetTimeSeries takes the modeling time and the step from the model
        /// instead.
        /// </summary>
        protected double modelingTime_;
        protected double timeStep;
        // модели в которой производится расчет
        private int modelingNumber_;
        // номер запуска вычислительного ядра
        private int caseNumber_;
        // код передаваемого значения
        private int valueTypeCode_;
        // код передаваемого вида
        private int viewTypeCode_;
        // смещение конура
        private double xOffset_;
        private double yOffset_;
        // хранение объектов
        LinkedList<ResultsDataElement> elementsMap_;
        /// <summary>
        /// Value range from the last CreatePathRegionValues call, taken from the whole value
        /// schedule.
        /// </summary>
        double minValue_;
        double maxValue_;

        int groupNumber_;
        int viewOption_;

        public abstract int CreateData();
        public abstract int CreateElementsMap();

        protected abstract int CreateDomainPoints();

        /// <summary>
        /// Numbers start at 1. The range starts inverted (MaxValue, MinValue) until a value
        /// schedule sets it. Group number and view option start at -1.
        /// </summary>
        public ResultsData()
        {
            doc_ = null;
            pyrotextModel_ = null;
            modelingTime_ = 60;
            timeStep = 0.3;
            modelingNumber_ = 1;
            caseNumber_ = 1;
            valueTypeCode_ = 1;
            elementsMap_ = new LinkedList<ResultsDataElement>();
            minValue_ = double.MaxValue;
            maxValue_ = double.MinValue;
            groupNumber_ = -1;
            viewOption_ = -1;
        }

        // set и get функции далее
        public void SetPyrotextModel(IxnotecModel model)
        {
            pyrotextModel_ = model;
        }
        public void SetDocument(Document doc)
        {
            doc_ = doc;
        }

        // получение номера построения
        public int ModelingNumber
        {
            get { return modelingNumber_; }
            set { modelingNumber_ = value; }
        }
        // получение номера запуска расчета
        public int CaseNumber
        {
            get { return caseNumber_; }
            set { caseNumber_ = value; }
        }
        // код передаваемого значения
        public int ValueTypeCode
        {
            get { return valueTypeCode_; }
            set { valueTypeCode_ = value; }
        }
        // код передаваемого вида
        public int ViewTypeCode
        {
            get { return viewTypeCode_; }
            set { viewTypeCode_ = value; }
        }
        // установка параметров смешений конура
        public double XOffset
        {
            get { return xOffset_; }
            set { xOffset_ = value; }
        }
        public double YOffset
        {
            get { return yOffset_; }
            set { yOffset_ = value; }
        }
        public LinkedList<ResultsDataElement> ElementsMap
        {
            get { return elementsMap_; }
            set { elementsMap_ = value; }
        }
        public double MinValue
        {
            get { return minValue_; }
            set { minValue_ = value; }
        }
        public double MaxValue
        {
            get { return maxValue_; }
            set { maxValue_ = value; }
        }

        public int GroupNumber
        {
            get { return groupNumber_; }
            set { groupNumber_ = value; }
        }
        public int ViewOption
        {
            get { return viewOption_; }
            set { viewOption_ = value; }
        }

        /// <summary>
        /// Linear search by object kind and number: the first match wins, and the result is null
        /// when nothing matches.
        /// </summary>
        protected ResultsDataElement GetResultsDataElement(LinkObjectType type, int num)
        {
            foreach (ResultsDataElement element in elementsMap_)
            {
                if ((element.type_ == type) && (element.objectNum_ == num))
                {
                    return element;
                }
            }
            return null;
        }

        // элемент связи пути: грань связанного объекта и области пути связи
        protected virtual ResultsDataElement CreateResultsDataElement(PLinkItem item)
        {
            // Dispatches to the virtual overload, so a subclass override applies here too; when it
            // yields null, the item's regions are dropped with it.
            ResultsDataElement element = CreateResultsDataElement(item.Type, item.ObjectNum);
            if (element != null)
            {
                element.pathRegs_.AddRange(item.PathRegs);
            }
            return element;
        }

        // значения строки по шагам времени до конца моделирования; момент без значения сохраняет предыдущее
        protected List<double> GetTimeSeries(int timeRow, List<double> values)
        {
            List<double> series = new List<double>();
            TimeItem time = pyrotextModel_.GetTimeRow(ModelingNumber, timeRow);
            // An empty series is returned when the time row is missing, when there are no values,
            // or when values and moments differ in count.
            if (time == null || values.Count == 0 || values.Count != time.Moments.Count)
            {
                return series;
            }
            double modelingTime = pyrotextModel_.GetModelingTime(ModelingNumber, CaseNumber);
            double step = pyrotextModel_.GetDTimeStep(ModelingNumber);
            // Until the first moment is reached, the first value is used.
            double value = values[0];
            int i = 0;
            // Times are rounded to 2 decimals so that step products don't drift: 3 × 0.3 is
            // 0.8999999999999999 in doubles and rounds to 0.9. A step of zero or less gives an
            // empty series. The count is the modeling time over the step, plus one, e.g. 2 s at
            // 0.5 gives 5 entries.
            for (int n = 0; step > 0 && Math.Round(n * step, 2) <= modelingTime; ++n)
            {
                // i only moves forward, so moments must be ascending; each step takes the last
                // value whose moment is at or before it. Example: moments 0, 1, 2 with values 5,
                // 7, 9 and a step of 0.5 give 5, 5, 7, 7, 9.
                for (; i < values.Count && time.Moments[i] <= Math.Round(n * step, 2); ++i)
                {
                    value = values[i];
                }
                series.Add(value);
            }
            return series;
        }

        // центр области пути и направление её первой стороны
        protected static XYZ GetRegionCenter(PathRegItem region, out XYZ direction)
        {
            // The center is the mean of the points, e.g. the square (0,0), (2,0), (2,2), (0,2)
            // gives (1,1) and direction (1,0,0).
            List<XYZ> points = region.GetRevitPoints(true);
            XYZ sum = XYZ.Zero;
            foreach (XYZ p in points)
            {
                sum = sum.Add(p);
            }
            // Fewer than two points fall back to the X axis, and dividing by at least 1 turns an
            // empty region into the origin.
            direction = points.Count > 1 ? points[1].Subtract(points[0]).Normalize() : XYZ.BasisX;
            return sum.Divide(Math.Max(1, points.Count));
        }

        // точки значений элементов в центрах их областей пути; vectors - значения вдоль направления области
        protected int CreatePathRegionValues(int valueType, bool vectors)
        {
            // Returns -5 without a region schedule and -7 without a value schedule for this value
            // type.
            PathRegScheldue regions = pyrotextModel_.GetPathRegScheldue(ModelingNumber, CaseNumber);
            if (regions == null)
            {
                return -5;
            }
            PValueScheldue values = pyrotextModel_.GetPValueScheldue(ModelingNumber, CaseNumber, valueType);
            if (values == null)
            {
                return -7;
            }
            // The range spans the whole schedule, including regions that no element uses.
            Tuple<double, double> minMax = values.GetMinMax();
            MinValue = minMax.Item1;
            MaxValue = minMax.Item2;
            foreach (ResultsDataElement element in elementsMap_)
            {
                foreach (int num in element.pathRegs_)
                {
                    PValueItem item = values.GetPValueByPathRegNum(num);
                    // A region without a value item, or one missing from the region schedule, gets
                    // no point.
                    if (item == null || !regions.Items.ContainsKey(num))
                    {
                        continue;
                    }
                    XYZ direction;
                    XYZ point = GetRegionCenter(regions.Items[num], out direction);
                    List<double> series = GetTimeSeries(item.Time, item.Values);
                    // Every kept region adds a value point to the element's face, and the map
                    // below is keyed by the same XYZ.
                    element.resultsFace_.ValuePoints.Add(point);
                    if (vectors)
                    {
                        // Each value scales the region's direction, e.g. a value of 3 along
                        // (1,0,0) gives (3,0,0).
                        element.vectorsMap_[point] = series.ConvertAll(v => direction.Multiply(v));
                    }
                    else
                    {
                        // Scalars keep the series unchanged.
                        element.pointsMap_[point] = series;
                    }
                }
            }
            return 0;
        }

        // метод создает объект ResultsDataElement
        protected virtual ResultsDataElement CreateResultsDataElement(LinkObjectType objectType, int objectNum)
        {
            // Each supported kind follows the same chain: the object exists in the model and has a
            // Link, the link's ObjectId names a DirectShape in the document, and the object's
            // point numbers are looked up in the model's points and converted into the face's
            // single loop. Any break in the chain, a null model or an unsupported kind returns
            // null.
            if (pyrotextModel_ != null)
            {
                if (objectType == LinkObjectType.OBJ_COMP)
                {
                    if (pyrotextModel_.Comps.Items.ContainsKey(objectNum) == true)
                    {
                        Comp comp = pyrotextModel_.Comps.Items[objectNum];
                        if (comp != null)
                        {
                            Link link = pyrotextModel_.GetLink(comp);
                            if (link != null)
                            {
                                Element element = doc_.GetElement(new ElementId(link.ObjectId));
                                if ((element != null) && (Common.IsInstance(element, typeof(DirectShape))))
                                {
                                    ResultsFace resultFace = new ResultsFace((DirectShape)element);
                                    if (resultFace.RevitElement != null)
                                    {
                                        List<XYZ> loops = new List<XYZ>();
                                        // Point numbers are read in order, so the loop follows the
                                        // comp's contour order.
                                        foreach (int loopNum in comp.Contour)
                                        {
                                            FlatText.Point loop = pyrotextModel_.Points.Items[loopNum];
                                            loops.Add(loop.ToRevitObject());
                                        }
                                        resultFace.Loops = new List<IList<XYZ>>();
                                        // ValuePoints starts empty; CreatePathRegionValues appends
                                        // to it later.
                                        resultFace.ValuePoints = new List<XYZ>();
                                        resultFace.Loops.Add(loops);

                                        ResultsDataElement retValue = new ResultsDataElement();
                                        retValue.resultsFace_ = resultFace;
                                        retValue.type_ = LinkObjectType.OBJ_COMP;
                                        retValue.objectNum_ = objectNum;
                                        return retValue;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (objectType == LinkObjectType.OBJ_PASS)
                {
                    // Passes take their loop from Contour, as comps do.
                    if (pyrotextModel_.Passes.Items.ContainsKey(objectNum) == true)
                    {
                        Pass pass = pyrotextModel_.Passes.Items[objectNum];
                        if (pass != null)
                        {
                            Link link = pyrotextModel_.GetLink(pass);
                            if (link != null)
                            {
                                Element element = doc_.GetElement(new ElementId(link.ObjectId));
                                if ((element != null) && (Common.IsInstance(element, typeof(DirectShape))))
                                {
                                    ResultsFace resultFace = new ResultsFace((DirectShape)element);
                                    if (resultFace.RevitElement != null)
                                    {
                                        List<XYZ> loops = new List<XYZ>();
                                        foreach (int loopNum in pass.Contour)
                                        {
                                            FlatText.Point loop = pyrotextModel_.Points.Items[loopNum];
                                            loops.Add(loop.ToRevitObject());
                                        }
                                        resultFace.Loops = new List<IList<XYZ>>();
                                        resultFace.ValuePoints = new List<XYZ>();
                                        resultFace.Loops.Add(loops);

                                        ResultsDataElement retValue = new ResultsDataElement();
                                        retValue.resultsFace_ = resultFace;
                                        retValue.type_ = LinkObjectType.OBJ_PASS;
                                        retValue.objectNum_ = objectNum;
                                        return retValue;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (objectType == LinkObjectType.OBJ_STAIR)
                {
                    // Stairs take their loop from Points rather than Contour.
                    if (pyrotextModel_.Stairs.Items.ContainsKey(objectNum) == true)
                    {
                        Stair stair = pyrotextModel_.Stairs.Items[objectNum];
                        if (stair != null)
                        {
                            Link link = pyrotextModel_.GetLink(stair);
                            if (link != null)
                            {
                                Element element = doc_.GetElement(new ElementId(link.ObjectId));
                                if ((element != null) && (Common.IsInstance(element, typeof(DirectShape))))
                                {
                                    ResultsFace resultFace = new ResultsFace((DirectShape)element);
                                    if (resultFace.RevitElement != null)
                                    {
                                        List<XYZ> loops = new List<XYZ>();
                                        foreach (int loopNum in stair.Points)
                                        {
                                            FlatText.Point loop = pyrotextModel_.Points.Items[loopNum];
                                            loops.Add(loop.ToRevitObject());
                                        }
                                        resultFace.Loops = new List<IList<XYZ>>();
                                        resultFace.ValuePoints = new List<XYZ>();
                                        resultFace.Loops.Add(loops);

                                        ResultsDataElement retValue = new ResultsDataElement();
                                        retValue.resultsFace_ = resultFace;
                                        retValue.type_ = LinkObjectType.OBJ_STAIR;
                                        retValue.objectNum_ = objectNum;
                                        return retValue;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
    }

}
