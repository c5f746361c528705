/*
 * Checks a Revit document before simulation and collects one message for each problem it finds in
 * rooms and stairs into a shared static list. Validate resets that list, runs the room pass and
 * then the stair pass, and shows every message in a modal dialog if any were added. The
 * per-element checks return a bool, but their callers ignore it, so only the shared list decides
 * the outcome. ValidateRooms and ValidateStairs add to the list that Validate creates, so they
 * depend on Validate having run first.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using ZenveRix.Utils;
using Alviria.Revit.Analysis;
using System;
using System.Collections.Generic;
using ZenveRix.IxnotecPlugin.Utils;

namespace Alviria.Revit.Ixnotec
{
    /// <summary>
    /// Выполняет проверку моделей
    /// </summary>
    public class Validator
    {
        /// <summary>
        /// Pairs of element id and message text gathered during one Validate call. The field is
        /// null until Validate first runs, and each run replaces it rather than clearing it.
        /// </summary>
        static List<Tuple<ElementId, string>> s_Info = null;

        /// <summary>
        /// Runs its checks in order and stops at the first one that fails: placement, then
        /// enclosure, then solid geometry, then overlap with every other placed room. An invalid
        /// room or document returns false without adding a message.
        /// </summary>
        static bool ValidateRoom(
            Room room)
        {
            if (room is null || !room.IsValidObject)
            {
                return false;
            }

            if (room.Document is null || !room.Document.IsValidObject)
            {
                return false;
            }

            var doc = room.Document;

            List<Tuple<ElementId, string>> roomErrors = new List<Tuple<ElementId, string>>();

            // When the ignore option is on, an unplaced room is not reported and skips the later
            // checks.
            if (MainCfg.Instance.IgnoreUnplacedRooms && (room.Location) is null)
            {
                return true;
            }

            if (!MainCfg.Instance.IgnoreUnplacedRooms && (room.Location) is null)
            {
                var info = Tuple.Create(room.Id, $"Помещение {room.Id}(Имя:{room.Name} Номер:{room.Number}): Не размещено");
                s_Info.Add(info);

                return false;
            }

            if (!MainCfg.Instance.IgnoreUnboundedRooms && (room.Perimeter == 0))
            {
                var info = Tuple.Create(room.Id, $"Помещение {room.Id}(Имя:{room.Name} Номер:{room.Number}): Не окружено");
                s_Info.Add(info);

                return false;
            }

            // The solid is built once and reused for every pairwise intersection below.
            var solid1 = ZenveRix.IxnotecPlugin.Utils.GeometryUtils.GetRoomSolid(room);

            if (solid1 == null)
            {
                var info = Tuple.Create(room.Id, $"Помещение {room.Id}(Имя:{room.Name} Номер:{room.Number}): Не удалось посчитать трехмерное геометрическое представление");
                s_Info.Add(info);

                return false;
            }

            // Проверим, не пересекает ли данное помещение другие помещения
            foreach (SpatialElement spatialElement in new FilteredElementCollector(doc)
                .OfClass(typeof(SpatialElement))
                .OfCategory(BuiltInCategory.OST_Rooms)
                .WhereElementIsNotElementType()
                .ToElements())
            {
                if (room.Id == spatialElement.Id)
                    continue;

                // This compares exact types, so only elements whose runtime type is Room itself
                // are compared.
                if (spatialElement.GetType() != typeof(Room)) continue;
                var sp2 = spatialElement as Room;

                // Unplaced neighbours are skipped because they give no placed volume to intersect.
                if (sp2.Location is null) continue;

                var solid2 = ZenveRix.IxnotecPlugin.Utils.GeometryUtils.GetRoomSolid(sp2);

                if (solid2 is null)
                {
                    continue;
                }

                // The outer loop visits every room, so each pair is tested from both sides and an
                // overlap produces messages under both room ids.
                var solidIntersection = BooleanOperationsUtils.ExecuteBooleanOperation(solid1, solid2, BooleanOperationsType.Intersect);

                // The tolerances are compared in the model's internal units. Convert only changes
                // the numbers shown in the message text.
                if (solidIntersection.Volume > MainCfg.Instance.RoomVolumeIntersectionTolerance)
                {
                    roomErrors.Add(Tuple.Create(room.Id,
                        $"Помещение {room.Id}({room.Name}): Пересечение с помещением {sp2.Id}({sp2.Name}). " +
                        $"Превышен допустимый объем пересечения: {ZenveRix.Utils.Convert.CubicMeters(solidIntersection.Volume):0.0###} " +
                        $"(Допустимо: {ZenveRix.Utils.Convert.CubicMeters(MainCfg.Instance.RoomVolumeIntersectionTolerance):0.0###})")
                    );
                }

                // Volume and surface area are checked separately, so one overlapping pair can add
                // two messages.
                if (solidIntersection.SurfaceArea > MainCfg.Instance.RoomAreaIntersectionTolerance)
                {
                    roomErrors.Add(Tuple.Create(room.Id,
                            $"Помещение {room.Id}({room.Name}): Пересечение с помещением {sp2.Id}({sp2.Name}). " +
                            $"Превышена допустимая площадь пересечения: {ZenveRix.Utils.Convert.SquareMeters(solidIntersection.SurfaceArea):0.0###} " +
                            $"(Допустимо: {ZenveRix.Utils.Convert.SquareMeters(MainCfg.Instance.RoomAreaIntersectionTolerance):0.0###})")
                        );
                }
            }

            // Overlap messages are gathered first so that every offending neighbour is reported
            // before the room fails.
            if (roomErrors.Count > 0)
            {
                s_Info.AddRange(roomErrors);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Stairs count as enclosed when at least 60% of the points taken from the geometry of
        /// their runs and landings lie inside a single placed, bounded room.
        /// </summary>
        static bool ValidateStair(
            Stairs stairs)
        {
            if (stairs is null || !stairs.IsValidObject)
            {
                return false;
            }

            var doc = stairs.Document;

            if (doc is null || !doc.IsValidObject)
            {
                return false;
            }

            // Stairs that belong to a multistory stair pass without any point test.
            if (stairs.MultistoryStairsId != ElementId.InvalidElementId)
            {
                return true;
            }

            var srIds = stairs.GetStairsRuns();
            var lndIds = stairs.GetStairsLandings();

            var srPoints = new List<XYZ>();

            foreach (ElementId srId in srIds)
            {
                var sr = doc.GetElement(srId) as StairsRun;

                if (sr is null) continue;

                foreach (var go in sr.get_Geometry(new Options()))
                {                    
                        srPoints.AddRange(AnalyticalGeometryUtils.GetGeometryObjectPoints(go));                    
                }
            }

            foreach (ElementId lndId in lndIds)
            {
                var lnd = doc.GetElement(lndId) as StairsLanding;

                if (lnd is null) continue;

                foreach (var go in lnd.get_Geometry(new Options()))
                {
                        srPoints.AddRange(AnalyticalGeometryUtils.GetGeometryObjectPoints(go));                    
                }
            }

            bool isWithinRoom = false;

            foreach (SpatialElement spatialElement in new FilteredElementCollector(doc)
                .OfClass(typeof(SpatialElement))
                .OfCategory(BuiltInCategory.OST_Rooms)
                .WhereElementIsNotElementType()
                .ToElements())
            {                
                if (spatialElement.GetType() != typeof(Room)) continue;
                var room = spatialElement as Room;

                if (room.Location is null || room.Perimeter == 0)
                    continue;

                // Points are counted for each room separately and never summed across rooms. For
                // example, with 10 points, 6 inside room A gives 0.6 and passes. A 5/5 split
                // between rooms A and B gives 0.5 for each room and fails.
                int numberOfPointsWithin = 0;

                foreach (var point in srPoints)
                {
                    if (room.IsPointInRoom(point))
                    {
                        numberOfPointsWithin++;
                    }
                }

                // If no points were gathered, the ratio is 0/0, which is NaN in double arithmetic.
                // The comparison is then false for every room, so the stairs are reported.
                if ((double)numberOfPointsWithin/(double) srPoints.Count >= 0.6)
                {
                    isWithinRoom = true;
                    break;
                }
            }

            if (!isWithinRoom)
            {
                var info = Tuple.Create(stairs.Id, $"Лестница {stairs.Id}: Не окружена помещением");
                s_Info.Add(info);

                return false;
            }

            return true;
        }

        public static bool Validate(
            Document document)
        {
            // A new list for each call keeps messages from earlier runs out of this dialog.
            s_Info = new List<Tuple<ElementId, string>>();

            ValidateRooms(document);
            ValidateStairs(document);

            List<string> infoStr = new List<string>();

            // Only the message texts are passed to the dialog; the element ids are dropped.
            foreach (var list in s_Info)
            {
                infoStr.Add(list.Item2);
            }

            if (infoStr.Count > 0)
            {
                var errorDialog = new ZenveRix.IxnotecPlugin.ValidationFailedDialog(infoStr);
                // ShowDialog blocks until the user closes the dialog, and false is returned after
                // that.
                errorDialog.ShowDialog();

                return false;
            }

            return true;
        }

        public static bool ValidateRooms(
            Document document)
        {
            if (document is null)
            {
                return false;
            }

            // Для каждого помещения проверяется его геометрия:
            // Мы не должны допускать пересечения..
            // А, то есть, можем, но они должны быть менее..
            foreach (SpatialElement spatialElement in new FilteredElementCollector(document)
                .OfClass(typeof(SpatialElement))
                .OfCategory(BuiltInCategory.OST_Rooms)
                .WhereElementIsNotElementType()
                .ToElements())
            {
                if (spatialElement.GetType() != typeof(Room)) continue;

                var room = spatialElement as Room;
                ValidateRoom(room);
            }
                        
            // Returns true whenever the document is non-null. Room failures are recorded only in
            // s_Info.
            return true;
        }

        public static bool ValidateStairs(
            Document document)
        {
            if (document is null)
            {
                return false;
            }

            foreach (Element element in new FilteredElementCollector(document)
                .OfClass(typeof(Stairs))
                .OfCategory(BuiltInCategory.OST_Stairs)
                .WhereElementIsNotElementType()
                .ToElements())
            {
                // The collector is filtered to the Stairs class, and ValidateStair still returns
                // false on a null argument.
                var stairs = element as Stairs;

                ValidateStair(stairs);
            }

            // As with rooms, the result does not reflect failed stairs; only the messages added to
            // s_Info do.
            return true;
        }
    }
}
