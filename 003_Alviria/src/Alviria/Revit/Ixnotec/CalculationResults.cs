using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Alviria.Revit.Ixnotec
{
    //==================================================================================================================
    // CLASS - CalculationResults
    //==================================================================================================================
    public class CalculationResults
    {
        private string name_;
        private Dictionary<int, List<Tuple<XYZ, double>>> scalarElementsMap_;
        private Dictionary<int, List<Tuple<XYZ, XYZ>>> vectorElementsMap_;
        private ScalarDisplayStyle scalarsStyle_;
        private VectorsDisplayStyle vectorsStyle_;
        private AnalysisDisplayColorSettings colorSettings_;
        private AnalysisDisplayLegendSettings legend_;
        private AnalysisResultSchema faceScalarSchema_;
        private AnalysisResultSchema curveScalarSchema_;
        private AnalysisResultSchema faceVectorSchema_;
        private AnalysisResultSchema curveVectorSchema_;
        private int faceScalarSchemaIndex_;
        private int curveScalarSchemaIndex_;
        private int faceVectorSchemaIndex_;
        private int curveVectorSchemaIndex_;

        //CONSTRUCTOR - default constructor
        public CalculationResults()
        {
            //initialize members
            name_ = string.Empty;

            scalarElementsMap_ = new Dictionary<int, List<Tuple<XYZ, double>>>();
            vectorElementsMap_ = new Dictionary<int, List<Tuple<XYZ, XYZ>>>();

            scalarsStyle_ = ScalarDisplayStyle.SDS_GRADIENT;
            vectorsStyle_ = VectorsDisplayStyle.VDS_VECTORS;

            colorSettings_ = null;
            legend_ = null;

            faceScalarSchema_ = null;
            curveScalarSchema_ = null;
            faceVectorSchema_ = null;
            curveVectorSchema_ = null;

            faceScalarSchemaIndex_ = -1;
            curveScalarSchemaIndex_ = -1;
            faceVectorSchemaIndex_ = -1;
            curveVectorSchemaIndex_ = -1;

            //set default properties
            UseDefaultScale();
            SetLegend(false, 0.001);
        }

        //METHOD - BuildVectorResults
        // Input: Reference to document, reference to Spatial Field Manager
        // Output: None (for each element in the container, containing vector data, a spatial field is created to represent vector results)
        private void BuildVectorResults(Document document, SpatialFieldManager sfm)
        {
            //for each element in the container with vector results
            foreach (KeyValuePair<int, List<Tuple<XYZ, XYZ>>> kvp in vectorElementsMap_)
            {
                //Retrieve element from the document
                Element elem = document.GetElement(new ElementId(kvp.Key));

                Dictionary<string, Tuple<List<double>, List<VectorAtPoint>>>
                    curveResults =
                        new Dictionary<string, Tuple<List<double>, List<VectorAtPoint>>>();
                Dictionary<string, Tuple<List<UV>, List<VectorAtPoint>>>
                    faceResults = new Dictionary<string, Tuple<List<UV>, List<VectorAtPoint>>>();

                //get all results from kvp, insert them into needed dictionaries
                IEnumerator<Tuple<XYZ, XYZ>> iterResults = kvp.Value.GetEnumerator();
                while (iterResults.MoveNext())
                {    
                    //get single result data
                    XYZ samplePoint = iterResults.Current.Item1; //the point at which vector value will be evaluated 
                    XYZ vecValue = iterResults.Current.Item2;    //the value 
                   
                    Options opt = new Options();
                    opt.ComputeReferences = true;
                    //for each geometry object of the element
                    IEnumerator<GeometryObject> iter = elem.get_Geometry(opt).GetEnumerator();
                    while (iter.MoveNext())
                    {
                        GeometryObject obj = iter.Current;

                        //if it is a curve
                        if (Alviria.Revit.Utils.Common.IsInstance(obj, typeof(Curve)))
                        {
                            Curve curve = obj as Curve;

                            string key = curve.Reference.ConvertToStableRepresentation(document);
                            //add new curve result to map if it was not there yet
                            if (!curveResults.ContainsKey(key))
                            {
                                List<VectorAtPoint> value = new List<VectorAtPoint>();
                                List<double> pts = new List<double>();
                                curveResults.Add(key, Tuple.Create(pts, value));
                            }

                            Tuple<List<double>, List<VectorAtPoint>> existingRes = curveResults[key];
                            IntersectionResult projRes = curve.Project(samplePoint); //get projection result
                            if ((projRes != null) && Module1.abs(projRes.Distance - 0)<0.01) //if projection was succesfull and distance was very small
                            {
                                double uvPt = projRes.Parameter;
                                //if that particular U value is not in the u spatial domain yet
                                if (!existingRes.Item1.Contains(uvPt))
                                {
                                    //add U coordinate and vector value to the result
                                    existingRes.Item1.Add(uvPt);
                                    List<XYZ> valuesList = new List<XYZ>();
                                    valuesList.Add(vecValue);
                                    existingRes.Item2.Add(new VectorAtPoint(valuesList));
                                }
                            }
                        }
                        else if (Alviria.Revit.Utils.Common.IsInstance(obj, typeof(Solid))) //it it is solid
                        {
                            //look for the face
                            IEnumerator iterFaces = (obj as Solid).Faces.GetEnumerator();
                            while (iterFaces.MoveNext())
                            {
                                Face face = (Face)iterFaces.Current;

                                string key = face.Reference.ConvertToStableRepresentation(document);
                                //add new face result if it was not present
                                if (!faceResults.ContainsKey(key))
                                {
                                    //add new face result to the set
                                    List<VectorAtPoint> value = new List<VectorAtPoint>();
                                    List<UV> pts = new List<UV>();
                                    faceResults.Add(key, Tuple.Create(pts, value));
                                }
                                Tuple<List<UV>, List<VectorAtPoint>> existingRes = faceResults[key];
                                IntersectionResult projRes = face.Project(samplePoint);
                                if (projRes != null && Module1.abs(projRes.Distance - 0) < 0.01)
                                {
                                    UV uvPt = projRes.UVPoint;
                                    //if that particular UV domain is not in the face spatial domain yet
                                    if (!existingRes.Item1.Contains(uvPt))
                                    {
                                        //add UV coordinates and vector value
                                        existingRes.Item1.Add(uvPt);
                                        List<XYZ> valuesList = new List<XYZ>();
                                        valuesList.Add(vecValue);
                                        existingRes.Item2.Add(new VectorAtPoint(valuesList));
                                    }
                                }
                            }
                        }
                    }
                }

                //create new analysis result for each change in curve results
                IEnumerator<KeyValuePair<string, Tuple<List<double>, List<VectorAtPoint>>>>
                    iterCurveResults = curveResults.GetEnumerator();
                while (iterCurveResults.MoveNext())
                {
                    KeyValuePair<string, Tuple<List<double>, List<VectorAtPoint>>> kvp1 =
                        iterCurveResults.Current;

                    //create new vector schema (vector schema can be the same for all curves if done in this manner)
                    //generate a transform, which is classified as local transform of this spatial field primitive. None in this case
                    //create spatial field primitive for this specific curve and its surface
                    Reference curve = Reference.ParseFromStableRepresentation(document, kvp1.Key);
                    if ((curve != null) && (kvp1.Value.Item1.Count > 0) && (kvp1.Value.Item2.Count > 0))
                    {
                        Transform transform = Transform.Identity;
                        int schemaIndex = curveVectorSchemaIndex_;
                        GeometryObject host = elem.GetGeometryObjectFromReference(curve);
                        if (Alviria.Revit.Utils.Common.IsInstance(host,typeof(Line)))
                        {
                            //create field value set for this specific curve and surface (its part)
                            FieldValues values = new FieldValues(kvp1.Value.Item2);
                            FieldDomainPointsByParameter points = new FieldDomainPointsByParameter(kvp1.Value.Item1);
                            int spatialFieldPrimitiveIndex = sfm.AddSpatialFieldPrimitive(host as Curve, transform);
                            sfm.UpdateSpatialFieldPrimitive(spatialFieldPrimitiveIndex, points, values, schemaIndex);
                        }
                    }
                }

                //create new analysis result for each change in surface results
                IEnumerator<KeyValuePair<string, Tuple<List<UV>, List<VectorAtPoint>>>>
                    iterFaceResults = faceResults.GetEnumerator();
                while (iterFaceResults.MoveNext())
                {
                    KeyValuePair<string, Tuple<List<UV>, List<VectorAtPoint>>> kvp1 =
                        iterFaceResults.Current;

                    //create new vector schema (vector schema can be the same for all surfaces if done in this manner)
                    //generate a transform, which is classified as local transform of this spatial field primitive. None in this case
                    //create spatial field primitive for this specific curve and its surface
                    Reference surface = Reference.ParseFromStableRepresentation(document, kvp1.Key);
                    
                    if ((surface != null) && (kvp1.Value.Item1.Count > 0) && (kvp1.Value.Item2.Count > 0))
                    {
                        GeometryObject host = elem.GetGeometryObjectFromReference(surface);
                        if (Alviria.Revit.Utils.Common.IsInstance(host, typeof(Face)))
                        {
                            Transform transform = Transform.Identity;
                            int schemaIndex = faceVectorSchemaIndex_; 
                            //create field value set for this specific curve and surface (its part)
                            FieldValues values = new FieldValues(kvp1.Value.Item2);
                            FieldDomainPointsByUV points = new FieldDomainPointsByUV(kvp1.Value.Item1);
                            int spatialFieldPrimitiveIndex = sfm.AddSpatialFieldPrimitive(surface);
                            sfm.UpdateSpatialFieldPrimitive(spatialFieldPrimitiveIndex, points, values, schemaIndex);
                        }
                    }
                }
            }

            GC.KeepAlive(this);
        }

        //SUB - BuildScalarResults
        // Input: Reference to document, reference to Spatial Field Manager
        // Output: None (for each element in the container, containing scalar data, a spatial field is created to represent scalar results)
        private void BuildScalarResults(Document document, SpatialFieldManager sfm)
        {
            //for each element in the container with scalar results
            foreach (KeyValuePair<int, List<Tuple<XYZ, double>>> kvp in scalarElementsMap_)
            {
                //Retrieve element from the document
                Element elem = document.GetElement(new ElementId(kvp.Key));

                Dictionary<string, Tuple<List<double>, List<ValueAtPoint>>> curveResults =
                            new Dictionary<string, Tuple<List<double>, List<ValueAtPoint>>>();
                Dictionary<string, Tuple<List<UV>, List<ValueAtPoint>>> faceResults =
                            new Dictionary<string, Tuple<List<UV>, List<ValueAtPoint>>>();

                //get all results from kvp, and insert them in the dictionary
                IEnumerator<Tuple<XYZ, double>> iterResults = kvp.Value.GetEnumerator();
                while (iterResults.MoveNext())
                {
                    //get result data
                    XYZ samplePoint = iterResults.Current.Item1;
                    double val = iterResults.Current.Item2;

                    Options opt = new Options();
                    opt.ComputeReferences = true;
                    IEnumerator<GeometryObject> iter = elem.get_Geometry(opt).GetEnumerator();
                    while (iter.MoveNext())
                    {
                        GeometryObject obj = iter.Current;
                       
                        //if it is a curve
                        if (Alviria.Revit.Utils.Common.IsInstance(obj, typeof(Curve)))
                        {
                            Curve curve = obj as Curve;

                            string key = curve.Reference.ConvertToStableRepresentation(document);
                            //add new curve result to map if it was not there yet
                            if (!curveResults.ContainsKey(key))
                            {
                                List<ValueAtPoint> value = new List<ValueAtPoint>();
                                List<double> pts = new List<double>();
                                curveResults.Add(key, Tuple.Create(pts, value));
                            }

                            Tuple<List<double>, List<ValueAtPoint>> existingRes = curveResults[key];

                            IntersectionResult projRes = curve.Project(samplePoint);
                            if (projRes != null && Module1.abs(projRes.Distance - 0) < 0.01)
                            {
                                double pt = projRes.Parameter;
                                //if that particular parameter value is not in the curve spatial domain yet
                                if (!existingRes.Item1.Contains(pt))
                                {
                                    //add the curve UV coordinate and scalar value to the result
                                    existingRes.Item1.Add(pt);
                                    List<double> valuesList = new List<double>();
                                    valuesList.Add(val);
                                    existingRes.Item2.Add(new ValueAtPoint(valuesList));
                                }
                            }
                        }
                        else if (Alviria.Revit.Utils.Common.IsInstance(obj,typeof(Solid))) //it it is solid
                        {
                            //look for the face
                            IEnumerator iterFaces = (obj as Solid).Faces.GetEnumerator();
                            while (iterFaces.MoveNext())
                            {
                                Face face = (Face)iterFaces.Current;

                                string key = face.Reference.ConvertToStableRepresentation(document);
                                //add new face result if it was not present
                                if (!faceResults.ContainsKey(key))
                                {
                                    //add new face result to the set
                                    List<ValueAtPoint> value = new List<ValueAtPoint>();
                                    List<UV> pts = new List<UV>();
                                    faceResults.Add(key, Tuple.Create(pts, value));
                                }
                                Tuple<List<UV>, List<ValueAtPoint>> existingRes = faceResults[key];
                                UV uvPt = null;
                                double minDistance = 0.0;
                                if (face.GetSurface() != null)
                                {
                                    face.GetSurface().Project(samplePoint, out uvPt, out minDistance);
                                    if (uvPt != null && Module1.abs(minDistance - 0) < 0.01)
                                    {
                                        //if that particular UV domain is not in the face spatial domain yet
                                        if (!existingRes.Item1.Contains(uvPt))
                                        {
                                            //add UV coordinates and scalar value
                                            existingRes.Item1.Add(uvPt);
                                            List<double> valuesList = new List<double>();
                                            valuesList.Add(val);
                                            existingRes.Item2.Add(new ValueAtPoint(valuesList));
                                        }
                                    }
                                }
                            }
                        }
                    }

                }

                //create new analysis result for each change in curve results
                IEnumerator<KeyValuePair<string, Tuple<List<double>, List<ValueAtPoint>>>>
                    iterCurveResults = curveResults.GetEnumerator();
                while (iterCurveResults.MoveNext())
                {
                    KeyValuePair<string, Tuple<List<double>, List<ValueAtPoint>>> kvp1
                        = iterCurveResults.Current;
                    
                    //create new scalar schema (scalar schema can be the same for all curves if done in this manner)
                    //generate a transform, which is classified as local transform of this spatial field primitive. None in this case
                    //create spatial field primitive for this specific curve and its surface
                    Reference curve = Reference.ParseFromStableRepresentation(document, kvp1.Key);   
                    if ((curve != null) && (kvp1.Value.Item1.Count > 0) && (kvp1.Value.Item2.Count > 0))
                    {
                        GeometryObject host = elem.GetGeometryObjectFromReference(curve);
                        if (Alviria.Revit.Utils.Common.IsInstance(host, typeof(Line)))
                        {
                            Transform transform = Transform.Identity;
                            int schemaIndex = curveScalarSchemaIndex_;
                            //create field value set for this specific curve (its part)
                            FieldValues values = new FieldValues(kvp1.Value.Item2);
                            FieldDomainPointsByParameter points = new FieldDomainPointsByParameter(kvp1.Value.Item1);
                            int spatialFieldPrimitiveIndex = sfm.AddSpatialFieldPrimitive(host as Curve, transform);
                            sfm.UpdateSpatialFieldPrimitive(spatialFieldPrimitiveIndex, points, values, schemaIndex);
                        }
                    }
                }

                //create new analysis result for each change in surface results
                IEnumerator<KeyValuePair<string, Tuple<List<UV>, List<ValueAtPoint>>>>
                    iterFaceResults = faceResults.GetEnumerator();
                while (iterFaceResults.MoveNext())
                {
                    KeyValuePair<string, Tuple<List<UV>, List<ValueAtPoint>>> kvp1
                        = iterFaceResults.Current;

                    //create new scalar schema (scalar schema can be the same for all surfaces if done in this manner)
                    //generate a transform, which is classified as local transform of this spatial field primitive. None in this case
                    //create spatial field primitive for this specific surface
                    Reference surface = Reference.ParseFromStableRepresentation(document, kvp1.Key);   
                    if ((surface != null) && // verify valid face reference.
                        (kvp1.Value.Item1.Count > 0) &&
                        (kvp1.Value.Item2.Count > 0))
                    {
                        GeometryObject host = elem.GetGeometryObjectFromReference(surface);
                        if (Alviria.Revit.Utils.Common.IsInstance(host, typeof(Face)))
                        {
                            Transform transform = Transform.Identity;
                            int schemaIndex = faceScalarSchemaIndex_;
                            //create value set for this specific surface primitive spatial domain
                            FieldValues values = new FieldValues(kvp1.Value.Item2);
                            FieldDomainPointsByUV points = new FieldDomainPointsByUV(kvp1.Value.Item1);
                            int spatialFieldPrimitiveIndex = sfm.AddSpatialFieldPrimitive(surface);
                            sfm.UpdateSpatialFieldPrimitive(spatialFieldPrimitiveIndex, points, values, schemaIndex);
                        }
                    }
                }
            }

            GC.KeepAlive(this);
        }

        //METHOD - Build
        // Input: Reference to document, reference to Spatial Field Manager
        // Output: None (all of the data collected will be used to fill spatial field primitives and create results for ALL elements. Needs to be done before the registration)
        public void Build(Document document, SpatialFieldManager sfm)
        {
            //fill the spatial field primitives with all results (needs to be done before the registration of results)
            BuildVectorResults(document, sfm);
            BuildScalarResults(document, sfm);
        }

        //METHOD - Register
        // Input: Reference to Spatial Field Manager
        // Output: None
        public void Register(SpatialFieldManager sfm)
        {
            //register schemas, get indexes for results
            if (sfm != null)
            {
                if (faceScalarSchema_ != null)
                {
                    faceScalarSchemaIndex_ = sfm.RegisterResult(faceScalarSchema_);
                }
                if (faceVectorSchema_ != null)
                {
                    faceVectorSchemaIndex_ = sfm.RegisterResult(faceVectorSchema_);
                }
                if (curveScalarSchema_ != null)
                {
                    curveScalarSchemaIndex_ = sfm.RegisterResult(curveScalarSchema_);
                }
                if (curveVectorSchema_ != null)
                {
                    curveVectorSchemaIndex_ = sfm.RegisterResult(curveVectorSchema_);
                }
            }

            GC.KeepAlive(this);
        }

        //METHOD - CreateFaceScalarSchema
        // Input: Reference to document, scale value, transparency opacity
        // Output: None
        public void CreateFaceScalarSchema(Document doc, double scaleCoef, int tr)
        {
            //create new analysis result schema for scalar schema name
            faceScalarSchema_ = new AnalysisResultSchema(FaceScalarSchemaName, "");
            faceScalarSchema_.Scale = scaleCoef;

            //will replace existing scalar result in that document with the same name
            ElementId styleId = AnalysisDisplayStyle.FindByName(doc, FaceScalarSchemaName);
            if (styleId != ElementId.InvalidElementId)
            {
                doc.Delete(styleId);
            }

            //get display style of scalar data
            AnalysisDisplayStyle scalarStyle = GetScalarDisplayStyle(doc, FaceScalarSchemaName, tr);
            faceScalarSchema_.AnalysisDisplayStyleId = scalarStyle.Id;

            GC.KeepAlive(this);
        }

        //METHOD - CreateFaceVectorSchema
        // Input: Reference to document, scale value, view type
        // Output: None
        public void CreateFaceVectorSchema(Document doc, double scaleCoef, int viewType)
        {
            //create new analysis result schema for vector schema name
            faceVectorSchema_ = new AnalysisResultSchema(FaceVectorSchemaName, "");
            faceVectorSchema_.Scale = scaleCoef;

            //will replace existing vector result in that document with the same name
            ElementId styleId = AnalysisDisplayStyle.FindByName(doc, FaceVectorSchemaName);
            if (styleId != ElementId.InvalidElementId)
            {
                doc.Delete(styleId);
            }

            //get display style of vector data
            AnalysisDisplayStyle vectorStyle = GetVectorsDisplayStyle(doc, FaceVectorSchemaName, viewType);
            faceVectorSchema_.AnalysisDisplayStyleId = vectorStyle.Id;

            GC.KeepAlive(this);
        }

        //METHOD - CreateCurveScalarSchema
        // Input: Reference to document, scale value, transparency opacity
        // Output: None
        public void CreateCurveScalarSchema(Document doc, double scaleCoef, int tr)
        {
            //create new analysis result schema for scalar schema name
            curveScalarSchema_ = new AnalysisResultSchema(CurveScalarSchemaName, "");
            curveScalarSchema_.Scale = scaleCoef;

            //will replace existing scalar result in that document with the same name
            ElementId styleId = AnalysisDisplayStyle.FindByName(doc, CurveScalarSchemaName);
            if (styleId != ElementId.InvalidElementId)
            {
                doc.Delete(styleId);
            }

            //get display style of scalar data
            AnalysisDisplayStyle scalarStyle = GetScalarDisplayStyle(doc, CurveScalarSchemaName,tr);
            curveScalarSchema_.AnalysisDisplayStyleId = scalarStyle.Id;

            GC.KeepAlive(this);
        }

        //METHOD - CreateCurveVectorSchema
        // Input: Reference to document, scale value
        // Output: None
        public void CreateCurveVectorSchema(Document doc, double scaleCoef)
        {
            //create new analysis result schema for vector schema name
            curveVectorSchema_ = new AnalysisResultSchema(CurveVectorSchemaName, "");
            curveVectorSchema_.Scale = scaleCoef;

            //will replace existing vector result in that document with the same name
            ElementId styleId = AnalysisDisplayStyle.FindByName(doc, CurveVectorSchemaName);
            if (styleId != ElementId.InvalidElementId)
            {
                doc.Delete(styleId);
            }

            //get display style of vector data
            AnalysisDisplayStyle vectorStyle = GetVectorsDisplayStyle(doc, CurveVectorSchemaName,0);
            curveVectorSchema_.AnalysisDisplayStyleId = vectorStyle.Id;

            GC.KeepAlive(this);
        }

        //METHOD - SetName
        // Output: None
        public void SetName(string name)
        {
            name_ = name;
        }

        //METHOD - SetScalarsMap
        // Output: None
        public void SetScalarsMap(Dictionary<int, List<Tuple<XYZ, double>>> map)
        {
            scalarElementsMap_ = map;
        }

        //METHOD - SetVectorsMap
        // Output: None
        public void SetVectorsMap(Dictionary<int, List<Tuple<XYZ, XYZ>>> map)
        {
            vectorElementsMap_ = map;
        }

        //METHOD - SetVectorsDisplayStyle
        // Output: None
        public void SetVectorsDisplayStyle(VectorsDisplayStyle style)
        {
            vectorsStyle_ = style;
        }

        //METHOD - SetScalarDisplayStyle
        // Output: None
        public void SetScalarDisplayStyle(ScalarDisplayStyle style)
        {
            scalarsStyle_ = style;
        }

        //METHOD - SetLegend
        // Output: None
        public void SetLegend([MarshalAs(UnmanagedType.U1)] bool show, double rounding)
        {
            legend_ = new AnalysisDisplayLegendSettings();
            legend_.ShowLegend = show;
            legend_.Rounding = rounding;
            GC.KeepAlive(this);
        }

        //METHOD - SetDataType
        // Output: None
        public void SetDataType(int dataType)
        {
            if (dataType == (int)ResultsViewType.RVT_OBJECT) 
            {
                vectorsStyle_ = VectorsDisplayStyle.VDS_VECTORS;
                scalarsStyle_ = ScalarDisplayStyle.SDS_GRADIENT;
            }
            else if (dataType == (int)ResultsViewType.RVT_ELEMENT)
            {
                vectorsStyle_ = VectorsDisplayStyle.VDS_VECTORS;
                scalarsStyle_ = ScalarDisplayStyle.SDS_GRADIENT;
            }
            else if (dataType == (int)ResultsViewType.RVT_GRADIENT)
            {
                vectorsStyle_ = VectorsDisplayStyle.VDS_VECTORS;
                scalarsStyle_ = ScalarDisplayStyle.SDS_GRADIENT;
            }
            else if (dataType == (int)ResultsViewType.RVT_MARKERS)
            {
                vectorsStyle_ = VectorsDisplayStyle.VDS_VECTORS;
                scalarsStyle_ = ScalarDisplayStyle.SDS_MARKERS;
            }
            else if (dataType == (int)ResultsViewType.RVT_PATH_GRAPH)
            {
                vectorsStyle_ = VectorsDisplayStyle.VDS_VECTORS;
                scalarsStyle_ = ScalarDisplayStyle.SDS_MARKERS;
            }
            else if (dataType == (int)ResultsViewType.RVT_VECTOR_FIELD)
            {
                vectorsStyle_ = VectorsDisplayStyle.VDS_VECTORS;
                scalarsStyle_ = ScalarDisplayStyle.SDS_MARKERS;
            }
            else if (dataType == (int)ResultsViewType.RVT_EPIURE)
            {
                vectorsStyle_ = VectorsDisplayStyle.VDS_VECTORS;
                scalarsStyle_ = ScalarDisplayStyle.SDS_MARKERS;
            }
            else if (dataType == (int)ResultsViewType.RVT_DIAGRAM)
            {
                vectorsStyle_ = VectorsDisplayStyle.VDS_VECTORS;
                scalarsStyle_ = ScalarDisplayStyle.SDS_DIAGRAM;
            }
            else if (dataType == (int)ResultsViewType.RVT_SLICE_GRADIENT)
            {
                vectorsStyle_ = VectorsDisplayStyle.VDS_VECTORS;
                scalarsStyle_ = ScalarDisplayStyle.SDS_GRADIENT;
            }
            else if (dataType == (int)ResultsViewType.RVT_SLICE_MARKERS)
            {
                vectorsStyle_ = VectorsDisplayStyle.VDS_VECTORS;
                scalarsStyle_ = ScalarDisplayStyle.SDS_MARKERS;
            }
            else if (dataType == (int)ResultsViewType.RVT_SLICE_VECTORS)
            {
                vectorsStyle_ = VectorsDisplayStyle.VDS_VECTORS;
                scalarsStyle_ = ScalarDisplayStyle.SDS_MARKERS;
            }
        }

        //METHOD - SetColorSettings
        // Output: None
        public void SetColorSettings(AnalysisDisplayColorSettings colorSettings)
        {
            colorSettings_ = colorSettings;
        }

        //METHOD - GetColorSettings
        public AnalysisDisplayColorSettings GetColorSettings()
        {
            return colorSettings_;
        }

        //METHOD - GetVectorsDisplayStyle
        public AnalysisDisplayStyle GetVectorsDisplayStyle(Document doc, string schemaName, int viewType)
        {
            switch(vectorsStyle_)
            {
                case VectorsDisplayStyle.VDS_VECTORS:
                    {
                        AnalysisDisplayVectorSettings result = new AnalysisDisplayVectorSettings();
                        result.ArrowheadScale = AnalysisDisplayStyleVectorArrowheadScale.NoScaling;
                        result.ArrowLineWeight = 2;
                        if (viewType == (int)ResultsViewType.RVT_SLICE_VECTORS)
                        {
                            result.VectorPosition = AnalysisDisplayStyleVectorPosition.ToDataPoint;
                        }
                        else
                        {
                            result.VectorPosition = AnalysisDisplayStyleVectorPosition.FromDataPoint;
                        }
                        AnalysisDisplayStyle ret = AnalysisDisplayStyle.CreateAnalysisDisplayStyle(doc, schemaName,
                                                                                                   result, colorSettings_,
                                                                                                   legend_);
                        GC.KeepAlive(this);
                        return ret;
                    }
                case VectorsDisplayStyle.VDS_DEFORMED_SHAPE:
                    {
                        AnalysisDisplayDeformedShapeSettings result = new AnalysisDisplayDeformedShapeSettings();
                        AnalysisDisplayStyle ret = AnalysisDisplayStyle.CreateAnalysisDisplayStyle(doc, schemaName,
                                                                           result, colorSettings_,
                                                                           legend_);
                        GC.KeepAlive(this);
                        return ret;
                    }
            }

            GC.KeepAlive(this);
            return null;
        }

        //METHOD - GetScalarDisplayStyle
        public AnalysisDisplayStyle GetScalarDisplayStyle(Document doc, string schemaName, int tr)
        {
            switch (scalarsStyle_)
            {
                case ScalarDisplayStyle.SDS_MARKERS:
                    {
                        AnalysisDisplayMarkersAndTextSettings result = new AnalysisDisplayMarkersAndTextSettings();
                        result.MarkerSize = Alviria.Revit.Utils.UnitConverter.ToInternalFromMillimeters(1.0);
                        AnalysisDisplayStyle ret = AnalysisDisplayStyle.CreateAnalysisDisplayStyle(doc, schemaName, result,
                                                                           colorSettings_, legend_);
                        GC.KeepAlive(this);
                        return ret;
                    }
                case ScalarDisplayStyle.SDS_GRADIENT:
                    {
                        AnalysisDisplayColoredSurfaceSettings result = new AnalysisDisplayColoredSurfaceSettings();
                        result.Transparency = tr;
                        AnalysisDisplayStyle ret = AnalysisDisplayStyle.CreateAnalysisDisplayStyle(doc, schemaName, result, colorSettings_,
                                                                                   legend_);
                        GC.KeepAlive(this);
                        return ret;
                    }
                case ScalarDisplayStyle.SDS_DIAGRAM:
                    {
                        AnalysisDisplayDiagramSettings result = new AnalysisDisplayDiagramSettings();
                        AnalysisDisplayStyle ret = AnalysisDisplayStyle.CreateAnalysisDisplayStyle(doc, schemaName, result,
                                                                           colorSettings_, legend_);
                        GC.KeepAlive(this);
                        return ret;
                    }
            }

            GC.KeepAlive(this);
            return null;
        }

        //METHOD - ScalarElementsMap
        public Dictionary<int, List<Tuple<XYZ, double>>> ScalarElementsMap
        {
            get { return scalarElementsMap_; }
        }

        //METHOD - VectorElementsMap
        public Dictionary<int, List<Tuple<XYZ, XYZ>>> VectorElementsMap
        {
            get { return vectorElementsMap_; }
        }

        //METHOD - FaceVectorSchemaName
        public string FaceVectorSchemaName
        {
            get
            {
                string ret = String.Format("{0}-{1}-{2}", name_, "Face", "Vector");
                GC.KeepAlive(this);
                return ret;
            }
        }

        //METHOD - FaceScalarSchemaName
        public string FaceScalarSchemaName
        {
            get {
                string ret = String.Format("{0}-{1}-{2}", name_, "Face", "Scalar");
                GC.KeepAlive(this);
                return ret;
            }
        }

        //METHOD - CurveVectorSchemaName
        public string CurveVectorSchemaName
        {
            get {
                string ret = String.Format("{0}-{1}-{2}", name_, "Curve", "Vector");
                GC.KeepAlive(this);
                return ret;
            }
        }

        //METHOD - CurveScalarSchemaName
        public string CurveScalarSchemaName
        {
            get {
                string ret = String.Format("{0}-{1}-{2}", name_, "Curve", "Scalar");
                GC.KeepAlive(this);
                return ret;
            }
        }

        //METHOD - FaceVectorSchemaIndex
        public int FaceVectorSchemaIndex
        {
            get { return faceVectorSchemaIndex_;  }
        }

        //METHOD - FaceScalarSchemaIndex
        public int FaceScalarSchemaIndex
        {
            get { return faceScalarSchemaIndex_; }
        }

        //METHOD - CurveVectorSchemaIndex
        public int CurveVectorSchemaIndex
        {
            get { return curveVectorSchemaIndex_; }
        }

        //METHOD - CurveScalarSchemaIndex
        public int CurveScalarSchemaIndex
        {
            get { return curveScalarSchemaIndex_; }
        }

        //METHOD - UseDefaultScale
        // Output: None
        private void UseDefaultScale()
        {
            AnalysisDisplayColorSettings settings = colorSettings_ = new AnalysisDisplayColorSettings();
            settings.MinColor = new Autodesk.Revit.DB.Color(0,0,0xFF);
            settings.MaxColor = new Autodesk.Revit.DB.Color(0xFF,0,0);
            GC.KeepAlive(this);
        }
    }
}
