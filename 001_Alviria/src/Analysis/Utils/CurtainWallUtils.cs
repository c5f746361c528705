/*
 * Static helpers that relate Revit curtain walls to the rooms and walls around them. They read
 * geometry fresh from the document on every call and keep no state between calls.
 * GetConnectedRooms probes a short distance to each side of every panel to learn which rooms lie
 * in front of the wall and which lie behind it. GetCurtainWallDirection uses those rooms to pick a
 * facing vector, and GetCurtainWallHostFace pairs that vector with the wall found by GetHost to
 * return a matching host face. GetPanelGlassFace separates glazed panels from opaque ones, which
 * drives both the reference map of opaque panels and GetSortedPanels, where glazed panels are
 * grouped under room faces using GetRoomFacesOrientedByVector and FacesAreEqual; GetPanelsMap
 * gives a separate grouping of panels by the pair of rooms on their two sides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Alviria.Revit.Utils;

namespace Alviria.Analysis.Utils
{
    /// <summary>
    /// Holds only static members, so it is used without creating an instance.
    /// </summary>
    public class CurtainWallUtils
    {
        /// <summary>
        /// This method checks if two faces are equal. The method compares the
        /// normals and the areas of the faces, then tessellates the edges of each
        /// face and compares the resulting points using the IsAlmostEqualTo method
        /// of the XYZ class. If all the points are almost equal, the method returns
        /// true, otherwise it returns false.
        /// </summary>
        /// <param name="face1">first faces to check for equality</param>
        /// <param name="face2">second faces to check for equality</param>
        /// <returns>true if faces are equal, false otherwise</returns>
        public static bool FacesAreEqual(Face face1, Face face2)
        {
            // If either face is null the result is false; nothing is thrown.
            if (face1 != null && face2 != null)
            {
                // Check if the normals are pointing in the same direction
                XYZ normal1 = face1.ComputeNormal(UV.Zero);
                // Each normal is sampled only at parameter (0, 0), so the faces are compared by
                // that single normal; for a planar face this is the normal of the whole face.
                XYZ normal2 = face2.ComputeNormal(UV.Zero);
                if (!normal1.IsAlmostEqualTo(normal2))
                {
                    return false;
                }

                // Check if the areas and geometry are the same
                if (face1.Area != face2.Area)
                {
                    // Reached when the areas differ at all, because the area comparison applies no
                    // tolerance.
                    return false;
                }

                // The edges of each face are flattened into one ordered point list, loop by loop
                // and curve by curve, in the order the face reports them.
                List<XYZ> f1Points = new List<XYZ>();
                foreach (var curveLoop in face1.GetEdgesAsCurveLoops())
                {
                    foreach (var curve in curveLoop)
                    {
                        f1Points.AddRange(curve.Tessellate());
                    }
                }

                List<XYZ> f2Points = new List<XYZ>();
                foreach (var curveLoop in face2.GetEdgesAsCurveLoops())
                {
                    foreach (var curve in curveLoop)
                    {
                        f2Points.AddRange(curve.Tessellate());
                    }
                }

                // A different number of tessellated points means different edge geometry or
                // subdivision, so the faces are treated as unequal without comparing coordinates.
                if (f1Points.Count != f2Points.Count)
                    return false;
                
                // Points are matched by index. Two faces with the same outline still compare
                // unequal if their loops start at a different vertex or run the opposite way; for
                // example, a square traced from (0,0) and the same square traced from (1,0)
                // already differ at index 0.
                for (int i = 0; i < f1Points.Count; i++)
                {
                    XYZ point1 = f1Points[i];
                    XYZ point2 = f2Points[i];
                    if (!point1.IsAlmostEqualTo(point2))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the wall that holds the given curtain wall as an embedded insert, searching only
        /// walls in the document's active view. Returns null for a null input or when no such wall
        /// is found.
        /// </summary>
        public static Wall GetHost(Wall curtainWall)
        {
            if (curtainWall != null)
            {
                // Passing the active view id limits the collector to elements visible in that
                // view, so a host that is hidden there is not found.
                using (FilteredElementCollector collector = new FilteredElementCollector(curtainWall.Document, curtainWall.Document.ActiveView.Id))
                {
                    foreach (Wall wall in collector.OfClass(typeof(Wall)).WhereElementIsNotElementType()
                                 .ToElements())
                    {
                        // Walls that have their own curtain grid are skipped, including the
                        // curtain wall itself, so only ordinary walls are candidates as hosts.
                        if (wall.CurtainGrid != null)
                        {
                            continue;
                        }

                        // Check if there are any inserts on this wall
                        // -- doors, 
                        // -- windows
                        // -- curtain walls etc...
                        IList<ElementId> inserts =  wall.FindInserts(true, false, true, true);
                        // FindInserts is called with rectangular openings, embedded walls and
                        // shared embedded inserts included and shadows excluded; the
                        // embedded-walls flag is what lets an embedded curtain wall appear among
                        // the inserts.
                        if (inserts.Contains(curtainWall.Id))
                        {
                            // The first matching wall in collector order is returned, and any
                            // further hosts are ignored.
                            return wall;
                        }
                    }
                }
            }

            return null;
        } 


        /// <summary>
        /// Returns two room lists for a curtain wall: Item1 holds rooms found just in front of its
        /// panels along wall.Orientation, and Item2 holds rooms found just behind them.
        /// findDistance is a length in meters and is passed through
        /// UnitConverter.ToInternalFromMeters. Both lists come back empty, not null, when the wall
        /// is null, is not of the curtain kind, or has no grid.
        /// </summary>
        public static Tuple<List<Room>, List<Room>> GetConnectedRooms(Wall wall, double findDistance)
        {
            List<Room> roomsA = new List<Room>();
            List<Room> roomsB = new List<Room>();
            if (wall != null && wall.WallType.Kind == WallKind.Curtain && wall.CurtainGrid != null)
            {
                ICollection<Element> spatials;
                // All rooms in the whole document are gathered once before the panel loop, not
                // only those in a view.
                using (FilteredElementCollector collector = new FilteredElementCollector(wall.Document))
                {
                    spatials = collector.OfClass(typeof(SpatialElement)).OfCategory(BuiltInCategory.OST_Rooms).ToElements();
                }

                // Iterate over the panels of the curtain wall
                foreach (var panelUniqueId in wall.CurtainGrid.GetPanelIds())
                {
                    // Get the panel element using its id
                    Element panelElement = wall.Document.GetElement(panelUniqueId);

                    // Grid ids that do not resolve to a Panel are skipped.
                    if (panelElement is Panel panel)
                    {
                        // Get the faces of the panel as solids
                        foreach (var solid in panel.get_Geometry(new Options()))
                        {
                            // Iterate over the faces of the solid
                            if (solid is GeometryInstance geometryInstance)
                            {
                                // Only solids nested inside a GeometryInstance are examined; a
                                // solid returned directly at the top level of the panel geometry
                                // is not looked at.
                                foreach (var geometryObject in geometryInstance.GetInstanceGeometry())
                                {
                                    if (geometryObject is Solid geometrySolid)
                                    {
                                        foreach (var geometryFace in geometrySolid.Faces)
                                        {
                                            // Only faces whose normal at parameter (0, 0) matches
                                            // wall.Orientation are used, so every probe starts
                                            // from the front-facing side of the panel.
                                            if (geometryFace is Face face)
                                            {
                                                // Check if the normal of the face is equal to the orientation of the wall
                                                if (face.ComputeNormal(UV.Zero).IsAlmostEqualTo(wall.Orientation))
                                                {
                                                    // Get the center point of the face
                                                    XYZ faceCenter = face.Evaluate(new UV(.5, .5));

                                                    // Iterate over the spatial elements collected
                                                    foreach (var spatial in spatials)
                                                    {
                                                        // Check if the element is a room 
                                                        if (spatial is Room room)
                                                        {
                                                            // find point from the face center to the direction of the face normal
                                                            // check if the point is inside the room
                                                            double findDistanceFeet = UnitConverter.ToInternalFromMeters(findDistance);
                                                            // The probe point is the face point at parameter
                                                            // (0.5, 0.5), which the code treats as the face
                                                            // centre, moved findDistance along the wall
                                                            // orientation; with findDistance 0.3 the probe lies
                                                            // 0.3 m in front of the face, converted to internal
                                                            // units.
                                                            XYZ mulVecA  = wall.Orientation.Normalize();
                                                            XYZ findPointA = faceCenter.Add(mulVecA * findDistanceFeet);
                                                            if (room.IsPointInRoom(findPointA))
                                                            {
                                                                // The Contains check keeps each room once, even when
                                                                // many panels or faces look into it.
                                                                if(!roomsA.Contains(room))
                                                                    roomsA.Add(spatial as Room); 
                                                            }
                                                            
                                                            // do the opposite -- add the face normal negate 
                                                            // we can check the opposite room
                                                            double distanceFeet = UnitConverter.ToInternalFromMeters(findDistance);
                                                            // The same test is repeated with the orientation
                                                            // reversed, so a room behind the wall lands in
                                                            // roomsB; a room reached by both probes appears in
                                                            // both lists.
                                                            XYZ mulVecB = wall.Orientation.Negate().Normalize();
                                                            XYZ findPointB = faceCenter.Add(mulVecB * distanceFeet);
                                                            if (room.IsPointInRoom(findPointB))
                                                            {
                                                                if(!roomsB.Contains(room))
                                                                    roomsB.Add(spatial as Room); 
                                                            }               
                                                        }
                                                    }
                                                }
                                            }

                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Within each list, rooms keep the order in which they were first found.
            return Tuple.Create(roomsA, roomsB);
        }


        /// <summary>
        /// Picks a facing vector from the rooms around the curtain wall, probing 0.3 m to each side
        /// through GetConnectedRooms. With no rooms at all, or more than one room on either side,
        /// the wall's Orientation is returned unchanged. Otherwise the normal of the room face
        /// nearest to the wall is returned.
        /// </summary>
        public static XYZ GetCurtainWallDirection(Wall curtainWall)
        {
            // If wall is null, return null
            if (curtainWall == null)
                return null;

            var connectedRooms = GetConnectedRooms(curtainWall, 0.3);

            // If no rooms are connected, return the wall orientation
            if (connectedRooms.Item1.Count == 0 && connectedRooms.Item2.Count == 0)
            {
                return curtainWall.Orientation;
            }

            // Reached with at least one room in total and at most one per side. Front [R1] with
            // back [] picks R1, and front [] with back [R2] picks R2; front [R1] with back [R2]
            // also picks R1, so in that case the back room is not used.
            if (connectedRooms.Item1.Count <= 1 && connectedRooms.Item2.Count <= 1)
            {
                // Get the single room
                Room targetRoom = connectedRooms.Item1.Count != 0
                    ? connectedRooms.Item1[0]
                    : connectedRooms.Item2[0];

                // Get the closed shell of the room
                double nearestDistance = double.MaxValue;
                // Tracks the room face nearest to the wall's location start point; nearestDistance
                // starts at double.MaxValue so the first candidate always replaces it.
                PlanarFace outputFace = null;
                // Only the solids in the room's ClosedShell are searched.
                foreach (GeometryObject roomGeoObj in targetRoom.ClosedShell)
                {
                    // The candidates are planar faces whose normal at (0, 0) equals the wall
                    // orientation or its reverse.
                    if (roomGeoObj is Solid roomSolid)
                    {
                        // Iterate over the solid faces
                        foreach (Face face in roomSolid.Faces)
                        {
                            // Make sure that the face is planar face
                            if (!(face is PlanarFace))
                                continue;

                            // Double check that the wall orientation equals to
                            // room face normal
                            if (face.ComputeNormal(UV.Zero).IsAlmostEqualTo(curtainWall.Orientation) ||
                                face.ComputeNormal(UV.Zero).IsAlmostEqualTo(curtainWall.Orientation.Negate()))
                            {
                                // Obtain the wall location curve
                                if (curtainWall.Location != null && curtainWall.Location is LocationCurve)
                                {
                                    // The start point of the wall's location curve is the single
                                    // reference point measured against each candidate face, so a
                                    // wall without a LocationCurve supplies no candidate.
                                    XYZ startPoint = (curtainWall.Location as LocationCurve).Curve.GetEndPoint(0);
                                    if (startPoint != null)
                                    {
                                        UV projectionUv = null;
                                        double distToFace = 0.0;
                                        // Surface.Project gives the UV and distance of the closest
                                        // point; its boolean result is not checked here, and a
                                        // null UV is what rules a face out.
                                        face.GetSurface().Project(startPoint, out projectionUv, out distToFace);

                                        // We are looking for the closest face to the wall.
                                        if (projectionUv != null)
                                        {
                                            // The strict comparison keeps the first face found
                                            // when two faces are equally near.
                                            if (nearestDistance > distToFace)
                                            {
                                                nearestDistance = distToFace;
                                                outputFace = face as PlanarFace;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // No parallel planar face was found in the room shell, so the wall orientation is
                // used instead.
                if (outputFace == null)
                {
                    return curtainWall.Orientation;
                }

                // The result is the room face's FaceNormal, which may point the same way as the
                // wall orientation or the opposite way.
                return outputFace.FaceNormal;
            }

            return curtainWall.Orientation;
        }


        /// <summary>
        /// Finds the face of the host wall whose normal matches the vector from
        /// GetCurtainWallDirection. Returns null when the curtain wall is null, when GetHost finds
        /// no host, or when no planar face of the host matches.
        /// </summary>
        public static Face GetCurtainWallHostFace(Wall curtainWall)
        {
            if (curtainWall == null)
            {
                return null;
            }
            
            Face hostFace = null;
            // Get the direction of the curtain wall
            var direction = GetCurtainWallDirection(curtainWall);

            // Falls back to the wall orientation if GetCurtainWallDirection yields null.
            if (direction == null)
            {
                direction = curtainWall.Orientation;
            }

            // GetHost searches only walls in the active view, so the host lookup has the same
            // limit.
            Wall hostWall = GetHost(curtainWall);


            if (hostWall != null)
            {
                // get the collision faces using its geometry
                foreach (GeometryObject geomObj in hostWall.get_Geometry(new Options()))
                {
                    // A face at the top level of the geometry is tested directly, and continue
                    // moves on without running the solid and instance checks for it.
                    if (geomObj is Face || geomObj.GetType().BaseType == typeof(Face))
                    {
                        // Matching compares FaceNormal with direction through IsAlmostEqualTo, so
                        // a face pointing the opposite way is never chosen.
                        if (geomObj is PlanarFace face && face.FaceNormal.IsAlmostEqualTo(direction))
                        {
                            hostFace = face;
                            break;
                        }
                        continue;
                    }

                    if (geomObj is Solid)
                    {
                        // Within a solid the first planar face facing along direction is taken,
                        // and the break after this loop then stops the scan of the host geometry.
                        foreach (Face face in ((Solid) geomObj).Faces)
                        {
                            if (face is PlanarFace && 
                                ((PlanarFace) face).FaceNormal.IsAlmostEqualTo(direction))
                            {
                                hostFace = face;
                                break;
                            }
                        }
                        // This solid held no match, so the search continues with the next geometry
                        // object.
                        if (hostFace == null)
                            continue;
                        break;
                    }

                    // Instance geometry is searched one level deep in the same way, covering both
                    // loose faces and the faces of solids.
                    if (geomObj is GeometryInstance)
                    {
                        // Get the geometry elements inside the GeometryInstance.
                        GeometryElement geometryElement = ((GeometryInstance) geomObj).GetInstanceGeometry();
                        foreach (GeometryObject gInstObj in geometryElement)
                        {
                            if (gInstObj is Face || gInstObj.GetType().BaseType == typeof(Face))
                            {
                                if (gInstObj is PlanarFace &&
                                    ((PlanarFace) gInstObj).FaceNormal.IsAlmostEqualTo(direction))
                                {
                                    hostFace = gInstObj as Face;
                                    break;
                                }
                                continue;
                            }
                            // Check if the GeometryObject is a Solid.
                            else if (gInstObj is Solid solid)
                            {
                                // Iterate over the faces of the solid.
                                // Check if the face is planar and its normal matches the target direction.
                                foreach (Face face in solid.Faces)
                                {
                                    if (face is PlanarFace && 
                                        ((PlanarFace) face).FaceNormal.IsAlmostEqualTo(direction))
                                    {
                                        hostFace = face;
                                        break;
                                    }
                                }
                                if (hostFace == null)
                                    continue;
                                break;
                            }
                        }
                        // The inner break leaves only the instance loop, so this check is what
                        // ends the outer loop once a face has been found.
                        if (hostFace == null)
                            continue;
                        break;
                    }
                }
            }

            // Stays null when nothing matched.
            return hostFace;
        }
        

        /// <summary>
        /// Groups the panels of a curtain wall by the pair of rooms in front of and behind them.
        /// Each key is (front room id, back room id), with ElementId.InvalidElementId on any side
        /// where no room was found, so panels with no room on either side share the key (Invalid,
        /// Invalid). findDistance works as in GetConnectedRooms, and the map is empty for a null,
        /// non-curtain or gridless wall.
        /// </summary>
        public static Dictionary<Tuple<ElementId, ElementId>, List<Panel>> GetPanelsMap(Wall wall, double findDistance)
        {
            var output = new Dictionary<Tuple<ElementId, ElementId>, List<Panel>>();
            if (wall != null && wall.WallType.Kind == WallKind.Curtain && wall.CurtainGrid != null)
            {
                ICollection<Element> spatials;
                using (FilteredElementCollector collector = new FilteredElementCollector(wall.Document))
                {
                    spatials = collector.OfClass(typeof(SpatialElement)).OfCategory(BuiltInCategory.OST_Rooms).ToElements();
                }

                // Iterate over the panels of the curtain wall
                foreach (var panelUniqueId in wall.CurtainGrid.GetPanelIds())
                {
                    // Get the panel element using its id
                    Element panelElement = wall.Document.GetElement(panelUniqueId);

                    if (panelElement is Panel panel)
                    {
                        // Both sides start as InvalidElementId and keep that value unless a probe
                        // lands inside a room.
                        ElementId roomAPanel = ElementId.InvalidElementId;
                        ElementId roomBPanel = ElementId.InvalidElementId;

                        // Get the faces of the panel as solids
                        foreach (var solid in panel.get_Geometry(new Options()))
                        {
                            // Iterate over the faces of the solid
                            if (solid is GeometryInstance geometryInstance)
                            {
                                foreach (var geometryObject in geometryInstance.GetInstanceGeometry())
                                {
                                    if (geometryObject is Solid geometrySolid)
                                    {
                                        foreach (var geometryFace in geometrySolid.Faces)
                                        {
                                            if (geometryFace is Face face)
                                            {
                                                // Check if the normal of the face is equal to the orientation of the wall
                                                if (face.ComputeNormal(UV.Zero).IsAlmostEqualTo(wall.Orientation))
                                                {
                                                    // Get the center point of the face
                                                    XYZ faceCenter = face.Evaluate(new UV(.5, .5));

                                                    // Iterate over the spatial elements collected
                                                    foreach (var spatial in spatials)
                                                    {
                                                        // Check if the element is a room 
                                                        if (spatial is Room room)
                                                        {
                                                            // find point from the face center to the direction of the face normal
                                                            // check if the point is inside the room
                                                            double findDistanceFeet = UnitConverter.ToInternalFromMeters(findDistance);
                                                            XYZ mulVecA  = wall.Orientation.Normalize();
                                                            XYZ findPointA = faceCenter.Add(mulVecA * findDistanceFeet);
                                                            // Only the first room found on each side is kept,
                                                            // following the order of faces and collected rooms,
                                                            // even if later faces or rooms also match.
                                                            if (room.IsPointInRoom(findPointA) && roomAPanel == ElementId.InvalidElementId)
                                                            {
                                                                roomAPanel = spatial.Id;
                                                            }
                                                            
                                                            // do the opposite -- add the face normal negate 
                                                            // we can check the opposite room
                                                            double distanceFeet = UnitConverter.ToInternalFromMeters(findDistance);
                                                            XYZ mulVecB = wall.Orientation.Negate().Normalize();
                                                            XYZ findPointB = faceCenter.Add(mulVecB * distanceFeet);
                                                            if (room.IsPointInRoom(findPointB) && roomBPanel == ElementId.InvalidElementId)
                                                            {
                                                                roomBPanel = spatial.Id;
                                            
                                                            }               
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                    }
                                }
                            }
                        }

                        // Tuple compares its items with Equals, so all panels that see the same
                        // two rooms land in the same list.
                        var key = Tuple.Create(roomAPanel, roomBPanel);
                        if (!output.ContainsKey(key))
                        {
                            output.Add(key, new List<Panel>());
                        }

                        // Every Panel on the grid is added under exactly one key.
                        output[key].Add(panel);
                    }
                }
            }

            return output;
        }
        

        /// <summary>
        /// Provides the glass face of a curtain wall panel: the face that is
        /// oriented as the panel and whose material appearance has glazing reflectance
        /// </summary>
        /// <param name="panel"></param>
        /// <returns></returns>
        public static Face GetPanelGlassFace(Panel panel)
        {
            // get document 
            Document doc = panel.Document;
            // collect all faces with visual properties, 
            // and orientation that is equal to the facing orientation of the panel
            foreach (GeometryObject obj in panel.get_Geometry(new Options()))
            {
                // As in the other panel scans, only solids inside a GeometryInstance are searched.
                if (obj is GeometryInstance gInst)
                {
                    foreach (GeometryObject gObj in ((GeometryInstance) obj).GetInstanceGeometry())
                    {
                        if (gObj is Solid solid)
                        {
                            foreach (GeometryObject gSolid in solid.Faces)
                            {
                                // The face normal at (0, 0) must match panel.FacingOrientation
                                // within tolerance, so faces pointing any other way do not
                                // qualify.
                                if (gSolid is Face face &&
                                    face.ComputeNormal(UV.Zero).IsAlmostEqualTo(panel.FacingOrientation))
                                {
                                    // get ElementID of the material 
                                    ElementId matId = face.MaterialElementId;
                                    // get the material 
                                    Element matElem = doc.GetElement(matId);
                                    // Faces without a material element are skipped.
                                    if (matElem != null)
                                    {
                                        // get the asset
                                        Material mat = matElem as Material;
                                        // The material's appearance asset element is looked up by
                                        // id, and the face is skipped when none is found.
                                        Element assetElem = doc.GetElement(mat.AppearanceAssetId);
                                        // The rendering asset is read from the
                                        // AppearanceAssetElement; the face counts as glass only
                                        // when that asset has a property named
                                        // glazing_reflectance.
                                        if (assetElem != null)
                                        {
                                            // get the rendering asset
                                            Autodesk.Revit.DB.Visual.Asset asset = 
                                                (assetElem as AppearanceAssetElement)
                                                ?.GetRenderingAsset();
                                            // check "glazing_reflectance" parameter in the asset properties

                                            if (asset != null &&
                                                asset.FindByName("glazing_reflectance") != null)
                                            {
                                                // The first qualifying face ends the search.
                                                return face;
                                            }
                                        }
                                    }
                                }
                                
                            }
                        }
                    }

                }
            }
            // Callers use a null result to tell opaque panels apart from glazed ones.
            return null;
        }
        
        /// <summary>
        /// Gets all "projectable" faces of a big object (room/area) that 
        /// aligns with the given orientation 
        /// </summary>
        /// <param name="room">big object (e.g. room)</param>
        /// <param name="orientation">projection orientation (vector)</param>
        /// <returns></returns>
        public static List<Face> GetRoomFacesOrientedByVector(Room room, XYZ orientation)
        {
            List<Face> allFaces = new List<Face>();

            try
            {
                // Boundaries are taken at the finish faces, and StoreFreeBoundaryFaces keeps faces
                // that no bounding element produced.
                SpatialElementBoundaryOptions seBoundaryOptions = new SpatialElementBoundaryOptions()
                {
                    SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish,
                    StoreFreeBoundaryFaces = true
                };
                // A new calculator and a new geometry result are built on every call, so faces are
                // not shared between calls.
                SpatialElementGeometryCalculator calculator = 
                    new SpatialElementGeometryCalculator(room.Document, seBoundaryOptions);
                
                SpatialElementGeometryResults results = 
                    calculator.CalculateSpatialElementGeometry(room);
                
                Solid solid = results.GetGeometry();
    
                foreach (Face face in solid.Faces)
                {
                    // Faces parallel to orientation in either sense are returned, covering the
                    // room faces on both ends of that axis.
                    if (face.ComputeNormal(UV.Zero).IsAlmostEqualTo(orientation) ||
                        face.ComputeNormal(UV.Zero).IsAlmostEqualTo(orientation.Negate()))
                    {
                        allFaces.Add(face);
                    }
                }
            }
            catch (Exception)
            {
                
            }
            // Any exception from the geometry calculation is swallowed, and the faces gathered up
            // to that point are returned; the list may be empty.
            return allFaces;
        }


        /// <summary>
        /// Creates a reference direct map for panels shape, only panels that are not equal to the glass shape, 
        /// </summary>
        /// <param name="wall">host wall</param>
        /// <returns></returns>
        public static Dictionary<ElementId, HashSet<Reference>> GetCurtainWallNoneTransparentPanelReferences(Wall wall)
        {
            Dictionary<ElementId, HashSet<Reference>> output = new Dictionary<ElementId, HashSet<Reference>>();
                    
            // A wall without a curtain grid yields an empty map.
            if (wall.CurtainGrid != null)
            {
                // Iterate over the panels of the curtain wall
                foreach (var panelUniqueId in wall.CurtainGrid.GetPanelIds())
                {
                    // Get the panel element using its id
                    Element panelElement = wall.Document.GetElement(panelUniqueId);

                    if (panelElement is Panel panel)
                    {
                        // Panels on which GetPanelGlassFace finds a glass face are left out, so
                        // only opaque panels get entries.
                        if (GetPanelGlassFace(panel) != null)
                            continue;
                            
                        // Get the faces of the panel as solids
                        foreach (var solid in panel.get_Geometry(new Options()
                                 {
                                     ComputeReferences = true
                                 }))
                        {
                            // Iterate over the faces of the solid
                            if (solid is GeometryInstance geometryInstance)
                            {
                                // ComputeReferences is set on the options above so that
                                // face.Reference is filled in; without it the references added to
                                // the set would be null.
                                foreach (var geometryObject in geometryInstance.GetInstanceGeometry())
                                {
                                    if (geometryObject is Solid geometrySolid)
                                    {
                                        foreach (var geometryFace in geometrySolid.Faces)
                                        {
                                            if (geometryFace is Face face)
                                            {
                                                if (face.ComputeNormal(UV.Zero)
                                                        .IsAlmostEqualTo(panel.FacingOrientation))
                                                {
                                                    // Entries are created only on demand, so a panel
                                                    // with no face matching FacingOrientation gets no
                                                    // key at all.
                                                    if (!output.ContainsKey(panelUniqueId))
                                                    {
                                                        output.Add(panelUniqueId, new HashSet<Reference>());
                                                    }

                                                    // Keys are panel element ids, and the HashSet
                                                    // collapses repeated references.
                                                    output[panelUniqueId].Add(face.Reference);
                                                }
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }
            
            return output;
        }


        /// <summary>
        /// Sort curtain wall panels that should be projected into rooms that their direction
        /// is aligned with it.
        /// </summary>
        /// <param name="wall">curtain wall that its panels should be sorted</param>
        /// <param name="tolerance">vector tolerance to search in meters</param>
        /// <returns></returns>
        public static Dictionary<ElementId, Dictionary<Face, List<Panel>>> GetSortedPanels(Wall wall, double tolerance)
        {

            // The map is keyed first by room id, then by room face, and each entry lists the
            // glazed panels assigned to that face.
            var output = new Dictionary<ElementId, Dictionary<Face, List<Panel>>>();
            
            // Candidate rooms come from GetConnectedRooms with a fixed 0.3 m probe, while
            // tolerance governs only the later per-room probes.
            var connectedRooms = GetConnectedRooms(wall, 0.3);

            // Iterate over the panels of the curtain wall
            foreach (var panelUniqueId in wall.CurtainGrid.GetPanelIds())
            {
                // Get the panel element using its id
                Element panelElement = wall.Document.GetElement(panelUniqueId);

                if (panelElement is Panel panel)
                {
                    Face panelGlazFace = GetPanelGlassFace(panel);
                    // Panels without a glass face are skipped, so only glazed panels are sorted.
                    if (panelGlazFace == null)
                        continue;
                    
                    // Holds the nearest projection found so far as a (distance, face) pair; it is
                    // reset before each room is examined.
                    Tuple<double, Face> intersectionDistance = new Tuple<double, Face>(double.MaxValue, null);


                    // The start point of each edge curve gives one vertex per edge, so a
                    // rectangular glass face yields its four corners.
                    List<XYZ> aVertices = new List<XYZ>();
                    foreach (var curveLoop in panelGlazFace.GetEdgesAsCurveLoops())
                    {
                        foreach (var curve in curveLoop)
                        {
                            aVertices.Add(curve.GetEndPoint(0));
                        }
                    }

                    XYZ aVertex = null;
                    XYZ bVertex = null;
                    double distance = Double.MinValue;
                    // Every ordered pair is compared, so each pair is seen twice; the strict
                    // less-than keeps the first farthest pair found.
                    foreach (var vertex0 in aVertices)
                    {
                        foreach (var vertex1 in aVertices)
                        {
                            if (vertex0 == vertex1)
                                continue;

                            var dist = vertex0.DistanceTo(vertex1);
                            if (distance < dist)
                            {
                                distance = dist;
                                aVertex = vertex0;
                                bVertex = vertex1;
                            }
                        }
                    }

                    // The midpoint of the farthest pair serves as the glass centre. For corners
                    // (0,0,0), (2,0,0), (2,0,1) and (0,0,1), both diagonals measure √5 ≈ 2.236,
                    // and either one gives the centre (1,0,0.5).
                    XYZ panelGlazFaceCenterPoint = aVertex.Add(bVertex) * 0.5;

                        
                    // A room from the front list is used only if the glass centre, moved by
                    // tolerance either way along FacingOrientation, falls inside it.
                    foreach (var roomA in connectedRooms.Item1)
                    {
                        if (roomA.IsPointInRoom(
                                panelGlazFaceCenterPoint.Add(
                                    panel.FacingOrientation.Normalize() *
                                UnitConverter.ToInternalFromMeters(tolerance) ) ) ||
                            roomA.IsPointInRoom(
                                panelGlazFaceCenterPoint.Add(
                                    panel.FacingOrientation.Negate().Normalize() *
                                    UnitConverter.ToInternalFromMeters(tolerance) ) ) )
                        {
                            // The candidate room faces are those parallel to the glass face's
                            // normal at (0, 0).
                            var faces = GetRoomFacesOrientedByVector(roomA, panelGlazFace.ComputeNormal(UV.Zero));
                            intersectionDistance = new Tuple<double, Face>(double.MaxValue, null);
                            foreach (var face in faces)
                            {
                                // Face.Project returns null when the point does not project onto
                                // the face, so only faces the centre lies over compete, and the
                                // nearest one wins.
                                var intersectionResult = face.Project(panelGlazFaceCenterPoint);
                                if (intersectionResult != null)
                                {
                                    if (intersectionResult.Distance < intersectionDistance.Item1)
                                    {
                                        intersectionDistance = new Tuple<double, Face>(intersectionResult.Distance, face);
                                    }
                                }
                            }


                            // No room face was hit, so the panel is not recorded for this room.
                            if (intersectionDistance.Item2 != null)
                            {
                                if (!output.ContainsKey(roomA.Id))
                                {
                                    var newDictionary = new Dictionary<Face, List<Panel>>();
                                    output.Add(roomA.Id, newDictionary);                                
                                }
                                // Faces from each GetRoomFacesOrientedByVector call can be
                                // different objects, so they are matched to existing keys with
                                // FacesAreEqual rather than with the dictionary's own key lookup.
                                var dict = output[roomA.Id];
                                bool foundFaceA = false;
                                foreach (var kvp in dict)
                                {
                                    if (CurtainWallUtils.FacesAreEqual(kvp.Key, intersectionDistance.Item2))
                                    {
                                        // The panel joins every existing key that FacesAreEqual
                                        // matches, not only the first one.
                                        kvp.Value.Add(panel);
                                        foundFaceA = true;
                                    }
                                }

                                if (!foundFaceA)
                                {
                                    // When no equal face exists yet, the found face becomes a new
                                    // key with this panel as its first entry.
                                    dict.Add(intersectionDistance.Item2, new List<Panel>());
                                    dict[intersectionDistance.Item2].Add(panel);
                                }
                            }
                        }
                    }
                    
                    
                    // The same steps run for the rooms behind the wall; a room present in both
                    // lists is visited in both loops.
                    foreach (var roomB in connectedRooms.Item2)
                    {
                        if (roomB.IsPointInRoom(
                                panelGlazFaceCenterPoint.Add(
                                    panel.FacingOrientation.Normalize() *
                                UnitConverter.ToInternalFromMeters(tolerance) ) ) ||
                            roomB.IsPointInRoom(
                                panelGlazFaceCenterPoint.Add(
                                panel.FacingOrientation.Negate().Normalize() *
                                    UnitConverter.ToInternalFromMeters(tolerance)) ) )
                        {
                            var faces = GetRoomFacesOrientedByVector(roomB, panelGlazFace.ComputeNormal(UV.Zero));
                            intersectionDistance = new Tuple<double, Face>(double.MaxValue, null);
                            foreach (var face in faces)
                            {
                                var intersectionResult = face.Project(panelGlazFaceCenterPoint);
                                if (intersectionResult != null)
                                {
                                    if (intersectionResult.Distance < intersectionDistance.Item1)
                                    {
                                        intersectionDistance = new Tuple<double, Face>(intersectionResult.Distance, face);
                                    }
                                }
                            }


                            if (intersectionDistance.Item2 != null)
                            {
                                if (!output.ContainsKey(roomB.Id))
                                {
                                    var newDictionary = new Dictionary<Face, List<Panel>>();
                                    output.Add(roomB.Id, newDictionary);                                
                                }
                                var dict = output[roomB.Id];
                                bool foundFaceB = false;
                                foreach (var kvp in dict)
                                {
                                    if (CurtainWallUtils.FacesAreEqual(kvp.Key, intersectionDistance.Item2))
                                    {
                                        kvp.Value.Add(panel);
                                        foundFaceB = true;
                                    }
                                }

                                if (!foundFaceB)
                                {
                                    dict.Add(intersectionDistance.Item2, new List<Panel>());
                                    dict[intersectionDistance.Item2].Add(panel);
                                }
                            }
                        }
                    }
                }
            }

            // Rooms and faces that no glazed panel reached are absent from the result.
            return output;
        }
    }
}
