/*
 * Splits a Revit room that spans several levels into one segment per level gap, and defines two
 * small data carriers. RoomSegment is an immutable record of room, level, height and elevation;
 * ProjectionInfo is a mutable holder whose fields start at -1, MaxValue and null.
 * RoomSplitter.Split gathers every level in the room's document, grouped by elevation, and finds
 * the room's base level and upper limit in that sorted list. It then emits one segment for each
 * step between consecutive level elevations, from the base up to the upper limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Alviria.Revit.Ixnotec.FlatText
{
    //================================
    public class ProjectionInfo
    //================================
    {
        /// <summary>
        /// Initial values are set in the constructor, where -1 in the index fields and null in xyz
        /// mark them as not yet assigned.
        /// </summary>
        public int n1;
        public int n2;
        public int previousN;
        public double distance;
        public int loopIndex;
        public XYZ xyz;

        //========================
        public ProjectionInfo()
        //========================
        {
            //-1 At start
            n1 = -1;
            n2 = -1;
            previousN = -1;

            loopIndex = -1;

            // MaxValue is larger than any finite distance, so it serves as a not-yet-measured
            // value.
            distance = double.MaxValue;
            xyz = null;
        }
    }

    //================================
    public class RoomSegment
    //================================
    {
        private ElementId _roomId;
        private ElementId _levelId;
        private double _height;
        private double _elevation;

        //========================
        private RoomSegment()
        //========================
        {
            // Private constructor: instances come only from Create, and all four values are
            // read-only afterwards.
            _roomId = ElementId.InvalidElementId;
            _levelId = ElementId.InvalidElementId;
            _height = 0;
            _elevation = 0;
        }


        //==========================================================================
        public static RoomSegment Create(ElementId roomId, ElementId levelId, double height, double elevation)
        //==========================================================================
        {
            var obj = new RoomSegment();
            obj._height = height;
            obj._roomId = roomId;
            obj._levelId = levelId;
            obj._elevation = elevation;
            return obj;
        }

        //===================================================
        public ElementId RoomId
        //===================================================
        {
            get { return _roomId; }
        }

        //===================================================
        public ElementId LevelId
        //===================================================
        {
            get { return _levelId; }
        }

        //===================================================
        public double Height
        //===================================================
        {
            get { return _height; }
        }

        //===================================================
        public double Elevation
        //===================================================
        {
            get { return _elevation; }
        }


    }

    //================================
    public class RoomSplitter
    //================================
    {

        //========================
        public RoomSplitter()
        //========================
        {
        }

        //========================
        public List<RoomSegment> Split(Autodesk.Revit.DB.Architecture.Room roomToSplit)
        //========================
        {
            List<double> levelElevations;
            // Level ids grouped by exact elevation and sorted ascending; two levels at the same
            // elevation share one key.
            var lvls = new SortedDictionary<double, List<ElementId>>();

            if ((roomToSplit != null) && roomToSplit.IsValidObject)
            {
                var doc = roomToSplit.Document;
                var res = new List<RoomSegment>();

                //Set of all levels
                using (var collector = new FilteredElementCollector(doc))
                {
                    foreach (Autodesk.Revit.DB.Level lvl in collector.OfClass(typeof(Autodesk.Revit.DB.Level)).ToElements())
                    {
                        if (lvls.ContainsKey(lvl.Elevation) == false)
                        {
                            lvls.Add(lvl.Elevation, new List<ElementId>());
                        }
                        lvls[lvl.Elevation].Add(lvl.Id);
                    }
                }

                //Sorted by elevation
                var l1 = roomToSplit.Level;
                var l2 = roomToSplit.UpperLimit;

                // The room is split only when it has both a base level and an upper-limit level,
                // and both of their elevations are in the collected set.
                if ((l1 != null) && (l2 != null))
                {
                    levelElevations = lvls.Keys.ToList();

                    if (levelElevations.Contains(l1.Elevation) && levelElevations.Contains(l2.Elevation))
                    {
                        var i2 = levelElevations.IndexOf(l2.Elevation);
                        var i1 = levelElevations.IndexOf(l1.Elevation);

                        // At least one level must lie strictly between base and upper limit;
                        // otherwise the empty list is returned. Example: levels at 0, 3, 6 and 9
                        // with a room from 0 to 9 give i1 = 0 and i2 = 3, and segments at 0, 3 and
                        // 6, each of height 3.
                        if ((i2 - i1) > 1)
                        {
                            var k1 = i1;
                            if (i1 < i2)
                            {
                                do
                                {
                                    var e1 = levelElevations[k1];
                                    var height = levelElevations[k1 + 1] - e1;
                                    // When several levels share elevation e1, the first id
                                    // collected for it is used.
                                    var lvlId = lvls[e1].FirstOrDefault();

                                    res.Add(RoomSegment.Create(roomToSplit.Id, lvlId, height, e1));

                                    k1++;
                                }
                                while (k1 < i2);
                            }
                        }
                    }
                }
                // Also returned when no split applies, so an empty list means the room was not
                // split.
                return res;
            }
            // A null room, or one that is no longer valid, throws a plain Exception instead of
            // returning a list.
            throw new Exception();
        }

    }
}
