/*
 * Turns Revit doors and stairs into model passes and stairs. InitializeDoorsHandlingStage counts
 * the doors visible in the active view, plus door subcomponents nested in visible windows, and
 * registers a progress stage of that size. CreatePassesFromRevitDoors records, for each given
 * door, the rooms on both sides and the elements its bounding box touches in _doorsMap, builds a
 * contour of point indices from its analytical frame, and reuses or creates a Pass for that
 * contour. CreateStairsFromRevitStairs clears _runsMap, creates Stair objects for the runs and
 * landings of multistory and standalone stairs, maps each standalone run to a room, and extends
 * landings with the runs that start at them.
 */
using Autodesk.Revit.DB;
using Alviria.Revit.Analysis;
using Alviria.Revit.Services;
using Alviria.Revit.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.DB.Architecture;
using Level = Autodesk.Revit.DB.Level;
using Room = Autodesk.Revit.DB.Architecture.Room;

namespace Alviria.Revit.Ixnotec.FlatText
{

    public partial class IxnotecModel : IObjectBase
    {
        /// <summary>
        /// Only the final count leaves this method: the combined door list stays local and sizes
        /// the progress stage. Both collectors take the active view's id, so doors and windows not
        /// visible in that view are not counted.
        /// </summary>
        protected void InitializeDoorsHandlingStage(Document document)
        {
            FilteredElementCollector filteredElementCollector1 = new FilteredElementCollector(document, document.ActiveView.Id);
            IList<Autodesk.Revit.DB.Element> elementList;
            // ToElements builds the list before the collector is disposed at the end of the using
            // statement, so elementList stays usable afterwards and can be appended to below.
            using (FilteredElementCollector elementCollector = filteredElementCollector1.WhereElementIsNotElementType().OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_Doors))
                elementList = elementCollector.ToElements();
            FilteredElementCollector filteredElementCollector2 = new FilteredElementCollector(document, document.ActiveView.Id);
            IEnumerator<Autodesk.Revit.DB.Element> enumerator1;
            // The enumerator comes from the list that ToElements already built, so it keeps
            // working after the collector is disposed. It is disposed in the finally block below.
            using (FilteredElementCollector elementCollector = filteredElementCollector2.WhereElementIsNotElementType().OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_Windows))
                enumerator1 = elementCollector.ToElements().GetEnumerator();
            try
            {
                while (enumerator1.MoveNext())
                {
                    FamilyInstance current = (FamilyInstance)enumerator1.Current;
                    // Subcomponents are the nested family instances of a window. Some of them can
                    // be doors that the view's door collector above does not return.
                    IEnumerator<ElementId> enumerator2 = current.GetSubComponentIds().GetEnumerator();
                    try
                    {
                        while (enumerator2.MoveNext())
                        {
                            ElementId current1 = enumerator2.Current;
                            Autodesk.Revit.DB.Element element = document.GetElement(current1);
                            // The exact type comparison rejects any subclass of FamilyInstance.
                            // The category check keeps only nested doors, so nested panels or
                            // frames of other categories are ignored.
                            if (element != null && element.GetType() == typeof(FamilyInstance) && element.Category != null && element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors)
                                elementList.Add(element);
                        }
                    }
                    finally
                    {
                        enumerator2.Dispose();
                    }
                }
            }
            finally
            {
                enumerator1.Dispose();
            }
            // The stage size is the number of directly visible doors plus doors nested in visible
            // windows.
            _progress.AddStage(StringConstants.MODEL_CREATION_STAGES_DOORS_HANDLING, elementList.Count);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Each element of doors is cast to FamilyInstance, so the list must hold only family
        /// instances. _doorsMap is cleared first, so after the call it describes only the doors
        /// passed in. A door whose contour matches an existing pass reuses that pass instead of
        /// adding a new one.
        /// </summary>
        protected void CreatePassesFromRevitDoors(Document document, IList<Autodesk.Revit.DB.Element> doors)
        {
            _doorsMap.Clear();
            MappingService service = ServiceProvider.Instance.GetService<MappingService>();
            foreach (Autodesk.Revit.DB.Element door in doors)
            {
                FamilyInstance current = (FamilyInstance)door;
                // These properties give the rooms in the project's last phase and are null where
                // the door has no room on that side. The phase loop below fills in whichever side
                // is missing.
                Room room1 = current.FromRoom;
                Room room2 = current.ToRoom;
                // Phases are scanned in document order, and only phases where the door is New or
                // Existing are used to fill in a missing room. The loop stops once both rooms are
                // known. For example, a door with ToRoom set but FromRoom null keeps checking
                // phases for a from-room and ends with room1 null if none has one.
                System.Collections.IEnumerator enumerator = document.Phases.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        Phase current1 = (Phase)enumerator.Current;
                        ElementOnPhaseStatus phaseStatus = current.GetPhaseStatus(current1.Id);
                        if (phaseStatus == ElementOnPhaseStatus.New || phaseStatus == ElementOnPhaseStatus.Existing)
                        {
                            if (room1 == null)
                                room1 = current.get_FromRoom(current1);
                            if (room2 == null)
                            {
                                room2 = current.get_ToRoom(current1);
                                if (room2 == null)
                                    continue;
                            }
                            if (room1 != null)
                                break;
                        }
                    }
                }
                finally
                {
                    // The non-generic enumerator is disposed only when it implements IDisposable.
                    if (enumerator is IDisposable disposable)
                        disposable.Dispose();
                }
                // A key is created even when neither room was found, so every processed door gets
                // an entry. A door listed twice appends its ids to the same entry again.
                if (!_doorsMap.ContainsKey(current.Id))
                    _doorsMap.Add(current.Id, new List<ElementId>());
                if (room1 != null)
                    _doorsMap[current.Id].Add(room1.Id);
                if (room2 != null)
                    _doorsMap[current.Id].Add(room2.Id);
                // The door's bounding box in the active view becomes an outline. Every element in
                // that view whose box intersects it is appended after the room ids, and this can
                // include the door itself.
                BoundingBoxXYZ boundingBoxXyz = current.get_BoundingBox(document.ActiveView);
                BoundingBoxIntersectsFilter filter = new BoundingBoxIntersectsFilter(new Outline(boundingBoxXyz.Min, boundingBoxXyz.Max));
                using (FilteredElementCollector elementCollector = new FilteredElementCollector(document, document.ActiveView.Id))
                {
                    ICollection<ElementId> elementIds = elementCollector.WherePasses(filter).ToElementIds();
                    if (elementIds.Count > 0)
                        _doorsMap[current.Id].AddRange(elementIds);
                }
                // The height comes from the door's type, not from the instance. It is converted to
                // meters only when it is positive, so a zero, negative or missing height leaves
                // nullable empty.
                Parameter doorHeight = document.GetElement(current.GetTypeId())?.get_Parameter(BuiltInParameter.DOOR_HEIGHT);
                double? nullable = doorHeight != null && doorHeight.AsDouble() > 0 ? UnitConverter.Meters(doorHeight.AsDouble()) : new double?();
                List<int> list1 = new List<int>();
                List<GeometryObject> list = Alviria.Revit.Analysis.AnalyticalDoorFrame.CreateAnalyticalGeometry2(current, 200);
                string str = string.Empty;
                // A missing parameter or a null string both give an empty comment. Line breaks
                // become spaces so the comment stays on one line.
                Parameter parameter = current.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS);
                if (parameter != null)
                {
                    str = parameter.AsString();
                    if (str == null)
                        str = string.Empty;
                }
                string comment = str.Replace("\r\n", " ");
                // The contour is built from the downward face of each Solid in the analytical
                // geometry. For each solid, only the first face whose normal is -Z is used, and
                // the start point of every edge in its loops is stored through AddPoint. For
                // example, a rectangular bottom face gives four indices, and an index AddPoint
                // returns twice is kept only once, in first-seen order.
                if (list.Count > 0)
                {
                    foreach (GeometryObject geometryObject in list)
                    {
                        if (geometryObject.GetType() == typeof(Solid))
                        {
                            foreach (Face face in ((Solid)geometryObject).Faces)
                            {
                                // The normal is taken at parameter (0,0), which for a planar face
                                // is its normal everywhere. IsAlmostEqualTo allows for small
                                // floating-point differences.
                                if (face.ComputeNormal(UV.Zero).IsAlmostEqualTo(XYZ.BasisZ.Negate()))
                                {
                                    foreach (CurveLoop curveLoop in face.GetEdgesAsCurveLoops())
                                    {
                                        foreach (Curve curve in curveLoop)
                                        {
                                            int num = this.AddPoint(curve.GetEndPoint(0));
                                            if (!list1.Contains(num))
                                                list1.Add(num);
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
                // If GetPassNumByContour returns a number already stored in passes_, the door
                // shares that pass. In that case the comment, type, contour and link setup below
                // is skipped, and only ParseObjectProperties runs.
                int passNumByContour = this.GetPassNumByContour(list1);
                Pass pass = null;
                if (passes_.Items.ContainsKey(passNumByContour))
                {
                    pass = passes_.Items[passNumByContour];
                }
                else
                {
                    // Name stays empty, and Comment starts as the door's comment. The classifier
                    // step below can replace it.
                    pass = Pass.Create();
                    pass.Parent = this.passes_;
                    pass.Name = "";
                    pass.Comment = comment;

                    // The classifier is looked up first by the door's Name and then by its
                    // comment, and a negative id means no match. On a match, the comment is
                    // replaced by that entry's property string, with an underscore put in front of
                    // the code passed in; for code "A1" that argument is "_A1". If the service is
                    // not valid, the door comment is kept.
                    if (service.IsValid())
                    {
                        int num = service.GetClaccificatorCodeId(current.Name);
                        if (num < 0)
                            num = service.GetClaccificatorCodeId(comment);
                        if (num < 0)
                        {
                            // On no match the comment keeps the door's text. It already has its
                            // line breaks turned into spaces.
                            pass.Comment = comment.Replace("\r\n", " ");
                        }
                        else
                        {
                            string code = service.GetCode(num);
                            pass.Comment = service.GetPropertiesStringById(num, string.Format("_{0}", code));
                        }
                    }
                    // The converted door height is used when there is one; otherwise the value
                    // falls back to 2.0.
                    double? clearWidth;
                    if (nullable.HasValue)
                    {
                        clearWidth = nullable;
                    }
                    else
                    {
                        clearWidth = 2.0;
                    }

                    // The pass type is a door pass type, with the value above as the third
                    // argument and zeros for the rest.
                    pass.PassType = AddPassType(0, PassTypeSymbol.PTS_DOOR, clearWidth.Value, 0.0, 0.0, 0);
                    pass.Contour = list1;
                    // A new pass gets the number Count + 1 and is stored under that key. This
                    // number is unique only while the existing keys are 1 through Count, because
                    // SortedDictionary.Add throws on a key that is already present. For example,
                    // with passes 1 to 3 stored, the new pass becomes 4.
                    pass.Number = this.passes_.Items.Count + 1;
                    SortedDictionary<int,Pass> items = this.passes_.Items;
                    int number = pass.Number;
                    items.Add(number,pass);
                    // The link ties the new pass to the door's integer element id. A door that
                    // reuses an existing pass gets no link here.
                    AddLink(pass, current.Id.IntegerValue);
                }
                // This runs for both new and reused passes, so a pass shared by several doors is
                // parsed once for each of them.
                ParseObjectProperties(pass);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Multistory stairs are handled first and standalone stairs second, and both collectors
        /// cover the whole document, not just the active view. Only standalone stairs get room
        /// mapping in _runsMap and the landing-to-run loop extension. _runsMap is cleared at the
        /// start, so it holds only this call's runs.
        /// </summary>
        protected void CreateStairsFromRevitStairs(Document document)
        {
            _runsMap.Clear();
            using (FilteredElementCollector elementCollector1 = new FilteredElementCollector(document))
            {
                IEnumerator<Autodesk.Revit.DB.Element> enumerator1;
                using (FilteredElementCollector elementCollector2 = elementCollector1.WhereElementIsNotElementType().OfClass(typeof(MultistoryStairs)))
                    enumerator1 = elementCollector2.ToElements().GetEnumerator();
                try
                {
                    while (enumerator1.MoveNext())
                    {
                        MultistoryStairs current = (MultistoryStairs)enumerator1.Current;
                        // Only connected ids that resolve to a Level are used, and
                        // GetStairsOnLevel can return null for a level, which is checked.
                        IEnumerator<ElementId> enumerator2 = current.GetAllConnectedLevels().GetEnumerator();
                        try
                        {
                            while (enumerator2.MoveNext())
                            {
                                ElementId current1 = enumerator2.Current;
                                if (document.GetElement(current1) is Autodesk.Revit.DB.Level)
                                {
                                    Autodesk.Revit.DB.Architecture.Stairs stairsOnLevel = current.GetStairsOnLevel(current1);
                                    if (stairsOnLevel != null)
                                    {
                                        // Runs are gathered before landings, and ids that do not
                                        // resolve to an element are skipped. Each element then
                                        // becomes a Stair by its kind, and any other kind is
                                        // ignored. A Stair is linked only when Create returns one.
                                        List<Autodesk.Revit.DB.Element> list = new List<Autodesk.Revit.DB.Element>();
                                        IEnumerator<ElementId> enumerator3 = stairsOnLevel.GetStairsRuns().GetEnumerator();
                                        try
                                        {
                                            while (enumerator3.MoveNext())
                                            {
                                                ElementId current2 = enumerator3.Current;
                                                Autodesk.Revit.DB.Element element = document.GetElement(current2);
                                                if (element != null)
                                                    list.Add(element);
                                            }
                                        }
                                        finally
                                        {
                                            enumerator3.Dispose();
                                        }
                                        IEnumerator<ElementId> enumerator4 = stairsOnLevel.GetStairsLandings().GetEnumerator();
                                        try
                                        {
                                            while (enumerator4.MoveNext())
                                            {
                                                ElementId current2 = enumerator4.Current;
                                                Autodesk.Revit.DB.Element element = document.GetElement(current2);
                                                if (element != null)
                                                    list.Add(element);
                                            }
                                        }
                                        finally
                                        {
                                            enumerator4.Dispose();
                                        }
                                        foreach (Autodesk.Revit.DB.Element element in list)
                                        {
                                            if (Common.IsInstance(element, typeof(StairsRun)))
                                            {
                                                Stair stair = Stair.Create((StairsRun)element, this);
                                                if (stair != null)
                                                    AddLink(stair, element.Id.IntegerValue);
                                            }
                                            else if (Common.IsInstance(element, typeof(StairsLanding)))
                                            {
                                                Stair stair = Stair.Create((StairsLanding)element, this);
                                                if (stair != null)
                                                    AddLink(stair, element.Id.IntegerValue);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        finally
                        {
                            enumerator2.Dispose();
                        }
                    }
                }
                finally
                {
                    enumerator1.Dispose();
                }
            }
            IList<Autodesk.Revit.DB.Element> elementList;
            using (FilteredElementCollector elementCollector = new FilteredElementCollector(document))
                elementList = elementCollector.WhereElementIsNotElementType().OfCategory(BuiltInCategory.OST_Stairs).ToElements();
            IEnumerator<Autodesk.Revit.DB.Element> enumerator5 = elementList.GetEnumerator();
            try
            {
                while (enumerator5.MoveNext())
                {
                    Autodesk.Revit.DB.Element current = enumerator5.Current;
                    if (Common.IsInstance(current, typeof(Autodesk.Revit.DB.Architecture.Stairs)))
                    {
                        Autodesk.Revit.DB.Architecture.Stairs stairs = (Autodesk.Revit.DB.Architecture.Stairs)current;
                        // Members of multistory stairs were already handled in the first part, so
                        // only stairs with an invalid MultistoryStairsId are processed here. This
                        // keeps their runs from being created twice.
                        if (!(stairs.MultistoryStairsId != ElementId.InvalidElementId))
                        {
                            // For each run, keyed by its Stair.Number, this holds the ids
                            // connected at the run's start (ET_RunStart). The landing loop below
                            // uses it to find which runs begin at a landing.
                            Dictionary<int, List<ElementId>> dictionary = new Dictionary<int, List<ElementId>>();
                            IEnumerator<ElementId> enumerator2 = stairs.GetStairsRuns().GetEnumerator();
                            try
                            {
                                while (enumerator2.MoveNext())
                                {
                                    ElementId current2 = enumerator2.Current;
                                    Autodesk.Revit.DB.Element element = document.GetElement(current2);
                                    if (element != null)
                                    {
                                        // Every id from GetStairsRuns is expected to resolve to a
                                        // StairsRun, because the cast has no type check.
                                        StairsRun stairsRun = (StairsRun)element;
                                        Stair stair = Stair.Create(stairsRun, this);
                                        if (stair != null)
                                        {
                                            AddLink(stair, element.Id.IntegerValue);
                                            IEnumerator<StairsComponentConnection> enumerator3 = stairsRun.GetConnections().GetEnumerator();
                                            try
                                            {
                                                while (enumerator3.MoveNext())
                                                {
                                                    StairsComponentConnection current1 = enumerator3.Current;
                                                    if (current1.ConnectionType == StairsComponentConnectionEndType.ET_RunStart)
                                                    {
                                                        if (!dictionary.ContainsKey(stair.Number))
                                                            dictionary.Add(stair.Number, new List<ElementId>());
                                                        dictionary[stair.Number].Add(current1.ElementId);
                                                    }
                                                }
                                            }
                                            finally
                                            {
                                                enumerator3.Dispose();
                                            }
                                            // The run's outline corners are rebuilt from its point
                                            // indices through points_, and any index not found in
                                            // points_ is skipped.
                                            List<XYZ> xyzList2 = new List<XYZ>();
                                            using (List<int>.Enumerator enumerator6 = stair.Points.GetEnumerator())
                                            {
                                                while (enumerator6.MoveNext())
                                                {
                                                    int current1 = enumerator6.Current;
                                                    if (points_.Items.ContainsKey(current1))
                                                        xyzList2.Add(points_.Items[current1].ToRevitObject());
                                                }
                                            }
                                            // The sample list starts with the corners, and then
                                            // four points are added along each edge at 20%, 40%,
                                            // 60% and 80% of its length, including the closing
                                            // edge from the last corner back to the first. For
                                            // example, four corners give 4 + 4 × 4 = 20 sample
                                            // points to test against rooms.
                                            List<XYZ> xyzList3 = new List<XYZ>(xyzList2);
                                            int index = 0;
                                            while (index < xyzList2.Count)
                                            {
                                                XYZ xyz;
                                                if (index == xyzList2.Count - 1)
                                                {
                                                    xyz = xyzList2[0];
                                                }
                                                else
                                                {
                                                    xyz = xyzList2[index + 1];
                                                }
                                                Line line = Line.CreateBound(xyzList2[index], xyz);
                                                for (double index1 = 0.2; index1 < 1.0; index1 = index1 + 0.2)
                                                    xyzList3.Add(line.Evaluate(index1, true));
                                                index = index + 1;
                                            }
                                            // Every spatial element in the document is checked
                                            // again for each run, but only objects whose exact
                                            // type is Room are used. On the first sample point
                                            // found inside a room, that room is recorded under the
                                            // run id and both loops stop. So each run is mapped to
                                            // at most one room, the first one in collector order
                                            // that contains a sample.
                                            using (FilteredElementCollector elementCollector = new FilteredElementCollector(document))
                                            {
                                                IEnumerator<Autodesk.Revit.DB.Element> enumerator7 = elementCollector.OfClass(typeof(SpatialElement)).ToElements().GetEnumerator();
                                                try
                                                {
                                                    while (enumerator7.MoveNext())
                                                    {
                                                        Autodesk.Revit.DB.SpatialElement current1 = (Autodesk.Revit.DB.SpatialElement)enumerator7.Current;
                                                        if (current1.GetType() == typeof(Autodesk.Revit.DB.Architecture.Room))
                                                        {
                                                            bool flag = false;
                                                            Autodesk.Revit.DB.Architecture.Room room = (Autodesk.Revit.DB.Architecture.Room)current1;
                                                            foreach (XYZ point in xyzList3)
                                                            {
                                                                if (room.IsPointInRoom(point))
                                                                {
                                                                    if (!_runsMap.ContainsKey(current2))
                                                                        _runsMap.Add(current2, 
                                                                        new List<ElementId>());
                                                                    if (!_runsMap[current2].Contains(room.Id))
                                                                        _runsMap[current2].Add(room.Id);
                                                                    flag = true;
                                                                    break;
                                                                }
                                                            }
                                                            if (flag)
                                                                break;
                                                        }
                                                    }
                                                }
                                                finally
                                                {
                                                    enumerator7.Dispose();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                enumerator2.Dispose();
                            }
                            // Landings are handled after all runs, so the dictionary of run start
                            // connections is complete when it is read here. For each run whose
                            // start connections include this landing, the run's Stair is looked up
                            // in stairs_ by its number and passed to extendLoops on the landing.
                            // If that lookup finds nothing, the run is skipped.
                            IEnumerator<ElementId> enumerator4 = stairs.GetStairsLandings().GetEnumerator();
                            try
                            {
                                while (enumerator4.MoveNext())
                                {
                                    ElementId current2 = enumerator4.Current;
                                    Autodesk.Revit.DB.Element element = document.GetElement(current2);
                                    if (element != null)
                                    {
                                        StairsLanding stairsLanding = (StairsLanding)element;
                                        Stair stair1 = Stair.Create(stairsLanding, this);
                                        if (stair1 != null)
                                        {
                                            AddLink(stair1, element.Id.IntegerValue);
                                            foreach (KeyValuePair<int, List<ElementId>> keyValuePair in dictionary)
                                            {
                                                if (keyValuePair.Value.Contains(element.Id))
                                                {
                                                    Stair stair2;
                                                    if (stairs_.Items.ContainsKey(keyValuePair.Key))
                                                        stair2 = stairs_.Items[keyValuePair.Key];
                                                    else
                                                        stair2 = null;
                                                    Stair stair3 = stair2;
                                                    if (stair3 != null)
                                                        stair1.extendLoops(stair3);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                enumerator4.Dispose();
                            }
                        }
                    }
                }
            }
            finally
            {
                enumerator5.Dispose();
            }
            // GC.KeepAlive(this) only keeps the instance reachable until this point and does not
            // change any result.
            GC.KeepAlive(this);
        }
    }
}
