/*
 * Turns per-element result samples into analysis-visualization display on one Revit view through
 * that view's SpatialFieldManager. Callers bind a view, set the naming, style and colour
 * properties, fill the scalar or vector map keyed by element id, and then call Build. Build
 * creates the bar and shell result schemas, deletes any display style that already carries their
 * names, creates new styles, registers both schemas, and attaches the sampled values to element
 * edges (bar schema) and, for vectors, also to solid faces (shell schema). The other Build
 * overload hands the whole job to a CalculationResults object and only supplies the document,
 * manager and shared settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Structure;

using Alviria.Revit.Utils;


namespace Alviria.Revit.Ixnotec
{
    /// <summary>
    /// Holds one view, its spatial field manager, two result schemas with their display styles, and
    /// the sample maps. Setting the properties and then calling Build() is the intended order,
    /// because every private step reads those fields rather than taking arguments.
    /// </summary>
    public class CalculationResultsBuilder
    {
        /// <summary>
        /// Codes for componentType. Codes 1–3 and 5 only change the schema name postfix and all
        /// take the scalar path in Build(). Code 4 (VECTOR) switches to vector results, vector
        /// display styles and the vector-magnitude colour range.
        /// </summary>
        private const int VECTOR_COMP_X = 1;

        private const int VECTOR_COMP_Y = 2;

        private const int VECTOR_COMP_Z = 3;

        private const int VECTOR = 4;

        private const int SCALAR = 5;

        /// <summary>
        /// ARROW is compared against vectorStyle and SURFACE against scalarStyle, so these two
        /// codes live in separate fields even though they use the same small integers.
        /// </summary>
        private const int ARROW = 1;

        private const int SURFACE = 2;

        /// <summary>
        /// Public and also set by the constructors and SetView. sfm_ is the manager that every
        /// schema registration and primitive goes through.
        /// </summary>
        public View view_;
        public Document document_;
        public SpatialFieldManager sfm_;

        /// <summary>
        /// shellSchema is used for faces and named by shellSchemaName. barSchema is used for edges
        /// and named from value and the postfix. Both are rebuilt on every Build() call.
        /// </summary>
        private AnalysisResultSchema shellSchema;

        private AnalysisResultSchema barSchema;

        /// <summary>
        /// Indices returned by RegisterResult. UpdateSpatialFieldPrimitive needs them to tie each
        /// primitive's values to the right schema.
        /// </summary>
        private int shellSchemaIdx;

        private int barSchemaIdx;

        private int loadVariant;

        /// <summary>
        /// Prefix of the bar schema and bar style name, as in "{value}-{postfix}-BAR".
        /// </summary>
        private string value;

        private int vectorStyle;

        private int scalarStyle;

        private int componentNum;

        private int componentType;

        /// <summary>
        /// Matched by exact name against ScalesCfg.Instance.Scales when colour entries are built.
        /// </summary>
        private string scaleName;

        /// <summary>
        /// Given in millimetres and converted to internal units only when a marker style is
        /// created.
        /// </summary>
        private double markerSize;

        private double scaleCoef = 1;

        private int transparency = 0;

        private string schemaPostfix;

        private string barSchemaName;

        private string shellSchemaName;

        /// <summary>
        /// Used as the gradient ends only when all samples have one magnitude, where no scale steps
        /// can be spread.
        /// </summary>
        private Autodesk.Revit.DB.Color startColor;

        private Autodesk.Revit.DB.Color endColor;

        private AnalysisDisplayLegendSettings legend;

        private AnalysisDisplayColorSettings colorSettings;

        private AnalysisDisplayStyle barDisplayStyle;

        private AnalysisDisplayStyle shellDisplayStyle;

        /// <summary>
        /// Key is the integer element id. Each entry pairs a model point with the scalar value
        /// sampled there.
        /// </summary>
        private Dictionary<int, List<Tuple<XYZ, double>>> values_map = new Dictionary<int, List<Tuple<XYZ, double>>>();

        /// <summary>
        /// Key is the integer element id. Each entry pairs a model point with a vector, whose
        /// length also drives the colour range.
        /// </summary>
        private Dictionary<int, List<Tuple<XYZ, XYZ>>> vector_map = new Dictionary<int, List<Tuple<XYZ, XYZ>>>();

        /// <summary>
        /// Binds the view and makes sure it has a spatial field manager. A new manager is created
        /// with one measurement and needs no clearing. An existing one is cleared only when
        /// needClear is true, so earlier results stay visible otherwise.
        /// </summary>
        public CalculationResultsBuilder(View view, bool needClear)
        {
            view_ = null;

            document_ = null;

            sfm_ = null;

            view_ = view;

            document_ = view.Document;

            scaleCoef = 1.0;

            transparency = 0;

            vector_map = new Dictionary<int, List<Tuple<XYZ, XYZ>>>();

            values_map = new Dictionary<int, List<Tuple<XYZ, double>>>();

            SpatialFieldManager sfm_temp = SpatialFieldManager.GetSpatialFieldManager(view);

            sfm_ = sfm_temp;

            if (null == sfm_) {
                sfm_ = SpatialFieldManager.CreateSpatialFieldManager(view, 1);
            }
            else if (needClear) {
                sfm_temp.Clear();
            }

            view_ = view;

            document_ = view.Document;

            // Reads the view's manager once more, so sfm_ ends up holding whatever the view
            // reports after a possible creation.
            sfm_ = SpatialFieldManager.GetSpatialFieldManager(view);

            // Keeps this instance reachable up to this point. It has no other effect on the
            // result.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Leaves view, document and manager null. SetView must succeed before Build or Clear can
        /// reach a document or a manager.
        /// </summary>
        public CalculationResultsBuilder()
        {
            view_ = null;

            document_ = null;

            sfm_ = null;

            scaleCoef = 1.0;

            transparency = 0;

            values_map = new Dictionary<int, List<Tuple<XYZ, double>>>();

            vector_map = new Dictionary<int, List<Tuple<XYZ, XYZ>>>();
        }

        /// <summary>
        /// Returns false without changing anything when the view is null or already deleted.
        /// Otherwise it binds the view and its document and gets or creates the manager. Unlike the
        /// constructor, it never clears existing results.
        /// </summary>
        public bool SetView(View view)
        {
            if (view == null || !view.IsValidObject)
                return false;
            else
            {
                view_ = view;

                document_ = view.Document;

                GC.KeepAlive(this);

                return InitSpatialFieldManager();
            }
        }

        /// <summary>
        /// Schema creation is skipped for a map that is empty, so a results object with only
        /// scalars gets no vector schemas. Face and curve schemas are always created together from
        /// the same scale and transparency.
        /// </summary>
        public void Build(CalculationResults results, int viewType)
        {
            if (results != null)
            {
                if (results.ScalarElementsMap.Count > 0)
                {
                    results.CreateFaceScalarSchema(document_, scaleCoef, transparency);
                    results.CreateCurveScalarSchema(document_, scaleCoef, transparency);
                }

                if (results.VectorElementsMap.Count > 0)
                {
                    results.CreateFaceVectorSchema(document_, scaleCoef, viewType);
                    results.CreateCurveVectorSchema(document_, scaleCoef);
                }

                // Register receives the manager before Build runs, and both calls use the same
                // sfm_. A null results argument leaves the view untouched.
                results.Register(sfm_);

                results.Build(document_, sfm_);

                // Turns on display of every result held by this manager in the view, not only the
                // ones just added.
                sfm_.ResultsVisibleInView = true;
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// The order matters. CreateSchemas builds barSchema and shellSchema and deletes clashing styles.
        /// CreateLegend must run before the styles that take the legend. Each style id is set on
        /// its schema before RegisterResult, so the registered schema carries its style.
        /// Colour settings given through the ColorSettings property are used as they are;
        /// without them, CreateColorSettings builds them from the data's range.
        /// </summary>
        public void Build()
        {
            CreateSchemas();

            if (colorSettings == null)
                CreateColorSettings();

            CreateLegend();

            CreateBarDisplayStyle();

            barSchemaIdx = sfm_.RegisterResult(barSchema);

            CreateShellDisplayStyle();

            shellSchemaIdx = sfm_.RegisterResult(shellSchema);

            // Only code 4 takes the vector path. Codes 1–3, 5 and any unknown value are drawn as
            // scalars from values_map.
            switch (componentType)
            {
                case VECTOR:
                    CreateVectorResults();
                    break;
                default:
                    CreateScalarResults();
                    break;
            }
        }

        /// <summary>
        /// Does nothing when no live view is bound. Otherwise it creates a manager if one is
        /// missing and then removes every primitive and result from it.
        /// </summary>
        public void Clear()
        {
            if (view_ != null && view_.IsValidObject)
            {
                if (null == sfm_)
                {
                    sfm_ = SpatialFieldManager.CreateSpatialFieldManager(view_, 1);
                }

                sfm_.Clear();
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns true when a live view is bound and a manager was found or created with one
        /// measurement. Returns false otherwise and leaves sfm_ as it was.
        /// </summary>
        private bool InitSpatialFieldManager()
        {
            if (view_ != null && view_.IsValidObject)
            {
                SpatialFieldManager sfm_temp = SpatialFieldManager.GetSpatialFieldManager(view_);

                sfm_ = sfm_temp;

                if (null == sfm_)
                {
                    sfm_ = SpatialFieldManager.CreateSpatialFieldManager(view_, 1);
                }

                GC.KeepAlive(this);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Unknown componentType codes leave the postfix empty, which gives a bar name such as
        /// "T--BAR".
        /// </summary>
        private void CreateSchemasPostfix()
        {
            schemaPostfix = string.Empty;

            switch (componentType)
            {
                case VECTOR_COMP_X:
                    schemaPostfix = "VEC-COMP-X";
                    break;
                case VECTOR_COMP_Y:
                    schemaPostfix = "VEC-COMP-Y";
                    break;
                case VECTOR_COMP_Z:
                    schemaPostfix = "VEC-COMP-Z";
                    break;
                case VECTOR:
                    schemaPostfix = "VEC";
                    break;
                case SCALAR:
                    schemaPostfix = "SCALAR";
                    break;
            }
        }

        /// <summary>
        /// Builds a hidden legend that rounds displayed values to 0.001. The same object is shared
        /// by the bar and shell styles.
        /// </summary>
        private void CreateLegend()
        {
            legend = new AnalysisDisplayLegendSettings();
            legend.ShowLegend = false;
            legend.Rounding = 0.001;

            GC.KeepAlive(this);
        }

        /// <summary>
        /// The shell schema takes shellSchemaName exactly as set, while the bar name is derived.
        /// For example, value "T" with componentType 5 gives "T-SCALAR-BAR". A display style that
        /// already uses either name is deleted first, so the styles created later under these names
        /// do not collide with it. This requires an open transaction.
        /// </summary>
        private void CreateSchemas()
        {
            string schemaName = string.Empty;

            CreateSchemasPostfix();

            Autodesk.Revit.DB.ElementId styleId = Autodesk.Revit.DB.ElementId.InvalidElementId;

            shellSchema = new AnalysisResultSchema(shellSchemaName, "");
            // Only the shell schema gets scaleCoef. The bar schema keeps its default scale.
            shellSchema.Scale = scaleCoef;

            Autodesk.Revit.DB.ElementId testStyleId = AnalysisDisplayStyle.FindByName(document_, shellSchemaName);
            if (testStyleId != Autodesk.Revit.DB.ElementId.InvalidElementId)
            {
                document_.Delete(testStyleId);
            }

            schemaName = string.Format("{0}-{1}-BAR", value, schemaPostfix);

            barSchemaName = schemaName;

            barSchema = new AnalysisResultSchema(schemaName, "");

            styleId = AnalysisDisplayStyle.FindByName(document_, barSchemaName);
            if (styleId != Autodesk.Revit.DB.ElementId.InvalidElementId)
            {
                document_.Delete(styleId);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// For each element, projects every sample point onto each curve in the element's geometry.
        /// Points that lie within 0.01 internal units (feet) of an edge are grouped per edge with
        /// their curve parameter. Each group whose edge resolves to a Line becomes one primitive
        /// under the bar schema. ComputeReferences is needed so each curve has a Reference that can
        /// become a stable key.
        /// </summary>
        private void CreateScalarResults()
        {
            Options options = new Options();

            options.ComputeReferences = true;

            foreach (KeyValuePair<int, List<Tuple<XYZ, double>>> elem in this.values_map)
            {
                // Element ids in the map are plain integers and are wrapped back into ElementId
                // here.
                Autodesk.Revit.DB.ElementId fElementId = new Autodesk.Revit.DB.ElementId(elem.Key);

                Element fElement = document_.GetElement(fElementId);

                var faceCollection = fElement.get_Geometry(options);

                IEnumerator<GeometryObject> geomEnum = faceCollection.GetEnumerator();

                // Re-scans the whole element geometry for every top-level object. After the loops,
                // face holds the last face of the last solid and crv holds the last curve found.
                while (geomEnum.MoveNext())
                {

                    GeometryObject obj = geomEnum.Current;

                    Autodesk.Revit.DB.Element geomElem = document_.GetElement(fElementId);

                    Face face = null;

                    Curve crv = null;

                    IEnumerator<GeometryObject> iter = geomElem.get_Geometry(options).GetEnumerator();

                    GeometryObject obj2;

                    while (iter.MoveNext())
                    {
                        obj2 = iter.Current;

                        if (obj2.GetType() == typeof(Autodesk.Revit.DB.Solid))
                        {
                            IEnumerator iterator = ((Autodesk.Revit.DB.Solid)obj2).Faces.GetEnumerator();

                            while (iterator.MoveNext())
                            {
                                face = (Autodesk.Revit.DB.Face)iterator.Current;
                            }
                        }                            

                        if (obj2.GetType() == typeof(Autodesk.Revit.DB.Face) || obj2.GetType().BaseType == typeof(Autodesk.Revit.DB.Face))
                        {
                            face = (Autodesk.Revit.DB.Face)obj2;
                        }
                        else if (obj2.GetType() == typeof(Autodesk.Revit.DB.Curve) || obj2.GetType().BaseType == typeof(Autodesk.Revit.DB.Curve))
                        {
                            crv = (Autodesk.Revit.DB.Curve)obj2;
                        }
                    }
                }

                // Keyed by the edge's stable reference string, because get_Geometry returns new
                // objects on every call. Item1 holds curve parameters and Item2 holds values at
                // matching positions, which FieldDomainPointsByParameter and FieldValues rely on.
                Dictionary<string, Tuple<List<double>, List<ValueAtPoint>>> acrossFace = new Dictionary<string, Tuple<List<double>, List<ValueAtPoint>>>();

                foreach (Tuple<XYZ, double> tup in elem.Value)
                {
                    XYZ point = tup.Item1;
                    double val = tup.Item2;

                    // Geometry is read again for each sample point, so edges are matched by their
                    // reference string and not by object identity.
                    IEnumerator<GeometryObject> edges = fElement.get_Geometry(options).GetEnumerator();

                    while (edges.MoveNext())
                    {
                        GeometryObject edge = edges.Current;

                        if (edge.GetType() == typeof(Autodesk.Revit.DB.Curve) || edge.GetType().BaseType == typeof(Autodesk.Revit.DB.Curve)) 
                        {
                            Curve currentEdge = (Autodesk.Revit.DB.Curve)edge;

                            string stable_rep = currentEdge.Reference.ConvertToStableRepresentation(document_);

                            if (!acrossFace.ContainsKey(stable_rep))
                            {
                                List<ValueAtPoint> valList = new List<ValueAtPoint>();

                                List<double> uvList = new List<double>();

                                acrossFace.Add(stable_rep, new Tuple<List<double>, List<ValueAtPoint>>(uvList, valList));
                            }

                            Tuple<List<double>, List<ValueAtPoint>> t = acrossFace[stable_rep];

                            IntersectionResult intersect = currentEdge.Project(point);

                            if (intersect != null)
                            {
                                // Accepts only points on or very near the edge. For example, a
                                // point 0.005 ft from a line is kept with its projected parameter,
                                // while one 0.02 ft away is dropped for that edge.
                                if (Math.Abs(intersect.Distance - 0.0) < 0.01)
                                {
                                    double parm = intersect.Parameter;

                                    // A second sample that projects to the exact same parameter is
                                    // dropped, so the first value at that spot wins and the two
                                    // lists stay paired one to one.
                                    if (!t.Item1.Contains(parm))
                                    {
                                        t.Item1.Add(parm);

                                        List<double> vals = new List<double>();

                                        vals.Add(val);

                                        t.Item2.Add(new ValueAtPoint(vals));
                                    }
                                }
                            }
                        }
                    }
                }

                // Edges whose key cannot be parsed back, or that collected no points, are skipped.
                // Only straight Line edges get a primitive, so samples on arcs or other curves are
                // not shown.
                foreach (KeyValuePair<string, Tuple<List<double>, List<ValueAtPoint>>> kvp in acrossFace)
                {
                    string referenceRep = kvp.Key;
                    Reference edgeRef = Reference.ParseFromStableRepresentation(document_, referenceRep);

                    if(edgeRef != null && kvp.Value.Item1.Count > 0 && kvp.Value.Item2.Count > 0)
                    {
                        GeometryObject curGeoOb = fElement.GetGeometryObjectFromReference(edgeRef);                      

                        if (curGeoOb != null && curGeoOb.GetType() == typeof(Line))
                        {
                            // With the identity transform, the line is drawn where it already sits
                            // in model coordinates.
                            Transform faceTransform = Transform.Identity;

                            SpatialFieldManager sfmTemp = this.sfm_;

                            int schemaIndex = this.barSchemaIdx;

                            FieldValues fieldVals = new FieldValues(kvp.Value.Item2);

                            FieldDomainPointsByParameter fdp3D = new FieldDomainPointsByParameter(kvp.Value.Item1);

                            // Each qualifying edge gets a new primitive. Repeated Build calls
                            // without Clear add further primitives instead of replacing the old
                            // ones.
                            int elemFace = sfm_.AddSpatialFieldPrimitive((Line)curGeoOb, faceTransform);

                            sfmTemp.UpdateSpatialFieldPrimitive(elemFace, fdp3D, fieldVals, schemaIndex);
                        }
                    }
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Works like the scalar pass but with vectors. Curve edges collect parameters under the
        /// bar schema in acrossFace. Each face of each solid collects UV points under the shell
        /// schema in acrossFace1. Faces are added by Reference rather than by geometry plus
        /// transform.
        /// </summary>
        private void CreateVectorResults()
        {
            Options options = new Options();

            options.ComputeReferences = true;

            foreach (KeyValuePair<int, List<Tuple<XYZ, XYZ>>> elem in this.vector_map)
            {
                Autodesk.Revit.DB.ElementId fElementId = new Autodesk.Revit.DB.ElementId(elem.Key);

                Autodesk.Revit.DB.Element geomElem = document_.GetElement(fElementId); // поиск элемента

                Face face = null; // примитив для грани

                Curve crv = null; // примитив для ребра

                var elementGeometry = geomElem.get_Geometry(options).GetEnumerator(); // перечислитель геометрии

                while (elementGeometry.MoveNext())
                {
                    GeometryObject elemGeometry = elementGeometry.Current;

                    if (elemGeometry.GetType() == typeof(Autodesk.Revit.DB.Solid))
                    {
                        IEnumerator iterator = ((Autodesk.Revit.DB.Solid)elemGeometry).Faces.GetEnumerator();

                        while (iterator.MoveNext())
                        {
                            face = (Autodesk.Revit.DB.Face)iterator.Current;
                        }
                    }

                    if (elemGeometry.GetType() == typeof(Autodesk.Revit.DB.Face) || elemGeometry.GetType().BaseType == typeof(Autodesk.Revit.DB.Face))
                    {
                        face = (Autodesk.Revit.DB.Face)elemGeometry;
                    }
                    else if (elemGeometry.GetType() == typeof(Autodesk.Revit.DB.Curve) || elemGeometry.GetType().BaseType == typeof(Autodesk.Revit.DB.Curve))
                    {
                        crv = (Autodesk.Revit.DB.Curve)elemGeometry;
                    }
                }

                // acrossFace holds curve parameter lists and acrossFace1 holds face UV lists. Both
                // are keyed by stable reference strings and keep positions matched with their
                // vector lists.
                Dictionary<string, Tuple<List<double>, List<VectorAtPoint>>> acrossFace = new Dictionary<string, Tuple<List<double>, List<VectorAtPoint>>>();

                Dictionary<string, Tuple<List<UV>, List<VectorAtPoint>>> acrossFace1 = new Dictionary<string, Tuple<List<UV>, List<VectorAtPoint>>>();

                foreach (Tuple<XYZ, XYZ> tup in elem.Value) // перемещение по массиву точек с векторными величинами
                {
                    XYZ point = tup.Item1;
                    XYZ vector = tup.Item2;

                    IEnumerator<GeometryObject> elemGeometry = geomElem.get_Geometry(options).GetEnumerator();

                    while (elemGeometry.MoveNext()) // перемещение по гометрии
                    {
                        GeometryObject geomObj = elemGeometry.Current;

                        // Curve and Solid are told apart through Common.IsInstance. Other geometry
                        // kinds collect nothing.
                        if (Common.IsInstance(geomObj, typeof(Curve)))
                        {
                            Curve currentEdge = (Autodesk.Revit.DB.Curve)geomObj;

                            string stable_rep = currentEdge.Reference.ConvertToStableRepresentation(document_);

                            if (!acrossFace.ContainsKey(stable_rep))
                            {
                                List<VectorAtPoint> valList = new List<VectorAtPoint>();

                                List<double> uvList = new List<double>();

                                acrossFace.Add(stable_rep, new Tuple<List<double>, List<VectorAtPoint>>(uvList, valList));
                            }

                            Tuple<List<double>, List<VectorAtPoint>> t = acrossFace[stable_rep];

                            IntersectionResult intersect = currentEdge.Project(point);// точка грани, ближайшая к точке с вектором 

                            if (intersect != null)
                            {
                                if (Math.Abs(intersect.Distance - 0.0) < 0.01)
                                {
                                    double parm = intersect.Parameter;

                                    if (!t.Item1.Contains(parm))
                                    {
                                        t.Item1.Add(parm);

                                        List<XYZ> vals = new List<XYZ>();

                                        vals.Add(vector);

                                        t.Item2.Add(new VectorAtPoint(vals));
                                    }
                                }
                            }
                        }
                        else if (Common.IsInstance(geomObj, typeof(Solid)))
                        {
                            var iterator = ((Autodesk.Revit.DB.Solid)geomObj).Faces.GetEnumerator();

                            while (iterator.MoveNext())
                            {
                                face = (Autodesk.Revit.DB.Face)iterator.Current;

                                string stable_rep = face.Reference.ConvertToStableRepresentation(document_);

                                if (!acrossFace1.ContainsKey(stable_rep))
                                {
                                    List<VectorAtPoint> valList = new List<VectorAtPoint>();

                                    List<UV> uvList = new List<UV>();

                                    acrossFace1.Add(stable_rep, new Tuple<List<UV>, List<VectorAtPoint>>(uvList, valList));
                                }

                                Tuple<List<UV>, List<VectorAtPoint>> t = acrossFace1[stable_rep];

                                // A face projection gives the UV on that face's surface. The 0.01
                                // distance rule then keeps only points lying on that face, so each
                                // sample is mostly assigned to the faces it touches.
                                IntersectionResult intersect = face.Project(point);// точка грани, ближайшая к точке с вектором 

                                if (intersect != null)
                                {
                                    if (Math.Abs(intersect.Distance - 0.0) < 0.01)
                                    {
                                        UV parm = intersect.UVPoint;

                                        if (!t.Item1.Contains(parm))
                                        {
                                            t.Item1.Add(parm);

                                            List<XYZ> vals = new List<XYZ>();

                                            vals.Add(vector);

                                            t.Item2.Add(new VectorAtPoint(vals));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Edge groups that resolve to a Line become bar-schema primitives sampled by curve
                // parameter, the same way scalar edges are handled.
                foreach (KeyValuePair<string, Tuple<List<double>, List<VectorAtPoint>>> kvp in acrossFace)
                {
                    string referenceRep = kvp.Key;
                    Reference edgeRef = Reference.ParseFromStableRepresentation(document_, referenceRep);

                    if (edgeRef != null && kvp.Value.Item1.Count > 0 && kvp.Value.Item2.Count > 0)
                    {
                        GeometryObject curGeoOb = geomElem.GetGeometryObjectFromReference(edgeRef);
                        if (Common.IsInstance(curGeoOb, typeof(Line)))
                        {
                            Transform faceTransform = Transform.Identity;

                            SpatialFieldManager sfmTemp = this.sfm_;

                            int schemaIndex = this.barSchemaIdx;

                            FieldValues fieldVals = new FieldValues(kvp.Value.Item2);

                            FieldDomainPointsByParameter fdp3D = new FieldDomainPointsByParameter(kvp.Value.Item1);

                            int elemFace = sfm_.AddSpatialFieldPrimitive((Line)curGeoOb, faceTransform);

                            sfmTemp.UpdateSpatialFieldPrimitive(elemFace, fdp3D, fieldVals, schemaIndex);


                        }
                    }
                }

                // Face groups become shell-schema primitives sampled by UV. The primitive is
                // created from the parsed reference, so it follows the face as the element defines
                // it.
                foreach (KeyValuePair<string, Tuple<List<UV>, List<VectorAtPoint>>> kvp in acrossFace1)
                {
                    string referenceRep = kvp.Key;

                    Reference edgeRef = Reference.ParseFromStableRepresentation(document_, referenceRep);

                    if (edgeRef != null && kvp.Value.Item1.Count > 0 && kvp.Value.Item2.Count > 0)
                    {
                        var curGeoObj = geomElem.GetGeometryObjectFromReference(edgeRef);

                        if (Common.IsInstance(curGeoObj, typeof(Face)))
                        {
                            Transform faceTransform = Transform.Identity;

                            SpatialFieldManager sfmTemp = this.sfm_;

                            int schemaIndex = shellSchemaIdx;

                            FieldValues fieldVals = new FieldValues(kvp.Value.Item2);

                            FieldDomainPointsByUV fdp3D = new FieldDomainPointsByUV(kvp.Value.Item1);

                            int elemFace = sfm_.AddSpatialFieldPrimitive(edgeRef);

                            sfmTemp.UpdateSpatialFieldPrimitive(elemFace, fdp3D, fieldVals, schemaIndex);
                        }
                    }
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Finds the value range and builds a gradient from it. Scalars use raw values. Vectors use
        /// their length, since the distance from point to point+dir equals |dir|; for example, dir
        /// (3,4,0) gives 5. With both maps empty, min and max keep their sentinels, differ from
        /// each other, and the scale branch still runs.
        /// </summary>
        private void CreateColorSettings()
        {
            double min, max;

            min = double.MaxValue;

            max = double.MinValue;

            if (componentType != VECTOR)
            {
                foreach (KeyValuePair<int, List<Tuple<XYZ, double>>> elem in this.values_map)
                {
                    foreach (Tuple<XYZ, double> tup in elem.Value)
                    {
                        if (tup.Item2 < min)
                        {
                            min = tup.Item2;
                        }
                        if (tup.Item2 > max)
                        {
                            max = tup.Item2;
                        }
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<int, List<Tuple<XYZ, XYZ>>> elem in this.vector_map)
                {
                    foreach (Tuple<XYZ, XYZ> t in elem.Value)
                    {
                        XYZ point = t.Item1;

                        XYZ dir = t.Item2;
                        XYZ temp = new XYZ(dir.X + t.Item1.X, dir.Y + t.Item1.Y, dir.Z + t.Item1.Z);

                        double distance = point.DistanceTo(temp);

                        if (distance < min)
                        {
                            min = distance;
                        }
                        if (distance > max)
                        {
                            max = distance;
                        }
                    }
                }
            }

            colorSettings = new AnalysisDisplayColorSettings();

            colorSettings.ColorSettingsType = AnalysisDisplayStyleColorSettingsType.GradientColor;

            // A single sample, or all samples equal, leaves nothing to step over. The gradient
            // then just uses the configured start and end colours.
            if (max == min)
            {
                colorSettings.MinColor = startColor;

                colorSettings.MaxColor = endColor;

                return;
            }

            // When no scale has the exact name scaleName, the gradient type is set but no colours
            // are assigned here.
            Scale curScale = ScalesCfg.Instance.Scales.FirstOrDefault(s => s.Name == this.scaleName);

            if (curScale != null)
            {
                // Colours are spread evenly from min. For example, min 20, max 100 and four
                // colours give step 20 and entries at 20, 40, 60 and 80. The first colour also
                // becomes MinColor and the last becomes MaxColor. The double key of each scale
                // pair is not read.
                double step = Math.Abs(max - min) / curScale.Colors.Count;

                List<AnalysisDisplayColorEntry> colors = new List<AnalysisDisplayColorEntry>();

                int i = 0;

                foreach (KeyValuePair<double, System.Windows.Media.Color> val in curScale.Colors)
                {
                    if (i == 0)
                    {
                        colorSettings.MinColor = new Autodesk.Revit.DB.Color(val.Value.R, val.Value.G, val.Value.B);
                    }
                    if (i == curScale.Colors.Count - 1)
                    {
                        colorSettings.MaxColor = new Autodesk.Revit.DB.Color(val.Value.R, val.Value.G, val.Value.B);
                    }

                    colors.Add(new AnalysisDisplayColorEntry(new Autodesk.Revit.DB.Color(val.Value.R, val.Value.G, val.Value.B), i * step + min));

                    i++;
                }
                colorSettings.SetIntermediateColors(colors);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Creates a diagram style at 30 percent transparency under the bar name, using the current
        /// colour and legend fields, and attaches it to barSchema. It needs CreateSchemas first, so that
        /// barSchema exists and an old style with this name is gone.
        /// </summary>
        private void CreateBarDisplayStyle()
        {
            AnalysisDisplayStyle result;

            AnalysisDisplayDiagramSettings diagram = new AnalysisDisplayDiagramSettings();

            diagram.Transparency = 30;

            string barSchemaName = this.barSchemaName;

            AnalysisDisplayColorSettings colors = this.colorSettings;

            AnalysisDisplayLegendSettings legend = this.legend;

            result = AnalysisDisplayStyle.CreateAnalysisDisplayStyle(document_, barSchemaName, diagram, colors, legend);

            barDisplayStyle = result;

            barSchema.AnalysisDisplayStyleId = result.Id;

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Picks the shell style kind. Vectors get arrows when vectorStyle is ARROW and a deformed
        /// shape otherwise. Scalars get a coloured surface when scalarStyle is SURFACE and markers
        /// with text otherwise. The chosen style's id is then attached to shellSchema.
        /// </summary>
        private void CreateShellDisplayStyle()
        {
            if (componentType == VECTOR)
            {
                if (vectorStyle == ARROW)
                {
                    AnalysisDisplayVectorSettings vectorSettings = new AnalysisDisplayVectorSettings();

                    // Arrows start at the data point, use line weight 2, and keep arrowheads the
                    // same size whatever the vector length.
                    vectorSettings.ArrowheadScale = AnalysisDisplayStyleVectorArrowheadScale.NoScaling;

                    vectorSettings.ArrowLineWeight = 2;

                    vectorSettings.VectorPosition = AnalysisDisplayStyleVectorPosition.FromDataPoint;

                    this.shellDisplayStyle = AnalysisDisplayStyle.CreateAnalysisDisplayStyle(
                        this.document_,
                        this.shellSchemaName,
                        vectorSettings,
                        this.colorSettings,
                        this.legend);
                }
                else
                {
                    AnalysisDisplayDeformedShapeSettings settings = new AnalysisDisplayDeformedShapeSettings();

                    this.shellDisplayStyle = AnalysisDisplayStyle.CreateAnalysisDisplayStyle(
                        this.document_,
                        this.shellSchemaName,
                        settings,
                        this.colorSettings,
                        this.legend);

                }
            }
            else if (scalarStyle == SURFACE)
            {
                AnalysisDisplayColoredSurfaceSettings settings = new AnalysisDisplayColoredSurfaceSettings();

                this.shellDisplayStyle = AnalysisDisplayStyle.CreateAnalysisDisplayStyle(
                    this.document_,
                    this.shellSchemaName,
                    settings,
                    this.colorSettings,
                    this.legend);
            }
            else
            {
                AnalysisDisplayMarkersAndTextSettings settings = new AnalysisDisplayMarkersAndTextSettings();

                double markerSize = this.markerSize;

                // markerSize is stored in millimetres, and the style expects internal length
                // units.
                settings.MarkerSize = Alviria.Revit.Utils.UnitConverter.ToInternalFromMillimeters(markerSize);

                this.shellDisplayStyle = AnalysisDisplayStyle.CreateAnalysisDisplayStyle(
                    this.document_,
                    this.shellSchemaName,
                    settings,
                    this.colorSettings,
                    this.legend);
            }

            shellSchema.AnalysisDisplayStyleId = this.shellDisplayStyle.Id;

            GC.KeepAlive(this);
        }


        /// <summary>
        /// Plain wrappers over the fields above. Values set here take effect at the next Build()
        /// call, which reads them during schema, style and primitive creation.
        /// </summary>
        public AnalysisResultSchema ShellSchema { get { return this.shellSchema; } set { this.shellSchema = value; } }

        public AnalysisResultSchema BarSchema { get { return this.barSchema; } set { this.barSchema = value; } }

        public int ShellSchemaIdx { get { return this.shellSchemaIdx; } set { this.shellSchemaIdx = value; } }

        public int BarSchemaIdx { get { return this.barSchemaIdx; } set { this.barSchemaIdx = value; } }
        
        public int LoadVariant { get { return this.loadVariant; } set { this.loadVariant = value; } }
        
        public string Value { get { return this.value; } set { this.value = value; } }

        public int VectorStyle { get { return this.vectorStyle; } set { this.vectorStyle = value; } }

        public int ScalarStyle { get { return this.scalarStyle; } set { this.scalarStyle = value; } }

        public int ComponentNum { get { return this.componentNum; } set { this.componentNum = value; } }

        /// <summary>
        /// Takes the codes 1–5 described at the top of the class.
        /// </summary>
        public int ComponentType { get { return this.componentType; } set { this.componentType = value; } }
        
        public string ScaleName { get { return this.scaleName; } set { this.scaleName = value; } }

        public double MarkerSize { get { return this.markerSize; } set { this.markerSize = value; } }
        
        public double ScaleCoef { get { return this.scaleCoef; } set { this.scaleCoef = value; } }
        
        public int Transparency { get { return this.transparency; } set { this.transparency = value; } }
        
        public string SchemaPostfix { get { return this.schemaPostfix; } set { this.schemaPostfix = value; } }
        
        public string BarSchemaName { get { return this.barSchemaName; } set { this.barSchemaName = value; } }
        
        public string ShellSchemaName { get { return this.shellSchemaName; } set { this.shellSchemaName = value; } }
        
        /// <summary>
        /// MinColor and MaxColor store the colours used for the flat gradient when every sample has
        /// one magnitude.
        /// </summary>
        public Autodesk.Revit.DB.Color MinColor { get { return this.startColor; } set { this.startColor = value; } }
        
        public Autodesk.Revit.DB.Color MaxColor { get { return this.endColor; } set { this.endColor = value; } }
        
        public AnalysisDisplayLegendSettings Legend { get { return this.legend; } set { this.legend = value; } }
        
        public AnalysisDisplayColorSettings ColorSettings { get { return this.colorSettings; } set { this.colorSettings = value; } }
        
        public AnalysisDisplayStyle BarDisplayStyle { get { return this.barDisplayStyle; } set { this.barDisplayStyle = value; } }
        
        public AnalysisDisplayStyle ShellDisplayStyle { get { return this.shellDisplayStyle; } set { this.shellDisplayStyle = value; } }

        /// <summary>
        /// Filled by callers before Build(). Each key must be the id of an element in the bound
        /// document, because its geometry is read to place the values.
        /// </summary>
        public Dictionary<int, List<Tuple<XYZ, double>>> ScalarElementsMap { get { return this.values_map; } set { this.values_map = value; } }

        public Dictionary<int, List<Tuple<XYZ, XYZ>>> VectorElementsMap { get { return this.vector_map; } set { this.vector_map = value; } }
    }
}
