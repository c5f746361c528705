/*
 * Builds the passage topology of a fire-analysis model from a Revit document. Door frames become
 * door passes placed on the nearest floor level, and room separation lines become passable border
 * passes between the rooms they divide. Rooms, stair landings and stairs then take those passes,
 * stairs and vents into their loops. Everything is tied together through the link table: AddLink
 * records a Revit id against a created object, and GetLink(id).ObjectNum turns a Revit id back
 * into a key for comps_, passes_ or stairs_. The lookups in DefineTopology and in the separator
 * pass find nothing until passes_, comps_ and stairs_ already hold linked items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Alviria.Revit.Analysis;
using Alviria.Revit.Utils;
namespace Alviria.Revit.Ixnotec.FlatText
{
    /// <summary>
    /// Выгрузка только для ПТЛ-фаер
    /// </summary>
    public partial class IxnotecModel : IObjectBase
    {
        /// <summary>
        /// Turns each room separation line in _separatorsMap into passable border passes. For every
        /// room listed against the separator, it collects the room boundary segments that this
        /// separator produced. With one room, each segment becomes a pass of that room; with
        /// several rooms, only the curves two rooms share become passes of both.
        /// </summary>
        protected void CreatePassesFromRevitRoomSeparators(Document document)
        {
            // One default options object serves the boundary query of every room.
            var ops = new SpatialElementBoundaryOptions();
            foreach (var curMapItem in _separatorsMap)
            {
                var curMapItemKey = curMapItem.Key;
                var curMapItemValue = curMapItem.Value;
                // Ids that no longer resolve in the document give null and are skipped.
                var curSeparator = document.GetElement(curMapItemKey);
                if (curSeparator != null)
                {
                    if (curSeparator.Category != null)
                    {
                        if (curSeparator.Category.Id.IntegerValue == (int)BuiltInCategory.OST_RoomSeparationLines)
                        {
                            // Ends up as the lowest border height among the listed rooms, or null
                            // if none has a border type. For example, border heights 2.0 and 1.2
                            // leave 1.2.
                            double? dist = null;
                            _ = ((ModelCurve)curSeparator).GeometryCurve;
                            // Maps a room id to the segments of that room's boundary that lie on
                            // this separator.
                            Dictionary<ElementId, List<Curve>> secondPartDicts = new Dictionary<ElementId, List<Curve>>();
                            foreach (var it in curMapItemValue)
                            {
                                var elem = document.GetElement(it);
                                // With no link, -1 is used as a key that finds no comp, so the
                                // room is skipped.
                                Link link = GetLink(it.IntegerValue);
                                int num = -1;
                                if (link != null) num = link.ObjectNum;
                                Comp comp = null;
                                if (comps_.Items.ContainsKey(num)) comp = comps_.Items[num];

                                List<Curve> curArray = new List<Curve>();
                                if (comp != null)
                                {
                                    if (elem != null)
                                    {
                                        CompType compType = null;
                                        if (compTypes_.Items.ContainsKey(comp.CompType)) compType = compTypes_.Items[comp.CompType];
                                        if (compType != null)
                                        {
                                            BorderType borderType = null;
                                            if (borderTypes_.Items.ContainsKey(compType.BorderType)) borderType = borderTypes_.Items[compType.BorderType];
                                            if (borderType != null)
                                            {
                                                if (dist == null || dist.Value > borderType.Height)
                                                    dist = borderType.Height;
                                            }
                                        }

                                        // The element must be a SpatialElement, or this cast
                                        // throws. Only segments whose ElementId is this separator
                                        // are kept.
                                        foreach (var curveLoopEl in ((SpatialElement)elem).GetBoundarySegments(ops))
                                        {

                                            foreach (var segment in curveLoopEl)
                                            {
                                                var curveElemId = curSeparator.Id;
                                                if (segment.ElementId == curveElemId)
                                                {

                                                    curArray.Add(segment.GetCurve());
                                                }
                                            }
                                        }
                                        // A room id listed twice for one separator makes this Add
                                        // throw.
                                        secondPartDicts.Add(it, curArray);
                                    }
                                }

                            }
                            // The test counts the listed ids, not the rooms collected into
                            // secondPartDicts, so a listed room without a comp still selects the
                            // branch.
                            if (curMapItemValue.Count == 1)
                            {
                                foreach (var item in secondPartDicts)
                                {
                                    foreach (var segment in item.Value)
                                    {

                                        var points = new List<int>();
                                        {
                                            Pass pass = null;
                                            points.Add(AddPoint(segment.GetEndPoint(0)));
                                            points.Add(AddPoint(segment.GetEndPoint(1)));
                                            // An existing pass with the same two end points is
                                            // reused, so a contour reached again from another
                                            // separator or room does not make a second pass.
                                            var passNum = GetPassNumByContour(points);
                                            if (passes_.Items.ContainsKey(passNum)) pass = passes_.Items[passNum];
                                            else
                                            {
                                                pass = Pass.Create();
                                                pass.Parent = passes_;
                                                pass.Name = "";
                                                pass.Comment = "";
                                                // Used when no border height was found. A reused
                                                // pass keeps the height it was created with.
                                                double height = 1.5;
                                                if (dist != null) height = dist.Value;
                                                pass.PassType = AddPassType(0, PassTypeSymbol.PTS_ROOM_PASSABLE_BORDER, height, 0, 0, 0);
                                                pass.Contour = points;
                                                // Numbers follow insertion order: with 4 passes the
                                                // new one gets 5.
                                                pass.Number = passes_.Items.Count + 1;
                                                passes_.Items.Add(pass.Number, pass);
                                                // The link is added only when the pass is created,
                                                // so it points at the first separator that produced
                                                // this contour.
                                                AddLink(pass, curSeparator.Id.IntegerValue);
                                            }
                                            // The room's loops are extended with the pass whether
                                            // it was new or reused.
                                            Link link2 = GetLink(item.Key.IntegerValue);
                                            int num2 = -1;
                                            if (link2 != null) num2 = link2.ObjectNum;
                                            Comp comp2 = null;
                                            if (comps_.Items.ContainsKey(num2))
                                                comp2 = comps_.Items[num2];
                                            if (comp2 != null)
                                                comp2.extendLoops(pass);
                                        }
                                    }
                                }
                            }
                            else if (curMapItemValue.Count > 1)
                            {
                                // Holds, for each unordered pair of rooms, the curves both of
                                // their boundaries share on this separator.
                                Dictionary<Tuple<ElementId, ElementId>, List<Curve>> dictionary = new Dictionary<Tuple<ElementId, ElementId>, List<Curve>>();
                                foreach (var the in secondPartDicts)
                                {
                                    foreach (var the2 in secondPartDicts)
                                    {
                                        if (the2.Key != the.Key)
                                        {
                                            // Checking both key orders keeps each pair once. For
                                            // rooms A, B and C this gives only (A,B), (A,C) and
                                            // (B,C), because Tuple keys compare by value.
                                            if (!dictionary.ContainsKey(Tuple.Create(the.Key, the2.Key)))
                                            {
                                                if (!dictionary.ContainsKey(Tuple.Create(the2.Key, the.Key)))
                                                {
                                                    Tuple<ElementId, ElementId> tuple = Tuple.Create(the.Key, the2.Key);
                                                    dictionary.Add(tuple, new List<Curve>());
                                                    foreach (var curve1 in the.Value)
                                                    {
                                                        foreach (var curve2 in the2.Value)
                                                        {
                                                            // Only Equal, Subset and Superset results add a
                                                            // curve; any other result adds nothing for that pair
                                                            // of curves.
                                                            var c = curve1.Intersect(curve2);
                                                            if (c == SetComparisonResult.Equal)
                                                            {
                                                                // For an Equal result the shorter of the two curves
                                                                // is kept.
                                                                dictionary[tuple].Add(curve1.Length < curve2.Length ? curve1 : curve2);
                                                            }
                                                            else if (c == SetComparisonResult.Subset)
                                                            {
                                                                dictionary[tuple].Add(curve2);
                                                            }
                                                            else if (c == SetComparisonResult.Superset)
                                                            {

                                                                dictionary[tuple].Add(curve1);

                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // Each shared curve becomes one pass, found again by contour or
                                // created as in the single-room branch, and it is then added to
                                // the loops of both rooms of the pair.
                                foreach (var item in dictionary)
                                {
                                    foreach (var curve in item.Value)
                                    {
                                        Pass pass = null;
                                        var points = new List<int>();
                                        points.Add(AddPoint(curve.GetEndPoint(0)));
                                        points.Add(AddPoint(curve.GetEndPoint(1)));
                                        var passNum = GetPassNumByContour(points);
                                        if (passes_.Items.ContainsKey(passNum)) pass = passes_.Items[passNum];
                                        else
                                        {
                                            pass = Pass.Create();
                                            pass.Parent = passes_;
                                            pass.Name = "";
                                            pass.Comment = "";
                                            double height = 1.5;
                                            if (dist != null) height = dist.Value;
                                            pass.PassType = AddPassType(0, PassTypeSymbol.PTS_ROOM_PASSABLE_BORDER, height, 0, 0, 0);
                                            pass.Contour = points;
                                            pass.Number = passes_.Items.Count + 1;
                                            passes_.Items.Add(pass.Number, pass);
                                            AddLink(pass, curSeparator.Id.IntegerValue);
                                        }
                                        // Item1 and Item2 are the two rooms of the pair; each one
                                        // is resolved to its comp separately.
                                        Link link = GetLink(item.Key.Item1.IntegerValue);
                                        int num = -1;
                                        if (link != null) num = link.ObjectNum;
                                        Comp comp1 = null;
                                        if (comps_.Items.ContainsKey(num))
                                            comp1 = comps_.Items[num];
                                        if (comp1 != null)
                                            comp1.extendLoops(pass);
                                        link = GetLink(item.Key.Item2.IntegerValue);
                                        num = -1;
                                        if (link != null) num = link.ObjectNum;
                                        Comp comp2 = null;
                                        if (comps_.Items.ContainsKey(num))
                                            comp2 = comps_.Items[num];
                                        if (comp2 != null)
                                            comp2.extendLoops(pass);

                                    }

                                }
                            }

                        }
                    }
                }
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Runs InitializeVents and then adds each vent to every room on the vent's level.
        /// </summary>
        protected void CreateVentsV(Document document)
        {
            InitializeVents();
            // The rooms of the vent's level take its points into their loops, as DefineTopology does for the doors' passes.
            foreach (VentVItem vent in ventsV_.Items.Values)
                foreach (Comp comp in comps_.Items.Values)
                    if (comp.Contour.Count > 0 && Math.Abs(Points.Items[comp.Contour[0]].Z - Points.Items[vent.Contour[0]].Z) < 0.01)
                        comp.extendLoops(vent);
        }
        /// <summary>
        /// Joins the passes, rooms and stairs. Each door pass goes into the loops of the rooms and
        /// stair landings listed for it in _doorsMap. Each stair goes into the loops of the rooms
        /// listed for it in _runsMap. A door key or stair key that has no linked pass or stair
        /// skips its whole list.
        /// </summary>
        protected void DefineTopology(Document document)
        {
            foreach (var elems in _doorsMap)
            {
                Link link = GetLink(elems.Key.IntegerValue);
                int num = -1;
                if (link != null)
                    num = link.ObjectNum;
                Pass pass = null;
                if (passes_.Items.ContainsKey(num))
                    pass = passes_.Items[num];
                if (pass != null)
                {
                    foreach (ElementId elementId in elems.Value)
                    {
                        Element elem = document.GetElement(elementId);
                        if (elem != null)
                        {
                            // The type check is exact, so only elements whose runtime type is Room
                            // itself match.
                            Type type = typeof(Autodesk.Revit.DB.Architecture.Room);
                            if (elem.GetType() == type)
                            {

                                link = GetLink(elementId.IntegerValue);
                                num = -1;
                                if (link != null)
                                    num = link.ObjectNum;
                                Comp comp = null;
                                if (comps_.Items.ContainsKey(num))
                                    comp = comps_.Items[num];
                                if (comp != null)
                                    comp.extendLoops(pass);

                            }
                            // A landing resolves through the link table to a stair, and that stair
                            // takes the door pass.
                            Type type2 = typeof(Autodesk.Revit.DB.Architecture.StairsLanding);
                            if (elem.GetType() == type2)//Stair
                            {

                                link = GetLink(elementId.IntegerValue);
                                num = -1;
                                if (link != null) num = link.ObjectNum;
                                Stair stair = null;
                                if (stairs_.Items.ContainsKey(num)) stair = stairs_.Items[num];
                                if (stair != null) stair.extendLoops(pass);

                            }
                        }
                    }

                }
            }
            // _runsMap keys resolve to stairs and its values resolve to rooms; each room's loops
            // take the stair.
            foreach (var stairs in _runsMap)
            {
                Link link = GetLink(stairs.Key.IntegerValue);
                int num = -1;
                if (link != null) num = link.ObjectNum;
                Stair stair = null;
                if (stairs_.Items.ContainsKey(num)) stair = stairs_.Items[num];
                if (stair != null)
                {
                    foreach (ElementId elementId in stairs.Value)
                    {
                        link = GetLink(elementId.IntegerValue);
                        num = -1;
                        if (link != null) num = link.ObjectNum;
                        Comp comp = null;
                        if (comps_.Items.ContainsKey(num)) comp = comps_.Items[num];
                        if (comp != null)
                            comp.extendLoops(stair);

                    }
                }
            }
            GC.KeepAlive(this);
        }


        /// <summary>
        /// Creates one door pass per analytical door frame, set at the floor level nearest the
        /// frame's lowest point. It then builds one pass-data item and one pass case for each entry
        /// of cpassMap_. It does nothing unless the parent model's Representation is present and
        /// valid.
        /// </summary>
        protected bool InitializePasses()
        {
            if (parentModel_ != null && parentModel_.Representation != null && parentModel_.Representation.IsValidObject)
            {
                Document document = parentModel_.Representation.Document;




                foreach (FireAnalyticalModelDoorFrame doorFrame in parentModel_.GetAnalyticalDoorFrames())
                {
                    var elem = doorFrame.Representation;
                    var ops = new Options();

                    // Geometry comes from default options, and a frame with no geometry is skipped
                    // without a pass.
                    var geom = elem.get_Geometry(ops);
                    if (geom == null) continue;
                    // Stays at double.MaxValue when the frame has no Solid, so no level is within
                    // tolerance and the elevation falls back to 0.0.
                    double minElevation = double.MaxValue;
                    foreach (GeometryObject geometryObject in geom)
                    {
                        // Only objects whose exact type is Solid are read, so solids inside
                        // geometry instances are not visited.
                        if (geometryObject.GetType() == typeof(Solid))
                        {
                            foreach (Face face in ((Solid)geometryObject).Faces)
                            {
                                foreach (CurveLoop loop in face.GetEdgesAsCurveLoops())
                                {
                                    foreach (Curve curve in loop)
                                    {

                                        // Every vertex of a closed edge loop is the start point of
                                        // one of its curves, so checking start points alone covers
                                        // all vertices.
                                        if (minElevation > curve.GetEndPoint(0).Z)
                                        {
                                            minElevation = curve.GetEndPoint(0).Z;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Picks the Floor or FloorHelper level closest to minElevation, but only
                    // within half the door height. For example, with a door height of 2.1, a
                    // lowest Z of 3.05 and levels at 0 and 3.0, the differences are 3.05 and 0.05
                    // against a limit of 1.05, so the level at 3.0 is chosen.
                    AnalyticalModelLevel levelWhereCreate = null;
                    foreach (var it in parentModel_.GetAnalyticalLevelsMap())
                    {
                        if (it.Item2.AnalyticalType == AnalyticalModelLevelTypes.Floor || it.Item2.AnalyticalType == AnalyticalModelLevelTypes.FloorHelper)
                        {
                            if (levelWhereCreate == null)
                            {
                                double difference = Math.Abs(it.Item1 - minElevation);
                                if (difference < doorFrame.Height * 0.5)
                                    levelWhereCreate = it.Item2;
                            }
                            else
                            {
                                double difference1 = Math.Abs(it.Item1 - minElevation);
                                if (difference1 < doorFrame.Height * 0.5)
                                {
                                    // A candidate is measured by the tuple's first item, while the
                                    // current best is measured by its Elevation property.
                                    double difference2 = Math.Abs(levelWhereCreate.Elevation - minElevation);
                                    if (difference2 > (Math.Abs(it.Item1 - minElevation)))
                                        levelWhereCreate = it.Item2;
                                }

                            }
                        }
                    }

                    int style = CreateStyleByParentElementMaterial(doorFrame);

                    // The door height goes through UnitConverter.Meters here, while the border
                    // heights of the separator passes are used as they are.
                    int standart = AddPassType(style, PassTypeSymbol.PTS_DOOR, UnitConverter.Meters(doorFrame.Height), 0, 0, 0);
                    double elevation = 0.0;
                    if (levelWhereCreate != null)
                        elevation = levelWhereCreate.Elevation;
                    var pass = Pass.Create();
                    {
                        pass.Parent = passes_;
                        pass.Name = " ";
                        // Only CRLF pairs become spaces; a lone line feed is left in the comment.
                        pass.Comment = doorFrame.GetComment().Replace("\r\n", " ");
                        pass.PassType = standart;
                        // The pass is numbered, stored, parsed and linked only when InitGeometry
                        // succeeds; otherwise it is dropped without using a number.
                        if (pass.InitGeometry(doorFrame, elevation))
                        {

                            pass.Number = passes_.Items.Count + 1;
                            passes_.Items.Add(pass.Number, pass);
                            ParseObjectProperties(pass);
                            AddLink(pass, doorFrame.Id.IntegerValue);


                        }

                    }


                }
                // Each key of cpassMap_ is a pass case number, and its value is the list of pass
                // numbers that take part in that case; each pair yields one pass-data item with
                // OpenCoef 0.
                foreach (KeyValuePair<int, List<int>> dpass in cpassMap_)
                {
                    PassDataItem item = PassDataItem.Create();
                    item.Parent = passDatas_;
                    item.OpenCoef = 0.0;
                    item.PassCases.Add(dpass.Key);
                    item.Passes = dpass.Value;
                    item.Number = passDatas_.Items.Count + 1;
                    passDatas_.Items.Add(item.Number, item);
                    {
                        PassCaseItem value = PassCaseItem.Create();
                        value.Parent = passCases_;
                        value.Number = dpass.Key;
                        // The guard leaves an existing case of the same number in place, so only
                        // the first case with that number is stored.
                        if (!passCases_.Items.ContainsKey(value.Number)) passCases_.Items.Add(value.Number, value);
                    }

                }

                GC.KeepAlive(this);
                // The method returns false on this path as well as on the invalid-model path
                // below.
                return false;
            }
            GC.KeepAlive(this);
            return false;
        }

    }
}
