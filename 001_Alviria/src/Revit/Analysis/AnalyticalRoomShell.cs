/*
 * Builds and persists the analytical shell of a room: a DirectShape made from the side faces of a
 * spatial element's geometry, plus two maps that assign each analytical window and door frame of
 * the associated analytical room to one of those faces. The first constructor works from live
 * geometry. It creates the shape from the ordered side faces, fills the maps by matching each
 * opening's normal against the face normals and picking the nearest face by projection, then hands
 * its Id to the room. The second constructor restores the room id and both maps from properties
 * stored on an existing DirectShape, and UpdateEntity writes them back in the same
 * 'face@id;id$face@id' text form. Face keys are positions in the side-face order produced by
 * GetOrderedFaces, so shape creation, placement and the stored maps all rely on that order staying
 * the same.
 */
#region Namespaces
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
#endregion

namespace Alviria.Revit.Analysis
{
    /// <summary>
    /// Represents the analytical room shell.
    /// </summary>
    /// <since>3.4.6.2</since>
    public abstract class AnalyticalRoomShell : AnalyticalModelElementBase
    {
        #region Class Properties
        /// <summary>
        /// The map of the identifiers of the analytical windows placed inside an external half-space bounding the room shell.
        /// </summary>
        /// <since>3.4.6.2</since>
        protected SortedDictionary<int, List<ElementId>> analyticalWindowsMap_ = new SortedDictionary<int, List<ElementId>>();
        /// <summary>
        /// The map of the identifiers of the analytical door frames placed inside an external half-space bounding the room shell.
        /// </summary>
        /// <since>3.4.8.3</since>
        protected SortedDictionary<int, List<ElementId>> analyticalDoorFramesMap_ = new SortedDictionary<int, List<ElementId>>();
        /// <summary>
        /// The identifier of the associated analytical room.
        /// </summary>
        /// <since>3.4.6.2</since>
        protected ElementId analyticalRoomId_ = ElementId.InvalidElementId;
        #endregion

