/*
 * Models one entry of the @A-LEVAXIS section. An entry has a symbol type, an axis type that
 * matters only for custom axes, and a list of double parameters. The static factories build each
 * kind with its expected parameter count, and AsString and Parse convert an entry to and from one
 * text line. ToRevitObject turns a two-point custom axis into a line in a Revit DirectShape.
 * ToRevitObject and Parse both depend on the number of values in axisParams, which follows from
 * the symbol and axis type.
 */
using Alviria.Revit.Ixnotec.FlatText.Exceptions;
using System;
using System.Collections.Generic;
using System.Globalization;
using DB = Autodesk.Revit.DB;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class LevAxe : IObjectBase
    {
        /// <summary>
        /// Start as LAS_UNKNOWN and AS_UNKNOWN. Parse reads axisType only when symbolType is
        /// LAS_CUSTOM_AXIS.
        /// </summary>
        private LevAxeSymbol symbolType;
        private AxisSymbol axisType;
        /// <summary>
        /// Holds one value for a level or an X or Y axis, three for point-and-angle, and four for
        /// two points or point-and-vector.
        /// </summary>
        private List<double> axisParams;

        protected LevAxe()
        {
            this.symbolType = LevAxeSymbol.LAS_UNKNOWN;
            this.axisType = AxisSymbol.AS_UNKNOWN;
            this.axisParams = new List<double>();
        }

        /// <summary>
        /// Конвертация в элемент модели Revit
        /// </summary>
        /// <returns></returns>
        public virtual DB.DirectShape ToRevitObject(DB.Document document)
        {
            // Only AS_TWO_POINTS produces geometry. Any other axis type, and every level or X or Y
            // axis, leaves the list empty, so the method returns null without creating an element.
            var shapes = new List<DB.GeometryObject>();
            if (this.axisType == AxisSymbol.AS_TWO_POINTS)
            {
                // Needs at least four values. The first pair gives one end point and the second
                // pair the other, both placed at Z = 0.
                var p1 = this.axisParams[0];
                var p2 = this.axisParams[1];
                var p3 = this.axisParams[2];
                var p4 = this.axisParams[3];

                var pLeftBottom = new DB.XYZ(p3, p4, 0);  // Т.к. DirectShape, то соблюдаем правильную систему координат (та же, что в Платформе)
                var pTopRight = new DB.XYZ(p1, p2, 0);

                // For params 0, 0, 10, 5 the line runs from (0, 0, 0) to (10, 5, 0).
                var line = DB.Line.CreateBound(pTopRight, pLeftBottom);
                shapes.Add(line);
            }
            if(shapes.Count > 0)
            {
                // Creating the element changes the document, so the caller must have a Revit
                // transaction open. The shape is placed in the generic model category.
                var elem = DB.DirectShape.CreateElement(document, new DB.ElementId(DB.BuiltInCategory.OST_GenericModel));
                // The name embeds the new element's integer id. That id exists only after
                // CreateElement, so this step must come after the call.
                elem.Name = "Импортированный объект id(" + elem.Id.IntegerValue + ")";
                elem.ApplicationId = "alviria_ixnotec_flat_text_importer";
                elem.ApplicationDataId = "alviria_ixnotec";
                elem.SetShape(shapes);

                return elem;
            }

            return null;
        }

        /// <summary>
        /// Writes Number and the symbol as integers, then the axis type only when its integer value
        /// is positive, then each parameter. For example, 12.34567 is written as 12.346 and 3.0 as
        /// 3.
        /// </summary>
        public override string AsString()
        {
            string line = null;
            line = string.Format(
                "{0} {1} ",
                this.Number,
                (int)this.symbolType);
            if ((int)this.axisType > 0 )
                line += string.Format("{0} ", (int)this.axisType);
            foreach (var p in this.axisParams)
            {
                // The en-US culture keeps the decimal separator a dot regardless of the machine's
                // regional settings, which matches the culture used by Parse.
                line += string.Format(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"), "{0:0.###} ", p);
            }
            this.AppendNameComment(ref line);
            return line.Trim();
        }

        /// <summary>
        /// Needs more than two tokens. Token 0 is Number and token 1 is the symbol, which the cast
        /// accepts without a range check, so any integer passes there.
        /// </summary>
        public override bool Parse(string input)
        {
            // ParseNameComment may rewrite the input by reference before it is split.
            this.ParseNameComment(ref input);
            string[] args;
            var delimeters = new string[] { " ", "\t" };
            args = input.Split(delimeters, StringSplitOptions.RemoveEmptyEntries);            
            if (args.Length > 2)
            {
                try
                {
                    int curArg = 0;
                    this.Number = int.Parse(args[curArg]);
                    curArg++;
                    var symType = (LevAxeSymbol)(int.Parse(args[curArg]));
                    this.symbolType = symType;
                    curArg++;

                    // A custom axis reads its axis type from token 2, then three or four doubles
                    // from the tokens after it. Any extra trailing tokens are ignored.
                    if (symType == LevAxeSymbol.LAS_CUSTOM_AXIS)
                    {
                        int argsN = -1;
                        var curAxisType = (AxisSymbol)int.Parse(args[curArg]);
                        this.axisType = curAxisType;
                        curArg++;

                        switch (curAxisType)
                        {
                            case AxisSymbol.AS_TWO_POINTS:
                            case AxisSymbol.AS_POINT_AND_VECTOR:
                                argsN = 4;
                                break;
                            case AxisSymbol.AS_POINT_AND_ANGLE:
                                argsN = 3;
                                break;
                            default:
                                // An unknown axis type throws InvalidAxisTypeException, which
                                // names the item. The catch below swallows it, so Parse returns
                                // false.
                                throw new InvalidAxisTypeException(System.String.Format("@A-LEVAXIS: Item {0}", this.Number));
                        }

                        // If the tokens run out here, IndexOutOfRangeException is thrown and also
                        // caught. Values added before the failure stay in axisParams.
                        for (int i = 0; i < argsN; i++)
                        {
                            // The Float style allows a sign, a decimal point and an exponent, but
                            // no thousands separator. The en-US culture fixes the decimal point as
                            // a dot.
                            var f1 = double.Parse(args[curArg], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                            this.axisParams.Add(f1);
                            curArg++;
                        }
                    }
                    else
                    {
                        // Every non-custom symbol takes exactly one double from token 2, and later
                        // tokens are ignored.
                        var f1 = double.Parse(args[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                        this.axisParams.Add(f1);
                        curArg++;
                    }

                    return true;
                }
                catch (Exception)
                {

                }
            }
            return false;
        }

        /// <summary>
        /// Создание объекта
        /// </summary>
        /// <returns></returns>
        public static LevAxe Create()
        {
            return new LevAxe();
        }

        /// <summary>
        /// Создание объекта типа Уровень
        /// </summary>
        /// <returns></returns>
        public static LevAxe CreateLevel(double elevation)
        {
            // The elevation becomes the single parameter, which AsString writes right after the
            // symbol.
            var lvObj = new LevAxe();
            lvObj.symbolType = LevAxeSymbol.LAS_LEVEL;
            lvObj.axisParams.Add(elevation);

            return lvObj;
        }

        /// <summary>
        /// Создание объекта типа Ось X
        /// </summary>
        /// <returns></returns>
        public static LevAxe CreateAxisX(double v)
        {
            var lvObj = new LevAxe();
            lvObj.symbolType = LevAxeSymbol.LAS_X_AXIS;
            lvObj.axisParams.Add(v);

            return lvObj;
        }

        /// <summary>
        /// Создание объекта типа Ось Y
        /// </summary>
        /// <returns></returns>
        public static LevAxe CreateAxisY(double u)
        {
            var lvObj = new LevAxe();
            lvObj.symbolType = LevAxeSymbol.LAS_Y_AXIS;
            lvObj.axisParams.Add(u);

            return lvObj;
        }

        /// <summary>
        /// Создание объекта типа Произвольная ось (определяется двумя точками)
        /// </summary>
        /// <returns></returns>
        public static LevAxe CreateAxisByPoints(double pU1, double pV1, double pU2, double pV2)
        {
            // Parameters are stored as first point U and V, then second point U and V.
            // ToRevitObject reads them in this order, so the first point becomes the start of the
            // line.
            var lvObj = new LevAxe();
            lvObj.symbolType = LevAxeSymbol.LAS_CUSTOM_AXIS;
            lvObj.axisType = AxisSymbol.AS_TWO_POINTS;
            lvObj.axisParams.Add(pU1);
            lvObj.axisParams.Add(pV1);
            lvObj.axisParams.Add(pU2);
            lvObj.axisParams.Add(pV2);

            return lvObj;
        }

        /// <summary>
        /// Создание объекта типа Произвольная ось (определяется точкой и вектором)
        /// </summary>
        /// <returns></returns>
        public static LevAxe CreateAxisByPointAndVector(double pU, double pV, double vU, double vV)
        {
            // Stores point U and V, then vector U and V. ToRevitObject builds no geometry for this
            // axis type.
            var lvObj = new LevAxe();
            lvObj.symbolType = LevAxeSymbol.LAS_CUSTOM_AXIS;
            lvObj.axisType = AxisSymbol.AS_POINT_AND_VECTOR;
            lvObj.axisParams.Add(pU);
            lvObj.axisParams.Add(pV);
            lvObj.axisParams.Add(vU);
            lvObj.axisParams.Add(vV);

            return lvObj;
        }

        /// <summary>
        /// Создание объекта типа Произвольная ось (определяется точкой и углом)
        /// </summary>
        /// <returns></returns>
        public static LevAxe CreateAxisByPointAndAngle(double pU, double pV, double angle)
        {
            // Three parameters, matching the count that Parse expects for AS_POINT_AND_ANGLE.
            var lvObj = new LevAxe();
            lvObj.symbolType = LevAxeSymbol.LAS_CUSTOM_AXIS;
            lvObj.axisType = AxisSymbol.AS_POINT_AND_ANGLE;
            lvObj.axisParams.Add(pU);
            lvObj.axisParams.Add(pV);
            lvObj.axisParams.Add(angle);

            return lvObj;
        }

        public LevAxeSymbol Type
        {
            get
            {
                return this.symbolType;
            }
            set
            {
                this.symbolType = value;
            }
        }

        public AxisSymbol AxisType
        {
            get
            {
                return this.axisType;
            }
            set
            {
                this.axisType = value;
            }
        }

        public List<double> Params
        {
            get
            {
                return this.axisParams;
            }
            set
            {
                // Replaces the whole list object. The parameter counts expected by ToRevitObject
                // and Parse are not checked here.
                this.axisParams = value;
            }
        }
    }
}
