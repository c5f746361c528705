/*
 * Turns analytical window frames, stair runs, stair landings and railings from the parent
 * analytical model into flat-text items. Each method reads Revit geometry, registers coordinates
 * through AddPoint and appends a numbered item to its collection. It then links the item to its
 * source element id with AddLink and lets ParseObjectProperties fill in its properties.
 * Cross-references are resolved through GetLink and only find items already linked, so vents and
 * passes must exist before runs or landings are built, and runs must exist before landings.
 */
using Alviria.Revit.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public partial class IxnotecModel : IObjectBase
    {
        #region protected methods

        /// <summary>
        /// Returns false, adding nothing, when the parent model or its representation is missing or
        /// invalid. Otherwise it returns true, even when no frame yields a vent.
        /// </summary>
        protected bool InitializeVents()  
        {
            if (parentModel_ != null && parentModel_.Representation != null && parentModel_.Representation.IsValidObject)
            {
                var doc = parentModel_.Representation.Document;

                foreach (var analyticalWindowFrame in parentModel_.GetAnalyticalWindowFrames())
                {
                    var representation = analyticalWindowFrame.Representation;

                    var options = new Autodesk.Revit.DB.Options();
                    var geometry = representation.get_Geometry(options);

                    if (geometry != null)
                    {
                        // The lowest Z among the start points of all curves, on all faces of every
                        // Solid, is taken as the frame's bottom. Only objects whose exact type is
                        // Solid count, because GetType is compared directly.
                        double minPlaneZ = double.MaxValue;

                        foreach (var geomObject in geometry)
                        {
                            var geometryType = typeof(Autodesk.Revit.DB.Solid);

                            if (geomObject.GetType() == geometryType)
                            {
                                var solid = (Autodesk.Revit.DB.Solid)(Object)geomObject;
                                foreach (Autodesk.Revit.DB.Face face in solid.Faces) {

                                    foreach (var loop in face.GetEdgesAsCurveLoops())
                                    {
                                        foreach (var crv in loop)
                                        {
                                            if (minPlaneZ > crv.GetEndPoint(0).Z) {
                                                minPlaneZ = crv.GetEndPoint(0).Z;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Without any Solid curves there is no bottom height, so the frame is
                        // skipped entirely.
                        if (minPlaneZ == double.MaxValue)
                        {
                            continue;
                        }

                        // Only floor-type levels are considered. The first one is taken outright,
                        // and a later one replaces it only when its Item1 is at or below the
                        // bottom and closer to it than the current level's Elevation. Example with
                        // floors whose Item1 and Elevation are 0, 3 and 6 and a bottom of 4: 0 is
                        // taken first, 3 wins (distance 1 against 4), and 6 is ignored because it
                        // lies above.
                        Analysis.AnalyticalModelLevel lvl = null;
                        foreach (var item in parentModel_.GetAnalyticalLevelsMap())
                        {
                            if (item.Item2.AnalyticalType == Analysis.AnalyticalModelLevelTypes.ATLevel_floor)
                            {
                                if (lvl == null)
                                {
                                    lvl = item.Item2;
                                }
                                else if (minPlaneZ >= item.Item1)
                                {
                                    double diffPrevious = Math.Abs(lvl.Elevation - minPlaneZ);
                                    if (diffPrevious > Math.Abs(item.Item1 - minPlaneZ))
                                    {
                                        lvl = item.Item2;
                                    }
                                }
                            }
                        }

                        int ventCreateStyle = CreateStyleByParentElementMaterial(analyticalWindowFrame);

                        // A frame with an associated analytical window becomes a window hole; any
                        // other frame becomes a plain vent.
                        var holeType = analyticalWindowFrame.GetAssociatedAnalyticalWindow() != null ? VentHoleType.VHT_WINDOW : VentHoleType.VHT_VENT;

                        double ventLevelZ;

                        if (lvl != null) {
                            ventLevelZ = lvl.Elevation;
                        }
                        else {
                            // With no floor level found, heights are measured from Z = 0.
                            ventLevelZ = 0;
                        }

                        // The two vent-type parameters are the bottom's height above the chosen
                        // level and the frame height, both passed through UnitConverter.Meters.
                        // With bottom 4 and level 3, the first parameter is Meters(1).
                        List<double> ventParams = new List<double>();
                        ventParams.Add(Utils.UnitConverter.Meters(minPlaneZ - ventLevelZ));
                        ventParams.Add(Utils.UnitConverter.Meters(analyticalWindowFrame.Height));

                        // AddVentType returns the number of a vent type for this style, hole type,
                        // vertical-rectangle geometry and parameters, and the item refers to that
                        // type by number.
                        int ventType = AddVentType(ventCreateStyle, holeType, VentGeometryType.VGT_VERTICAL_RECTANGLE, 0, ventParams);

                        VentVItem ventItem = VentVItem.Create();
                        ventItem.Parent = ventsV_;
                        ventItem.Name = " ";
                        // Newlines in the comment become spaces so the comment stays on a single
                        // line.
                        ventItem.Comment = analyticalWindowFrame.GetComment().Replace(Environment.NewLine, " ");
                        ventItem.VentType = ventType;

                        // The item is numbered, stored, linked and parsed only when InitGeometry
                        // succeeds. Otherwise the item is dropped, while the vent type added above
                        // remains.
                        if (ventItem.InitGeometry(analyticalWindowFrame, ventLevelZ))
                        {
                            ventItem.Number = ventsV_.Items.Count + 1;
                            ventsV_.Items.Add(ventItem.Number, ventItem);
                            // The link lets later GetLink lookups by this frame's element id find
                            // the vent.
                            AddLink(ventItem, analyticalWindowFrame.Id.IntegerValue);
                            ParseObjectProperties(ventItem);
                        }
                    }
                }

                return true;
            }
            else
            {
                GC.KeepAlive(this);
                return false;
            }
        }

        /// <summary>
        /// Expects parentModel_ to be set. Builds an outline for each stair run from one side face,
        /// attaches linked vents and passes, and returns true in all cases.
        /// </summary>
        protected bool InitializeStairRuns()
        {
            // Each call appends a new fencing border type and a run stair type with tread size 0.2
            // that points to it. Every run stair created here uses this stair type.
            BorderType borderType = BorderType.Create();
            borderType.Type = BorderSymbol.BS_FLOOR_EDGE_FENCING;
            borderType.Elevation = 0;
            borderType.Height = 1;
            borderType.Thickness = 0;
            borderType.Parent = borderTypes_;
            borderType.Number = borderTypes_.Items.Count + 1;
            borderTypes_.Items.Add(borderType.Number, borderType);

            StairType stairType = StairType.Create();
            stairType.Parent = stairTypes_;
            stairType.Number = stairTypes_.Items.Count + 1;
            stairType.Style = 0;
            stairType.Type = StairTypeSymbol.STS_RUN;
            stairType.ParamsType = StairRunParamsType.SRPT_TREAD_SIZE;
            stairType.BorderType = borderType.Number;
            stairType.Params.Add(0.2);
            stairTypes_.Items.Add(stairType.Number, stairType);

            foreach (var analyticalStairRun in parentModel_.GetAnalyticalStairRuns())
            {
                var representation = analyticalStairRun.Representation;

                var options = new Autodesk.Revit.DB.Options();
                var geometry = representation.get_Geometry(options);

                if (geometry != null)
                {
                    List<int> points = new List<int>();

                    foreach (var geomObject in geometry)
                    {
                        var geometryType = typeof(Autodesk.Revit.DB.Solid);

                        if (geomObject.GetType() == geometryType)
                        {
                            var solid = (Autodesk.Revit.DB.Solid)(Object)geomObject;
                            foreach (Autodesk.Revit.DB.Face face in solid.Faces)
                            {
                                // The normal at UV (0,0) decides which face is used. Faces
                                // pointing straight up or down are skipped, and the first other
                                // face of each Solid supplies its first edge loop.
                                var normal = face.ComputeNormal(new Autodesk.Revit.DB.UV(0.0, 0.0)).Normalize();

                                if (!normal.IsAlmostEqualTo(Autodesk.Revit.DB.XYZ.BasisZ.Negate()) 
                                    && !normal.IsAlmostEqualTo(Autodesk.Revit.DB.XYZ.BasisZ))
                                {
                                    foreach (var loop in face.GetEdgesAsCurveLoops())
                                    {
                                        foreach (var crv in loop)
                                        {
                                            // Tessellated points become point numbers through
                                            // AddPoint. A number equal to the previous one is
                                            // skipped, which drops the shared point where one
                                            // curve ends and the next begins whenever AddPoint
                                            // returns the same number for it.
                                            foreach (var p in crv.Tessellate())
                                            {
                                                int point = AddPoint(p);
                                                if (points.Count > 0 && points[points.Count - 1] == point)
                                                {
                                                    continue;
                                                }

                                                points.Add(point);
                                            }
                                        }
                                        break; // one Loop only
                                    }
                                    break; // one face only
                                }
                            }
                        }
                    }

                    // A run with no collected points creates no stair.
                    if (points.Count > 0)
                    {
                        // A closing point that repeats the first is dropped, so [5, 6, 7, 8, 5]
                        // becomes [5, 6, 7, 8]. The Count > 1 check keeps a lone point.
                        if (points.Count > 1 && points[points.Count - 1] == points[0])
                        {
                            points.RemoveAt(points.Count - 1);
                        }

                        Stair stair = Stair.Create(stairType.Number, points);

                        stair.Parent = stairs_;
                        stair.Name = " ";
                        stair.Comment = analyticalStairRun.GetComment().Replace(Environment.NewLine, " ");
                        stair.Number = stairs_.Items.Count + 1;
                        stairs_.Items.Add(stair.Number, stair);
                        AddLink(stair, analyticalStairRun.Id.IntegerValue);

                        // Vents whose frames list this run among their related objects extend the
                        // stair's loops. A frame counts only if GetLink finds it as LOT_VENTV and
                        // its number is present in ventsV_.
                        foreach (var analyticalWindowFrame in parentModel_.GetAnalyticalWindowFrames()){
                            if (analyticalWindowFrame.GetRelatedObjects().Contains(analyticalStairRun.Id))
                            {
                                var itemLink = GetLink(analyticalWindowFrame.Id.IntegerValue);
                                if (itemLink != null && itemLink.Type == LinkObjectType.LOT_VENTV)
                                {
                                    if (ventsV_.Items.ContainsKey(itemLink.ObjectNum))
                                    {
                                        stair.extendLoops(ventsV_.Items[itemLink.ObjectNum]);
                                    }
                                }
                            }
                        }

                        // Same for door frames, which must be linked as LOT_PASS and are looked up
                        // in passes_.
                        foreach (var analyticalDoorFrame in parentModel_.GetAnalyticalDoorFrames()){
                            if (analyticalDoorFrame.GetRelatedObjects().Contains(analyticalStairRun.Id))
                            {
                                var itemLink = GetLink(analyticalDoorFrame.Id.IntegerValue);
                                if (itemLink != null && itemLink.Type == LinkObjectType.LOT_PASS)
                                {
                                    if (passes_.Items.ContainsKey(itemLink.ObjectNum))
                                    {
                                        stair.extendLoops(passes_.Items[itemLink.ObjectNum]);
                                    }
                                }
                            }
                        }

                        ParseObjectProperties(stair);
                    }
                }
            }

            return true;
        }
        
        /// <summary>
        /// Works like InitializeStairRuns but for landings: it uses a landing stair type with no
        /// parameters and also joins each landing to its related runs.
        /// </summary>
        protected bool InitializeStairLandings()
        {
            BorderType borderType = BorderType.Create();
            borderType.Type = BorderSymbol.BS_FLOOR_EDGE_FENCING;
            borderType.Elevation = 0;
            borderType.Height = 1;
            borderType.Thickness = 0;
            borderType.Parent = borderTypes_;
            borderType.Number = borderTypes_.Items.Count + 1;
            borderTypes_.Items.Add(borderType.Number, borderType);

            StairType stairType = StairType.Create();
            stairType.Parent = stairTypes_;
            stairType.Number = stairTypes_.Items.Count + 1;
            stairType.Style = 0;
            stairType.Type = StairTypeSymbol.STS_LANDING;
            stairType.BorderType = borderType.Number;
            stairTypes_.Items.Add(stairType.Number, stairType);

            foreach (var analyticalStairLanding in parentModel_.GetAnalyticalStairLandings())
            {
                var representation = analyticalStairLanding.Representation;

                var options = new Autodesk.Revit.DB.Options();
                var geometry = representation.get_Geometry(options);

                if (geometry != null)
                {
                    // find parent
                    Autodesk.Revit.DB.Architecture.StairsLanding parentLanding = null;
                    Autodesk.Revit.DB.Architecture.Stairs parentStairs = null;
                    // The parent element counts only when its exact type is StairsLanding. Its
                    // Stairs are then used below to match runs of the same staircase.
                    if (analyticalStairLanding.ParentId != Autodesk.Revit.DB.ElementId.InvalidElementId)
                    {
                        var doc = parentModel_.Representation.Document;
                        var parent = doc.GetElement(analyticalStairLanding.ParentId);
                        if (parent != null)
                        {
                            var type = typeof(Autodesk.Revit.DB.Architecture.StairsLanding);
                            if (parent.GetType() == type){
                                parentLanding = (Autodesk.Revit.DB.Architecture.StairsLanding)parent;
                                parentStairs = parentLanding.GetStairs(); // find stairs
                            }
                        }
                    }

                    List<int> points = new List<int>();

                    foreach (var geomObject in geometry)
                    {
                        var geometryType = typeof(Autodesk.Revit.DB.Solid);

                        if (geomObject.GetType() == geometryType)
                        {
                            var solid = (Autodesk.Revit.DB.Solid)(Object)geomObject;
                            // Unlike runs, faces get no normal test: the first face of each Solid
                            // and that face's first loop give the outline, whatever its
                            // orientation.
                            foreach (Autodesk.Revit.DB.Face face in solid.Faces)
                            {
                                foreach (var loop in face.GetEdgesAsCurveLoops())
                                {
                                    foreach (var crv in loop)
                                    {
                                        foreach (var p in crv.Tessellate())
                                        {
                                            int point = AddPoint(p);
                                            if (points.Count > 0 && points[points.Count - 1] == point)
                                            {
                                                continue;
                                            }

                                            points.Add(point);
                                        }
                                    }
                                    break; // one Loop only
                                }
                                break; // top side only
                            }
                        }
                    }

                    if (points.Count > 0)
                    {
                        if (points.Count > 1 && points[points.Count - 1] == points[0])
                        {
                            points.RemoveAt(points.Count - 1);
                        }

                        Stair stair = Stair.Create(stairType.Number, points);

                        stair.Parent = stairs_;
                        stair.Name = " ";
                        stair.Comment = analyticalStairLanding.GetComment().Replace(Environment.NewLine, " ");
                        stair.Number = stairs_.Items.Count + 1;
                        stairs_.Items.Add(stair.Number, stair);
                        AddLink(stair, analyticalStairLanding.Id.IntegerValue);

                        // A run is joined when it lists this landing among its related objects, or
                        // when both have parent Stairs with the same Id; any other run is skipped.
                        // The run's stair is found through its LOT_STAIR link, so
                        // InitializeStairRuns must have run before this.
                        foreach (var analyticalStairRun in parentModel_.GetAnalyticalStairRuns())
                        {
                            // find parent
                            Autodesk.Revit.DB.Architecture.Stairs parentRunStairs = null;
                            if (analyticalStairRun.ParentId != Autodesk.Revit.DB.ElementId.InvalidElementId)
                            {
                                var doc = parentModel_.Representation.Document;
                                var parent = doc.GetElement(analyticalStairRun.ParentId);
                                if (parent != null)
                                {
                                    // The run's parent counts only when its exact type is
                                    // StairsRun.
                                    var type = typeof(Autodesk.Revit.DB.Architecture.StairsRun);
                                    if (parent.GetType() == type)
                                    {
                                        var parentRun = (Autodesk.Revit.DB.Architecture.StairsRun)parent;
                                        parentRunStairs = parentRun.GetStairs();
                                    }
                                }
                            }

                            if (analyticalStairRun.GetRelatedObjects().Contains(analyticalStairLanding.Id))
                            {
                                // hand only
                            }
                            else if (parentRunStairs != null && parentStairs != null && parentRunStairs.Id == parentStairs.Id)
                            {
                                // automatic, from parent
                            }
                            else
                            {
                                continue; // no link
                            }

                            var itemLink = GetLink(analyticalStairRun.Id.IntegerValue);

                            if (itemLink != null && itemLink.Type == LinkObjectType.LOT_STAIR)
                            {
                                if (stairs_.Items.ContainsKey(itemLink.ObjectNum))
                                {
                                    stair.extendLoops(stairs_.Items[itemLink.ObjectNum]);
                                }
                            }
                        }

                        // Vents and passes are attached the same way as for runs.
                        foreach (var analyticalWindowFrame in parentModel_.GetAnalyticalWindowFrames())
                        {
                            if (analyticalWindowFrame.GetRelatedObjects().Contains(analyticalStairLanding.Id))
                            {
                                var itemLink = GetLink(analyticalWindowFrame.Id.IntegerValue);
                                if (itemLink != null && itemLink.Type == LinkObjectType.LOT_VENTV)
                                {
                                    if (ventsV_.Items.ContainsKey(itemLink.ObjectNum))
                                    {
                                        stair.extendLoops(ventsV_.Items[itemLink.ObjectNum]);
                                    }
                                }
                            }
                        }

                        foreach (var analyticalDoorFrame in parentModel_.GetAnalyticalDoorFrames())
                        {
                            if (analyticalDoorFrame.GetRelatedObjects().Contains(analyticalStairLanding.Id))
                            {
                                var itemLink = GetLink(analyticalDoorFrame.Id.IntegerValue);
                                if (itemLink != null && itemLink.Type == LinkObjectType.LOT_PASS)
                                {
                                    if (passes_.Items.ContainsKey(itemLink.ObjectNum))
                                    {
                                        stair.extendLoops(passes_.Items[itemLink.ObjectNum]);
                                    }
                                }
                            }
                        }

                        ParseObjectProperties(stair);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds one railing per analytical railing from its Path rather than from faces; the
        /// geometry only has to be non-null.
        /// </summary>
        protected bool InitializeRailings()
        {
            // Each call appends its own fencing border type, which all railings made here share.
            BorderType borderType = BorderType.Create();
            borderType.Type = BorderSymbol.BS_FLOOR_EDGE_FENCING;
            borderType.Elevation = 0;
            borderType.Height = 1;
            borderType.Thickness = 0;
            borderType.Parent = borderTypes_;
            borderType.Number = borderTypes_.Items.Count + 1;
            borderTypes_.Items.Add(borderType.Number, borderType);

            foreach (var analyticalRailing in parentModel_.GetAnalyticalRailings())
            {
                var representation = analyticalRailing.Representation;

                var options = new Autodesk.Revit.DB.Options();
                var geometry = representation.get_Geometry(options);

                if (geometry != null)
                {
                    List<int> points = new List<int>();

                    // Consecutive equal point numbers are skipped, but no closing point is
                    // removed, so a path that returns to its start keeps both ends.
                    foreach (var p in analyticalRailing.Path)
                    {
                        int point = AddPoint(p);
                        if (points.Count > 0 && points[points.Count - 1] == point)
                        {
                            continue;
                        }

                        points.Add(point);
                    }

                    // Railings get no stair type and no loop extensions; they are stored, linked
                    // and parsed directly.
                    if (points.Count > 0)
                    {
                        Railing railing = Railing.Create();
                        railing.BorderType = borderType.Number;
                        railing.Points = points;
                        railing.Parent = railings_;
                        railing.Name = " ";
                        railing.Comment = analyticalRailing.GetComment().Replace(Environment.NewLine, " ");
                        railing.Number = railings_.Items.Count + 1;
                        railings_.Items.Add(railing.Number, railing);
                        AddLink(railing, analyticalRailing.Id.IntegerValue);

                        ParseObjectProperties(railing);
                    }
                }
            }

            return true;
        }

        #endregion
    }
}