        #region Class Constructors
        #region AnalyticalRoomShell()
        /// <since>3.4.6.2</since>
        /// <summary>
        /// Instantiates a new instance of class AnalyticalRoomShell 
        /// from a given host entity shell.
        /// </summary>
        /// <param name="analyticalRoom">The given analytical room.</param>
        /// <param name="spatialElementGeometryResults">The geometry results of the host spatial element.</param>
        /// <param name="owner">The owner analytical model.</param>
        public AnalyticalRoomShell(AnalyticalRoom analyticalRoom, SpatialElementGeometryResults spatialElementGeometryResults, AnalyticalModel owner)
        {
            m_AnalyticalType = AnalyticalObjectType.AOT_RoomShell;

            // The document and parent id are taken from the analytical room and must be set before
            // CreateAnalyticalGeometry, because GetParentSpatialElement looks the parent up
            // through them; a null document there leaves the geometry list empty.
            m_Document = analyticalRoom.DirectShape.Document;
            m_ParentId = analyticalRoom.ParentId;

            // The room id and owner must be set before DefineGeometryProperties runs, since
            // GetAssociatedAnalyticalRoom needs both to find the room whose windows and door
            // frames are placed.
            analyticalRoomId_ = analyticalRoom.Id;
            _owner = owner;

            // SetMaterial runs before the geometry is built because CreateAnalyticalGeometry
            // passes m_MaterialId to every generated face.
            SetMaterial();

            // The geometry comes from the side faces of the spatial element results, taken in the
            // same order whose indexes later key the opening maps.
            List<GeometryObject> geomObjects = CreateAnalyticalGeometry(spatialElementGeometryResults);
            // With no geometry, for example when the parent spatial element cannot be found, no
            // DirectShape is created, the opening maps stay empty and the room is not given a
            // shell id.
            if (geomObjects.Count > 0)
            {
                // create a direct shape and set its identifier in the host entity shell
                CreateDirectShape(geomObjects);
                // compute extra parameters from the given geometry and from other elements
                DefineGeometryProperties(spatialElementGeometryResults);
                // The room is handed this shell's Id only after CreateDirectShape and the map
                // computation have both run.
                analyticalRoom.SetShellId(Id);
            }
        }
        #endregion
        #region AnalyticalRoomShell(DirectShape, AnalyticalModel)
        /// <since>3.4.2.0</since>
        /// <summary>
        /// Instantiates a new instance of class AnalyticalRoomShell from a given DirectShape.
        /// </summary>
        /// <param name="directShape">The DirectShape from which data are to fetched.</param>
        /// <param name="owner">The owner analytical model.</param>
        public AnalyticalRoomShell(DirectShape directShape, AnalyticalModel owner) : base(directShape, owner)
        {
            m_AnalyticalType = AnalyticalObjectType.AOT_RoomShell;
            // set material
            SetMaterial();
            // associated analytical room identifier
            Dictionary<string, int> intValues = GetIntProperties(directShape);
            // GetIntProperties may return null or lack the key; in either case analyticalRoomId_
            // keeps InvalidElementId.
            if (null != intValues && intValues.ContainsKey("AnalyticalRoomId"))
            {
                analyticalRoomId_ = new ElementId(intValues["AnalyticalRoomId"]);
            }
            // set the properties
            Dictionary<string, string> stringValues = GetStringProperties(directShape);
            if (null != stringValues)
            {
                // associated windows map
                if (stringValues.ContainsKey("AssociatedWindowsMap"))
                {
                    // The stored text has one entry per face separated by '$', each entry being
                    // 'faceIndex@id;id;...'; for example '2@101;102$5@230' yields face 2 -> [101,
                    // 102] and face 5 -> [230]. Empty entries, such as those from '$$', are
                    // dropped by RemoveEmptyEntries.
                    string[] windowsMapStrings = stringValues["AssociatedWindowsMap"].Split(new Char[] { '$' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < windowsMapStrings.Length; ++i)
                    {
                        string windowsMapString = windowsMapStrings[i];
                        if (!string.IsNullOrEmpty(windowsMapString))
                        {
                            string[] windowsStrings = windowsMapString.Split(new Char[] { '@' }, StringSplitOptions.RemoveEmptyEntries);
                            // Entries that do not split into exactly two parts on '@' are skipped
                            // silently; '3@' splits to just '3' and 'a@b@c' splits to three parts,
                            // so neither is read.
                            if (windowsStrings.Length == 2)
                            {
                                int faceId = -1;
                                // int.TryParse writes 0 into faceId when the text is not an
                                // integer, so an unparseable face key is filed under face 0 rather
                                // than -1.
                                int.TryParse(windowsStrings[0], out faceId);
                                // A face key that occurs twice in the text merges into one list,
                                // and ids are appended without any duplicate check while reading.
                                if (!analyticalWindowsMap_.ContainsKey(faceId))
                                {
                                    analyticalWindowsMap_.Add(faceId, new List<ElementId>());
                                }
                                // The id part is split on ';' with empty pieces dropped, so
                                // '2@101;;102' still gives the two ids 101 and 102.
                                string[] windowIds = windowsStrings[1].Split(new Char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                                for (int j = 0; j < windowIds.Length; ++j)
                                {
                                    int windowIdAsInt = -1;
                                    // An unparseable window id likewise becomes 0 and is still
                                    // added as an ElementId.
                                    int.TryParse(windowIds[j], out windowIdAsInt);
                                    analyticalWindowsMap_[faceId].Add(new ElementId(windowIdAsInt));
                                }
                            }
                        }
                    }
                }
                // associated analytical door frames map
                if (stringValues.ContainsKey("AnalyticalDoorFramesMap"))
                {
                    // Door frames use the same '$', '@' and ';' layout and the same parsing rules
                    // as the windows map above, including 0 for unparseable numbers.
                    string[] doorFramesMapStrings = stringValues["AnalyticalDoorFramesMap"].Split(new Char[] { '$' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < doorFramesMapStrings.Length; ++i)
                    {
                        string doorFramesMapString = doorFramesMapStrings[i];
                        if (!string.IsNullOrEmpty(doorFramesMapString))
                        {
                            string[] doorFramesStrings = doorFramesMapString.Split(new Char[] { '@' }, StringSplitOptions.RemoveEmptyEntries);
                            if (doorFramesStrings.Length == 2)
                            {
                                int faceId = -1;
                                int.TryParse(doorFramesStrings[0], out faceId);
                                if (!analyticalDoorFramesMap_.ContainsKey(faceId))
                                {
                                    analyticalDoorFramesMap_.Add(faceId, new List<ElementId>());
                                }
                                string[] doorFrameIds = doorFramesStrings[1].Split(new Char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                                for (int j = 0; j < doorFrameIds.Length; ++j)
                                {
                                    int doorFrameIdAsInt = -1;
                                    int.TryParse(doorFrameIds[j], out doorFrameIdAsInt);
                                    analyticalDoorFramesMap_[faceId].Add(new ElementId(doorFrameIdAsInt));
                                }
                            }
                        }
                    }
                }
            }
            // GC.KeepAlive keeps this object reachable until this point; the other methods end
            // with the same call.
            GC.KeepAlive(this);
        }
        #endregion
        #region AnalyticalRoomShell()
        /// <summary>
        /// Instantiates a new empty instance of class AnalyticalRoomShell.
        /// </summary>
        protected AnalyticalRoomShell()
        {
        }
        #endregion
        #endregion

        #region Class Methods
        #region SetParameters()
        /// <since>3.4.2.6</since>
        /// <summary>
        /// Sets the needed parameters into the DirectShape.
        /// </summary>
        protected void SetParameters()
        {
        }
        #endregion
        #region CreateAnalyticalGeometry(spatialElementGeometryResults)
        /// <since>3.4.6.9</since>
        /// <summary>
        /// Creates the analytical geometry of the BIM Energy Analysis room shell element.
        /// </summary>
        /// <param name="spatialElementGeometryResults">The geometry results of the BIM Energy Analysis underlying spatial element.</param>
        private List<GeometryObject> CreateAnalyticalGeometry(SpatialElementGeometryResults spatialElementGeometryResults)
        {
            // Returns an empty list when the parent spatial element is not found, which makes the
            // first constructor skip shape creation and map computation.
            List<GeometryObject> geomObjects = new List<GeometryObject>();
            if (null != GetParentSpatialElement())
            {
                // Each side face is converted with the shell's material id, and the pieces from
                // all faces are collected into one list in the order the face dictionary is
                // enumerated.
                foreach (var item in GetOrderedFaces(spatialElementGeometryResults))
                {
                    Face spatialElementFace = item.Value;
                    ElementId materialId = m_MaterialId;
                    // The list holds whatever FaceToValidDirectShapeGeometry returns for each
                    // face, so its length need not equal the number of side faces.
                    geomObjects.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry(spatialElementFace, materialId, false));
                }
            }
            GC.KeepAlive(this);
            return geomObjects;
        }
        #endregion
        #region DefineProperties(spatialElementGeometryResults)
        /// <since>3.4.6.9</since>
        /// <summary>
        /// Computes some of the BIM Energy Analysis room shell properties.
        /// </summary>
        /// <param name="spatialElementGeometryResults">The geometry results.</param>
        private void DefineProperties(SpatialElementGeometryResults spatialElementGeometryResults)
        {
            this.DefineGeometryProperties(spatialElementGeometryResults);
        }
        #endregion
        #region DefineGeometryProperties(spatialElementGeometryResults)
        /// <since>3.4.6.7</since>
        /// <summary>
        /// Defines additional geometric properties of this object.
        /// </summary>
        /// <param name="spatialElementGeometryResults">The spatial geometry results of the host spatial element.</param>
        private void DefineGeometryProperties(SpatialElementGeometryResults spatialElementGeometryResults)
        {
            // Only the windows map is cleared before recomputing; entries already in the door
            // frames map remain, and the Contains checks below keep an id from being listed twice
            // under the same face.
            analyticalWindowsMap_.Clear();

            // check if an owner is present
            if (null != _owner)
            {
                // check if the owner is a room based energy model
                if (_owner.isInstance(typeof(AnalyticalRoomBasedModel)))
                {
                    // check if the associated analytical room is present
                    AnalyticalRoom associatedAnalyticalRoom = GetAssociatedAnalyticalRoom();
                    // Without an owner that is a room based model, or without a valid associated
                    // analytical room, the windows map stays empty and the door frames map is left
                    // unchanged.
                    if (null != associatedAnalyticalRoom)
                    {
                        // get the sorted map of faces of this shell
                        Dictionary<int, Face> sortedFacesMap = GetOrderedFaces(spatialElementGeometryResults);
                        // process the windows in the associated analytical room
                        foreach (ElementId analyticalWindowId in associatedAnalyticalRoom.AssociatedAnalyticalWindowIds)
                        {
                            // Ids the owner does not resolve, or that resolve to something other
                            // than an AnalyticalWindow, are skipped.
                            AnalyticalModelElementBase analyticalModelElement = _owner.GetElement(analyticalWindowId);
                            if (null != analyticalModelElement)
                            {
                                if (analyticalModelElement.isInstance(typeof(AnalyticalWindow)))
                                {
                                    AnalyticalWindow analyticalWindow = (AnalyticalWindow)analyticalModelElement;
                                    // Normal and point start as zero; if the window has no Solid
                                    // in its simple geometry they stay zero, no nonzero face
                                    // normal matches a zero vector, and the window is left out of
                                    // the map.
                                    XYZ topologyPoint = XYZ.Zero;
                                    XYZ simpleSolidsFacesNormal = XYZ.Zero;
                                    foreach (GeometryObject simpleSolidElement in analyticalWindow.SimpleGeometry)
                                    {
                                        // The type test is exact, so only objects whose runtime
                                        // type is Solid are used, and the loop stops at the first
                                        // such solid.
                                        if (typeof(Solid) == simpleSolidElement.GetType())
                                        {
                                            IEnumerator solidFacesEnum = ((Solid)simpleSolidElement).Faces.GetEnumerator();
                                            using (solidFacesEnum as IDisposable)
                                            {
                                                if (solidFacesEnum.MoveNext())
                                                {
                                                    Face solidFace = (Face)solidFacesEnum.Current;
                                                    // The window's orientation is the normal of the
                                                    // first face of that solid at UV (0,0), and its
                                                    // reference point is the start of the first curve in
                                                    // the first edge loop of that same face.
                                                    simpleSolidsFacesNormal = solidFace.ComputeNormal(UV.Zero);
                                                    using (IEnumerator<CurveLoop> curveLoopsEnum = solidFace.GetEdgesAsCurveLoops().GetEnumerator())
                                                    {
                                                        if (curveLoopsEnum.MoveNext())
                                                        {
                                                            using (IEnumerator<Curve> curvesEnum = curveLoopsEnum.Current.GetEnumerator())
                                                            {
                                                                if (curvesEnum.MoveNext())
                                                                {
                                                                    // take the start point of first curve as topology point
                                                                    topologyPoint = curvesEnum.Current.GetEndPoint(0);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            // only the first solid is considered
                                            break;
                                        }
                                    }
                                    // compute the closest face where the window is placed
                                    int minIdx = -1;
                                    // Closest-face search: a face qualifies when its normal at UV
                                    // (0,0) is parallel or antiparallel to the window normal, and
                                    // among qualifying faces the one whose surface lies nearest
                                    // the point wins. With distances 0.4 on face 1 and 0.1 on face
                                    // 3, face 3 is chosen; on equal distances the earlier face
                                    // keeps the win because the test is strict.
                                    double minDist = double.MaxValue;
                                    foreach (KeyValuePair<int, Face> faceItem in sortedFacesMap)
                                    {
                                        Face face = faceItem.Value;
                                        UV topologyPointUV = UV.Zero;
                                        XYZ faceNormal = face.ComputeNormal(topologyPointUV);
                                        if (faceNormal.IsAlmostEqualTo(simpleSolidsFacesNormal) ||
                                            faceNormal.IsAlmostEqualTo(simpleSolidsFacesNormal.Negate()))
                                        {
                                            // try to project the point onto the current face
                                            topologyPointUV = null;
                                            double projectionDistance = double.MaxValue;
                                            // The point is projected onto the face's underlying
                                            // surface from GetSurface; a null UV means the
                                            // projection failed, and that face is ignored.
                                            faceItem.Value.GetSurface().Project(topologyPoint, out topologyPointUV, out projectionDistance);
                                            if (null != topologyPointUV && projectionDistance < minDist)
                                            {
                                                minDist = projectionDistance;
                                                minIdx = faceItem.Key;
                                            }
                                        }
                                    }
                                    // minIdx stays -1 when no face qualified, and the window is
                                    // then not recorded under any face.
                                    if (minIdx >= 0)
                                    {
                                        if (!analyticalWindowsMap_.ContainsKey(minIdx))
                                        {
                                            analyticalWindowsMap_.Add(minIdx, new List<ElementId>());
                                        }
                                        // The Contains check keeps a window listed once per face
                                        // even if the room lists its id twice.
                                        if (!analyticalWindowsMap_[minIdx].Contains(analyticalWindow.Id))
                                        {
                                            analyticalWindowsMap_[minIdx].Add(analyticalWindow.Id);
                                        }
                                    }
                                }
                            }
                        }
                        // process the door frames in the associated analytical room
                        foreach (ElementId analyticalDoorFrameId in associatedAnalyticalRoom.AssociatedAnalyticalDoorFrameIds)
                        {
                            AnalyticalModelElementBase analyticalModelElement = _owner.GetElement(analyticalDoorFrameId);
                            // A door frame is used only when it resolves to an AnalyticalDoorFrame
                            // and its parent, looked up in this shell's document, has the exact
                            // runtime type FamilyInstance; otherwise it is skipped.
                            if (null != analyticalModelElement && analyticalModelElement.isInstance(typeof(AnalyticalDoorFrame)))
                            {
                                AnalyticalDoorFrame analyticalDoorFrame = (AnalyticalDoorFrame)analyticalModelElement;
                                XYZ analyticalDoorFrameMidPoint = analyticalDoorFrame.MidPoint;
                                Element doorFrameParent = m_Document.GetElement(analyticalModelElement.ParentId);
                                if (null != doorFrameParent && typeof(FamilyInstance) == doorFrameParent.GetType())
                                {
                                    // The door's FacingOrientation plays the role of the window's
                                    // solid-face normal and the frame's MidPoint that of the
                                    // topology point; the face search below follows the same
                                    // parallel-normal and nearest-projection rules as for windows.
                                    XYZ doorFrameNormal = ((FamilyInstance)doorFrameParent).FacingOrientation;
                                    // compute the closest face where the door frame is placed
                                    int minIdx = -1;
                                    double minDist = double.MaxValue;
                                    foreach (KeyValuePair<int, Face> faceItem in sortedFacesMap)
                                    {
                                        Face face = faceItem.Value;
                                        UV doorFramePointUV = UV.Zero;
                                        XYZ faceNormal = face.ComputeNormal(doorFramePointUV);
                                        if (faceNormal.IsAlmostEqualTo(doorFrameNormal) ||
                                            faceNormal.IsAlmostEqualTo(doorFrameNormal.Negate()))
                                        {
                                            // try to project the point onto the current face
                                            doorFramePointUV = null;
                                            double projectionDistance = double.MaxValue;
                                            faceItem.Value.GetSurface().Project(analyticalDoorFrameMidPoint, out doorFramePointUV, out projectionDistance);
                                            if (null != doorFramePointUV && projectionDistance < minDist)
                                            {
                                                minDist = projectionDistance;
                                                minIdx = faceItem.Key;
                                            }
                                        }
                                    }
                                    // As for windows, a door frame with no parallel face is not
                                    // recorded, and an id already under the chosen face is not
                                    // added again.
                                    if (minIdx >= 0)
                                    {
                                        if (!analyticalDoorFramesMap_.ContainsKey(minIdx))
                                        {
                                            analyticalDoorFramesMap_.Add(minIdx, new List<ElementId>());
                                        }
                                        if (!analyticalDoorFramesMap_[minIdx].Contains(analyticalDoorFrame.Id))
                                        {
                                            analyticalDoorFramesMap_[minIdx].Add(analyticalDoorFrame.Id);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            GC.KeepAlive(this);
        }
        #endregion
        // Side faces of the room's solid (the shell), numbered in the solid's order.
        private Dictionary<int, Face> GetOrderedFaces(SpatialElementGeometryResults spatialElementGeometryResults)
        {
            // Keys are consecutive integers from 0 in the order GetSubfaces returns the side
            // faces, so three side faces get keys 0, 1 and 2. The stored maps refer to faces by
            // these keys, so they only line up with the geometry while GetSubfaces keeps returning
            // the faces in the same order.
            Dictionary<int, Face> faces = new Dictionary<int, Face>();
            foreach (Face face in AnalyticalRoom.GetSubfaces(spatialElementGeometryResults, SubfaceType.Side))
                faces.Add(faces.Count, face);
            return faces;
        }
        #region GetParentSpatialElement()
        /// <since>3.4.2.8</since>
        /// <summary>
        /// Gets the parent host spatial element.
        /// </summary>
        public SpatialElement GetParentSpatialElement()
        {
            Document document = m_Document;
            if (null != document)
            {
                // m_ParentId is looked up in the shell's document; when no element is found the
                // method returns null.
                Element spatialElement = document.GetElement(m_ParentId);
                // The check accepts an element whose runtime type is SpatialElement or a class
                // derived directly from it, such as a Room; classes two levels below
                // SpatialElement are rejected.
                if (null != spatialElement && 
                    (
                     typeof(SpatialElement) == spatialElement.GetType() ||
                     typeof(SpatialElement) == spatialElement.GetType().BaseType))
                {
                    GC.KeepAlive(this);
                    return (SpatialElement)spatialElement;
                }
            }
            return null;
        }
        #endregion
        #region GetAssociatedAnalyticalRoom()
        /// <since>3.4.6.7</since>
        /// <summary>
        /// Gets the analytical room element associated to this shell.
        /// </summary>
        public AnalyticalRoom GetAssociatedAnalyticalRoom()
        {
            if (null != _owner)
            {
                // Only a room based model is searched; for any other owner, a missing id, an
                // element that is not valid or one that is not an AnalyticalRoom, the result is
                // null.
                if (_owner.isInstance(typeof(AnalyticalRoomBasedModel)))
                {
                    Dictionary<ElementId, AnalyticalModelElementBase> analyticalModelElementsMap = _owner.GetElements();
                    if (analyticalModelElementsMap.ContainsKey(analyticalRoomId_))
                    {
                        AnalyticalModelElementBase analyticalModelElement = analyticalModelElementsMap[analyticalRoomId_];
                        if (analyticalModelElement.IsValid && analyticalModelElement.isInstance(typeof(AnalyticalRoom)))
                        {
                            GC.KeepAlive(this);
                            return (AnalyticalRoom)analyticalModelElement;
                        }
                    }
                }
            }
            return null;
        }
        #endregion
        #region SetAnalyticalRoomId(ElementId roomId)
        /// <since>3.4.6.2</since>
        /// <summary>
        /// Sets the analytical room identifier.
        /// </summary>
        /// <param name="roomId">The analytical room identifier.</param>
        public void SetAnalyticalRoomId(ElementId roomId)
        {
            // Only the stored id changes; the DirectShape property is written on the next
            // UpdateEntity call, and the opening maps are not recomputed.
            analyticalRoomId_ = roomId;
        }
        #endregion
        #region overrides
        #region UpdateEntity()
        /// <since>3.4.2.8</since>
        /// <summary>
        /// Updates some or all of the properties of the DirectShape of the entity.
        /// </summary>
        public override void UpdateEntity()
        {
            // Nothing is written while the entity is not valid.
            if (IsValid)
            {
                // save properties
                if (null != analyticalRoomId_)
                {
                    // The room id is stored as its integer value under the AnalyticalRoomId key,
                    // which the DirectShape constructor reads back.
                    int analyticalRoomIdAsInt = analyticalRoomId_.IntegerValue;
                    this.SetIntProperty("AnalyticalRoomId", analyticalRoomIdAsInt);
                }
                // analyticalWindowsMap_
                string fullAnalyticalWindowsMapString = string.Empty;
                // SortedDictionary enumerates face keys in ascending order, so the text lists
                // faces from lowest to highest; for example {2:[101,102], 5:[230]} becomes
                // '2@101;102$5@230'.
                foreach (var windowsMapElem in analyticalWindowsMap_)
                {
                    string analyticalWindowsString = string.Empty;
                    foreach (ElementId analyticalWindowId in windowsMapElem.Value)
                    {
                        if (string.IsNullOrEmpty(analyticalWindowsString))
                        {
                            // Placeholder {1} is the face key and {0} the id, so the first id of a
                            // face produces 'key@id' and each further id appends ';id'.
                            analyticalWindowsString += string.Format("{1}@{0}", analyticalWindowId, windowsMapElem.Key);
                        }
                        else
                        {
                            analyticalWindowsString += string.Format(";{0}", analyticalWindowId);
                        }
                    }
                    // A face with an empty list contributes an empty piece: at the start it adds
                    // nothing, later it adds a lone '$', which the reader drops as an empty entry.
                    if (string.IsNullOrEmpty(fullAnalyticalWindowsMapString))
                    {
                        fullAnalyticalWindowsMapString += string.Format("{0}", analyticalWindowsString);
                    }
                    else
                    {
                        fullAnalyticalWindowsMapString += string.Format("${0}", analyticalWindowsString);
                    }
                }
                // An empty map still passes an empty string to SetStringProperty under this key.
                SetStringProperty(_element, "AssociatedWindowsMap", fullAnalyticalWindowsMapString);
                // analyticalDoorFramesMap_
                string fullAnalyticalDoorFramesMapString = string.Empty;
                // Door frames are serialized with the same layout and ascending face order as the
                // windows above.
                foreach (var doorFramesMapElem in analyticalDoorFramesMap_)
                {
                    string analyticalDoorFramesMapString = string.Empty;
                    foreach (ElementId analyticalDoorFrameId in doorFramesMapElem.Value)
                    {
                        if (string.IsNullOrEmpty(analyticalDoorFramesMapString))
                        {
                            analyticalDoorFramesMapString += string.Format("{1}@{0}", analyticalDoorFrameId, doorFramesMapElem.Key);
                        }
                        else
                        {
                            analyticalDoorFramesMapString += string.Format(";{0}", analyticalDoorFrameId);
                        }
                    }
                    if (string.IsNullOrEmpty(fullAnalyticalDoorFramesMapString))
                    {
                        fullAnalyticalDoorFramesMapString += string.Format("{0}", analyticalDoorFramesMapString);
                    }
                    else
                    {
                        fullAnalyticalDoorFramesMapString += string.Format("${0}", analyticalDoorFramesMapString);
                    }
                }
                SetStringProperty(_element, "AnalyticalDoorFramesMap", fullAnalyticalDoorFramesMapString);
            }
            GC.KeepAlive(this);
        }
        #endregion
        #endregion
        #endregion

        #region Class Properties
        #region AnalyticalRoomId
        /// <since>3.4.6.9</since>
        /// <summary>
        /// Provides read-only access to the id of the analytical room.
        /// </summary>
        public ElementId AnalyticalRoomId
        {
            get
            {
                return analyticalRoomId_;
            }
        }
        #endregion
        #region AnalyticalWindowsMap
        /// <since>3.4.6.9</since>
        /// <summary>
        /// Provides read-only access to the map of the windows associated to this shell.
        /// </summary>
        public SortedDictionary<int, List<ElementId>> AnalyticalWindowsMap
        {
            get
            {
                // Returns the dictionary itself, not a copy, so changes made through it are what
                // UpdateEntity writes out.
                return analyticalWindowsMap_;
            }
        }
        #endregion
        #region AnalyticalDoorFramesMap
        /// <since>3.4.6.9</since>
        /// <summary>
        /// Provides read-only access to the map of the door frames associated to this shell.
        /// </summary>
        public SortedDictionary<int, List<ElementId>> AnalyticalDoorFramesMap
        {
            get
            {
                // Returns the dictionary itself, not a copy, so changes made through it are what
                // UpdateEntity writes out.
                return analyticalDoorFramesMap_;
            }
        }
        #endregion
        #endregion
    }
}
