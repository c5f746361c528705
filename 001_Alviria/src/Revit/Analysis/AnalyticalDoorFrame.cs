/*
 * Builds and stores an analytical frame for a door. The first public constructor turns supplied
 * door geometry into a DirectShape, links it to an analytical door and derives the connected rooms
 * and the frame's dimensions. The DirectShape constructor rebuilds the same state from stored
 * integer, double, boolean and string properties. UpdateEntity writes that state back under the
 * keys the DirectShape constructor reads, so the two must change together.
 * CreateAnalyticalGeometry2 and its fallback CreateAnalyticalGeometry produce the frame faces, and
 * the room and door lookups search the owning AnalyticalModel's element dictionary.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Structure.StructuralSections;

namespace Alviria.Revit.Analysis
{
    /// <summary>
    /// Analytical Door Frame element.
    /// </summary>
    public abstract class AnalyticalDoorFrame : AnalyticalModelElementBase
    {
        /// <summary>
        /// Analytical Door Frame width.
        /// </summary>
        protected double width_;

        /// <summary>
        /// Analytical Door Frame height.
        /// </summary>
        protected double height_;

        /// <summary>
        /// Analytical Door Frame depth.
        /// </summary>
        protected double depth_;

        /// <summary>
        /// Analytical Door Frame mid-point in world coordinates.
        /// </summary>
        protected XYZ midPoint_;

        /// <summary>
        /// Flag to indicate if the frame is external or not.
        /// </summary>
        protected bool isExternal_;

        /// <summary>
        /// AnalyticalDoor Element Id.
        /// </summary>
        protected ElementId analyticalDoorId_;

        /// <summary>
        /// Ids of Revit Rooms connected by the frame.
        /// </summary>
        protected List<ElementId> connectedRevitRoomIds_;

        /// <summary>
        /// Standard constructor to create Analytical Door Frame element.
        /// </summary>
        /// <param name="parentDoor">Unframed Door Family Instance.</param>
        /// <param name="analyticalDoor">Analytical Door corresponding to the Door.</param>
        /// <param name="analyticalGeometry">Door Analytical Geometry.</param>
        public AnalyticalDoorFrame(FamilyInstance parentDoor, AnalyticalDoor analyticalDoor, List<GeometryObject> analyticalGeometry, AnalyticalModel owner)
          : base()
        {
            // All fields get defaults first, so a frame built from an empty geometry list keeps
            // zero sizes, an invalid door id and no rooms.
            width_ = 0.0;
            height_ = 0.0;
            depth_ = 0.0;
            midPoint_ = XYZ.Zero;

            isExternal_ = false;
            analyticalDoorId_ = ElementId.InvalidElementId;
            connectedRevitRoomIds_ = new List<ElementId>();

            // Base Class members
            m_AnalyticalType = AnalyticalObjectType.AOT_DoorFrame;
            // The document and parent id are kept so that GetParentDoorWidth, GetParentDoorHeight
            // and DefineProperties can look the door up again later instead of holding the
            // FamilyInstance.
            m_Document = parentDoor.Document;
            m_ParentId = parentDoor.Id;

            // The owner is the model that GetAssociatedAnalyticalRoomsList and
            // GetAssociatedAnalyticalDoor search, so it must be set for those lookups to return
            // anything.
            _owner = owner;

            SetMaterial();

            // With no geometry, no DirectShape is created, the analytical door is not linked and
            // DefineProperties is skipped, so rooms and dimensions stay at their defaults.
            if (analyticalGeometry.Count > 0)
            {
                // Create Instance of Direct Shape
                CreateDirectShape(analyticalGeometry);

                // Set the AnalyticalWall Id and Parent Door Id
                if (analyticalDoor != null && analyticalDoor.IsValid)
                {
                    // The link runs both ways: this frame keeps the door's id, which UpdateEntity
                    // stores as AnalyticalDoorId, and the door is given this frame's Id after the
                    // DirectShape has been created.
                    analyticalDoorId_ = analyticalDoor.Id;
                    analyticalDoor.SetFrameId(Id);
                }

                // Set the Analytical Framed Door properties
                DefineProperties(analyticalGeometry);
            }
        }

        /// <summary>
        /// Standard constructor using a DirectShape element corresponding to Analytical Door Frame.
        /// </summary>
        public AnalyticalDoorFrame(DirectShape directShape, AnalyticalModel owner)
          : base(directShape, owner)
        {
            // Defaults are used for any property that the stored shape lacks; each key below is
            // read on its own.
            width_ = 0.0;
            height_ = 0.0;
            depth_ = 0.0;
            midPoint_ = XYZ.Zero;

            isExternal_ = false;
            analyticalDoorId_ = ElementId.InvalidElementId;
            connectedRevitRoomIds_ = new List<ElementId>();

            // The DirectShape carries no marker for the analytical type, so it is set here
            // explicitly.
            m_AnalyticalType = AnalyticalObjectType.AOT_DoorFrame;

            // Read parameters that distinguish the analytical framed door from the generic DirectShape
            Dictionary<String, Int32> intProps_ = AnalyticalModelElementBase.GetIntProperties(directShape);
            // A missing AnalyticalDoorId leaves the invalid id, which makes
            // GetAssociatedAnalyticalDoor return null.
            if (intProps_ != null && intProps_.ContainsKey("AnalyticalDoorId"))
                analyticalDoorId_ = new ElementId(intProps_["AnalyticalDoorId"]);

            // Each dimension is restored on its own; a missing key leaves that value at 0.0 while
            // the others still load.
            Dictionary<String, Double> doubleProps_ = AnalyticalModelElementBase.GetDoubleProperties(directShape);
            if (doubleProps_ != null)
            {
                if (doubleProps_.ContainsKey("Width"))
                    width_ = doubleProps_["Width"];
                if (doubleProps_.ContainsKey("Height"))
                    height_ = doubleProps_["Height"];
                if (doubleProps_.ContainsKey("Depth"))
                    depth_ = doubleProps_["Depth"];
                // The mid-point is restored only when all three coordinates are present; otherwise
                // it stays XYZ.Zero.
                if (doubleProps_.ContainsKey("MidPointX") && doubleProps_.ContainsKey("MidPointY") && doubleProps_.ContainsKey("MidPointZ"))
                    midPoint_ = new XYZ(doubleProps_["MidPointX"], doubleProps_["MidPointY"], doubleProps_["MidPointZ"]);
            }

            // A missing IsExternal key leaves the flag false.
            Dictionary<String, Boolean> boolProps_ = AnalyticalModelElementBase.GetBoolProperties(directShape);
            if (boolProps_ != null && boolProps_.ContainsKey("IsExternal"))
                isExternal_ = boolProps_["IsExternal"];

            Dictionary<String, String> stringProps_ = AnalyticalModelElementBase.GetStringProperties(directShape);
            // The string is the ';'-joined list that UpdateEntity writes, for example "101;205"
            // gives two ids. Empty entries are dropped, so "101;;205" also gives two, and an empty
            // string gives none.
            if (stringProps_ != null && stringProps_.TryGetValue("ConnectedRevitRoomIds", out string roomIds))
            {
                string[] IdsArray = roomIds.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < IdsArray.Length; ++i)
                {
                    // int.TryParse sets the out value to 0 when parsing fails, so the -1 does not
                    // survive, and a token that is not a number adds ElementId(0).
                    int idValue = -1;
                    int.TryParse(IdsArray[i], out idValue);
                    connectedRevitRoomIds_.Add(new ElementId(idValue));
                }
            }
            // The material is applied after the stored state has been read, as in the
            // geometry-based constructor.
            SetMaterial();
        }

        /// <summary>
        /// Protected constructor
        /// </summary>
        protected AnalyticalDoorFrame()
          : base()
        {
            // Only this class's fields get defaults here. Document, parent and owner are left as
            // base() sets them, so the lookups return their empty results until those are
            // assigned.
            width_ = 0.0;
            height_ = 0.0;
            depth_ = 0.0;
            midPoint_ = XYZ.Zero;

            isExternal_ = false;
            analyticalDoorId_ = ElementId.InvalidElementId;
            connectedRevitRoomIds_ = new List<ElementId>();
        }

        /// <summary>
        /// Returns the width of the parent door.
        /// </summary>
        public double GetParentDoorWidth()
        {
            // 0.0 comes back when there is no document, when the parent is missing or is not
            // exactly a FamilyInstance (the GetType comparison excludes subclasses), or when the
            // parameter is absent or not a double. Callers cannot tell these cases from a real
            // width of zero.
            if (m_Document != null)
            {
                Element element = m_Document.GetElement(m_ParentId);
                if (element != null && element.GetType() == typeof(FamilyInstance))
                {
                    FamilyInstance door = (FamilyInstance)element;
                    // The width is read from the door's type (Symbol), so it is the value shared
                    // by every instance of that type.
                    Parameter parameter = door.Symbol.get_Parameter(BuiltInParameter.DOOR_WIDTH);
                    if (parameter != null && parameter.StorageType == StorageType.Double)
                    {
                        return parameter.AsDouble();
                    }
                }

            }
            return 0.0;
        }

        /// <summary>
        /// Returns the height of the parent door.
        /// </summary>
        public double GetParentDoorHeight()
        {
            // Same lookup and fall-backs as GetParentDoorWidth, reading DOOR_HEIGHT from the door
            // type instead.
            if (m_Document != null)
            {
                Element element = m_Document.GetElement(m_ParentId);
                if (element != null && element.GetType() == typeof(FamilyInstance))
                {
                    FamilyInstance door = (FamilyInstance)element;
                    Parameter parameter = door.Symbol.get_Parameter(BuiltInParameter.DOOR_HEIGHT);
                    if (parameter != null && parameter.StorageType == StorageType.Double)
                    {
                        return parameter.AsDouble();
                    }
                }

            }
            return 0.0;
        }

        /// <summary>
        /// Returns the list of room objects connected to analytical element.
        /// </summary>
        public List<AnalyticalRoom> GetAssociatedAnalyticalRoomsList()
        {
            // An empty list is returned when there is no owner or the owner is not room-based.
            List<AnalyticalRoom> roomsList = new List<AnalyticalRoom>();

            AnalyticalModel model = _owner;
            if (model != null)
            {
                // Only room-based models are searched; for any other model the frame reports no
                // rooms, even if it holds connected Revit room ids.
                if (model.isInstance(typeof(AnalyticalRoomBasedModel)))
                {
                    foreach (var pair in _owner.GetElements())
                    {
                        // Is the analytical element a room
                        if (pair.Value.isInstance(typeof(AnalyticalRoom)))
                        {
                            // Analytical rooms are matched by their ParentId, the Revit room they
                            // came from, against the ids collected in DefineProperties. The result
                            // follows the model dictionary's enumeration order.
                            if (connectedRevitRoomIds_.Contains(pair.Value.ParentId))
                            {
                                roomsList.Add((AnalyticalRoom)pair.Value);
                            }
                        }
                    }
                }
            }
            return roomsList;
        }

        /// <summary>
        /// Returns the Analytical Door associated with this Analytical Door Frame.
        /// </summary>
        public AnalyticalDoor GetAssociatedAnalyticalDoor()
        {
            // Null is returned when there is no owner, when the stored id is not in the model, or
            // when the element found is invalid or not an AnalyticalDoor. The invalid id of an
            // unlinked frame falls into the second case.
            AnalyticalModel model = _owner;

            if (model != null)
            {
                if (model.isInstance(typeof(AnalyticalModel)))
                {
                    Dictionary<ElementId, AnalyticalModelElementBase> elems = _owner.GetElements();
                    if (elems.ContainsKey(analyticalDoorId_))
                    {
                        ElementId Id = analyticalDoorId_;
                        AnalyticalModelElementBase door = elems[Id];
                        if (door.IsValid && door.isInstance(typeof(AnalyticalDoor)))
                            return (AnalyticalDoor)door;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Update the Analytical Door Frame element.
        /// </summary>
        public override void UpdateEntity()
        {
            // Nothing is written when there is no document. Every key here must match the one read
            // in the DirectShape constructor, or the value resets to its default on reload.
            if (m_Document != null)
            {
                // Set properties of individual Analytical Door Frame element
                Int32 idValue = analyticalDoorId_.IntegerValue;
                // The door link is stored as its integer value and read back with new
                // ElementId(int).
                AnalyticalModelElementBase.SetIntProperty(_element, "AnalyticalDoorId", idValue);
                AnalyticalModelElementBase.SetDoubleProperty(_element, "Width", width_);
                AnalyticalModelElementBase.SetDoubleProperty(_element, "Height", height_);
                AnalyticalModelElementBase.SetDoubleProperty(_element, "Depth", depth_);
                AnalyticalModelElementBase.SetDoubleProperty(_element, "MidPointX", midPoint_.X);
                AnalyticalModelElementBase.SetDoubleProperty(_element, "MidPointY", midPoint_.Y);
                AnalyticalModelElementBase.SetDoubleProperty(_element, "MidPointZ", midPoint_.Z);
                AnalyticalModelElementBase.SetBoolProperty(_element, "IsExternal", isExternal_);

                // The room ids are joined with ';' and no trailing separator, for example ids 101
                // and 205 give "101;205". An empty list stores an empty string, which reloads as
                // no rooms. Reading back depends on each id's string form parsing as an integer.
                string roomIds = string.Empty;
                foreach (var id in connectedRevitRoomIds_)
                {
                    if (string.IsNullOrEmpty(roomIds))
                    {
                        roomIds += string.Format("{0}", id);
                    }
                    else
                    {
                        roomIds += string.Format(";{0}", id);
                    }
                }

                AnalyticalModelElementBase.SetStringProperty(_element, "ConnectedRevitRoomIds", roomIds);
            }
        }

        /// <summary>
        /// Returns the geometry of parent Family Instance clipped by parent's Host elements.
        /// </summary>
        public static List<GeometryObject> CreateAnalyticalGeometry(FamilyInstance door, int modelTypeId)
        {
            // A null door gives null here, while CreateAnalyticalGeometry2 turns this into an
            // empty list.
            if (door == null)
                return null;

            // The material is looked up by a type id formed by adding the frame's object-type
            // value to modelTypeId. When no material is found, the faces get InvalidElementId.
            AnalyticalModelMaterial analyticalMaterial = AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(door.Document, modelTypeId + (int)AnalyticalObjectType.AOT_DoorFrame);
            ElementId materialId = (analyticalMaterial != null) ? analyticalMaterial.Material.Id : ElementId.InvalidElementId;

            // The inverse maps world geometry into the door's own frame, so the bounding box below
            // lines up with the door's axes rather than the world's.
            Autodesk.Revit.DB.Transform transform = door.GetTransform();
            Autodesk.Revit.DB.Transform inverse = transform.Inverse;

            // Get the geometry of the sketch
            Autodesk.Revit.DB.Options options = new Autodesk.Revit.DB.Options();
            // Non-visible objects are included so that hidden solids and lines still count towards
            // the frame's extents.
            options.IncludeNonVisibleObjects = true;

            GeometryElement geoElement = door.get_Geometry(options);
            if (geoElement == null)
                return null;

            // Calculate union of all solids of the door
            Autodesk.Revit.DB.Solid unionSolid = null;

            List<GeometryObject> solidList = new List<GeometryObject>();
            // Solids at the top level and solids nested in instance geometry are merged into one
            // union. Lines from nested geometry are kept separately as extra extent points.
            foreach (GeometryObject geoObject in geoElement)
            {
                if (geoObject.GetType() == typeof(GeometryInstance))
                {
                    GeometryInstance geoInstance = geoObject as GeometryInstance;
                    GeometryElement instanceElement = geoInstance.GetInstanceGeometry();
                    foreach (GeometryObject instanceGeoObject in instanceElement)
                    {
                        if (instanceGeoObject.GetType() == typeof(Line))
                        {
                            Line line = instanceGeoObject as Line;
                            // Zero-length lines are skipped because Line.CreateBound cannot build
                            // a line from coincident end points.
                            if (line.Length > 0)
                            {
                                XYZ p0 = inverse.OfPoint(line.GetEndPoint(0));
                                XYZ p1 = inverse.OfPoint(line.GetEndPoint(1));
                                solidList.Add(Line.CreateBound(p0, p1));
                            }
                        }
                        else if (instanceGeoObject.GetType() == typeof(Solid))
                        {
                            Solid instanceSolid = instanceGeoObject as Solid;
                            // Solids with no faces are ignored, so empty solids never become the
                            // start of the union.
                            if (instanceSolid.Faces.Size > 0)
                            {
                                if (unionSolid == null)
                                {
                                    unionSolid = instanceSolid;
                                }
                                else
                                {
                                    // If a union fails, continue skips only that solid and keeps
                                    // the union built so far, so the resulting box may leave out
                                    // that part.
                                    try
                                    {
                                        unionSolid = BooleanOperationsUtils.ExecuteBooleanOperation(unionSolid, instanceSolid, BooleanOperationsType.Union);
                                    }
                                    catch (Exception)
                                    {
                                        // do nothing
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (geoObject.GetType() == typeof(Solid))
                {
                    Solid solid = geoObject as Solid;
                    if (solid.Faces.Size > 0)
                    {
                        if (unionSolid == null)
                        {
                            unionSolid = solid;
                        }
                        else
                        {
                            // Same skip-on-failure rule as for nested solids: a solid that cannot
                            // be merged is left out and the earlier union is kept.
                            try
                            {
                                Autodesk.Revit.DB.Solid resultSolid = BooleanOperationsUtils.ExecuteBooleanOperation(unionSolid, solid, BooleanOperationsType.Union);
                                unionSolid = resultSolid;
                            }
                            catch (Exception)
                            {
                                // do nothing
                                continue;
                            }
                        }
                    }
                }
            }

            if (unionSolid != null)
            {
                // The merged solid is moved into door-local coordinates so that it and the lines
                // share one frame for the bounding box.
                solidList.Add(SolidUtils.CreateTransformed(unionSolid, inverse));
            }

            // The min and max corners come from the local-frame lines and the merged solid
            // together.
            Tuple<XYZ, XYZ> minmax = BoundingBoxUtilities.GetMinMax(solidList);
            XYZ min = minmax.Item1;
            XYZ max = minmax.Item2;

            // Create a rectangle to sweep
            double height = max.Z - min.Z;
            // Flat or empty extents give no height to extrude, so null is returned.
            if (height <= 0.0)
                return null;

            // The base rectangle sits at min.Z and is extruded upward by the height, giving a box
            // equal to the local bounding box. For example, min (0,-0.2,0) and max (3,0.2,7) give
            // a box 3 by 0.4 by 7.
            XYZ p0_ = new XYZ(min.X, min.Y, min.Z);
            XYZ p1_ = new XYZ(max.X, min.Y, min.Z);
            XYZ p2_ = new XYZ(max.X, max.Y, min.Z);
            XYZ p3_ = new XYZ(min.X, max.Y, min.Z);

            Autodesk.Revit.DB.Curve[] edges = new Autodesk.Revit.DB.Curve[4];
            edges[0] = Autodesk.Revit.DB.Line.CreateBound(p0_, p1_);
            edges[1] = Autodesk.Revit.DB.Line.CreateBound(p1_, p2_);
            edges[2] = Autodesk.Revit.DB.Line.CreateBound(p2_, p3_);
            edges[3] = Autodesk.Revit.DB.Line.CreateBound(p3_, p0_);

            List<Autodesk.Revit.DB.Curve> dbCurveList = new List<Autodesk.Revit.DB.Curve>(edges);

            Autodesk.Revit.DB.CurveLoop[] loops = new Autodesk.Revit.DB.CurveLoop[1];
            loops[0] = Autodesk.Revit.DB.CurveLoop.Create(dbCurveList);

            List<Autodesk.Revit.DB.CurveLoop> dbCurveLoopList = new List<Autodesk.Revit.DB.CurveLoop>(loops);

            Autodesk.Revit.DB.SolidOptions solidOptions_ = new Autodesk.Revit.DB.SolidOptions(Autodesk.Revit.DB.ElementId.InvalidElementId, Autodesk.Revit.DB.ElementId.InvalidElementId);
            Autodesk.Revit.DB.Solid solid_ = Autodesk.Revit.DB.GeometryCreationUtilities.CreateExtrusionGeometry(dbCurveLoopList, XYZ.BasisZ, height, solidOptions_);
            // The box is built in door-local coordinates and then moved back into world space by
            // the door's transform.
            solid_ = SolidUtils.CreateTransformed(solid_, transform);

            // Keep only the faces that are not parallel to the door facing.
            List<GeometryObject> filteredSolidList = new List<GeometryObject>();
            if (solid_ != null)
            {
                foreach (Face face in solid_.Faces)
                {
                    if (face.GetType() == typeof(PlanarFace))
                    {
                        // Faces whose normal points along or against the door's facing are
                        // dropped. Of a box's six faces, the front and back go, leaving the two
                        // sides, the top and the bottom.
                        if (!(((PlanarFace)face).FaceNormal.IsAlmostEqualTo(door.FacingOrientation)
                          || ((PlanarFace)face).FaceNormal.Negate().IsAlmostEqualTo(door.FacingOrientation)))
                        {
                            filteredSolidList.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry(face, materialId, false));
                        }
                    }
                }
            }

            return filteredSolidList;
        }

        /// <summary>
        /// Returns the geometry of parent Family Instance clipped by parent's Host elements.
        /// </summary>
        public static List<GeometryObject> CreateAnalyticalGeometry2(FamilyInstance door, int modelTypeId)
        {
            // The result is never null: a null door or a failed fallback gives an empty list.
            List<GeometryObject> geometry = new List<GeometryObject>();
            if (door != null)
            {
                // The frame solid from AnalyticalGeometryUtils is preferred. When it is null, the
                // bounding-box extrusion of CreateAnalyticalGeometry is used instead.
                Solid solid_ = AnalyticalGeometryUtils.GetFamilyInstanceFrame(door);
                if (solid_ != null)
                {
                    AnalyticalModelMaterial analyticalMaterial = AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(door.Document, modelTypeId + (int)AnalyticalObjectType.AOT_DoorFrame);
                    ElementId materialId = (analyticalMaterial != null) ? analyticalMaterial.Material.Id : ElementId.InvalidElementId;

                    if (solid_ != null)
                    {
                        foreach (Face face in solid_.Faces)
                        {
                            if (face.GetType() == typeof(PlanarFace))
                            {
                                // The same facing-orientation filter as in
                                // CreateAnalyticalGeometry, applied to the frame solid's planar
                                // faces.
                                if (!(((PlanarFace)face).FaceNormal.IsAlmostEqualTo(door.FacingOrientation)
                                  || ((PlanarFace)face).FaceNormal.Negate().IsAlmostEqualTo(door.FacingOrientation)))
                                {
                                    geometry.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry(face, materialId, false));
                                }
                            }
                        }
                    }
                    return geometry;
                }
                else
                {
                    // The fallback may return null, so its faces are added only when a list comes
                    // back.
                    List<GeometryObject> doorGeometryList = CreateAnalyticalGeometry(door, modelTypeId);
                    if (doorGeometryList != null)
                    {
                        geometry.AddRange(doorGeometryList);
                    }
                    return geometry;
                }
            }
            return geometry;
        }

        /// <summary>
        /// Defines the framed door properties.
        /// </summary>
        public void DefineProperties(List<GeometryObject> analyticalGeometry)
        {
            Room fromRoom = null;
            Room toRoom = null;

            if (m_Document != null)
            {
                FamilyInstance door = null;
                Element element = m_Document.GetElement(m_ParentId);
                if (element != null && element.GetType() == typeof(FamilyInstance))
                {
                    door = (FamilyInstance)element;
                    // The door's default FromRoom and ToRoom are tried first; the phase loop only
                    // fills a side that is still null.
                    fromRoom = door.FromRoom;
                    toRoom = door.ToRoom;

                    // The loop visits phases in which the door is New or Existing and fills only
                    // the sides still missing. If ToRoom is still null it moves on to the next
                    // phase, and it stops once both sides are known. For example, if one phase
                    // gives only FromRoom and the next gives ToRoom, the loop breaks at the
                    // second.
                    foreach (Phase p in m_Document.Phases)
                    {
                        try
                        {
                            ElementOnPhaseStatus status = door.GetPhaseStatus(p.Id);
                            if (status == ElementOnPhaseStatus.New || status == ElementOnPhaseStatus.Existing)
                            {
                                if (fromRoom == null)
                                    fromRoom = door.get_FromRoom(p);
                                if (toRoom == null)
                                {
                                    toRoom = door.get_ToRoom(p);
                                    if (toRoom == null)
                                        continue;
                                }

                                if (fromRoom != null)
                                    break;
                            }
                        }
                        catch (Exception e)
                        {
                            // A phase that throws is reported to the console and skipped, so one
                            // bad phase does not stop the search.
                            Console.WriteLine(e.Message);
                        }
                    }

                    // Ids are appended without clearing the list, so calling DefineProperties
                    // again repeats them. A door with the same room on both sides adds that id
                    // twice.
                    if (fromRoom != null)
                    {
                        connectedRevitRoomIds_.Add(fromRoom.Id);
                    }

                    if (toRoom != null)
                    {
                        connectedRevitRoomIds_.Add(toRoom.Id);
                    }
                }
            }

            // The geometry dimensions are derived whether or not any room was found.
            DefineGeometryProperties(analyticalGeometry);
        }

        /// <summary>
        /// Defines the frame geometry properties.
        /// </summary>
        public void DefineGeometryProperties(List<GeometryObject> analyticalGeometry)
        {
            // The door is used only for its facing orientation. If it is not found, width and
            // depth keep their current values, but height and mid-point are still computed.
            FamilyInstance door = null;
            Element element = m_Document.GetElement(m_ParentId);
            if (element != null && element.GetType() == typeof(FamilyInstance))
            {
                door = (FamilyInstance)element;
            }

            // Compute the size
            if(IsValid)
            {
                // Only Solid objects add points and top-face edges. If the geometry holds nothing
                // of that type, all dimensions keep their current values.
                List<XYZ> points = new List<XYZ>();
                foreach (GeometryObject geoObject in analyticalGeometry)
                {
                    // Accept all faces of basic solids.
                    if (geoObject.GetType() == typeof(Solid))
                    {
                        Solid solid = (Solid)geoObject;
                        foreach (Face face in solid.Faces)
                        {
                            foreach (CurveLoop loop in face.GetEdgesAsCurveLoops())
                            {
                                foreach (Curve curve in loop)
                                {
                                    // Tessellated edge points of every face feed the farthest-pair
                                    // search below, which sets height and mid-point.
                                    points.AddRange(curve.Tessellate());
                                    if (door != null)
                                    {
                                        Autodesk.Revit.DB.XYZ normal = face.ComputeNormal(UV.Zero);
                                        // Only faces whose normal at UV.Zero is +Z, the top faces,
                                        // set width and depth.
                                        if (normal.IsAlmostEqualTo(Autodesk.Revit.DB.XYZ.BasisZ))
                                        {
                                            XYZ p0 = curve.GetEndPoint(0);
                                            XYZ p1 = curve.GetEndPoint(1);
                                            XYZ v = p0.Subtract(p1).Normalize();
                                            // An edge along the door's facing sets depth, the
                                            // thickness through the wall, and any other edge sets
                                            // width. On a 3 by 0.4 top face the 0.4 edges give
                                            // depth 0.4 and the 3 edges give width 3. Later edges
                                            // overwrite earlier ones.
                                            if (v.IsAlmostEqualTo(door.FacingOrientation) || v.IsAlmostEqualTo(door.FacingOrientation.Negate()))
                                            {
                                                depth_ = p0.DistanceTo(p1);
                                            }
                                            else
                                            {
                                                width_ = p0.DistanceTo(p1);
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                }

                // The two points farthest apart are found by comparing every ordered pair, so the
                // work grows with the square of the point count.
                XYZ p_min = null;
                XYZ p_max = null;
                double distance_max = Double.MinValue;
                foreach (var pi in points)
                {
                    foreach (var pj in points)
                    {
                        if (!pi.IsAlmostEqualTo(pj))
                        {
                            double distance = pi.DistanceTo(pj);
                            if (distance_max < distance)
                            {
                                distance_max = distance;
                                p_min = pi;
                                p_max = pj;
                            }
                        }
                    }
                }

                // For the box corners (0,0,0) and (3,0.4,7), height is 7, the vertical difference
                // only, and the mid-point is (1.5,0.2,3.5), the centre of that diagonal.
                if (p_min != null && p_max != null)
                {
                    XYZ p_low = p_min;
                    XYZ p_hi = p_max;
                    if (p_min.Z > p_max.Z)
                    {
                        p_low = p_max;
                        p_hi = p_min;
                    }
                    height_ = p_low.DistanceTo(new XYZ(p_low.X, p_low.Y, p_hi.Z));
                    midPoint_ = (p_low.Add(p_hi)) * 0.5;
                }
            }
        }

        /// <summary>
        /// Returns AnalyticalDoor element Id.
        /// </summary>
        public ElementId AnalyticalDoorId
        {
            // This is InvalidElementId until a valid analytical door has been linked or a stored
            // AnalyticalDoorId has been read.
            get { return analyticalDoorId_; }
        }

        /// <summary>
        /// Flag to indicate that the Door Frame is external.
        /// </summary>
        public bool IsExternal
        {
            // This is the only dimension-like value set from outside the class; UpdateEntity
            // stores it and the DirectShape constructor restores it.
            get { return isExternal_; }
            set { isExternal_ = value; }
        }

        /// <summary>
        /// Returns Door Frame width(thickness).
        /// </summary>
        public double Width
        {
            // The width is the length of a top-face edge not parallel to the door's facing, as set
            // in DefineGeometryProperties.
            get { return width_; }
        }

        /// <summary>
        /// Returns Door Frame Height.
        /// </summary>
        public double Height
        {
            // The height is the vertical extent of the farthest-apart pair of geometry points.
            get { return height_; }
        }

        /// <summary>
        /// Returns Door Frame Depth.
        /// </summary>
        public double Depth
        {
            // The depth is the length of a top-face edge that runs along the door's facing.
            get { return depth_; }
        }

        /// <summary>
        /// Returns Ids of Revit Rooms connected by the frame.
        /// </summary>
        public List<ElementId> ConnectedRevitRoomIds
        {
            // The live list is returned, so changes made by callers are stored by the next
            // UpdateEntity.
            get { return connectedRevitRoomIds_; }
        }

        /// <summary>
        /// Door Frame Mid Point again host.
        /// </summary>
        public XYZ MidPoint
        {
            // The mid-point lies halfway along the longest diagonal found in the frame geometry,
            // in world coordinates.
            get { return midPoint_; }
        }
    }
}
