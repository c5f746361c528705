/*
 * Builds fire-analysis opening objects in a Revit model in three ways: as an extruded shell from a
 * closed point loop, as stair-related floor openings found room by room, or as openings derived
 * from an existing Revit Opening and the analytical rooms it crosses. The static CreateOpenings
 * overloads read the owner's analytical rooms and run Revit boolean operations between room, floor
 * and opening solids. They then construct instances and set connected rooms, thickness, area and
 * geometry on them after construction. Faces are converted to direct-shape geometry through
 * AnalyticalGeometryUtils, using a material looked up from AnalyticalModelMaterialManager.
 * SetParameters writes a tag taken from the parent's Mark and the object type string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;

namespace Alviria.Revit.Analysis
{
    /// <summary>
    /// Opening subtype owned by a FireAnalyticalModel; the static factories fill m_Thickness,
    /// m_Area and, for stair openings, m_LandingSolid after the object has been constructed.
    /// </summary>
    public class FireAnalyticalOpening:AnalyticalOpening
    {
        /// <summary>
        /// Minimal constructor used by the stair-based factory, which assigns area, thickness,
        /// geometry and connected rooms afterwards.
        /// </summary>
        public FireAnalyticalOpening(FireAnalyticalModel owner):base(owner)
        {

        }

        /// <summary>
        /// Builds an opening with no parent element from a polygon of points; the polygon is closed
        /// implicitly, so four points p0..p3 give the lines p0→p1, p1→p2, p2→p3 and p3→p0.
        /// </summary>
        public FireAnalyticalOpening(XYZ normal, IList<XYZ> baseLoop, double thickness, FireAnalyticalModel owner):base()
        {
            m_AnalyticalType = AnalyticalObjectType.AOT_Opening;
            m_Document = owner.Representation.Document;
            // InvalidElementId marks the object as parentless, so SetParameters later finds no
            // parent element to copy a Mark from.
            m_ParentId = ElementId.InvalidElementId;
            _owner = owner;
            m_Thickness = thickness;
            // Runs before the face conversion below, which passes m_MaterialId to the direct-shape
            // helper.
            SetMaterial();
            List<GeometryObject> solids = new List<GeometryObject>();

            var baseCurves = new List<Curve>();
            // Each point joins the next one, and the last point joins back to the first;
            // consecutive points must be distinct because Line.CreateBound rejects zero-length
            // lines.
            for (int i = 0; i < baseLoop.Count; i++)
            {
                if (i < baseLoop.Count-1)
                {
                    XYZ a = baseLoop[i+1];
                    XYZ b = baseLoop[i];
                    baseCurves.Add(Line.CreateBound(b, a));
                }
                else
                {
                    // Closing edge from the last point back to the first, which is what lets
                    // CurveLoop.Create accept the list as a closed, contiguous loop.
                    XYZ a = baseLoop[0];
                    XYZ b = baseLoop[i];
                    baseCurves.Add(Line.CreateBound(b, a));
                }
            }
            
            var l = new List<CurveLoop>();
            // CurveLoop.Create needs each curve's end to meet the next curve's start, and the
            // construction order above guarantees this.
            l.Add(CurveLoop.Create(baseCurves));

            //thickness 0 da problemi con le porte
            if (thickness == 0.0)
            {

                // A zero-height extrusion is not a valid solid, so a fixed height of 0.5 internal
                // units is used for the shape while m_Thickness stays 0.
                var r = GeometryCreationUtilities.CreateExtrusionGeometry(l, XYZ.BasisZ, 0.5);
                foreach (Face baseFace in r.Faces)
                {
                    // Drops the faces whose normal equals normal or its opposite and keeps the
                    // rest; the extrusion is always along BasisZ, so with normal = BasisZ the top
                    // and bottom caps are removed and only the side walls remain.
                    if (!baseFace.ComputeNormal(UV.Zero).IsAlmostEqualTo(normal) && !baseFace.ComputeNormal(UV.Zero).IsAlmostEqualTo(normal.Negate()))
                        solids.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry(baseFace, m_MaterialId, false));
                }
            }
            // Positive thickness sets the extrusion height directly; a negative thickness matches
            // neither branch and leaves solids empty.
            if (thickness > 0.0)
            {
                var r = GeometryCreationUtilities.CreateExtrusionGeometry(l, XYZ.BasisZ, thickness);
                foreach (Face baseFace in r.Faces)
                {
                    if (!baseFace.ComputeNormal(UV.Zero).IsAlmostEqualTo(normal) && !baseFace.ComputeNormal(UV.Zero).IsAlmostEqualTo(normal.Negate()))
                        solids.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry(baseFace, m_MaterialId, false));
                }
            }
            // The direct shape is created only when at least one face survived the normal filter
            // and the conversion.
            if (solids.Count > 0)
            {
                CreateDirectShape(solids);
            }

        }

        /// <summary>
        /// Wraps an existing Revit Opening through the base constructor; the second CreateOpenings
        /// overload then adds connected rooms, thickness, area and geometry to it.
        /// </summary>
        public FireAnalyticalOpening(Opening parentOpening, FireAnalyticalModel owner) : base(parentOpening, owner)
        {
            if(parentOpening!=null)
            {
                var cat = parentOpening.Category;
                if (cat != null)
                {
                    var catId = cat.Id.IntegerValue;
                }
            }
            GC.KeepAlive(this);

        }

        /// <summary>
        /// Rebuilds the opening from an existing DirectShape through the base constructor; nothing
        /// extra is set here.
        /// </summary>
        public FireAnalyticalOpening(DirectShape directShape, FireAnalyticalModel owner):base(directShape, owner)
        {

        }

        /// <summary>
        /// Finds rooms that contain stairs and, for each of them, builds openings from floors that
        /// do not meet the room itself but do meet its extended solid; every stair room whose
        /// geometry touches the resulting landing region is connected to the opening.
        /// </summary>
        public static List<FireAnalyticalOpening> CreateOpenings(FireAnalyticalModel owner)
        {
            
            var result=new List<FireAnalyticalOpening>();
            var doc = owner.Representation.Document;

            // If no material is registered for this element type id, materialId stays
            // InvalidElementId and the faces are converted without a material.
            var mod = AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(doc, 8);
            var materialId = ElementId.InvalidElementId;
            if (mod!=null)
               materialId= mod.Material.Id;

            // All floor instances are collected once and then reused for every stair room below.
            var floorColelctor = new FilteredElementCollector(doc).OfClass(typeof(Floor)).OfCategory(BuiltInCategory.OST_Floors);
            var floors = floorColelctor.WhereElementIsNotElementType().ToElements();



            var stairsColelctor = new FilteredElementCollector(doc).OfClass(typeof(Stairs)).OfCategory(BuiltInCategory.OST_Stairs);
            var stairs = stairsColelctor.WhereElementIsNotElementType().ToElements();

            List<Element> roomsContainingHoles = new List<Element>();

            var roomsWithStairs = new List<Element>();
            var analyticalModelRoomsWithStairs = new List<AnalyticalRoom>();

            // ParentId of each analytical room points to its Revit element; only elements whose
            // runtime type is exactly Room are processed, so other spatial elements are skipped.
            var analyticalRooms = owner.GetAnalyticalRooms();
            foreach (var arm in analyticalRooms)
            {

                var roommId=arm.ParentId;
                var approom = doc.GetElement(roommId);
                if(approom != null && approom.GetType()== typeof(Autodesk.Revit.DB.Architecture.Room))
                {
                    Autodesk.Revit.DB.Architecture.Room room=(Autodesk.Revit.DB.Architecture.Room)approom;



                    // The search box is the room's shell box stretched by 30% of its height both
                    // downward and upward; for a room spanning Z 0 to 10, hh1 = 3 and the box
                    // spans Z −3 to 13.
                    BoundingBoxXYZ rbb = room.ClosedShell.GetBoundingBox();
                    var hh1 = (rbb.Max.Z - rbb.Min.Z) * 0.3;
                    var rfilter = new BoundingBoxIntersectsFilter(new Outline(new XYZ(rbb.Min.X, rbb.Min.Y, rbb.Min.Z - (rbb.Max.Z - rbb.Min.Z)*0.3), new XYZ(rbb.Max.X, rbb.Max.Y, rbb.Max.Z+hh1)));
                    // Stairs in the stretched box are the starting candidates; below, the ones
                    // explained by nearby Opening elements are removed from this list.
                    var intersectsStairs = new FilteredElementCollector(doc).WherePasses(rfilter).OfClass(typeof(Stairs)).ToElementIds();


                    // Opening elements in the same box are gathered so that stairs passing through
                    // an existing opening do not mark the room as a stair room.
                    var rintersectingElements= new FilteredElementCollector(doc).WherePasses(rfilter).OfClass(typeof(Opening)).ToElements();

                    foreach (var e in rintersectingElements)
                    {
                        Options rgOptions = new Options();
                        rgOptions.IncludeNonVisibleObjects = true;
                        GeometryElement geomElem = e.get_Geometry(rgOptions);
                        // Openings without geometry are skipped, because their bounding box is
                        // needed for the proximity test.
                        if (geomElem == null)
                            continue;
                        BoundingBoxXYZ bbox = geomElem.GetBoundingBox();
                        // Each opening's box is stretched by half its height above and below; an
                        // opening spanning Z 10 to 12 gives hh = 1 and a test box from 9 to 13.
                        var hh = (bbox.Max.Z - bbox.Min.Z) * 0.5;
                        var rintersectionFilter = new BoundingBoxIntersectsFilter(new Outline(new XYZ(bbox.Min.X, bbox.Min.Y, bbox.Min.Z - hh), new XYZ(bbox.Max.X, bbox.Max.Y, bbox.Max.Z+ hh)));
                        // questa va messa perchè se c'è nell'elementId da rimuovere
                        var rintersectsStairs = new FilteredElementCollector(doc).WherePasses(rintersectionFilter).OfClass(typeof(Stairs)).ToElementIds();
                        // Any stair touching that stretched opening box is removed from the
                        // candidates, so a room only counts if some stair near it is not near an
                        // opening.
                        foreach (var stair in rintersectsStairs)
                            if (intersectsStairs.Contains(stair))
                                intersectsStairs.Remove(stair);
                    }
                    // The Revit room and its analytical room are stored in parallel lists; the
                    // Revit room drives the geometry and the analytical room is what gets
                    // connected to openings.
                    if (intersectsStairs.Count>0)
                    {
                        roomsWithStairs.Add(room);
                        analyticalModelRoomsWithStairs.Add(arm);
                    }
                    
                }                
            }

            //Create Analytical Ceiling and Floor
            foreach (Autodesk.Revit.DB.Architecture.Room scaleRoom in roomsWithStairs)
            {
                // Boolean operations below can throw for a single room; the catch logs the message
                // and moves on to the next stair room, keeping any openings already added to
                // result.
                if (scaleRoom != null)
                {
                    try
                    {
                            // Floors that actually intersect the room solid are collected first
                            // and excluded below, so only floors outside the room volume can yield
                            // an opening.
                            var scaleDomainElements = new List<ElementId>();
                            //Check For Floors

                            foreach (Floor floor in floors)
                            {
                                var floorSolid = AnalyticalGeometryUtils.GetFloorSolid(floor);
                                
                                var floorIntersect =BooleanOperationsUtils.ExecuteBooleanOperation(AnalyticalGeometryUtils.GetRoomSolid(scaleRoom), floorSolid, BooleanOperationsType.Intersect);
                                // Volume and area must both be non-zero; a mere touch along a face
                                // does not mark the floor as intersecting.
                                if (floorIntersect!=null && floorIntersect.Volume != 0.0 && floorIntersect.SurfaceArea != 0.0)
                                    scaleDomainElements.Add(floor.Id);
                            }

                            // Analizzo ogni floor
                            foreach (Floor floor in floors)
                            {
                                if (scaleDomainElements.Contains(floor.Id))
                                    continue; // Se la scala interseca non può scorrere
                                var floorSolid = AnalyticalGeometryUtils.GetFloorSolid(floor);                                
                               

                                Solid roomSolid = null;
                                foreach (var rs in scaleRoom.ClosedShell)
                                    if (rs.GetType() == typeof(Solid)) // Altri possibilità BRep and Face
                                    {
                                        if (roomSolid == null)
                                            roomSolid = (Solid)rs;
                                        else
                                            BooleanOperationsUtils.ExecuteBooleanOperation(roomSolid, (Solid)rs, BooleanOperationsType.Union);

                                    }

                                // Both the floor solid and the extended room solid must exist
                                // before the boolean intersection, which needs two real solids.
                                Solid subtSol = AnalyticalGeometryUtils.GetExtendedRoomSolid(scaleRoom, floor);
                                if (floorSolid != null && subtSol != null)
                                {
                                    // floorRed is the part of the floor lying inside the extended
                                    // room solid; it is later stored as the landing solid and used
                                    // to find the rooms connected to the opening.
                                    var floorRed = BooleanOperationsUtils.ExecuteBooleanOperation(subtSol, floorSolid, BooleanOperationsType.Intersect);
                                    
                                    if (floorRed != null && floorRed.Volume != 0.0 && floorRed.SurfaceArea != 0.0)
                                    {




                                        // The instance is created before its geometry is known; it
                                        // only enters result when the remaining solid below is
                                        // non-empty.
                                        FireAnalyticalOpening rm = new FireAnalyticalOpening(owner);





                                        // The remaining solid is the extended room solid minus the
                                        // floor part floorRed and minus the room's own solid, i.e.
                                        // the region the extension covers outside both the floor
                                        // and the room.
                                        Solid unionTmp = BooleanOperationsUtils.ExecuteBooleanOperation(BooleanOperationsUtils.ExecuteBooleanOperation(subtSol, floorRed, BooleanOperationsType.Difference), AnalyticalGeometryUtils.GetRoomSolid(scaleRoom), BooleanOperationsType.Difference);
                                        if (unionTmp.Volume > 0 && unionTmp.SurfaceArea > 0)
                                        {
                                            // Area is the total surface area of the whole
                                            // remaining solid, not that of a single face.
                                            rm.m_Area=unionTmp.SurfaceArea;
                                            List<GeometryObject> solids = new List<GeometryObject>();
                                            foreach (Face baseFace in unionTmp.Faces)
                                                solids.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry(baseFace, materialId, false));
                                             rm.CreateGeometry(solids);
                                            // Keeps the floor-inside-extension solid on the
                                            // opening alongside its display geometry.
                                            rm.m_LandingSolid = floorRed;
                                            result.Add(rm);
                                        }

                                        
                                          
                                        

                                        
                                        // Thickness comes from the floor's thickness parameter
                                        // when it exists; otherwise the opening keeps whatever
                                        // value it was created with.
                                        var thkParam = floor.get_Parameter(BuiltInParameter.FLOOR_ATTR_THICKNESS_PARAM);
                                        if (thkParam != null)
                                            rm.m_Thickness = thkParam.AsDouble();

                                        // A box solid around floorRed, extended through the helper
                                        // with 0.5, is the region each stair room's geometry is
                                        // tested against.
                                        var floorIntBbox = AnalyticalGeometryUtils.GetExtendedSolidBbox(floorRed,0.5);
                                        // Each stair room, including the current one, is tested,
                                        // so an opening can connect to several rooms.
                                        foreach (var scaleRoom1 in analyticalModelRoomsWithStairs)
                                        {
                                            var roomId = scaleRoom1.ParentId;
                                            var approoom = doc.GetElement(roomId);
                                            if (approoom.GetType() != typeof(Autodesk.Revit.DB.Architecture.Room))
                                                continue;
                                            Autodesk.Revit.DB.Architecture.Room room = (Autodesk.Revit.DB.Architecture.Room)approoom;


                                            
                                            // The room solid is computed at finish faces, with
                                            // free boundary faces kept, instead of from
                                            // ClosedShell; a new calculator is created for every
                                            // room.
                                            SpatialElementBoundaryOptions bopts = new SpatialElementBoundaryOptions();
                                            bopts.SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish;
                                            bopts.StoreFreeBoundaryFaces = true;
                                            SpatialElementGeometryCalculator sqm = new SpatialElementGeometryCalculator(doc, bopts);
                                            SpatialElementGeometryResults res = sqm.CalculateSpatialElementGeometry(room);
                                            Solid roomSol = res.GetGeometry();

                                            // Rooms with empty or zero-size geometry are skipped
                                            // before the boolean intersection.
                                            if (roomSol != null && (roomSol.Volume != 0.0 && roomSol.SurfaceArea != 0.0))
                                            {
                                                
                                                var floorRoomInt = BooleanOperationsUtils.ExecuteBooleanOperation(floorIntBbox, roomSol, BooleanOperationsType.Intersect);
                                                // A room is connected only when its solid overlaps
                                                // the floor box with non-zero volume and area.
                                                if (floorRoomInt!=null && (floorRoomInt.Volume != 0.0 && floorRoomInt.SurfaceArea != 0.0))
                                                    rm.AddConnectedRoom(scaleRoom1);
                                            }

                                        }

                                    }
                                }

                            }
                       

                    }
                    catch (Exception er)
                    {
                        // The error goes only to the console; the failing room produces no further
                        // openings.
                        Console.WriteLine(er.Message);
                        continue;
                    }

                }
            }

            return result;
        }

        //metodo per creare delle aperture rispetto a un'opening esistente
        public static List <FireAnalyticalOpening> CreateOpenings(Opening parentOpening, FireAnalyticalModel owner)
        {
            // Splits an existing Opening into fire openings: it finds the rooms the opening solid
            // touches, clips each room face to the opening, and pairs each face with the nearest
            // face of another room along its normal; the result is empty when the owner or opening
            // is invalid or the opening has no solid.
            List<FireAnalyticalOpening> result = new List<FireAnalyticalOpening>();

            if (owner != null && owner.IsValid())
            {
                if (parentOpening != null && parentOpening.IsValidObject)
                {

                    var doc = parentOpening.Document;
                    // Same material lookup as the stair factory; without a match the faces are
                    // built with InvalidElementId.
                    var mod = AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(parentOpening.Document, 8);
                    var materialId = ElementId.InvalidElementId;
                    if (mod != null)
                        materialId = mod.Material.Id;



                    Options rgOptions = new Options();
                    rgOptions.IncludeNonVisibleObjects = true;
                    GeometryElement geomElem = parentOpening.get_Geometry(rgOptions);
                    // The opening's geometry, including non-visible objects, is merged into one
                    // solid that serves as the clipping volume for every room face.
                    Solid parOpeningBBox = AnalyticalGeometryUtils.GetUnionSolidFromGeometry(geomElem);
                    if (parOpeningBBox == null)
                        return result;


                    // Salvo la mappa di tutte le intersezioni tra un dato solido e le room
                    Dictionary<ElementId, Solid> roomIntersactingElementsMap = new Dictionary<ElementId, Solid>();
                    var analyticalRooms = owner.GetAnalyticalRooms();
                    foreach (var arm in analyticalRooms)
                    {

                        var roommId = arm.ParentId;
                        var approom = doc.GetElement(roommId);
                        
                        if(approom!=null)
                        {
                            if (approom.GetType() != typeof(Autodesk.Revit.DB.Architecture.Room))
                                continue;
                            Autodesk.Revit.DB.Architecture.Room room = (Autodesk.Revit.DB.Architecture.Room)approom;

                            // Unplaced rooms (no Location) and rooms with zero perimeter are
                            // skipped, since they have no usable solid.
                            if (room.Location != null && room.Perimeter!=0.0)
                            {
                                Solid roomSolid =AnalyticalGeometryUtils.GetRoomSolid(room);
                                if (roomSolid != null)
                                {
                                    var testIntersection = BooleanOperationsUtils.ExecuteBooleanOperation(roomSolid, parOpeningBBox, BooleanOperationsType.Intersect);
                                    // Either positive volume or positive area is accepted, so a
                                    // room that only shares a face with the opening still counts.
                                    if (testIntersection.Volume > 0 || testIntersection.SurfaceArea > 0)
                                    {
                                        // Keys are analytical room ids (arm.Id), not Revit room
                                        // ids; owner.GetElement resolves them later.
                                        roomIntersactingElementsMap.Add(arm.Id, roomSolid);

                                    }
                                }
                            }
                        }
                    }

                    // Retrieving faces from  intersected rooms
                    Dictionary<ElementId, List<Solid>> result2 = new Dictionary<ElementId, List<Solid>>();
                    foreach (KeyValuePair<ElementId, Solid> intersectingPair in roomIntersactingElementsMap)
                    {
                        ElementId k = intersectingPair.Key;
                        Solid sold = intersectingPair.Value;

                        List<Solid> solidsToAdd = new List<Solid>();
                        // Each face of the room solid becomes its own tessellated shape, built
                        // from the start points of the curves of the first edge loop only, so
                        // inner loops (holes) are ignored; a rectangular face gives four vertices.
                        foreach (var face in sold.Faces)
                        {
                            var fc = (Face)face;
                            List<XYZ> vertices = new List<XYZ>();
                            foreach (CurveLoop curveloop in fc.GetEdgesAsCurveLoops())
                            {
                                foreach (Curve curve in curveloop)
                                {
                                    vertices.Add(curve.GetEndPoint(0));
                                }
                                break;
                            }
                            // A single face cannot close a solid, so the builder targets Solid
                            // with the Salvage fallback, and only the Solid objects among the
                            // returned geometry are kept.
                            var tface = new TessellatedFace(vertices, materialId);
                            TessellatedShapeBuilder builder = new TessellatedShapeBuilder();
                            builder.OpenConnectedFaceSet(false);
                            builder.AddFace(tface);
                            builder.CloseConnectedFaceSet();
                            builder.Target = TessellatedShapeBuilderTarget.Solid;
                            builder.Fallback = TessellatedShapeBuilderFallback.Salvage;
                            builder.Build();
                            var shapeResult = builder.GetBuildResult();
                            // Build results flagged with invalid data are discarded whole.
                            if (!shapeResult.HasInvalidData)
                            {
                                foreach (var refShape in shapeResult.GetGeometricalObjects())
                                    if (refShape.GetType() == typeof(Solid))
                                        solidsToAdd.Add((Solid)refShape);
                            }
                        }
                        // Check for valid solids 



                        List<Solid> sl = new List<Solid>();
                        // Each face shape is clipped to the opening solid, and only pieces with
                        // some surface area are kept, i.e. the part of the room boundary inside
                        // the opening.
                        foreach (var solid in solidsToAdd)
                        {
                            var booleanSolid = BooleanOperationsUtils.ExecuteBooleanOperation(solid, parOpeningBBox, BooleanOperationsType.Intersect);
                            if (booleanSolid.SurfaceArea > 0)
                                sl.Add(booleanSolid);
                        }


                        // Every intersecting room gets an entry, possibly with an empty list,
                        // keyed by analytical room id.
                        result2.Add(k, sl);

                    }

                    // Controllo che ogni faccia della stanza intersezione (nelle due direzioni)
                    List<List<ElementId>> idreject = new List<List<ElementId>>();
                    // For every clipped face piece a ray is cast to find the room on the other
                    // side of the opening.
                    foreach (KeyValuePair<ElementId, List<Solid>> intersectingPair in result2)
                    {
                        ElementId k = intersectingPair.Key;
                        foreach (var s in intersectingPair.Value)
                        {
                            // Estraggo le faccie come line utilizzabili per raycast
                            Face pbboxf=null;
                            // Only the first face of the piece is used, both as the ray source and
                            // later as the extrusion profile.
                            foreach (Face face in s.Faces)
                            {
                                pbboxf =face;
                                break;
                            }
                            if (pbboxf == null)
                                continue;
                            XYZ orig=null;
                            // The ray starts at the first vertex of the first edge loop of that
                            // face.
                            foreach (CurveLoop curveloop in pbboxf.GetEdgesAsCurveLoops())
                            {
                                foreach (Curve curve in curveloop)
                                {
                                    orig= curve.GetEndPoint(0);
                                     break;
                                }
                                break;
                            }
                            if (orig == null)
                                continue;
                            // The ray runs 10 internal units along the face normal at UV (0,0);
                            // faces of other rooms further away than that are not found.
                            Line l = Line.CreateBound(orig, orig.Add(pbboxf.ComputeNormal(new UV(0, 0))*10));
                            var oppositek = ElementId.InvalidElementId;
                            double minDistance = Double.MaxValue;
                            // Among the clipped pieces of all other rooms, the face hit closest to
                            // the origin wins, and its room becomes oppositek with minDistance as
                            // the gap.
                            foreach (KeyValuePair<ElementId, List<Solid>> k2 in result2)
                            {
                                
                                if (k == k2.Key)
                                    continue;
                                foreach (Solid s2 in k2.Value)
                                {
                                    foreach (Face face in s2.Faces)
                                    {
                                        
                                        IntersectionResultArray array = new IntersectionResultArray();
                                        SetComparisonResult setComparisonResult = face.Intersect(l, out array);
                                        if (setComparisonResult == SetComparisonResult.Overlap)
                                        {
                                            // Only the first intersection point reported for a
                                            // face is measured.
                                            var hitDistance = orig.DistanceTo(array[0].XYZPoint);
                                            if (hitDistance < minDistance)
                                            {
                                                minDistance = hitDistance;
                                                oppositek = k2.Key;
                                            }
                                        }
                                        

                                    }
                                }
                            }

                            // Se è stata trovata un'intersezione con una faccia opposta
                            if(oppositek!= ElementId.InvalidElementId)
                            {
                                // Controllo se non è già prensente nella risultante 
                                bool alreadyRejected = false;
                                // Each pair is recorded once in either order, since both ids are
                                // looked up in the same entry; after A→B is stored as [A, B], a
                                // later B→A hit is skipped.
                                foreach(var item in idreject)
                                {
                                    if(item.Contains(k))
                                    {
                                        if(item.Contains(oppositek))
                                        {
                                            alreadyRejected = true;
                                            break;
                                        }
                                    }
                                }
                                if (alreadyRejected)
                                    continue;
                                ElementId[] rejElelemnts = new ElementId[2];
                                rejElelemnts[0]=k;
                                rejElelemnts[1] = oppositek;
                                idreject.Add(new List<ElementId>(rejElelemnts));

                                // Caso opening tra due stanze
                                FireAnalyticalOpening r = new FireAnalyticalOpening(parentOpening, owner);
                                r.AddConnectedRoom((AnalyticalRoom)owner.GetElement(k));
                                r.AddConnectedRoom((AnalyticalRoom)owner.GetElement(oppositek));
                                // Gaps larger than 0.01 produce a slab, i.e. the face boundary
                                // extruded along its normal by the gap; a hit at 0.3 gives
                                // thickness 0.3, while a hit at 0.005 falls to the zero-thickness
                                // branch.
                                if (Math.Abs(0.0 - minDistance) > 0.01)
                                {
                                    List<GeometryObject> solids = new List<GeometryObject>();
                                    var dir = pbboxf.ComputeNormal(new UV());
                                    foreach (Face baseFace in GeometryCreationUtilities.CreateExtrusionGeometry(pbboxf.GetEdgesAsCurveLoops(), dir, minDistance).Faces)
                                        solids.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry(baseFace, materialId,false));
                                    r.m_Thickness = minDistance;
                                    // Area is that of the single source face, not of the extruded
                                    // slab.
                                    r.m_Area = pbboxf.Area;
                                    r.CreateGeometry(solids);

                                }
                                else
                                {
                                    // Se è un piano compatto create un'opening con le normali normale e thickness nulla nella room
                                    r.m_Thickness = 0.0;
                                    r.m_Area = pbboxf.Area;
                                    // With no measurable gap, the clipped piece itself is used as
                                    // the geometry.
                                    r.CreateGeometry(new List<GeometryObject> { s });
                                }

                                result.Add(r);
                            }
                            else
                            {
                                // When no face of another room is hit, the opening is connected
                                // only to its own room and uses the clipped piece with zero
                                // thickness.
                                FireAnalyticalOpening r = new FireAnalyticalOpening(parentOpening, owner);
                                r.AddConnectedRoom((AnalyticalRoom)owner.GetElement(k));
                                // Se é un piano compatto ma non trovo la faccia opposta assumo che la faccia sia di chiusura del perimetro
                                r.m_Thickness = 0.0;
                                r.m_Area = pbboxf.Area;
                                r.CreateGeometry(new List<GeometryObject> { s });
                                result.Add(r);
                            }
                        }




                    }
                }
            }

            return result;
        }

        /// <summary>
        /// No entity data is refreshed for this opening type.
        /// </summary>
        public override void UpdateEntity()
        {
        }
        /// <summary>
        /// Writes the parent's Mark value into the tag parameter when a parent element exists, and
        /// writes the analytical type string in every case; parentless openings from the point-loop
        /// constructor get only the type.
        /// </summary>
        public void SetParameters()
        {
            var doc = m_Document;
            Parameter parm;
            Element h = doc.GetElement(m_ParentId);
            if(h!=null)
            {
                parm = h.get_Parameter(BuiltInParameter.ALL_MODEL_MARK);
                if (parm!=null)
                {
                    // The Mark string is passed on unchanged, including when it is null or empty.
                    var mIDGUID = parm.AsString();
                    var solarisIDGUIDParameterName = StringConstants.SolarisTagParameterName;
                    SetParameter(solarisIDGUIDParameterName, mIDGUID);

                }
            }

            // The type string is derived from m_AnalyticalType, which the point-loop constructor
            // sets to AOT_Opening.
            var solarisObjectTypeString = AnalyticalObjectTypeString.GetString(m_AnalyticalType);
            var solarisObjectTypeName = StringConstants.SolarisObjectTypeParameterName;
            SetParameter(solarisObjectTypeName, solarisObjectTypeString);
            System.GC.KeepAlive(this);
        }
    }
}
