/*
 * Builds the level-and-axis list and the compartments, passes and related objects of the flat-text
 * model from the Revit document held by parentModel_. CreateLevAxis fills levAxis_ with the levels
 * that pass its visibility check, sorted by elevation, then with the straight grids, numbering
 * both with one running counter. CreateElements resets the progress reporter and registers the
 * room and door stages. It then gathers the doors in the active view, together with matching
 * sub-components of windows, and runs the creation steps in a fixed order that ends with
 * DefineTopology. CreateCompartmentsFromRevitRooms turns each spatial element with computable
 * geometry into a GCompItem and a matching Comp, and rebuilds _separatorsMap before the separator
 * passes are created.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Alviria.Revit.Services;
using Alviria.Revit.Utils;
using Alviria.Revit.Analysis;
using StringConstants = Alviria.Revit.Ixnotec.FlatText.StringConstants;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public partial class IxnotecModel : IObjectBase
    {
        #region Protected methods

        /// <summary>
        /// Returns false and leaves levAxis_ untouched when the parent model, its representation or
        /// the representation's validity check fails. Otherwise levels come first, then grids, in
        /// one numbering sequence: with levels at elevations 0, 3 and 6 and two straight grids, the
        /// levels get numbers 1 to 3 and the grids 4 and 5.
        /// </summary>
        protected bool CreateLevAxis()
        {
            var parentModel = parentModel_;
            if (parentModel != null && parentModel.Representation != null &&
                                     parentModel.Representation.IsValidObject)
            {
                var doc = parentModel.Representation.Document;
                var levelList = new SortedDictionary<double, Level>();
                using (var collector = new FilteredElementCollector(doc))
                {
                    foreach (var levelObj in collector.OfClass(typeof(Level)).WhereElementIsNotElementType().ToElements())
                    {
                        var level = (Level) levelObj;
                        // A level is skipped when it has no DATUM_VISIBLETOTYPEVIEWS parameter or
                        // when that parameter's integer value is 0.
                        var intrefCurCategory =
                            level.get_Parameter(BuiltInParameter.DATUM_VISIBLETOTYPEVIEWS);
                        if (intrefCurCategory == null)
                        {
                            continue;
                        }

                        if (intrefCurCategory.AsInteger() == 0)
                        {
                            continue;
                        }

                        // Levels are keyed by their raw elevation, so the SortedDictionary yields
                        // them in ascending height. When two levels share an elevation, only the
                        // one the collector returned first is kept.
                        if (!levelList.ContainsKey(level.Elevation))
                        {
                            levelList.Add(level.Elevation, level);
                        }
                    }
                }

                // numberl is shared by the level and grid loops, so level and axis numbers never
                // collide as keys in levAxis_.Items.
                int numberl = 0;

                foreach (var pair in levelList)
                {
                    numberl += 1;
                    // The elevation is converted with UnitConverter.Meters before the level object
                    // is created, so levAxis_ holds converted values rather than Revit internal
                    // units.
                    var lvobj = LevAxe.CreateLevel(UnitConverter.Meters(pair.Key));
                    lvobj.Parent = levAxis_;
                    lvobj.Number = numberl;
                    lvobj.Name = pair.Value.Name;
                    levAxis_.Items.Add(lvobj.Number, lvobj);
                }

                using (var collector = new FilteredElementCollector(doc))
                {
                    foreach (var curveObj in collector.WhereElementIsNotElementType().OfClass(typeof(Grid)).ToElements())
                    {
                        var axel = (Grid) curveObj;
                        // Curved grids are skipped before the counter is incremented, so they
                        // leave no gap in the numbering.
                        if (axel.IsCurved)
                            continue;
                        numberl += 1;
                        // Only X and Y of the grid endpoints are used. End 0 becomes the start
                        // point (sx, sy) and end 1 the finish point (fx, fy).
                        var pnt1 = axel.Curve.GetEndPoint(0);
                        var pnt2 = axel.Curve.GetEndPoint(1);
                        var fy = UnitConverter.Meters(pnt2.Y);
                        var fx = UnitConverter.Meters(pnt2.X);
                        var sy = UnitConverter.Meters(pnt1.Y);
                        var sx = UnitConverter.Meters(pnt1.X);
                        var lvobj = LevAxe.CreateAxisByPoints(sx, sy, fx, fy);
                        lvobj.Number = numberl;
                        lvobj.Name = axel.Name;
                        lvobj.Parent = levAxis_;
                        levAxis_.Items.Add(lvobj.Number, lvobj);
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike the other creation methods, this checks only that parentModel_ is not null before
        /// parsing the model properties.
        /// </summary>
        protected bool CreateModelProperties()
        {
            if (parentModel_ == null)
            {
                return false;
            }

            ParseModelProperties();

            return true;
        }

        /// <summary>
        /// Returns false without doing anything when the parent model or its representation is
        /// missing or invalid. A new progress reporter is created on each call, so stages from an
        /// earlier run are dropped. The room stage is registered before the door stage is sized.
        /// </summary>
        protected bool CreateElements()
        {
            var parentModel = parentModel_;
            if (parentModel != null && parentModel.Representation != null &&
                                     parentModel.Representation.IsValidObject)
            {
                var document = parentModel.Representation.Document;
                _progress = new IProgressProvider();

                InitializeRoomsHandlingStage(document);

                const BuiltInCategory categoryFilterType = BuiltInCategory.OST_Doors;
                var doorList = new List<Element>();
                // Doors are collected only from the active view, while rooms are counted and
                // processed over the whole document.
                using (var collector = new FilteredElementCollector(document, document.ActiveView.Id))
                {
                    var doorObjs = collector.WhereElementIsNotElementType().OfClass(typeof(FamilyInstance))
                        .OfCategory(categoryFilterType).ToElements();
                    doorList = doorObjs.ToList();
                }

                using (var collector = new FilteredElementCollector(document, document.ActiveView.Id))
                {
                    foreach (var obj in collector.WhereElementIsNotElementType().OfClass(typeof(FamilyInstance))
                        .OfCategory(BuiltInCategory.OST_Windows).ToElements())
                    {
                        var family = (FamilyInstance) obj;
                        // Window sub-components are checked for the exact type FamilyInstance and
                        // for category id -2000023. Those that match join doorList and are handled
                        // exactly like the doors collected above.
                        var subElemenIds = family.GetSubComponentIds();
                        foreach (var eleId in subElemenIds)
                        {
                            var elem = document.GetElement(eleId);
                            if (elem != null)
                            {
                                if (elem.GetType() == typeof(FamilyInstance))
                                {
                                    if ((elem.Category != null) && (elem.Category.Id.IntegerValue == -2000023))
                                    {
                                        doorList.Add(elem);
                                    }
                                }
                            }
                        }
                    }
                }

                // The door stage size is taken after the window sub-components are added, so it
                // counts both sources.
                _progress.AddStage(StringConstants.MODEL_CREATION_STAGES_DOORS_HANDLING, doorList.Count);
                // Passes from doors are created before the compartments.
                // CreatePassesFromRevitRoomSeparators runs after CreateCompartmentsFromRevitRooms
                // has rebuilt _separatorsMap, and topology is defined last, once every object
                // exists.
                CreatePassesFromRevitDoors(document, doorList);
                CreateCompartmentsFromRevitRooms(document);
                CreateVentsV(document);
                CreateStairsFromRevitStairs(document);
                CreatePassesFromRevitRoomSeparators(document);
                DefineTopology(document);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Counts every SpatialElement in the document without the CanCalculateGeometry filter used
        /// later, so the stage total can exceed the number of compartments actually created.
        /// </summary>
        protected void InitializeRoomsHandlingStage(Document document)
        {
            int roomsCount;
            using (var collector = new FilteredElementCollector(document))
            {
                roomsCount = collector.OfClass(typeof(SpatialElement)).ToElements().Count;
            }

            _progress.AddStage(StringConstants.MODEL_CREATION_STAGES_ROOMS_HANDLING, roomsCount);
        }

        /// <summary>
        /// For each spatial element whose geometry can be calculated, this creates a GCompItem in
        /// gComps_ and, when its geometry is built, a Comp in comps_. The Comp is linked to the
        /// Revit element id and gets its own height-based comp type.
        /// </summary>
        protected void CreateCompartmentsFromRevitRooms(Document document)
        {
            var options = new SpatialElementBoundaryOptions();
            var calculator = new SpatialElementGeometryCalculator(document, options);
            var mappingService = ServiceProvider.Instance.GetService<MappingService>();
            // The map is cleared so that each call rebuilds the separator-to-room relations from
            // scratch.
            _separatorsMap.Clear();
            using (var collector = new FilteredElementCollector(document))
            {
                foreach (var speObj in collector.OfClass(typeof(SpatialElement)).ToElements())
                {
                    var spatialElement = (SpatialElement) speObj;
                    // Elements are skipped silently when geometry cannot be calculated, when the
                    // calculator returns null results, or when the results hold no solid.
                    if (!SpatialElementGeometryCalculator.CanCalculateGeometry(spatialElement))
                    {
                        continue;
                    }

                    var results = calculator.CalculateSpatialElementGeometry(spatialElement);
                    if (results == null)
                    {
                        continue;
                    }

                    var geometry = results.GetGeometry();
                    if (geometry == null)
                    {
                        continue;
                    }

                    // A missing comments parameter or a null string both give an empty comment.
                    // Line breaks are replaced by spaces so the comment stays on one line.
                    string comment = string.Empty;
                    var param = spatialElement.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS);
                    if (param != null)
                    {
                        comment = param.AsString();
                        if (comment == null)
                        {
                            comment = string.Empty;
                        }
                    }

                    comment = comment.Replace("\r\n", " ");
                    var el = GCompItem.Create();
                    el.Parent = gComps_;
                    el.Name = spatialElement.Name;
                    el.Comment = comment;
                    // The classifier id is looked up by the element's name first and by its
                    // comment only when the name gives a negative id. For example, if the name has
                    // no match but the comment maps to id 7, the GCompItem's comment becomes the
                    // properties string built for id 7 with "_" plus the code of id 7.
                    if (mappingService.IsValid())
                    {
                        var r = mappingService.GetClaccificatorCodeId(spatialElement.Name);
                        if (r < 0)
                        {
                            r = mappingService.GetClaccificatorCodeId(comment);
                        }

                        if (r < 0)
                        {
                            el.Comment = comment.Replace("\r\n", " ");
                        }
                        else
                        {
                            var code = mappingService.GetCode(r);
                            el.Comment = mappingService.GetPropertiesStringById(r, $"_{code}");
                        }
                    }

                    // Only an element whose geometry is created gets a number and a Comp. Both are
                    // numbered as Items.Count + 1, so they follow the order of successful
                    // creation.
                    var isCreated = el.CreateGeometry(document, results);
                    if (isCreated)
                    {
                        el.Number = gComps_.Items.Count + 1;
                        gComps_.Items.Add(el.Number, el);

                        var enumo = geometry.Faces.GetEnumerator();
                        while (enumo.MoveNext())
                        {
                            // get a face reference
                            var f = (Face) enumo.Current;
                            var subfaces = results.GetBoundaryFaceInfo(f);
                            foreach (var boundinfo in subfaces)
                            {
                                if (boundinfo.SubfaceType != SubfaceType.Side)
                                {
                                    continue;
                                }

                                var elWall = document.GetElement(boundinfo.SpatialBoundaryElement.HostElementId);

                                if (elWall == null)
                                {
                                    continue;
                                }

                                if (elWall.GetType() == typeof(Wall))
                                {
                                    var ints = ((Wall) elWall).FindInserts(true, true, true, true);
                                    var super = boundinfo.GetSpatialElementFace();
                                    var sub = boundinfo.GetSubface();
                                    var normal = f.ComputeNormal(UV.Zero);
                                    var thick = ((Wall) elWall).Width;
                                    var contourWall =
                                        GeometryCreationUtilities.CreateExtrusionGeometry(f.GetEdgesAsCurveLoops(),
                                            normal, thick);

                                    foreach (var objId in ints)
                                    {
                                        var insobj = document.GetElement(objId);
                                        if (insobj != null)
                                        {
                                            var opt = new Options();
                                            opt.IncludeNonVisibleObjects = true;
                                            var soli = new List<Solid>();
                                            if (insobj.GetType() == typeof(FamilyInstance))
                                            {
                                                if (insobj.Category != null && insobj.Category.Id.IntegerValue == -2000014)
                                                {
                                                    var objGeom = insobj.get_Geometry(opt);
                                                    if (objGeom != null)
                                                    {
                                                        foreach (var objGeomObk in objGeom)
                                                        {
                                                            if (objGeomObk.GetType() == typeof(Solid))
                                                            {
                                                                soli.Add((Solid) objGeomObk);
                                                            }
                                                            else if (objGeomObk.GetType() == typeof(GeometryInstance))
                                                            {
                                                                foreach (var solObj in
                                                                    ((GeometryInstance) objGeomObk).GetInstanceGeometry
                                                                    ())
                                                                {
                                                                    if (solObj.GetType() == typeof(Solid))
                                                                    {
                                                                        soli.Add((Solid) solObj);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else if (insobj.GetType() == typeof(Opening))
                                            {
                                                var gopen = insobj.get_Geometry(opt);
                                                if (gopen != null)
                                                {
                                                    foreach (var openingGeomObj in gopen)
                                                    {
                                                        if (openingGeomObj.GetType() == typeof(Solid))
                                                        {
                                                            soli.Add((Solid) openingGeomObj);
                                                        }
                                                        else if (openingGeomObj.GetType() == typeof(GeometryInstance))
                                                        {
                                                            foreach (var openingInstGeomObj in
                                                                ((GeometryInstance) openingGeomObj).GetInstanceGeometry())
                                                            {
                                                                if (openingInstGeomObj.GetType() == typeof(Solid))
                                                                {
                                                                    soli.Add((Solid) openingInstGeomObj);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            foreach (var insSolid in soli)
                                            {
                                                var dif = BooleanOperationsUtils.ExecuteBooleanOperation(contourWall,
                                                    insSolid, BooleanOperationsType.Intersect);
                                                if (dif != null)
                                                {
                                                    if (dif.SurfaceArea > 0)
                                                    {
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The compartment's height range comes from the Z values of the
                        // transformed bounding-box corners. For example, a box spanning Z 2 to 12
                        // gives ix = Meters(2) and length = Meters(10).
                        var box = geometry.GetBoundingBox();
                        var max = box.Transform.OfPoint(box.Max).Z;
                        var min = box.Transform.OfPoint(box.Min).Z;
                        var flength = max - min;
                        var length = UnitConverter.Meters(flength);
                        var ix = UnitConverter.Meters(min);
                        // Gets the comp type number for this elevation and height, using the wall
                        // border, custom wall and coefficient volume symbols.
                        var cnumb = CreateCompType(0, ix, length, BorderSymbol.BS_WALL, WallSymbol.WS_CUSTOM_WALL,
                            VolumeSymbol.VS_COEF);
                        var cell = Comp.Create();
                        cell.Parent = comps_;
                        cell.Name = el.Name;
                        cell.Comment = el.Comment;
                        cell.CompType = cnumb;
                        // The contour and every hole are copied into new lists, so later edits to
                        // the Comp's point lists do not change the GCompItem.
                        cell.Contour = new List<int>(el.Contour);
                        foreach (var floorHole in el.FloorHoles)
                        {
                            cell.FloorHoles.Add(new List<int>(floorHole));
                        }

                        foreach (var ceilingHole in el.CeilingHoles)
                        {
                            cell.CeilingHoles.Add(new List<int>(ceilingHole));
                        }

                        cell.Number = comps_.Items.Count + 1;
                        comps_.Items.Add(cell.Number, cell);
                        // Links the new Comp to the spatial element's integer id.
                        AddLink(cell, spatialElement.Id.IntegerValue);

                        // Each boundary element with category id -2000066 records this spatial
                        // element once in _separatorsMap. A separator bounding two rooms ends up
                        // with both ids.
                        foreach (var boundarySegments in spatialElement.GetBoundarySegments(options))
                        {
                            foreach (var boundarySegment in boundarySegments)
                            {
                                var element = document.GetElement(boundarySegment.ElementId);

                                var cv = boundarySegment.GetCurve();
                                var ep2 = cv.GetEndPoint(0);
                                var ep1 = cv.GetEndPoint(1);

                                if ((element != null) && (element.Category != null) &&
                                    (element.Category.Id.IntegerValue == -2000066))
                                {
                                    if (!_separatorsMap.ContainsKey(element.Id))
                                    {
                                        _separatorsMap.Add(element.Id, new List<ElementId>());
                                    }

                                    if (!_separatorsMap[element.Id].Contains(spatialElement.Id))
                                    {
                                        _separatorsMap[element.Id].Add(spatialElement.Id);
                                    }
                                }
                            }
                        }

                        // Properties are parsed from cell.Comment, which holds either the cleaned
                        // comment or the string produced by the mapping service.
                        ParseObjectProperties(cell);
                    }
                }
            }

            return;
        }

        #endregion
    }
}
