/*
 * Caches a Revit room as an analytical element backed by a DirectShape, and keeps the room's
 * measured values in step with that shape's stored properties. One constructor builds it from a
 * live SpatialElement and its computed geometry. It takes faces of the room solid, turns them into
 * DirectShape geometry, then derives the name, sizes, plan extent and bounding element ids. The
 * other constructor rebuilds the cached state from a DirectShape by reading named int, double and
 * string properties, and UpdateEntity writes the same keys back, so the key names and the
 * ';'-joined id format must match on both sides. Lookup methods resolve the shell, room group,
 * windows and door frames through the owning model's element dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Alviria.Revit.Analysis
{
    public abstract partial class AnalyticalRoom : AnalyticalModelElementBase
    {
        protected int roomGeometryType_ = 0; // желаемый тип геометрии формируемых Direct Shape, 0 - Fromroom, 1 - FromSheel, 2 - FromCeiling
        protected int m_RoomType = 0; // 0 - обычная комната, 1 - "разрешено пройти понизу"

        protected double roomMidHeight_ = 0;  // средняя высота комнаты
        /// <summary>
        /// Taken from the Revit room's Area by DefineProperties; a value of 0 makes the mid height
        /// fall back to the bounding box height.
        /// </summary>
        protected double area_ = 0;
        protected double volume_ = 0;
        protected double perimetr_ = 0;
        /// <summary>
        /// Key into the owner's element dictionary used by GetAssociatedRoomShell; stays
        /// InvalidElementId until SetShellId or a stored ShellId value sets it.
        /// </summary>
        protected ElementId shellId_ = ElementId.InvalidElementId;
        /// <summary>
        /// Only stored, restored and written back here; no method in this class resolves it to an
        /// element.
        /// </summary>
        protected ElementId ceilingId_ = ElementId.InvalidElementId;

        /// <summary>
        /// Filled by DefineProperties from the mapping service using the room name; stays empty
        /// when that service is missing or not valid.
        /// </summary>
        protected string code_ = String.Empty;
        protected string name_ = String.Empty;
        protected string number_ = String.Empty;

        // дестскриптор области в плане
        protected XYZ origin1_ = XYZ.Zero;
        /// <summary>
        /// DefineProperties sets origin1_ to the minimum bounding box corner and this one to the
        /// opposite corner in plan, both at floor height.
        /// </summary>
        protected XYZ origin2_ = XYZ.Zero;

        // идентификатор группы комнат, к которой принадлежит эта комната
        protected ElementId roomGroupId_ = ElementId.InvalidElementId;

        // идентификаторы элементов, формирующих помещение
        protected List<ElementId> generatingElementIds_ = new List<ElementId>();

        /// <summary>
        /// Filled only from a stored DirectShape property; the live-room constructor leaves these
        /// lists empty, and GetAssociatedAnalyticalWindows does not read them.
        /// </summary>
        protected List<ElementId> associatedAnalyticalWindowIds_ = new List<ElementId>();
        protected List<ElementId> associatedAnalyticalDoorFrameIds_ = new List<ElementId>();

        protected double elevation_ = 0; // высота пола

        public AnalyticalRoom(SpatialElement parentRoom, SpatialElementGeometryResults spatialElementGeometryResults, AnalyticalModel owner)
        {
            m_AnalyticalType = AnalyticalObjectType.AOT_Room;

            m_Document = parentRoom.Document;
            m_ParentId = parentRoom.Id;
            this._owner = owner;

            // Called before the geometry is built because CreateAnalyticalGeometry passes
            // m_MaterialId to the face conversion.
            this.SetMaterial();

            // At this point roomGeometryType_ still holds its initializer 0, so the floor (Bottom)
            // faces of the room solid are used.
            List<GeometryObject> geometryObjects = this.CreateAnalyticalGeometry(spatialElementGeometryResults);

            // With no usable faces, no DirectShape is created and every measured field keeps its
            // default of zero or empty.
            if (geometryObjects.Count > 0)
            {
                CreateDirectShape(geometryObjects);

                // DefineProperties looks up the parent through m_Document and m_ParentId, so both
                // must be assigned above before this call.
                this.DefineProperties(spatialElementGeometryResults);
            }
        }

        public AnalyticalRoom(DirectShape directShape, AnalyticalModel owner)
            : base(directShape, owner)
        {
            m_AnalyticalType = AnalyticalObjectType.AOT_Room;

            // Each key is optional; a missing key leaves the field at its initializer, e.g. no
            // "ShellId" keeps shellId_ as InvalidElementId.
            Dictionary<string, int> intParams = AnalyticalModelElementBase.GetIntProperties(directShape);

            if ( intParams != null )
            {
                if (intParams.ContainsKey("GeometryType"))
                    roomGeometryType_ = intParams["GeometryType"];

               
                if (intParams.ContainsKey("Type"))
                    m_RoomType = intParams["Type"]; 

                if (intParams.ContainsKey("ShellId"))
                    shellId_ = new ElementId(intParams["ShellId"]);

                if (intParams.ContainsKey("CeilingId"))
                    ceilingId_ = new ElementId(intParams["CeilingId"]);

                if (intParams.ContainsKey("RoomsGroupId"))
                    roomGroupId_ = new ElementId(intParams["RoomsGroupId"]);
            }

            Dictionary<string, double> doubleParams = AnalyticalModelElementBase.GetDoubleProperties(directShape);

            if (doubleParams != null)
            {
                if (doubleParams.ContainsKey("MidHeight"))
                    roomMidHeight_ = doubleParams["MidHeight"];

                if (doubleParams.ContainsKey("Area"))
                    area_ = doubleParams["Area"];

                if (doubleParams.ContainsKey("Elevation"))
                    elevation_ = doubleParams["Elevation"];

                if (doubleParams.ContainsKey("Volume"))
                    volume_ = doubleParams["Volume"];

                if (doubleParams.ContainsKey("Perimetr"))
                    perimetr_ = doubleParams["Perimetr"];

                // All three components must be present; if any is missing the origin stays
                // XYZ.Zero rather than being partly filled.
                if (doubleParams.ContainsKey("Origin1X") && doubleParams.ContainsKey("Origin1Y") && doubleParams.ContainsKey("Origin1Z"))
                    origin1_ = new XYZ( doubleParams["Origin1X"], doubleParams["Origin1Y"], doubleParams["Origin1Z"] );

                if (doubleParams.ContainsKey("Origin2X") && doubleParams.ContainsKey("Origin2Y") && doubleParams.ContainsKey("Origin2Z"))
                    origin2_ = new XYZ(doubleParams["Origin2X"], doubleParams["Origin2Y"], doubleParams["Origin2Z"]);
            }

            Dictionary<string, string> stringParams = AnalyticalModelElementBase.GetStringProperties(directShape);
            if (stringParams != null)
            {
                if (stringParams.ContainsKey("Code"))
                    code_ = stringParams["Code"];

                if (stringParams.ContainsKey("Name"))
                    name_ = stringParams["Name"];

                if (stringParams.ContainsKey("Number"))
                    number_ = stringParams["Number"];

                if (stringParams.ContainsKey("GeneratingElementIds"))
                {
                    string elementIds = stringParams["GeneratingElementIds"];
                    // RemoveEmptyEntries makes an empty string yield no ids and skips gaps, so
                    // "101;;205" gives two ids, 101 and 205.
                    string[] strings = elementIds.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int ii = 0; ii < strings.Length; ii++)
                    {
                        int elementId = -1;
                        // TryParse overwrites the out value with 0 when the text is not an
                        // integer, so the -1 set above does not survive a failed parse.
                        int.TryParse(strings[ii], out elementId);
                        generatingElementIds_.Add(new ElementId(elementId));
                    }
                }

                if (stringParams.ContainsKey("AssociatedAnalyticalWindowIds"))
                {
                    string elementIds = stringParams["AssociatedAnalyticalWindowIds"];
                    string[] strings = elementIds.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int ii = 0; ii < strings.Length; ii++)
                    {
                        int elementId = -1;
                        int.TryParse(strings[ii], out elementId);
                        associatedAnalyticalWindowIds_.Add(new ElementId(elementId));
                    }
                }

                if (stringParams.ContainsKey("AssociatedAnalyticalDoorFrameIds"))
                {
                    string elementIds = stringParams["AssociatedAnalyticalDoorFrameIds"];
                    string[] strings = elementIds.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int ii = 0; ii < strings.Length; ii++)
                    {
                        int elementId = -1;
                        int.TryParse(strings[ii], out elementId);
                        associatedAnalyticalDoorFrameIds_.Add(new ElementId(elementId));
                    }
                }
            }

            // Here the material is set after the base constructor has loaded the shape; no new
            // geometry is built in this path.
            this.SetMaterial();
        }


        protected AnalyticalRoom()
        {
        }

        protected void SetParameters()
        {
        }

        /// <summary>
        /// Returns the parent only if it still exists in the document and is either exactly
        /// SpatialElement or a type whose immediate base is SpatialElement, such as Room; otherwise
        /// null.
        /// </summary>
        public SpatialElement GetParentSpatialElement()
        {
            Element el = m_Document?.GetElement(this.m_ParentId);
            if (el != null)
            {
                if (el.GetType() ==   typeof(SpatialElement) || el.GetType().BaseType == typeof(SpatialElement))
                {
                    GC.KeepAlive(this);
                    return (SpatialElement)el;
                }
            }

            return null;
        }

        public AnalyticalFlat GetAssociatedRoomsGroup()
        {
            // Resolution works only when the owner is a room-based model; the group is found by
            // roomGroupId_ in the owner's element dictionary.
            if (this._owner != null && this._owner.isInstance(typeof(AnalyticalRoomBasedModel)))
            {
                var owner = this._owner.GetElements();
                if (owner.ContainsKey(roomGroupId_))
                {
                    ElementId elId = roomGroupId_;
                    AnalyticalModelElementBase ar = owner[elId];
                    // The found entry must be valid and an AnalyticalFlat, otherwise null is
                    // returned even though the id matched.
                    if (ar.IsValid && ar.isInstance(typeof(AnalyticalFlat)))
                    {
                        GC.KeepAlive(this);
                        return (AnalyticalFlat)ar;
                    }
                }
            }

            return null;
        }

        public AnalyticalRoomShell GetAssociatedRoomShell()
        {
            // Same lookup as the room group, keyed by shellId_ and requiring a valid
            // AnalyticalRoomShell.
            if (this._owner != null && this._owner.isInstance(typeof(AnalyticalRoomBasedModel)))
            {
                var owner = this._owner.GetElements();
                if (owner.ContainsKey(shellId_))
                {
                    ElementId elId = shellId_;
                    AnalyticalModelElementBase ar = owner[elId];
                    if (ar.IsValid && ar.isInstance(typeof(AnalyticalRoomShell)))
                    {
                        GC.KeepAlive(this);
                        return (AnalyticalRoomShell)ar;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the list by scanning every element of the owner and keeping windows whose
        /// ConnectedRevitRoomIds contain this room's parent id, so the cost grows with the model
        /// size.
        /// </summary>
        public List<AnalyticalWindow> GetAssociatedAnalyticalWindows()
        {
            AnalyticalWindow analyticalWindow;
            List<AnalyticalWindow> associatedAnalyticalWindows = new List<AnalyticalWindow>();
            Element parent = m_Document?.GetElement(this.m_ParentId);
            if (parent != null)
            {
                // The exact type test admits only Room; any other parent type, or a deleted
                // parent, gives an empty list.
                if (parent.GetType() == typeof(Autodesk.Revit.DB.Architecture.Room))
                {
                    foreach (KeyValuePair<ElementId, AnalyticalModelElementBase> analyticalElementPair in _owner.GetElements())
                    {
                        if (analyticalElementPair.Value.isInstance(typeof(AnalyticalWindow)))
                        {
                            analyticalWindow = (AnalyticalWindow)analyticalElementPair.Value;
                            if (analyticalWindow.ConnectedRevitRoomIds.Contains(m_ParentId))
                            {
                                associatedAnalyticalWindows.Add(analyticalWindow);
                            }
                        }
                    }
                }

            }

            GC.KeepAlive(this);
            return associatedAnalyticalWindows;
        }

        /// <summary>
        /// Works like GetAssociatedAnalyticalWindows, matching door frames whose
        /// ConnectedRevitRoomIds contain the parent room's id.
        /// </summary>
        public List<AnalyticalDoorFrame> GetAssociatedAnalyticalDoorFrames()
        {
            Element parent = m_Document?.GetElement(this.m_ParentId);
            List<AnalyticalDoorFrame> associatedAnalyticalDoorFrames = new List<AnalyticalDoorFrame>();
            if (parent != null)
            {
                if (parent.GetType() == typeof(Autodesk.Revit.DB.Architecture.Room))
                {
                    var room = (Autodesk.Revit.DB.Architecture.Room)parent;
                    foreach (KeyValuePair<ElementId, AnalyticalModelElementBase> analyticalElementPair in _owner.GetElements())
                    {
                        if (analyticalElementPair.Value.isInstance(typeof(AnalyticalDoorFrame)))
                        {
                            AnalyticalDoorFrame doorFrame = (AnalyticalDoorFrame)analyticalElementPair.Value;
                            if (doorFrame.ConnectedRevitRoomIds.Contains(room.Id))
                            {
                                associatedAnalyticalDoorFrames.Add(doorFrame);
                            }
                        }
                    }
                }

            }
            GC.KeepAlive(this);
            return associatedAnalyticalDoorFrames;
        }

        /// <summary>
        /// These setters only change the cached id; the DirectShape keeps the old value until
        /// UpdateEntity runs.
        /// </summary>
        public void SetShellId(ElementId shellId)
        {
            shellId_ = shellId;
        }

        public void SetCeilingId(ElementId ceilingId)
        {
            ceilingId_ = ceilingId;
        }

        public void SetRoomsGroupId(ElementId roomsGroupId)
        {
            roomGroupId_ = roomsGroupId;
        }

        // Faces of the room's solid of one kind (floor, ceiling, sides), in the solid's order.
        internal static List<Face> GetSubfaces(SpatialElementGeometryResults spatialElementGeometryResults, SubfaceType subfaceType)
        {
            // A face is kept if any of its boundary subfaces has the requested type, and it is
            // added once even when several subfaces match.
            List<Face> faces = new List<Face>();
            // A null solid gives an empty list, which makes the caller skip DirectShape creation.
            Solid solid = spatialElementGeometryResults.GetGeometry();
            if (solid != null)
                foreach (Face face in solid.Faces)
                    if (spatialElementGeometryResults.GetBoundaryFaceInfo(face).Any(s => s.SubfaceType == subfaceType))
                        faces.Add(face);
            return faces;
        }

        // The room as its floor (or its sides / ceiling, by the geometry type).
        protected List<GeometryObject> CreateAnalyticalGeometry(SpatialElementGeometryResults spatialElementGeometryResults)
        {
            List<GeometryObject> geometry = new List<GeometryObject>();
            // Geometry type 1 selects side faces, 2 selects top faces, and any other value,
            // including out-of-range ones, selects the floor.
            SubfaceType subfaceType = roomGeometryType_ == 1 ? SubfaceType.Side : roomGeometryType_ == 2 ? SubfaceType.Top : SubfaceType.Bottom;
            foreach (Face face in GetSubfaces(spatialElementGeometryResults, subfaceType))
                geometry.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry(face, m_MaterialId, false));
            return geometry;
        }

        // Name, number, classifier code, sizes, floor elevation, plan extent and bounding elements of the room.
        protected void DefineProperties(SpatialElementGeometryResults spatialElementGeometryResults)
        {
            // If the parent room or the solid is missing, the method returns and every field keeps
            // its previous value.
            SpatialElement room = GetParentSpatialElement();
            Solid solid = spatialElementGeometryResults.GetGeometry();
            if (room == null || solid == null)
                return;
            name_ = room.Name ?? String.Empty;
            number_ = room.Number ?? String.Empty;
            area_ = room.Area;
            perimetr_ = room.Perimeter;
            volume_ = solid.Volume;
            BoundingBoxXYZ box = solid.GetBoundingBox();
            // The box corners are mapped through the box transform so the stored points are in
            // model coordinates rather than box-local ones.
            XYZ boxMin = box.Transform.OfPoint(box.Min), boxMax = box.Transform.OfPoint(box.Max);
            elevation_ = boxMin.Z;
            // Mid height is volume over area, e.g. volume 56 and area 20 give 2.8; with zero area
            // it falls back to the box height.
            roomMidHeight_ = area_ > 0 ? volume_ / area_ : boxMax.Z - boxMin.Z;
            origin1_ = boxMin;
            // Both plan corners are kept at floor height, e.g. min (0,0,3) and max (5,4,6) give
            // origin2_ (5,4,3).
            origin2_ = new XYZ(boxMax.X, boxMax.Y, boxMin.Z);
            foreach (Face face in solid.Faces)
                foreach (SpatialElementBoundarySubface subface in spatialElementGeometryResults.GetBoundaryFaceInfo(face))
                {
                    // Host ids of all boundary elements are collected without duplicates, and
                    // invalid ids are skipped; existing entries in the list are kept.
                    ElementId id = subface.SpatialBoundaryElement.HostElementId;
                    if (id != ElementId.InvalidElementId && !generatingElementIds_.Contains(id))
                        generatingElementIds_.Add(id);
                }
            // The classifier code is looked up by the room name just set above, so the name must
            // be assigned before this step.
            var mapping = Alviria.Revit.Services.ServiceProvider.Instance.GetService<Alviria.Revit.Services.MappingService>();
            if (mapping != null && mapping.IsValid())
                code_ = mapping.GetCode(mapping.GetClaccificatorCodeId(name_));
        }

        /// <summary>
        /// Обновить значения параметров DirectShape в соответствии со значениями параметров
        /// кэшированного объекта
        /// </summary>
        public override void UpdateEntity()
        {
            // Without a document nothing is written, and the DirectShape keeps its previous
            // property values.
            if (m_Document != null)
            {
                SetIntProperty(_element, "GeometryType", roomGeometryType_);
                SetIntProperty(_element, "Type", m_RoomType);
                // InvalidElementId is written as its integer value -1, and reading it back through
                // new ElementId(-1) gives InvalidElementId again.
                var i_shellId = shellId_.IntegerValue;
                SetIntProperty(_element, "ShellId", i_shellId);
                var i_ceilingId = ceilingId_.IntegerValue;
                SetIntProperty(_element, "CeilingId", i_ceilingId);
                var i_roomGroupId = roomGroupId_.IntegerValue;
                SetIntProperty(_element, "RoomsGroupId", i_roomGroupId);


                SetDoubleProperty(_element, "MidHeight", roomMidHeight_);
                SetDoubleProperty(_element, "Area", area_);
                SetDoubleProperty(_element, "Volume", volume_);
                SetDoubleProperty(_element, "Elevation", elevation_);
                SetDoubleProperty(_element, "Perimetr", perimetr_);

                var d_origin1Xv = origin1_.X;
                SetDoubleProperty(_element, "Origin1X", d_origin1Xv);
                var d_origin1Yv = origin1_.Y;
                SetDoubleProperty(_element, "Origin1Y", d_origin1Yv);
                var d_origin1Zv = origin1_.Z;
                SetDoubleProperty(_element, "Origin1Z", d_origin1Zv);

                var d_origin2Xv = origin2_.X;
                SetDoubleProperty(_element, "Origin2X", d_origin2Xv);
                var d_origin2Yv = origin2_.Y;
                SetDoubleProperty(_element, "Origin2Y", d_origin2Yv);
                var d_origin2Zv = origin2_.Z;
                SetDoubleProperty(_element, "Origin2Z", d_origin2Zv);


                SetStringProperty(_element, "Code", code_);
                SetStringProperty(_element, "Name", name_);
                SetStringProperty(_element, "Number", number_);

                // Ids are joined with ';' and no trailing separator, e.g. ids 101 and 205 give
                // "101;205", and an empty list writes an empty string.
                var s_temp = string.Empty;
                foreach (ElementId id in generatingElementIds_)
                {
                    if (string.IsNullOrEmpty(s_temp))
                    {
                        s_temp += string.Format("{0}", id);
                    }
                    else
                    {
                        s_temp += string.Format(";{0}", id);
                    }
                }
                SetStringProperty(_element, "GeneratingElementIds", s_temp);


                var s_AssociatedAnalyticalWindowIds = string.Empty;
                foreach (ElementId id in associatedAnalyticalWindowIds_)
                {
                    if (string.IsNullOrEmpty(s_AssociatedAnalyticalWindowIds))
                    {
                        s_AssociatedAnalyticalWindowIds += string.Format("{0}", id);
                    }
                    else
                    {
                        s_AssociatedAnalyticalWindowIds += string.Format(";{0}", id);
                    }
                }
                SetStringProperty(_element, "AssociatedAnalyticalWindowIds", s_AssociatedAnalyticalWindowIds);


                var s_AssociatedAnalyticalDoorFrameIds = string.Empty;
                foreach (ElementId id in associatedAnalyticalDoorFrameIds_)
                {
                    if (string.IsNullOrEmpty(s_AssociatedAnalyticalDoorFrameIds))
                    {
                        s_AssociatedAnalyticalDoorFrameIds += string.Format("{0}", id);
                    }
                    else
                    {
                        s_AssociatedAnalyticalDoorFrameIds += string.Format(";{0}", id);
                    }
                }
                SetStringProperty(_element, "AssociatedAnalyticalDoorFrameIds", s_AssociatedAnalyticalDoorFrameIds);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// The stored int is cast without a range check, so a value outside the enum's members
        /// passes through unchanged.
        /// </summary>
        public AnalyticalRoomGeometryType GeometryType { get { return (AnalyticalRoomGeometryType)roomGeometryType_; } }
        public double MidHeight { get { return roomMidHeight_; } }
        public double Area { get { return area_; } }
        public double Volume { get { return volume_; } }
        public double Perimetr { get { return perimetr_; } }
        public int Type { get { return m_RoomType; } }
        public ElementId ShellId { get { return shellId_; } }
        public ElementId CeilingId { get { return ceilingId_; } }
        public string Code { get { return code_; } }
        public string Name { get { return name_; } }
        public string Number { get { return number_; } }
        public XYZ Origin1 { get { return origin1_; } }
        public XYZ Origin2 { get { return origin2_; } }
        public ElementId RoomsGroupId { get { return roomGroupId_; } }
        /// <summary>
        /// Returns the live list, so changes made by callers are what UpdateEntity later writes to
        /// the DirectShape.
        /// </summary>
        public List<ElementId> GeneratingElementIds { get { return generatingElementIds_; } }
        public List<ElementId> AssociatedAnalyticalWindowIds { get { return associatedAnalyticalWindowIds_; } }
        public List<ElementId> AssociatedAnalyticalDoorFrameIds { get { return associatedAnalyticalDoorFrameIds_; } }

        public double Elevation { get { return elevation_; } }
    }
}
