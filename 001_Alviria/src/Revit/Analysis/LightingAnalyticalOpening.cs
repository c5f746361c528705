/*
 * Builds lighting analytical openings from a Revit model in two ways, then writes their values
 * back to the stored element. The first CreateOpenings overload keeps rooms whose bounding box
 * reaches stairs that no nearby Opening also reaches. It then turns floor pieces that meet an
 * extended room solid into openings, each linked to the rooms it touches. The second overload
 * intersects one Opening's solid with the rooms, casts a short ray from each shared face to find
 * the nearest other room, and makes an opening per room pair or per unpaired face. UpdateEntity
 * and SetParameters later copy thickness, area, connected rooms, mark and type onto the element.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.Exceptions;
using Alviria.Revit.Analysis;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Alviria.Revit.Analysis
{
    /// <summary>
    /// The factory methods below fill m_Thickness, m_Area, the connected rooms and, in the
    /// floor-based path, m_LandingSolid before they add an instance to their result list.
    /// </summary>
    public class LightingAnalyticalOpening : AnalyticalOpening
    {
        #region Constructors

        /// <summary>
        /// Used by the floor-based overload, which has no Opening element to tie the new opening
        /// to.
        /// </summary>
        public LightingAnalyticalOpening(LightingAnalyticalModel owner)
        : base(owner)
        {
        }

        /// <summary>
        /// Used by the Opening-based overload, which may make several instances for one
        /// parentOpening, one per room pair or unpaired room face.
        /// </summary>
        public LightingAnalyticalOpening(Opening parentOpening, LightingAnalyticalModel owner)
        : base(parentOpening, owner)
        {
        }

        public LightingAnalyticalOpening(DirectShape directShape, LightingAnalyticalModel owner)
        : base(directShape, owner)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// This static method creates a list of AnalyticalOpening elements. It should be involved when the Opening elements does not exist in the project.
        /// </summary>
        public static List<LightingAnalyticalOpening> CreateOpenings(LightingAnalyticalModel owner)
        {
            // Stays empty when no room qualifies, or when every per-room geometry step throws,
            // since those exceptions are caught room by room below.
            List<LightingAnalyticalOpening> returnSet = new List<LightingAnalyticalOpening>();

            Document doc = owner.Representation.Document;

            // Stays InvalidElementId when no material is registered for AOT_Opening, and the face
            // geometry is then built with that id.
            ElementId materialId = ElementId.InvalidElementId;

            AnalyticalModelMaterial outlineMaterial = AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(doc, (int)AnalyticalObjectType.AOT_Opening);

            if (outlineMaterial != null)
            {
                materialId = outlineMaterial.Material.Id;
            }

            List<LightingAnalyticalModelRoom> roomSet = owner.Get<LightingAnalyticalModelRoom>();

            //add floor and stairs element ids to a new collection (those are seperators)

            FilteredElementCollector floorCollector = new FilteredElementCollector(doc);

            // Holds Floor instances of the floors category only; these are the candidates that the
            // second pass tests against each qualifying room.
            ICollection<Element> floorOrStairs = floorCollector.OfClass(typeof(Floor)).OfCategory(BuiltInCategory.OST_Floors).WhereElementIsNotElementType().ToElements();

            FilteredElementCollector stairCollector = new FilteredElementCollector(doc);

            ICollection<Element> floors = stairCollector.OfClass(typeof(Stairs)).OfCategory(BuiltInCategory.OST_Stairs).WhereElementIsNotElementType().ToElements();

            // collection and finalRooms are filled together: collection gets the Revit Room and
            // finalRooms the analytical room for the same entry; finalRooms is rescanned later to
            // link each new opening to touching rooms.
            List<Element> collection = new List<Element>();

            List<AnalyticalRoom> finalRooms = new List<AnalyticalRoom>();

            foreach (LightingAnalyticalModelRoom room in roomSet)
            {
                //get the element from the revit document
                ElementId parentID = room.ParentId;

                Element sourceRoom = doc.GetElement(parentID);

                // The exact type check lets only Room elements through; a missing element or any
                // other type skips the entry.
                if (sourceRoom != null && sourceRoom.GetType() == typeof(Room))
                {
                    //check if there is a floor or stair collection inside the room

                    Room roomElement = (Room)sourceRoom;

                    BoundingBoxXYZ roomBbox = roomElement.ClosedShell.GetBoundingBox();

                    // Padding is 30% of the room height, added above and below: a room box with Z
                    // from 0 to 10 gives roomDepth 3 and a search outline from Z -3 to 13, so
                    // stairs just outside the room's height are still found.
                    double roomDepth = (roomBbox.Max.Z - roomBbox.Min.Z) * 0.3;

                    BoundingBoxIntersectsFilter bBoxIntersectsFilterForFloors = new BoundingBoxIntersectsFilter(new Outline(new XYZ(roomBbox.Min.X, roomBbox.Min.Y, roomBbox.Min.Z - ((roomBbox.Max.Z - roomBbox.Min.Z) * 0.3)), new XYZ(roomBbox.Max.X, roomBbox.Max.Y, roomBbox.Max.Z + roomDepth)));

                    // Despite the variable name, only Stairs pass this collector; their ids are
                    // the set that the Opening check below trims.
                    FilteredElementCollector filteredFloors = new FilteredElementCollector(doc).WherePasses(bBoxIntersectsFilterForFloors).OfClass(typeof(Stairs));

                    ICollection<ElementId> floorsAndStairs = filteredFloors.ToElementIds();

                    FilteredElementCollector filteredOpenings = new FilteredElementCollector(doc).WherePasses(bBoxIntersectsFilterForFloors).OfClass(typeof(Opening));

                    // Opening elements inside the same padded room box; each one removes from the
                    // set any stairs it also reaches.
                    ICollection<Element> doorElements = filteredOpenings.ToElements();

                    foreach (Element doorElement in doorElements)
                    {
                        Options geomOptions = new Options();
                        // Non-visible objects are included so an opening with hidden geometry
                        // still yields a bounding box instead of a null geometry.
                        geomOptions.IncludeNonVisibleObjects = true;

                        GeometryElement doorGeom = doorElement.get_Geometry(geomOptions);

                        if (doorGeom == null)
                            continue;

                        BoundingBoxXYZ doorBbox = doorGeom.GetBoundingBox();

                        // Opening boxes are padded by half their height: Z from 2 to 6 gives
                        // doorDepth 2 and a search range of 0 to 8.
                        double doorDepth = (doorBbox.Max.Z - doorBbox.Min.Z) * 0.5;

                        BoundingBoxIntersectsFilter bBoxIntersectsFilterForDoors = new BoundingBoxIntersectsFilter(new Outline(new XYZ(doorBbox.Min.X, doorBbox.Min.Y, doorBbox.Min.Z - doorDepth), new XYZ(doorBbox.Max.X, doorBbox.Max.Y, doorBbox.Max.Z + doorDepth)));

                        FilteredElementCollector filteredDoorFloors = new FilteredElementCollector(doc).WherePasses(bBoxIntersectsFilterForDoors).OfClass(typeof(Stairs));

                        ICollection<ElementId> ifFloorsOnDoor = filteredDoorFloors.ToElementIds();

                        // Stairs that also fall in an opening's padded box are dropped, so a room
                        // qualifies only through stairs that no Opening reaches.
                        foreach (ElementId floorId in ifFloorsOnDoor)
                        {
                            if (floorsAndStairs.Contains(floorId))
                            {
                                floorsAndStairs.Remove(floorId);
                            }
                        }
                    }

                    // At least one remaining stair is needed for the room to enter the second
                    // pass.
                    if (floorsAndStairs.Count > 0)
                    {
                        collection.Add(roomElement);
                        finalRooms.Add(room);
                    }
                }
            }

            foreach (Element e in collection)
            {
                Room roomFinal = e as Room;

                if (roomFinal != null)
                {
                    // Any exception stops the rest of this room's floors only; its message goes to
                    // the console and the loop moves on to the next room.
                    try
                    {
                        // Floors whose solid already overlaps the room solid itself are treated as
                        // separators and excluded from becoming openings below.
                        List<ElementId> separatorIds = new List<ElementId>();

                        foreach (Floor floorElementTest in floorOrStairs)
                        {
                            Solid floorSolidTest = AnalyticalGeometryUtils.GetFloorSolid(floorElementTest);

                            Solid intersectionRoomTest = BooleanOperationsUtils.ExecuteBooleanOperation(AnalyticalGeometryUtils.GetRoomSolid(roomFinal), floorSolidTest, BooleanOperationsType.Intersect);

                            // Both volume and area must be nonzero, so a floor that only touches
                            // the room along a face, which gives zero volume, is not counted as a
                            // separator.
                            if (intersectionRoomTest != null && intersectionRoomTest.Volume != 0 && intersectionRoomTest.SurfaceArea != 0)
                            {
                                separatorIds.Add(floorElementTest.Id);
                            }
                        }


                        // Each remaining floor is tested against the room solid returned by
                        // GetExtendedRoomSolid for that floor.
                        foreach (Floor floorElement in floorOrStairs)
                        {
                            if (separatorIds.Contains(floorElement.Id))
                                continue;

                            Solid floorSolid = AnalyticalGeometryUtils.GetFloorSolid(floorElement);

                            Solid unifiedRoomSolid = null;

                            foreach (GeometryObject iter in roomFinal.ClosedShell)
                            {
                                if (iter.GetType() == typeof(Solid))
                                {
                                    if (unifiedRoomSolid == null)
                                    {
                                        unifiedRoomSolid = (Solid)iter;
                                    }
                                    else
                                    {
                                        BooleanOperationsUtils.ExecuteBooleanOperation(unifiedRoomSolid, (Solid)iter, BooleanOperationsType.Union);
                                    }
                                }
                            }

                            Solid extendedSolid = AnalyticalGeometryUtils.GetExtendedRoomSolid(roomFinal, floorElement);

                            if (floorSolid != null && extendedSolid != null)
                            {
                                Solid intersectionWithRoom = BooleanOperationsUtils.ExecuteBooleanOperation(extendedSolid, floorSolid, BooleanOperationsType.Intersect);

                                // A floor piece with real volume inside the extended room solid
                                // becomes an opening candidate.
                                if (intersectionWithRoom != null && intersectionWithRoom.Volume != 0 && intersectionWithRoom.SurfaceArea != 0)
                                {
                                    // The instance joins returnSet only if the subtracted geometry
                                    // below has volume, but the thickness and connected-room block
                                    // after that runs in either case.
                                    LightingAnalyticalOpening newOpening = new LightingAnalyticalOpening(owner);

                                    //create the boundary for the new created opening element

                                    Solid geometry = BooleanOperationsUtils.ExecuteBooleanOperation(BooleanOperationsUtils.ExecuteBooleanOperation(extendedSolid, intersectionWithRoom, BooleanOperationsType.Difference), AnalyticalGeometryUtils.GetRoomSolid(roomFinal), BooleanOperationsType.Difference);

                                    if (geometry.Volume > 0 && geometry.SurfaceArea > 0)
                                    {
                                        // m_Area is the total surface area of that whole solid,
                                        // not the area of a single face.
                                        newOpening.m_Area = geometry.SurfaceArea;

                                        List<GeometryObject> faces = new List<GeometryObject>();

                                        // Each face is converted separately with the opening
                                        // material, and all the results are combined into one
                                        // geometry list.
                                        foreach (Face openingFace in geometry.Faces)
                                        {
                                            faces.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry(openingFace, materialId, false));
                                        }

                                        newOpening.CreateGeometry(faces);

                                        //store the geometry of the opening element

                                        newOpening.m_LandingSolid = intersectionWithRoom;

                                        returnSet.Add(newOpening);
                                    }


                                    // Thickness comes from the floor's own thickness parameter;
                                    // when the parameter is missing, m_Thickness keeps its
                                    // existing value.
                                    Parameter thicknessParameter = floorElement.get_Parameter(BuiltInParameter.FLOOR_ATTR_THICKNESS_PARAM);

                                    #region set Properties

                                    if (thicknessParameter != null)
                                    {
                                        newOpening.m_Thickness = thicknessParameter.AsDouble();
                                    }


                                    // An enlarged copy of the floor piece, made by
                                    // GetExtendedSolidBbox with .5, is what is tested against each
                                    // room to find the rooms the opening connects.
                                    Solid intersectionSolidExtended = AnalyticalGeometryUtils.GetExtendedSolidBbox(intersectionWithRoom, .5);

                                    // Every qualifying room is tested, including the one that
                                    // produced this opening, and any whose finish-boundary solid
                                    // overlaps with nonzero volume and area is linked.
                                    foreach (AnalyticalRoom roomSet2 in finalRooms)
                                    {
                                        ElementId parentID1 = roomSet2.ParentId;

                                        Element sourceRoom1 = doc.GetElement(parentID1);

                                        if (sourceRoom1.GetType() != typeof(Room))
                                            continue;

                                        Room roomElement1 = (Room)sourceRoom1;

                                        SpatialElementBoundaryOptions boundaryOptions = new SpatialElementBoundaryOptions();
                                        // Finish boundaries are used here, whereas the earlier
                                        // room solids come from GetRoomSolid, so the two tests may
                                        // use different room extents.
                                        boundaryOptions.SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish;
                                        boundaryOptions.StoreFreeBoundaryFaces = true;

                                        // A new geometry calculator is built for every room on
                                        // every floor piece, so this step runs once per floor-room
                                        // pair.
                                        Solid geometryFromRoom = (new SpatialElementGeometryCalculator(doc, boundaryOptions)).CalculateSpatialElementGeometry(roomElement1).GetGeometry();

                                        if (geometryFromRoom != null && geometryFromRoom.Volume != 0 && geometryFromRoom.SurfaceArea != 0)
                                        {
                                            Solid intersection = BooleanOperationsUtils.ExecuteBooleanOperation(intersectionSolidExtended, geometryFromRoom, BooleanOperationsType.Intersect);

                                            if (intersection != null && intersection.Volume != 0 && intersection.SurfaceArea != 0)
                                            {
                                                newOpening.AddConnectedRoom(roomSet2);
                                            }
                                        }
                                    }

                                    #endregion set Properties
                                }
                            }
                        }
                    }
                    catch (Exception generalException) { Console.WriteLine(generalException.Message); }
                }
            }

            return returnSet;
        }

        /// <summary>
        /// Splits one Opening into per-room openings; returns an empty list when owner is null or
        /// invalid, parentOpening is null or invalid, or its geometry gives no union solid.
        /// </summary>
        public static List<LightingAnalyticalOpening> CreateOpenings(Opening parentOpening, LightingAnalyticalModel owner)
        {
            LightingAnalyticalOpening newOpening;
            List<LightingAnalyticalOpening> returnSet = new List<LightingAnalyticalOpening>();

            if (owner != null && owner.IsValid())
            {
                if (parentOpening != null && parentOpening.IsValidObject)
                {
                    Document doc = parentOpening.Document;

                    ElementId materialId = ElementId.InvalidElementId;

                    AnalyticalModelMaterial outlineMaterial = AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(parentOpening.Document, (int)AnalyticalObjectType.AOT_Opening);

                    if (outlineMaterial != null)
                    {
                        materialId = outlineMaterial.Material.Id;
                    }

                    Options geomOptions = new Options();
                    geomOptions.IncludeNonVisibleObjects = true;
                    // Non-visible geometry is included, and all of it is merged into one solid
                    // used for every room test below.
                    Solid unifiedSolid = AnalyticalGeometryUtils.GetUnionSolidFromGeometry(parentOpening.get_Geometry(geomOptions));

                    if (unifiedSolid == null)
                        return returnSet;

                    // Keyed by the analytical room's Id, with that room's solid as the value; a
                    // room is added only if it meets the opening solid.
                    Dictionary<ElementId, Solid> intersectedSolidDictionary = new Dictionary<ElementId, Solid>();

                    foreach (LightingAnalyticalModelRoom roomSet in owner.Get<LightingAnalyticalModelRoom>())
                    {
                        ElementId parentId = roomSet.ParentId;

                        Element sourceRoom = doc.GetElement(parentId);

                        if (sourceRoom != null && sourceRoom.GetType() == typeof(Room))
                        {
                            Room roomElement = (Room)sourceRoom;

                            //check if the element has a valid representation geometry

                            if (roomElement.Location == null || roomElement.Perimeter == 0)
                                continue;

                            Solid geometry = AnalyticalGeometryUtils.GetRoomSolid(roomElement);

                            if (geometry != null)
                            {
                                Solid intersection = BooleanOperationsUtils.ExecuteBooleanOperation(geometry, unifiedSolid, BooleanOperationsType.Intersect);

                                // Either positive volume or positive area is enough, so a room
                                // that only shares a face with the opening solid, with zero
                                // volume, still counts.
                                if (intersection.Volume > 0 || intersection.SurfaceArea > 0)
                                {
                                    intersectedSolidDictionary.Add(roomSet.Id, geometry);
                                }
                            }
                        }
                    }

                    Dictionary<ElementId, List<Solid>> roomFaceSolidDictionary = new Dictionary<ElementId, List<Solid>>();

                    foreach (KeyValuePair<ElementId, Solid> intersectedSolidPair in intersectedSolidDictionary)
                    {
                        ElementId elementId = intersectedSolidPair.Key;

                        Solid currentSolid = intersectedSolidPair.Value;

                        List<Solid> roomFaceSolids = new List<Solid>();

                        // Each room face is rebuilt as its own one-face shape so it can be clipped
                        // to the opening solid separately.
                        foreach (Face currentFace in currentSolid.Faces)
                        {
                            List<XYZ> points = new List<XYZ>();

                            // Only the first edge loop is read, because of the break, and only
                            // each edge's start point is kept, so inner loops are dropped and
                            // curved edges become straight chords.
                            foreach (CurveLoop currentLoop in currentFace.GetEdgesAsCurveLoops())
                            {
                                foreach (Curve currentCurvePoint in currentLoop)
                                {
                                    points.Add(currentCurvePoint.GetEndPoint(0));
                                }

                                break;
                            }

                            TessellatedFace tessFace = new TessellatedFace(points, materialId);

                            TessellatedShapeBuilder builder = new TessellatedShapeBuilder();

                            // false opens the face set as non-solid; with Target Solid and
                            // Fallback Mesh, a face that can't form a solid comes back as a mesh,
                            // which the type check below discards.
                            builder.OpenConnectedFaceSet(false);

                            builder.AddFace(tessFace);

                            builder.CloseConnectedFaceSet();

                            builder.Target = TessellatedShapeBuilderTarget.Solid;

                            builder.Fallback = TessellatedShapeBuilderFallback.Mesh;

                            builder.Build();

                            TessellatedShapeBuilderResult result = builder.GetBuildResult();

                            // Build results that carry invalid data are discarded as a whole, so
                            // that face contributes nothing.
                            if (!result.HasInvalidData)
                            {
                                foreach (GeometryObject buildObject in result.GetGeometricalObjects())
                                {
                                    if (buildObject.GetType() == typeof(Solid))
                                    {
                                        roomFaceSolids.Add((Solid)buildObject);
                                    }
                                }
                            }
                        }

                        List<Solid> newIntersectedSolidSet = new List<Solid>();

                        foreach (Solid currentRoomFaceSolid in roomFaceSolids)
                        {
                            // Clipping to the opening solid keeps only the part of the room face
                            // that lies within the opening; pieces with zero area are dropped.
                            Solid newIntersection = BooleanOperationsUtils.ExecuteBooleanOperation(currentRoomFaceSolid, unifiedSolid, BooleanOperationsType.Intersect);

                            if (newIntersection.SurfaceArea > 0)
                            {
                                newIntersectedSolidSet.Add(newIntersection);
                            }
                        }

                        roomFaceSolidDictionary.Add(elementId, newIntersectedSolidSet);
                    }

                    // Holds room pairs already turned into openings; a pair found again from the
                    // other room's side is matched by containing both ids and skipped.
                    List<List<ElementId>> openingRoomIdSet = new List<List<ElementId>>();

                    foreach (KeyValuePair<ElementId, List<Solid>> roomFaceSolidPair in roomFaceSolidDictionary)
                    {
                        ElementId currentRoomId = roomFaceSolidPair.Key;

                        List<Solid> currentRoomFaceSolids = roomFaceSolidPair.Value;

                        foreach (Solid roomFaceSolid in currentRoomFaceSolids)
                        {
                            // Only the first face of the clipped piece is used as the opening
                            // face, both for the ray and for the area.
                            Face openingFace = null;

                            foreach (Face currentFace in roomFaceSolid.Faces)
                            {
                                openingFace = currentFace;
                                break;
                            }

                            if (openingFace == null)
                                continue;

                            XYZ openingPointOne = null;

                            foreach (CurveLoop currentLoop in openingFace.GetEdgesAsCurveLoops())
                            {
                                foreach (Curve currentCurvePoint in currentLoop)
                                {
                                    openingPointOne = currentCurvePoint.GetEndPoint(0);
                                    break;
                                }

                                break;
                            }

                            if (openingPointOne == null)
                                continue;

                            // The ray starts at the face's first vertex and runs 10 units along
                            // the normal taken at UV (0,0); rooms farther than that are never
                            // found.
                            Line extrudeLine = Line.CreateBound(openingPointOne, openingPointOne.Add(openingFace.ComputeNormal(new UV(0, 0)) * 10.0));

                            ElementId secondRoomId = ElementId.InvalidElementId;

                            // maxRange starts at double.MaxValue and shrinks to the nearest hit,
                            // so after the loop it is the gap to the closest other room's face.
                            double maxRange = double.MaxValue;

                            foreach (KeyValuePair<ElementId, List<Solid>> roomFaceSolidPair2 in roomFaceSolidDictionary)
                            {
                                // A room's own faces are skipped so the ray can't pair a room with
                                // itself.
                                if (roomFaceSolidPair2.Key == roomFaceSolidPair.Key)
                                    continue;

                                ElementId currentRoomId2 = roomFaceSolidPair2.Key;

                                List<Solid> currentRoomFaceSolids2 = roomFaceSolidPair2.Value;

                                foreach (Solid roomFaceSolid2 in currentRoomFaceSolids2)
                                {
                                    foreach (Face currentFace in roomFaceSolid2.Faces)
                                    {
                                        IntersectionResultArray outRes = new IntersectionResultArray();

                                        SetComparisonResult isIntersection = currentFace.Intersect(extrudeLine, out outRes);

                                        // Overlap means the segment meets the face, and only the
                                        // first result point is measured: hits at 0.8 and 2.5
                                        // leave secondRoomId on the room hit at 0.8, with maxRange
                                        // 0.8.
                                        if (isIntersection == SetComparisonResult.Overlap)
                                        {
                                            double hitDistance = openingPointOne.DistanceTo(outRes[0].XYZPoint);

                                            if (hitDistance < maxRange)
                                            {
                                                maxRange = hitDistance;

                                                secondRoomId = currentRoomId2;
                                            }
                                        }
                                    }
                                }
                            }

                            if (secondRoomId != ElementId.InvalidElementId)
                            {
                                bool alreadyPaired = false;

                                foreach (List<ElementId> existingPairSet in openingRoomIdSet)
                                {
                                    if (existingPairSet.Contains(currentRoomId))
                                    {
                                        if (existingPairSet.Contains(secondRoomId))
                                        {
                                            alreadyPaired = true;
                                            break;
                                        }
                                    }
                                }

                                // An existing pair means another face already produced this
                                // opening, so no duplicate is made.
                                if (alreadyPaired)
                                    continue;

                                ElementId[] ids = new ElementId[2];

                                ids[0] = currentRoomId;
                                ids[1] = secondRoomId;

                                openingRoomIdSet.Add(new List<ElementId>(ids));

                                #region New Piece

                                newOpening = new LightingAnalyticalOpening(parentOpening, owner);
                                newOpening.AddConnectedRoom((AnalyticalRoom)owner.GetElement(currentRoomId));
                                newOpening.AddConnectedRoom((AnalyticalRoom)owner.GetElement(secondRoomId));

                                // A gap above 0.01 is extruded along the normal by the gap length,
                                // so maxRange 0.8 gives a 0.8-deep solid and m_Thickness 0.8; a
                                // gap of 0.005 goes to the else branch with thickness 0.
                                if (Math.Abs(0 - maxRange) > 0.01)
                                {
                                    List<GeometryObject> faces = new List<GeometryObject>();

                                    XYZ normal = openingFace.ComputeNormal(new UV(0, 0));

                                    foreach (Face extrudedFace in GeometryCreationUtilities.CreateExtrusionGeometry(openingFace.GetEdgesAsCurveLoops(), normal, maxRange).Faces)
                                    {
                                        faces.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry(extrudedFace, materialId, false));
                                    }

                                    //store the thickness of the opening element

                                    newOpening.m_Thickness = maxRange;

                                    //store the geometry of the opening element

                                    newOpening.m_Area = openingFace.Area;

                                    newOpening.CreateGeometry(faces);
                                }
                                else
                                {


                                    newOpening.m_Thickness = 0;

                                    newOpening.m_Area = openingFace.Area;

                                    // The clipped face piece itself becomes the geometry when the
                                    // two rooms are effectively touching.
                                    newOpening.CreateGeometry(new List<GeometryObject>() { roomFaceSolid });
                                }

                                returnSet.Add(newOpening);

                                #endregion
                            }
                            else
                            {
                                #region Another New Piece

                                // With no other room within 10 units along the normal, the face
                                // becomes a zero-thickness opening linked to its own room only.
                                LightingAnalyticalOpening newOpening2 = new LightingAnalyticalOpening(parentOpening, owner);
                                newOpening2.AddConnectedRoom((AnalyticalRoom)owner.GetElement(currentRoomId));
                                newOpening2.m_Thickness = 0;
                                newOpening2.m_Area = openingFace.Area;
                                newOpening2.CreateGeometry(new List<GeometryObject>() { roomFaceSolid });

                                returnSet.Add(newOpening2);

                                #endregion
                            }
                        }
                    }
                }
            }

            return returnSet;
        }

        #endregion

        #region ADModel interface

        /// <summary>
        /// Pushes the values set by the factory methods onto _element; call it after CreateOpenings
        /// has filled thickness, area and rooms.
        /// </summary>
        public override void UpdateEntity()
        {

            //set boundary parameter

            SetDoubleProperty(_element, "Thickness", m_Thickness);

            SetDoubleProperty(_element, "Area", m_Area);

            List<ElementId> relatedEntities = new List<ElementId>();

            // Relations are written only when there are connected rooms; rooms that are no longer
            // valid are skipped, so an empty list can still be written if all are invalid.
            if (m_ConnectedRooms != null && m_ConnectedRooms.Count > 0)
            {
                foreach (AnalyticalRoom room in m_ConnectedRooms)
                {
                    if (room.IsValid)
                    {
                        relatedEntities.Add(room.Id);
                    }
                }

                SetRelatedObjects(_element, relatedEntities);
            }

            // Keeps this instance reachable until the property writes above have finished.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Copies the parent element's mark into the tag parameter, then writes the analytical type
        /// string and a fixed literal into the LAMat parameter.
        /// </summary>
        public void SetParameters()
        {
            //get the element from the revit document

            Document doc = m_Document;

            ElementId parentId = m_ParentId;

            Element parentRoom = doc.GetElement(parentId);

            // With no parent element, or no mark parameter on it, the tag is not written, but the
            // type and LAMat values still are.
            if (parentRoom != null)
            {
                Parameter tagParameter = parentRoom.get_Parameter(BuiltInParameter.ALL_MODEL_MARK);

                if (tagParameter != null)
                {
                    String verboseTag = tagParameter.AsString();

                    String solarisTag = StringConstants.SolarisTagParameterName;

                    SetParameter(solarisTag, verboseTag);
                }
            }

            // The type string comes from m_AnalyticalType, so it reflects whatever type this
            // instance was created with.
            string analyticalObjectTypeString = AnalyticalObjectTypeString.GetString(m_AnalyticalType);

            string name = StringConstants.SolarisObjectTypeParameterName;

            SetParameter(name, analyticalObjectTypeString);

            SetParameter(StringConstants.LAMatParameterName, "50,0,0,0");
        }

        #endregion
    }
}
