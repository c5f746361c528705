/*
 * Builds, measures and stores an analytical window-frame element for a Revit analytical model. The
 * two geometry constructors take the linked analytical window's simple geometry, extrude one of
 * its faces through the thickness of the host wall, and keep only the planar faces that are not
 * caps of that extrusion. When any face survives, they create a direct shape, link it both ways
 * with the window, and derive width, depth, height and midpoint from it. A third constructor
 * rebuilds the same state from properties stored on an existing DirectShape, and UpdateEntity
 * writes them back under the same key names, so the keys in both places must stay matched.
 * DefineGeometryProperties finds the window through analyticalWindowId_, so that id must be set
 * before it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Policy;
using Autodesk.Revit.DB;


namespace Alviria.Revit.Analysis
{
    public abstract class AnalyticalWindowFrame : AnalyticalModelElementBase
    {
        /// <summary>
        /// Length of the last top-face edge that is not parallel to the window normal; stays 0.0
        /// when no such edge is found.
        /// </summary>
        protected double width_;
        /// <summary>
        /// Vertical gap between the two points of the frame geometry that lie farthest apart.
        /// </summary>
        protected double height_;
        /// <summary>
        /// Length of the last top-face edge that runs parallel, or anti-parallel, to the window
        /// normal.
        /// </summary>
        protected double depth_;
        /// <summary>
        /// Midpoint of the farthest-apart point pair, or XYZ.Zero when fewer than two distinct
        /// points exist.
        /// </summary>
        protected XYZ midPoint_;
        protected bool isExternal_;
        /// <summary>
        /// Stays InvalidElementId until a frame is built from geometry or read from storage;
        /// GetAssociatedAnalyticalWindow uses it as the lookup key.
        /// </summary>
        protected ElementId analyticalWindowId_;
        /// <summary>
        /// Stored as one semicolon-joined string by UpdateEntity and split again by the DirectShape
        /// constructor.
        /// </summary>
        protected List<ElementId> connectedRevitRoomIds_;

        /// <summary>
        /// Frame for a window in a curtain wall. Order matters: analyticalWindowId_ is assigned
        /// before DefineGeometryProperties, which needs it to find the window and read its normal.
        /// </summary>
        public AnalyticalWindowFrame(Wall parentCurtainWall, AnalyticalWindow analyticalWindow, AnalyticalModel owner)
        {
            width_ = 0.0;
            height_ = 0.0;
            depth_ = 0.0;
            midPoint_ = XYZ.Zero;
            isExternal_ = false;
            analyticalWindowId_ = ElementId.InvalidElementId;
            connectedRevitRoomIds_ = new List<ElementId>();

            m_AnalyticalType = AnalyticalObjectType.AOT_WindowFrame;
            m_Document = parentCurtainWall.Document;
            m_ParentId = parentCurtainWall.Id;
            _owner = owner;
            this.SetMaterial();

            List<GeometryObject> _analyticalGeometry = CreateAnalyticalGeometry(parentCurtainWall, analyticalWindow.SimpleGeometry);
            // If no face survives, no direct shape is made, the window is not linked and all
            // dimensions stay zero.
            if (_analyticalGeometry.Count > 0)
            {
                CreateDirectShape(_analyticalGeometry);
                analyticalWindowId_ = analyticalWindow.Id;
                // this.Id is only read after CreateDirectShape has been called.
                analyticalWindow.SetFrameId(this.Id);

                DefineGeometryProperties(_analyticalGeometry);
            }
        }

        /// <summary>
        /// Same flow as the curtain-wall constructor, but the solid comes from the window family
        /// instance and its host.
        /// </summary>
        public AnalyticalWindowFrame(FamilyInstance parentWindow, AnalyticalWindow analyticalWindow, AnalyticalModel owner)
        {
            width_ = 0.0;
            height_ = 0.0;
            depth_ = 0.0;
            midPoint_ = XYZ.Zero;
            isExternal_ = false;
            analyticalWindowId_ = ElementId.InvalidElementId;
            connectedRevitRoomIds_ = new List<ElementId>();

            m_AnalyticalType = AnalyticalObjectType.AOT_WindowFrame;
            m_Document = parentWindow.Document;
            m_ParentId = parentWindow.Id;
            _owner = owner;
            this.SetMaterial();

            List<GeometryObject> _analyticalGeometry = CreateAnalyticalGeometry(parentWindow, analyticalWindow.SimpleGeometry);
            if (_analyticalGeometry.Count > 0)
            {
                CreateDirectShape(_analyticalGeometry);
                analyticalWindowId_ = analyticalWindow.Id;
                analyticalWindow.SetFrameId(this.Id);

                DefineGeometryProperties(_analyticalGeometry);
            }
        }

        /// <summary>
        /// Rebuilds a frame from stored DirectShape properties. Any missing key leaves that field
        /// at the default set just above.
        /// </summary>
        public AnalyticalWindowFrame(DirectShape directShape, AnalyticalModel owner)
             : base(directShape, owner)
        {
            width_ = 0.0;
            height_ = 0.0;
            depth_ = 0.0;
            midPoint_ = XYZ.Zero;
            isExternal_ = false;
            analyticalWindowId_ = ElementId.InvalidElementId;
            connectedRevitRoomIds_ = new List<ElementId>();
            m_AnalyticalType = AnalyticalObjectType.AOT_WindowFrame;

            this.SetMaterial();

            Dictionary<string, int> intProperties = AnalyticalWindowFrame.GetIntProperties(directShape);
            if (intProperties != null)
            {
                if (intProperties.ContainsKey("AnalyticalWindowId"))
                {
                    analyticalWindowId_ = new ElementId(intProperties["AnalyticalWindowId"]);
                }
            }

            Dictionary<string, double> doubleProperties = AnalyticalWindowFrame.GetDoubleProperties(directShape);
            if (doubleProperties != null)
            {
                if (doubleProperties.ContainsKey("Width"))
                {
                    width_ = doubleProperties["Width"];
                }
                if (doubleProperties.ContainsKey("Height"))
                {
                    height_ = doubleProperties["Height"];
                }
                if (doubleProperties.ContainsKey("Depth"))
                {
                    depth_ = doubleProperties["Depth"];
                }
                // The midpoint is restored only when all three components are stored; otherwise it
                // stays XYZ.Zero.
                if (doubleProperties.ContainsKey("MidPointX")
                    && doubleProperties.ContainsKey("MidPointY")
                    && doubleProperties.ContainsKey("MidPointZ"))
                {
                    midPoint_ = new XYZ(doubleProperties["MidPointX"], doubleProperties["MidPointY"], doubleProperties["MidPointZ"]);
                }
            }

            Dictionary<string, bool> boolProperties = AnalyticalWindowFrame.GetBoolProperties(directShape);
            if (boolProperties != null && boolProperties.ContainsKey("IsExternal"))
            {
                isExternal_ = boolProperties["IsExternal"];
            }

            Dictionary<string, string> stringProperties = AnalyticalWindowFrame.GetStringProperties(directShape);
            if (stringProperties != null && stringProperties.ContainsKey("ConnectedRevitRoomIds"))
            {
                string _connectedRevitRoomIds = stringProperties["ConnectedRevitRoomIds"];
                // Empty entries are dropped, so "12;;34" yields two tokens and an empty string
                // yields none.
                string[] _tokens = _connectedRevitRoomIds.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < _tokens.Length; i++)
                {
                    int _n = -1;
                    // int.TryParse sets _n to 0 when parsing fails, so a non-numeric token still
                    // adds an ElementId, with value 0, instead of being skipped.
                    int.TryParse(_tokens[i], out _n);
                    connectedRevitRoomIds_.Add(new ElementId(_n));
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Sets only field defaults; the type, document, parent and owner are left untouched.
        /// </summary>
        protected AnalyticalWindowFrame()
        {
            width_ = 0.0;
            height_ = 0.0;
            depth_ = 0.0;
            midPoint_ = XYZ.Zero;
            isExternal_ = false;
            analyticalWindowId_ = ElementId.InvalidElementId;
            connectedRevitRoomIds_ = new List<ElementId>();
        }

        /// <summary>
        /// Returns null when there is no owner, the id is not a key in the owner's element
        /// dictionary, or the element found is invalid or not an AnalyticalWindow.
        /// </summary>
        public AnalyticalWindow GetAssociatedAnalyticalWindow()
        {
            if (_owner != null)
            {
                if (_owner is AnalyticalModel)
                {
                    Dictionary<ElementId, AnalyticalModelElementBase> _analyticalModelPlanElements = _owner.GetElements();
                    if (_analyticalModelPlanElements.ContainsKey(analyticalWindowId_))
                    {
                        AnalyticalModelElementBase _analyticalPanel = _analyticalModelPlanElements[analyticalWindowId_];
                        if (_analyticalPanel.IsValid && _analyticalPanel is AnalyticalWindow)
                        {
                            GC.KeepAlive(this);
                            return (AnalyticalWindow)_analyticalPanel;
                        }
                    }
                }
            }
            return null;
        }

        public ElementId AnalyticalWindowId
        {
            get { return analyticalWindowId_; }
        }

        /// <summary>
        /// Setting this changes only memory; the stored value changes on the next UpdateEntity.
        /// </summary>
        public bool IsExternal
        {
            get { return isExternal_; }
            set { isExternal_ = value; }
        }

        public double Width
        {
            get { return width_; }
        }

        public double Height
        {
            get { return height_; }
        }

        public double Depth
        {
            get { return depth_; }
        }

        /// <summary>
        /// Returns the live list, so changes callers make to it are written out by the next
        /// UpdateEntity.
        /// </summary>
        public List<ElementId> ConnectedRevitRoomIds
        {
            get { return connectedRevitRoomIds_; }
        }

        public XYZ MidPoint
        {
            get { return midPoint_; }
        }

        /// <summary>
        /// Writes every field back to the element under the keys the DirectShape constructor reads;
        /// does nothing when the element is invalid.
        /// </summary>
        public override void UpdateEntity()
        {
            if (!this.IsValid)
            {
                return;
            }

            int _analyticalWindowId = analyticalWindowId_.IntegerValue;
            SetIntProperty(_element, "AnalyticalWindowId", _analyticalWindowId);
            SetDoubleProperty(_element, "Width", width_);
            SetDoubleProperty(_element, "Height", height_);
            SetDoubleProperty(_element, "Depth", depth_);
            double _midPointX = midPoint_.X;
            SetDoubleProperty(_element, "MidPointX", _midPointX);
            double _midPointY = midPoint_.Y;
            SetDoubleProperty(_element, "MidPointY", _midPointY);
            double _midPointZ = midPoint_.Z;
            SetDoubleProperty(_element, "MidPointZ", _midPointZ);
            SetBoolProperty(_element, "IsExternal", isExternal_);

            // Joins the ids with ';' and no trailing separator, e.g. ids 12 and 34 give "12;34";
            // an empty list gives an empty string, which reads back as no ids.
            string _connectedRevitRoomIds = string.Empty;
            foreach (ElementId _connectedRevitRoomId in connectedRevitRoomIds_)
            {
                if (string.IsNullOrEmpty(_connectedRevitRoomIds))
                {
                    _connectedRevitRoomIds += String.Format("{0}", _connectedRevitRoomId);
                }
                else
                {
                    _connectedRevitRoomIds += String.Format(";{0}", _connectedRevitRoomId);
                }
            }
            SetStringProperty(_element, "ConnectedRevitRoomIds", _connectedRevitRoomIds);

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Forwards to DefineGeometryProperties.
        /// </summary>
        protected void DefineProperties(List<GeometryObject> analyticalGeometry)
        {
            DefineGeometryProperties(analyticalGeometry);
        }

        /// <summary>
        /// Derives width, depth, height and midpoint from the frame geometry, using the linked
        /// window's face normal to tell width edges from depth edges.
        /// </summary>
        protected void DefineGeometryProperties(List<GeometryObject> analyticalGeometry)
        {
            AnalyticalWindow _analyticalWindow = this.GetAssociatedAnalyticalWindow();
            XYZ _windowNormal = XYZ.Zero;
            // The normal is taken at UV.Zero on the first face of the first solid in the window
            // geometry; if no window is found the normal stays zero and width and depth are left
            // unchanged.
            if (_analyticalWindow != null && _analyticalWindow.IsValid)
            {
                foreach (GeometryObject _geometryObject in _analyticalWindow.SimpleGeometry)
                {
                    if (_geometryObject.GetType() == typeof(Solid))
                    {
                        foreach (Face _face in ((Solid)_geometryObject).Faces)
                        {
                            _windowNormal = _face.ComputeNormal(UV.Zero);
                            break;
                        }
                        // Stops at the first solid that gave a non-zero normal.
                        if (_windowNormal != XYZ.Zero)
                            { break; }
                    }
                }
            }

            if (this.IsValid)
            {
                // Collects the tessellated points of every edge of every face, used below for
                // height and midpoint.
                List<XYZ> _pointsList = new List<XYZ>();
                foreach (GeometryObject _geometryObject in analyticalGeometry)
                {
                    if (_geometryObject.GetType() == typeof(Solid))
                    {
                        foreach (Face _face in ((Solid)_geometryObject).Faces)
                        {
                            foreach (CurveLoop _curveLoop in _face.GetEdgesAsCurveLoops())
                            {
                                foreach (Curve _curve in _curveLoop)
                                {
                                    _pointsList.AddRange(_curve.Tessellate());
                                    if (_windowNormal != XYZ.Zero) 
                                    {
                                        XYZ _faceNormal = _face.ComputeNormal(UV.Zero);
                                        // Only edges of faces whose normal is +Z are classified.
                                        // E.g. with window normal (0,1,0), an edge (0,0,3)–(2,0,3)
                                        // has direction (1,0,0), so width becomes 2; an edge
                                        // (0,0,3)–(0,0.2,3) runs along the normal, so depth
                                        // becomes 0.2. Later edges overwrite earlier values.
                                        if (_faceNormal.IsAlmostEqualTo(XYZ.BasisZ))
                                        {
                                            XYZ _p1 = _curve.GetEndPoint(0);
                                            XYZ _p2 = _curve.GetEndPoint(1);
                                            XYZ _vector = _p1.Subtract(_p2).Normalize();
                                            // Both the normal and its negation are tested because
                                            // the edge direction depends on the order of its end
                                            // points.
                                            if (!_vector.IsAlmostEqualTo(_windowNormal) && !_vector.IsAlmostEqualTo(_windowNormal.Negate()))
                                            {
                                                width_ = _p1.DistanceTo(_p2);
                                            }
                                            else
                                            {
                                                depth_ = _p1.DistanceTo(_p2);
                                            }
                                        }                                        
                                    }
                                }
                            }
                        }
                    }
                }

                XYZ _pointMin = null;
                XYZ _pointMax = null;
                double _distance = double.MinValue;
                // Compares every pair of distinct points, so the cost grows with the square of the
                // point count, and keeps the farthest pair.
                foreach(XYZ _point1 in _pointsList)
                {
                    foreach (XYZ _point2 in _pointsList)
                    {
                        if(!_point1.IsAlmostEqualTo(_point2))
                        {
                            double _curDistance = _point1.DistanceTo(_point2);
                            if(_distance < _curDistance )
                            {
                                _distance = _curDistance;
                                _pointMin = _point1;
                                _pointMax = _point2;
                            }
                        }
                    }
                }

                if(_pointMin != null && _pointMax != null)
                {
                    XYZ _p1 = _pointMin;
                    XYZ _p2 = _pointMax;
                    // Orders the pair so _p1 is the lower point.
                    if(_pointMin.Z > _pointMax.Z)
                    {
                        _p1 = _pointMax;
                        _p2 = _pointMin;
                    }

                    // Equals the Z difference of the pair. E.g. (0,0,0) and (2,0.2,3) give height
                    // 3 and midpoint (1,0.1,1.5).
                    height_ = _p1.DistanceTo(new XYZ(_p1.X, _p1.Y, _p2.Z));
                    midPoint_ = _p1.Add(_p2) * 0.5;
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Turns the extruded solid into direct-shape geometry, using the material set for window
        /// frames, or InvalidElementId when none is defined.
        /// </summary>
        private static List<GeometryObject> CreateAnalyticalGeometry(Wall curtainWall, List<GeometryObject> simpleGeometry)
        {
            List<GeometryObject> _analyticalGeometry = new List<GeometryObject>();
            AnalyticalModelMaterial _analyticalModelMaterial = AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(curtainWall.Document, (int)AnalyticalObjectType.AOT_WindowFrame);
            ElementId _materialId;
            if (_analyticalModelMaterial != null)
            { _materialId = _analyticalModelMaterial.Material.Id; }
            else
            { _materialId = ElementId.InvalidElementId; }
            
            XYZ _curtainWallDirection = Alviria.Analysis.Utils.CurtainWallUtils.GetCurtainWallDirection(curtainWall);

            Solid _solid = CreateSolid(curtainWall, simpleGeometry);
            if (_solid != null)
            {
                foreach (Face _face in _solid.Faces)
                {
                    // Non-planar faces and the two caps, whose normals point along or against the
                    // extrusion direction, are dropped, leaving the faces around the opening's
                    // edge.
                    if (_face.GetType() == typeof(PlanarFace)
                        && !((PlanarFace)_face).FaceNormal.IsAlmostEqualTo(_curtainWallDirection)
                        && !((PlanarFace)_face).FaceNormal.Negate().IsAlmostEqualTo(_curtainWallDirection))
                    {
                        _analyticalGeometry.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry(_face, _materialId, false));
                    }
                }                
            }
            return _analyticalGeometry;
        }

        /// <summary>
        /// Same filtering as the curtain-wall overload, with the instance's FacingOrientation as
        /// the cap direction.
        /// </summary>
        private static List<GeometryObject> CreateAnalyticalGeometry(FamilyInstance familyInstance, List<GeometryObject> familyInstanceGeometry)
        {
            List<GeometryObject> _analyticalGeometry = new List<GeometryObject>();
            AnalyticalModelMaterial _analyticalModelMaterial = AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(familyInstance.Document, (int)AnalyticalObjectType.AOT_WindowFrame);
            ElementId _materialId;
            if (_analyticalModelMaterial != null)
            { _materialId = _analyticalModelMaterial.Material.Id; }
            else
            { _materialId = ElementId.InvalidElementId; }

            Solid _solid = CreateSolid(familyInstance, familyInstanceGeometry);
            if (_solid != null)
            {
                foreach (Face _face in _solid.Faces)
                {
                    if (_face.GetType() == typeof(PlanarFace)
                        && !((PlanarFace)_face).FaceNormal.IsAlmostEqualTo(familyInstance.FacingOrientation)
                        && !((PlanarFace)_face).FaceNormal.Negate().IsAlmostEqualTo(familyInstance.FacingOrientation))
                    {
                        _analyticalGeometry.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry(_face, _materialId, false));
                    }
                }
            }
            return _analyticalGeometry;
        }

        /// <summary>
        /// Extrudes a window face half a wall width each way along the curtain wall direction and
        /// unites the two halves, e.g. a 0.5 width gives 0.25 on each side.
        /// </summary>
        private static Solid CreateSolid(Wall curtainWall, List<GeometryObject> simpleGeometry)
        {
            Face _analyticFace = null;
            // The inner break ends only the face loop, so _analyticFace ends up as the first face
            // of the last solid in the list.
            foreach (GeometryObject _geometryObject in simpleGeometry)
            {
                if (_geometryObject.GetType() == typeof(Solid))
                {
                    foreach (Face _face in ((Solid)_geometryObject).Faces)
                    {
                        _analyticFace = _face;
                        break;
                    }
                }
            }

            XYZ _curtainWallDirection = Alviria.Analysis.Utils.CurtainWallUtils.GetCurtainWallDirection(curtainWall);
            Wall _wall = Alviria.Analysis.Utils.CurtainWallUtils.GetHost(curtainWall);

            if (_wall != null)
            {
                // The host's width is used only when the host's type is exactly Wall; otherwise
                // the code below falls back to the curtain wall's own width.
                if (_wall.GetType() == typeof(Wall))
                {
                    double _dist1 = (_wall.Width) * 0.5;
                    Solid _solidOne = GeometryCreationUtilities.CreateExtrusionGeometry(_analyticFace.GetEdgesAsCurveLoops(), _curtainWallDirection, _dist1);

                    double _dist2 = (_wall.Width) * 0.5;
                    XYZ _inverseCurtainWallDirection = _curtainWallDirection.Negate();
                    Solid _solidTwo = GeometryCreationUtilities.CreateExtrusionGeometry(_analyticFace.GetEdgesAsCurveLoops(), _inverseCurtainWallDirection, _dist2);

                    return BooleanOperationsUtils.ExecuteBooleanOperation(_solidOne, _solidTwo, BooleanOperationsType.Union);
                }
            }

            double _distance1 = (curtainWall.Width) * 0.5;
            Solid _solid1 = GeometryCreationUtilities.CreateExtrusionGeometry(_analyticFace.GetEdgesAsCurveLoops(), _curtainWallDirection, _distance1);

            double _distance2 = (curtainWall.Width) * 0.5;
            XYZ _invertedCurtainWallDirection = _curtainWallDirection.Negate();
            Solid _solid2 = GeometryCreationUtilities.CreateExtrusionGeometry(_analyticFace.GetEdgesAsCurveLoops(), _invertedCurtainWallDirection, _distance2);

            return BooleanOperationsUtils.ExecuteBooleanOperation(_solid1, _solid2, BooleanOperationsType.Union);
        }

        /// <summary>
        /// Builds the solid for a window family instance. The result depends on the host: a
        /// curtain-grid wall gives a box around the wall, other walls give the window face extruded
        /// to the wall faces on each side, and anything else gives null.
        /// </summary>
        private static Solid CreateSolid(FamilyInstance familyInstance, List<GeometryObject> familyInstanceGeometry)
        {
            Face _analyticFace = null;
            foreach (GeometryObject _geometryObject in familyInstanceGeometry)
            {
                if (_geometryObject.GetType() == typeof(Solid))
                {
                    foreach (Face _face in ((Solid)_geometryObject).Faces)
                    {
                        _analyticFace = _face;
                        break;
                    }
                }
            }

            // The extrusion direction is the first face's normal at UV.Zero, not a direction read
            // from the wall.
            XYZ _curtainWallDirection = _analyticFace.ComputeNormal(UV.Zero);
            if (familyInstance.Host != null)
            {
                if (familyInstance.Host.GetType() == typeof(Wall))
                {
                    Wall _wall = ((Wall)familyInstance.Host);
                    List<Face> _faces = new List<Face>();
                    if (_wall.CurtainGrid != null)
                    {
                        // A curtain-grid wall with a location curve gets a box instead: the
                        // location curve is offset by half the width to each side, the reversed
                        // copy and two connecting lines close the loop, the loop is lifted to the
                        // top of the wall's active-view bounding box, and it is extruded along +Z
                        // by that box's height. The window face is not used here.
                        if (_wall.Location != null && _wall.Location.GetType() == typeof(LocationCurve))
                        {
                            BoundingBoxXYZ _bboxw = _wall.get_BoundingBox(_wall.Document.ActiveView);
                            LocationCurve _locurv = ((LocationCurve)_wall.Location);
                            double maxz = double.MinValue;
                            foreach (XYZ pt in _locurv.Curve.Tessellate())
                            {
                                if (pt.Z > maxz) { maxz = pt.Z; };
                            }
                            Curve c = _locurv.Curve;
                            c = c.CreateTransformed(Transform.CreateTranslation(_wall.Orientation * (_wall.Width * 0.5)));
                            c = c.CreateTransformed(Transform.CreateTranslation(XYZ.BasisZ * (_bboxw.Max.Z - maxz)));
                            Curve c2 = _locurv.Curve;
                            c2 = c2.CreateTransformed(Transform.CreateTranslation(_wall.Orientation.Negate() * (_wall.Width * 0.5))).CreateReversed();
                            c2 = c2.CreateTransformed(Transform.CreateTranslation(XYZ.BasisZ * (_bboxw.Max.Z - maxz)));
                            CurveLoop _curveloop = new CurveLoop();
                            _curveloop.Append(c); _curveloop.Append(Line.CreateBound(c.GetEndPoint(1), c2.GetEndPoint(0))); 
                            _curveloop.Append(c2); _curveloop.Append(Line.CreateBound(c2.GetEndPoint(1), c.GetEndPoint(0)));
                            IList<CurveLoop> _curveloops = new List<CurveLoop>(); _curveloops.Add(_curveloop);
                            return GeometryCreationUtilities.CreateExtrusionGeometry(_curveloops, XYZ.BasisZ, (_bboxw.Max.Z - _bboxw.Min.Z));
                        }
                    }
                    else
                    {
                        // Walls without a curtain grid have their faces collected from direct
                        // faces, solids and instance geometry; the BaseType check also admits Face
                        // subclasses such as PlanarFace.
                        foreach (GeometryObject _geometryObject in _wall.get_Geometry(new Options()))
                        {
                            if (_geometryObject.GetType() == typeof(Face)) { _faces.Add((Face)_geometryObject); }
                            else if (_geometryObject.GetType().BaseType == typeof(Face)) { _faces.Add((Face)_geometryObject); }
                            else if (_geometryObject.GetType() == typeof(Solid))
                            {
                                foreach (Face face in ((Solid)_geometryObject).Faces)
                                {
                                    _faces.Add(face);
                                }
                            }
                            else if (_geometryObject.GetType() == typeof(GeometryInstance))
                            {
                                foreach (GeometryObject _curGeometryObject in ((GeometryInstance)_geometryObject).GetInstanceGeometry())
                                {
                                    if (_curGeometryObject.GetType() == typeof(Face)) { _faces.Add((Face)_curGeometryObject); }
                                    else if (_curGeometryObject.GetType().BaseType == typeof(Face)) { _faces.Add((Face)_curGeometryObject); }
                                    else if (_curGeometryObject.GetType() == typeof(Solid))
                                    {
                                        foreach (Face face in ((Solid)_curGeometryObject).Faces)
                                        {
                                            _faces.Add(face);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    double _depthExtrudedOne = double.MinValue;
                    double _depthExtrudedTwo = double.MinValue;
                    // The reference point is the first end point of the first edge;
                    // Evaluate(UV.Zero) is used only when the face has no edge loops.
                    XYZ _pointAtSurface = _analyticFace.Evaluate(UV.Zero);
                    foreach (CurveLoop _curvLoop in _analyticFace.GetEdgesAsCurveLoops())
                    {
                        foreach (Curve _curve in _curvLoop)
                        {
                            _pointAtSurface = _curve.GetEndPoint(0);
                            break;
                        }
                        break;
                    }

                    // A curtain-grid wall that has no location curve arrives here with no faces,
                    // so both depths stay at MinValue and null is returned.
                    foreach (Face curFace in _faces)
                    {
                        // For wall faces facing along the direction, the largest projection
                        // distance that does not exceed the wall width wins. E.g. a window face
                        // 0.1 from one side and 0.2 from the other of a 0.3 wall gives depths 0.1
                        // and 0.2.
                        if (curFace.ComputeNormal(UV.Zero).IsAlmostEqualTo( _curtainWallDirection))
                        {
                            double _distance = 0.0;
                            UV _curUv = null;
                            curFace.GetSurface().Project(_pointAtSurface, out _curUv, out _distance);
                            // Distances greater than the wall width come from faces elsewhere on
                            // the wall and are skipped.
                            if (_distance > _wall.Width) { continue; }
                            if(_curUv != null)
                            {
                                if (_depthExtrudedOne < _distance) { _depthExtrudedOne = _distance; }
                            }
                        }
                        else if (curFace.ComputeNormal(UV.Zero).IsAlmostEqualTo(_curtainWallDirection.Negate()))
                        {
                            double _distance = 0.0;
                            UV _curUv = null;
                            curFace.GetSurface().Project(_pointAtSurface, out _curUv, out _distance);
                            if (_distance > _wall.Width) { continue; }
                            if (_curUv != null)
                            {
                                if (_depthExtrudedTwo < _distance) { _depthExtrudedTwo = _distance; }
                            }
                        }
                    }

                    Solid _solidOne = null;
                    Solid _solidTwo = null;
                    // A depth never found, or 0.001 or less, produces no extrusion on that side,
                    // so a window face flush with one wall face extrudes one way only.
                    if (_depthExtrudedOne != double.MinValue && Math.Abs(0.0 - _depthExtrudedOne) > 0.001)
                    {
                        _solidOne = GeometryCreationUtilities.CreateExtrusionGeometry(_analyticFace.GetEdgesAsCurveLoops(), _curtainWallDirection, _depthExtrudedOne);
                    }

                    if (_depthExtrudedTwo != double.MinValue && Math.Abs(0.0 - _depthExtrudedTwo) > 0.001)
                    {
                        _solidTwo = GeometryCreationUtilities.CreateExtrusionGeometry(_analyticFace.GetEdgesAsCurveLoops(), _curtainWallDirection.Negate(), _depthExtrudedTwo);
                    }

                    // Returns the union when both sides extruded, whichever single solid exists
                    // otherwise, and null when neither did.
                    if (_solidOne != null)
                    {
                        if (_solidTwo != null)
                        {
                            return BooleanOperationsUtils.ExecuteBooleanOperation(_solidOne, _solidTwo, BooleanOperationsType.Union);
                        }
                        else
                        {
                            return _solidOne;
                        }
                    }
                    else
                    {
                        if (_solidTwo != null)
                        {
                            return _solidTwo;
                        }
                    }
                }
            }
            return null;
        }
    }
}
