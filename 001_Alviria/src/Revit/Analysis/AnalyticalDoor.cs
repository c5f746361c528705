/*
 * Builds and restores an analytical door that mirrors a Revit door family instance. It can be
 * built from a door's panel geometry. That path creates a direct shape, measures width and height
 * from the geometry and records the rooms on each side of the door. It can also be rebuilt from an
 * existing DirectShape by reading back stored int, double, bool and string properties.
 * UpdateEntity writes those same keys, so the two paths round-trip through the DirectShape. The
 * owning AnalyticalModel's element map is what the frame id and room ids are resolved against.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;

using Alviria.Revit.Analysis;
namespace Alviria.Revit.Analysis
{
    /// <summary>
    /// Abstract, with protected state, so subclasses can read and change the measured size,
    /// external flag, frame id and room list directly.
    /// </summary>
    public abstract class AnalyticalDoor: AnalyticalModelElementBase
    {
        /// <summary>
        /// Both stay 0 until DefineGeometryProperties measures the panel or the restore constructor
        /// finds "Width"/"Height".
        /// </summary>
        protected double width_ = 0, 
            height_ = 0;
        protected bool isExternal_ = false;
        /// <summary>
        /// Key into the owner's element map for the matching door frame; stays InvalidElementId
        /// until SetFrameId runs or a stored "AnalyticalFrameId" is read.
        /// </summary>
        protected ElementId analyticalFrameId_ = ElementId.InvalidElementId;
        /// <summary>
        /// Revit room ids, not analytical ids; GetAssociatedAnalyticalRoomsList matches them
        /// against each analytical room's ParentId.
        /// </summary>
        protected List<ElementId> connectedRevitRoomIds_ = new List<ElementId>();
        /// <summary>
        /// This constructor does not pass the door to a base constructor; it sets the type,
        /// document, parent id and owner fields itself.
        /// </summary>
        public AnalyticalDoor(FamilyInstance parentDoor, AnalyticalModel owner, List<GeometryObject> panelsGeometry)
        {
            m_AnalyticalType = AnalyticalObjectType.AOT_Door;

            m_Document = parentDoor.Document;
            m_ParentId = parentDoor.Id;

            _owner = owner;
            // With an empty geometry list no direct shape is made and DefineProperties never runs,
            // so width, height and connected rooms stay empty; SetMaterial still runs.
            if (panelsGeometry.Count > 0)
            {
                this.CreateDirectShape(panelsGeometry);
                DefineProperties(panelsGeometry);
            }
            SetMaterial();
        }
        /// <summary>
        /// Every stored key is optional; a missing key or a null property dictionary leaves the
        /// field at its default.
        /// </summary>
        public AnalyticalDoor(DirectShape directShape, AnalyticalModel owner) : base(directShape, owner)
        {
            m_AnalyticalType = AnalyticalObjectType.AOT_Door;
            Dictionary<string, int> intProperties = GetIntProperties(directShape);
            if (intProperties != null)
            {
                if (intProperties.ContainsKey("AnalyticalFrameId"))
                {
                    analyticalFrameId_ = new ElementId(intProperties["AnalyticalFrameId"]);
                }
            }
            Dictionary<string, double> dPrps = GetDoubleProperties(directShape);
            if (dPrps != null)
            {
                if (dPrps.ContainsKey("Width"))
                {
                    width_ = dPrps["Width"];
                }
                if (dPrps.ContainsKey("Height"))
                {
                    height_ = dPrps["Height"];
                }
            }
            Dictionary<string, bool> bProps = GetBoolProperties(directShape);
            if (bProps != null)
            {
                if (bProps.ContainsKey("IsExternal"))
                {
                    isExternal_ = bProps["IsExternal"];
                }
            }
            Dictionary<string, string> sProps = GetStringProperties(directShape);
            if (sProps != null)
            {
                if (sProps.ContainsKey("ConnectedRevitRoomIds"))
                {
                    // Reverses the format UpdateEntity writes: "12;34" gives ids 12 and 34, and
                    // empty pieces such as a trailing ";" are dropped. A piece that fails to parse
                    // leaves iD at 0, because TryParse sets its out value to 0 on failure.
                    string[] ids = sProps["ConnectedRevitRoomIds"].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < ids.Length; i++)
                    {
                        int iD = -1;
                        Int32.TryParse(ids[i], out iD);
                        connectedRevitRoomIds_.Add(new ElementId(iD));
                    }
                }
            }
            SetMaterial();
        }
        protected AnalyticalDoor()
        { }
        /// <summary>
        /// Reads DOOR_WIDTH from the door's type (Symbol), not the instance. Returns 0 if there is
        /// no document or the parent is gone. It also returns 0 if the parameter is missing or not
        /// stored as a double. The exact-type test means only a plain FamilyInstance qualifies, not
        /// a subclass.
        /// </summary>
        public double GetParentDoorWidth()
        {
            Document doc = m_Document;
            if (doc != null)
            {
                Element ele = doc.GetElement(m_ParentId);
                if (ele != null)
                {
                    if (ele.GetType() == typeof(FamilyInstance))
                    {
                        FamilyInstance famInst = (FamilyInstance)ele;
                        Parameter param = famInst.Symbol.get_Parameter(BuiltInParameter.DOOR_WIDTH);
                        if (param != null)
                        {
                            if (param.StorageType == StorageType.Double)
                            {
                                return param.AsDouble();
                            }
                        }
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// Same lookup chain and zero fallbacks as GetParentDoorWidth, but reads DOOR_HEIGHT from
        /// the type.
        /// </summary>
        public double GetParentDoorHeight()
        {
            Document doc = m_Document;
            if (doc != null)
            {
                Element ele = doc.GetElement(m_ParentId);
                if (ele != null)
                {
                    if (ele.GetType() == typeof(FamilyInstance))
                    {
                        FamilyInstance famInst = (FamilyInstance)ele;
                        Parameter param = famInst.Symbol.get_Parameter(BuiltInParameter.DOOR_HEIGHT);
                        if (param != null)
                        {
                            if (param.StorageType == StorageType.Double)
                            {
                                return param.AsDouble();
                            }
                        }
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// Returns an empty list unless the owner is a room-based model. Otherwise it keeps every
        /// analytical room whose ParentId is in connectedRevitRoomIds_, in the owner's enumeration
        /// order.
        /// </summary>
        public List<AnalyticalRoom> GetAssociatedAnalyticalRoomsList()
        {
            List<AnalyticalRoom> connectedRooms = new List<AnalyticalRoom>();
            AnalyticalModel owner = _owner;
            if (owner != null)
            {
                if (owner.isInstance(typeof(AnalyticalRoomBasedModel)))
                {
                    foreach (KeyValuePair<ElementId, AnalyticalModelElementBase> tPair in owner.GetElements())
                    {
                        if (tPair.Value.isInstance(typeof(AnalyticalRoom)))
                        {
                            if (connectedRevitRoomIds_.Contains(tPair.Value.ParentId))
                            {
                                connectedRooms.Add((AnalyticalRoom)tPair.Value);
                            }
                        }
                    }
                }
            }
            return connectedRooms;
        }
        /// <summary>
        /// Returns null when the frame id is not in the owner's map, when the element there is not
        /// valid, or when it is not an AnalyticalDoorFrame.
        /// </summary>
        public AnalyticalDoorFrame GetAssociatedAnalyticalDoorFrame()
        {
            AnalyticalModel owner = _owner;
            if (owner != null)
            {
                if (owner.isInstance(typeof(AnalyticalModel)))
                {
                    Dictionary<ElementId, AnalyticalModelElementBase> elements = _owner.GetElements();
                    if (elements.ContainsKey(analyticalFrameId_))
                    {
                        AnalyticalModelElementBase analyticalElement = elements[analyticalFrameId_];
                        if (analyticalElement.IsValid && analyticalElement.isInstance(typeof(AnalyticalDoorFrame)))
                        {
                            return (AnalyticalDoorFrame)analyticalElement;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Only changes the in-memory id; it reaches the DirectShape on the next UpdateEntity.
        /// </summary>
        public void SetFrameId(ElementId frameId)
        {
            analyticalFrameId_ = frameId;
        }
        /// <summary>
        /// Writes the same keys the restore constructor reads, but only while the parent is still a
        /// plain FamilyInstance in the document; otherwise nothing is stored.
        /// </summary>
        public override void UpdateEntity()
        {
            Document doc = m_Document;
            if (doc != null)
            {
                Element doorEle = doc.GetElement(m_ParentId);
                if (doorEle != null)
                {
                    if (doorEle.GetType() == typeof(FamilyInstance))
                    {
                        int aFrameId = analyticalFrameId_.IntegerValue;
                        SetIntProperty(_element, "AnalyticalFrameId", aFrameId);
                        SetDoubleProperty(_element, "Width", width_);
                        SetDoubleProperty(_element, "Height", height_);
                        SetBoolProperty(_element, "IsExternal", isExternal_);
                        // Example: rooms 12 and 34 become "12;34"; an empty room list stores an
                        // empty string, which restores to no rooms.
                        string conRooms = string.Empty;
                        foreach (ElementId eleId in connectedRevitRoomIds_)
                        {
                            // The first id gets no leading separator, so the string never starts
                            // with ";".
                            if (string.IsNullOrEmpty(conRooms))
                            {
                                conRooms += string.Format("{0}", eleId);
                            }
                            else
                            {
                                conRooms += string.Format(";{0}", eleId);
                            }
                        }
                        SetStringProperty(_element, "ConnectedRevitRoomIds", conRooms);
                    }
                }
            }
        }
        /// <summary>
        /// Keeps panel faces whose normal points along the door's FacingOrientation and turns each
        /// into direct-shape geometry. The result is empty if no panel solid is found. The material
        /// is looked up by modelTypeId plus the door's enum value, and faces get InvalidElementId
        /// when no material exists.
        /// </summary>
        public static List<GeometryObject> CreateAnalyticalGeometry(FamilyInstance door, int modelTypeId)
        {
            List<GeometryObject> analyticalGeometry = new List<GeometryObject>();
            ElementId matId = ElementId.InvalidElementId;
            AnalyticalModelMaterial anMat = AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(door.Document, modelTypeId + (int)AnalyticalObjectType.AOT_Door);
            Solid panelSolid = AnalyticalGeometryUtils.GetDoorPanel(door);
            if (panelSolid != null)
            {
                foreach (Autodesk.Revit.DB.Face f in panelSolid.Faces)
                {
                    if (f.GetType() == typeof(PlanarFace))
                    {
                        // The face is kept only if its normal is almost equal to the facing
                        // direction, so a face pointing the opposite way is skipped.
                        if (((PlanarFace)f).FaceNormal.IsAlmostEqualTo(door.FacingOrientation))
                        {
                            if (anMat != null)
                            {
                                matId = anMat.Material.Id;
                            }
                            else
                            {
                                matId = ElementId.InvalidElementId;
                            }
                            analyticalGeometry.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry(f, matId, false));
                        }
                    }
                }
            }
            return analyticalGeometry;
        }
        /// <summary>
        /// Uses the panel solid taken from the door's family type rather than the placed instance
        /// and adds it as one piece. The list is empty when there is none.
        /// </summary>
        public static List<GeometryObject> CreateAnalyticalGeometry2(FamilyInstance door, int modelTypeId)
        {
            List<GeometryObject> analyticalGeometry = new List<GeometryObject>();
            ElementId matId = ElementId.InvalidElementId;
            AnalyticalModelMaterial anMat = AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(door.Document, modelTypeId + (int)AnalyticalObjectType.AOT_Door);
            Solid panelSolid = AnalyticalGeometryUtils.GetDoorPanelFromSymbol(door.Symbol);
            if (panelSolid != null)
            {
                analyticalGeometry.Add(panelSolid);
            }
            return analyticalGeometry;
        }

        /// <summary>
        /// Records the rooms on both sides of the door before measuring the geometry, and measures
        /// even when the parent door cannot be resolved.
        /// </summary>
        public void DefineProperties(List<GeometryObject> analyticalGeometry)
        {
            Document doc = m_Document;
            if (doc != null)
            {
                Element ele = doc.GetElement(m_ParentId);
                if (ele != null)
                {
                    if (ele.GetType() == typeof(FamilyInstance))
                    {
                        FamilyInstance doorInstance = (FamilyInstance)ele;

                        // Starts from the rooms Revit gives with no phase argument; the phase loop
                        // below only fills whichever side is still null.
                        Room FromRoom = doorInstance.FromRoom;
                        Room ToRoom = doorInstance.ToRoom;

                        // The loop checks only phases where the door is New or Existing. If ToRoom
                        // is still missing it moves to the next phase, and it stops once both
                        // sides are known. An exception in one phase is written to the console,
                        // and the loop goes on.
                        foreach (Phase phase in m_Document.Phases)
                        {
                            try
                            {
                                ElementOnPhaseStatus phaseStatus = doorInstance.GetPhaseStatus(phase.Id);
                                if (phaseStatus == ElementOnPhaseStatus.New || phaseStatus == ElementOnPhaseStatus.Existing)
                                {
                                    if (FromRoom == null)
                                    {
                                        FromRoom = doorInstance.get_FromRoom(phase);
                                    }
                                    if (ToRoom == null)
                                    {
                                        ToRoom = doorInstance.get_ToRoom(phase);
                                        if (ToRoom == null)
                                        {
                                            continue;
                                        }
                                    }
                                    if (FromRoom != null)
                                    {
                                        break;
                                    }
                                }
                            }
                            catch (Exception exception)
                            {
                                Console.WriteLine(exception.Message);
                            }
                        }

                        // Appends zero, one or two ids to whatever the list already holds.
                        if (FromRoom != null)
                        {
                            connectedRevitRoomIds_.Add(FromRoom.Id);
                        }
                        if (ToRoom != null)
                        {
                            connectedRevitRoomIds_.Add(ToRoom.Id);
                        }


                    }
                }
            }

           

            DefineGeometryProperties(analyticalGeometry);
        }
        /// <summary>
        /// Only objects whose exact type is Solid count. Every edge loop of every face is
        /// tessellated into points, and the farthest pair of distinct points is taken as the panel
        /// diagonal. Nothing is measured unless IsValid is true.
        /// </summary>
        public void DefineGeometryProperties(List<GeometryObject> analyticalGeometry)
        {
            if (IsValid)
            {
                List<XYZ> allPoints = new List<XYZ>();
                foreach (GeometryObject gObject in analyticalGeometry)
                {
                    if (gObject.GetType() == typeof(Solid))
                    {
                        Solid sld = (Solid)gObject;
                        foreach (Autodesk.Revit.DB.Face f in sld.Faces)
                        {
                            foreach (CurveLoop crvLoop in f.GetEdgesAsCurveLoops())
                            {
                                foreach (Curve crv in crvLoop)
                                {
                                    allPoints.AddRange(crv.Tessellate());
                                }
                            }
                        }
                    }
                }

                XYZ p0 = null;
                XYZ p1 = null;
                // Starting at MinValue makes the first distinct pair always become the current
                // farthest pair.
                double maxLength = double.MinValue;
                // Every point is compared with every point, so the cost grows with the square of
                // the tessellated point count.
                foreach (XYZ xYZ in allPoints)
                {
                    foreach (XYZ vec in allPoints)
                    {
                        if (!xYZ.IsAlmostEqualTo(vec))
                        {
                            double distance = xYZ.DistanceTo(vec);
                            if (maxLength < distance)
                            {
                                maxLength = distance;
                                p0 = xYZ;
                                p1 = vec;
                            }
                        }
                    }
                }
                // With fewer than two distinct points, width and height keep their previous
                // values.
                if(p0 != null && p1 != null)
                {
                    XYZ lP0, lP1;
                    lP0 = p0;
                    lP1 = p1;
                    if (p0.Z > p1.Z)
                    {
                        lP0 = p1;
                        lP1 = p0;
                    }
                    // The horizontal span of the diagonal gives the width and its vertical span
                    // gives the height. Example: (0,0,0) and (3,4,7) give width 5 and height 7.
                    width_ = lP0.DistanceTo(new XYZ(lP1.X, lP1.Y, lP0.Z));
                    height_ = lP0.DistanceTo(new XYZ(lP0.X, lP0.Y, lP1.Z));
                }
                
            }
        }
        /// <summary>
        /// Read-only outside the class; SetFrameId is the public way to change it.
        /// </summary>
        public ElementId AnalyticalFrameId => analyticalFrameId_;
        public bool IsExternal
        {
            get { return isExternal_; }
            set { isExternal_ = value; }
        }
        public double Width => width_;
        public double Height => height_;
        /// <summary>
        /// Returns the live list, so a caller that edits it changes what UpdateEntity stores and
        /// which rooms get matched.
        /// </summary>
        public List<ElementId> ConnectedRevitRoomIds => connectedRevitRoomIds_;
    }
}
