/*
 * Holds one compartment outline as lists of point numbers: an outer Contour plus FloorHoles and
 * CeilingHoles loops, all indexing into the Points table of the IxnotecModel reached through
 * Parent (a CompScheldue) and its own Parent. Geometry comes either from Revit solids through
 * InitGeometry, which registers every tessellated vertex with model.AddPoint, or from a text line
 * through Parse; AsString writes the same token layout back out. getProjection matches edges of a
 * Stair, Pass or VentVItem against parallel nearby edges of the contour and floor holes.
 * extendLoops uses those matches to insert projected points into the loops and calls
 * replacePointNums to renumber the element to the new points. The remaining queries compute the
 * contour area, the farthest pair of contour points and the passes sharing points with the loops;
 * where the parent chain is missing they return an empty or neutral result instead of throwing.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

using System;
using Alviria.Revit.Analysis;
using Alviria.Revit.Pyrotext;
using Alviria.Revit.Utils;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public partial class Comp : IObjectBase
    {
        /// <summary>
        /// Stores the given lists by reference, so later changes made by the caller are seen by
        /// this compartment. A null hole list leaves the empty list created by the constructor, so
        /// FloorHoles and CeilingHoles are never null after this call.
        /// </summary>
        public static Comp Create(int comptype, List<int> contour, List<List<int>> floorHoles, List<List<int>> ceilingHoles)
        {
            Comp comp = new Comp();

            comp.CompType = comptype;
            comp.Contour = contour;
            if (floorHoles != null)
            {
                comp.FloorHoles = floorHoles;
            }
            if (ceilingHoles != null)
            {
                comp.CeilingHoles = ceilingHoles;
            }

            return comp;
        }

        /// <summary>
        /// Hole lists stay the empty ones from the constructor, and HasFloor and HasCeiling stay
        /// true.
        /// </summary>
        public static Comp Create(int comptype, List<int> contour)
        {
            Comp comp = new Comp();
            comp.CompType = comptype;
            comp.Contour = contour;

            return comp;
        }

        /// <summary>
        /// Gives an empty compartment with CompType -1; Parse or InitGeometry is expected to fill
        /// it.
        /// </summary>
        public static Comp Create()
        {
            return new Comp();
        }

        /// <summary>
        /// Connections are grouped by the link type the element reports, and each group lists
        /// element Numbers. A null element is ignored, and a Number already in its group is not
        /// added twice.
        /// </summary>
        public void AddConnection(IObjectBase aElement)
        {
            if (aElement != null)
            {
                LinkObjectType type = aElement.GetLinkObjectType();
                if (!Connections.ContainsKey(type))
                {
                    Connections.Add(type, new List<int>());
                }
                if (!Connections[type].Contains(aElement.Number))
                {
                    Connections[type].Add(aElement.Number);
                }
            }
        }

        /// <summary>
        /// Returns either an empty list or exactly two entries: the first for the start end of a
        /// matched element edge and the second for its end end. The two candidates are tracked
        /// independently over all element edges, so they can come from different element edges and
        /// from different contour or hole edges. CeilingHoles are never examined.
        /// </summary>
        public LinkedList<ProjectionInfo> getProjection(IObjectBase aElement)
        {
            LinkedList<ProjectionInfo> result = new LinkedList<ProjectionInfo>();
            Type ctype = typeof(CompScheldue);
            // Points can only be resolved through the CompScheldue to IxnotecModel chain; without
            // it the result stays empty.
            if (!Common.IsInstance(Parent, ctype))
            {
                return result;
            }
            CompScheldue cs = ((CompScheldue)Parent);
            Type type = typeof(IxnotecModel);
            if (!Common.IsInstance(cs.Parent, type))
            {
                return result;
            }
            IxnotecModel model = cs.Parent;

            // z2 takes the Z of the first contour point, or stays 0 when Contour is empty; only
            // VentVItem edges use it.
            double z2 = 0;
            // These defaults are replaced by the configured values for each of the three handled
            // element types; for any other type no edges are built, so the result stays empty.
            double toler = 0.1;
            double endsDeviation = 0.01;
            foreach (int n2 in this.Contour)
            {
                z2 = model.Points.Items[n2].Z;
                break;
            }
            List<Tuple<int, int, Autodesk.Revit.DB.Curve>> lines =
                            new List<Tuple<int, int, Autodesk.Revit.DB.Curve>>();
            #region init lines
            // A stair outline is walked as a closed loop. With 4 points the edges are 0-1, 1-2,
            // 2-3 and the closing edge 3-0.
            if (Common.IsInstance(aElement, typeof(Stair)))
            {
                toler = Pyrotext.MainCfg.Instance.StairsMagneticTolerance;
                endsDeviation = Pyrotext.MainCfg.Instance.StairsEdgeEndsDeviation;
                Stair s = (Stair)(aElement);
                for (int i = 0; i < s.Points.Count; ++i)
                {
                    Point prev;
                    Point cur;
                    // Both branches yield Points[i]; only cur wraps back to the first point on the
                    // last step.
                    if (i < s.Points.Count - 1)
                    {
                        prev = model.Points.Items[s.Points[i]];
                    }
                    else
                    {
                        prev = model.Points.Items[s.Points[s.Points.Count - 1]];
                    }
                    if (i < s.Points.Count - 1)
                    {
                        cur = model.Points.Items[s.Points[i + 1]];
                    }
                    else
                    {
                        cur = model.Points.Items[s.Points[0]];
                    }
                    // Consecutive entries with the same point number would give a zero-length
                    // line, so that edge is skipped.
                    if (prev.Number != cur.Number)
                    {
                        XYZ p1 = new XYZ(cur.X, cur.Y, cur.Z);
                        XYZ p2 = new XYZ(prev.X, prev.Y, prev.Z);
                        // Each line runs from prev to cur, so its end point 0 is the element point
                        // stored as Item1 of the tuple and end point 1 is Item2.
                        Autodesk.Revit.DB.Line l = Autodesk.Revit.DB.Line.CreateBound(p2, p1);
                        lines.Add(Tuple.Create(prev.Number, cur.Number, (Autodesk.Revit.DB.Curve)l));
                    }
                }
            }
            else if (Common.IsInstance(aElement, typeof(Pass)))
            {
                toler = Pyrotext.MainCfg.Instance.DoorsMagneticTolerance;
                endsDeviation = Pyrotext.MainCfg.Instance.DoorsEdgeEndsDeviation;
                Pass p = (Pass)(aElement);
                // Passes of type PTS_ROOM_PASSABLE_BORDER are treated as open polylines with no
                // closing edge: n points give n-1 edges, and a single point gives none.
                if (model.PassTypes.Items[p.PassType].Type
                    == PassTypeSymbol.PTS_ROOM_PASSABLE_BORDER)
                {
                    for (int i = 0; i < p.Contour.Count - 1; ++i)
                    {
                        Point prev = model.Points.Items[p.Contour[i]];
                        Point cur = model.Points.Items[p.Contour[i + 1]];
                        if (prev.Number != cur.Number)
                        {
                            XYZ p1 = new XYZ(cur.X, cur.Y, cur.Z);
                            XYZ p2 = new XYZ(prev.X, prev.Y, prev.Z);
                            Autodesk.Revit.DB.Line l = Autodesk.Revit.DB.Line.CreateBound(p2, p1);
                            lines.Add(Tuple.Create(prev.Number, cur.Number, (Autodesk.Revit.DB.Curve)l));
                        }
                    }
                }
                else
                {
                    // Every other pass type is closed like the stair outline, including the edge
                    // from the last point back to the first.
                    for (int i = 0; i < p.Contour.Count; ++i)
                    {
                        Point prev;
                        Point cur;
                        if (i < p.Contour.Count - 1)
                        {
                            prev = model.Points.Items[p.Contour[i]];
                        }
                        else
                        {
                            prev = model.Points.Items[p.Contour[p.Contour.Count - 1]];
                        }
                        if (i < p.Contour.Count - 1)
                        {
                            cur = model.Points.Items[p.Contour[i + 1]];
                        }
                        else
                        {
                            cur = model.Points.Items[p.Contour[0]];
                        }

                        if (prev.Number != cur.Number)
                        {
                            XYZ p1 = new XYZ(cur.X, cur.Y, cur.Z);
                            XYZ p2 = new XYZ(prev.X, prev.Y, prev.Z);
                            Autodesk.Revit.DB.Line l = Autodesk.Revit.DB.Line.CreateBound(p2, p1);
                            lines.Add(Tuple.Create(prev.Number, cur.Number, (Autodesk.Revit.DB.Curve)l));
                        }
                    }
                }
            }
            else if (Common.IsInstance(aElement, typeof(VentVItem)))
            {
                // Window items use separate magnetic and end-deviation tolerances from the
                // configuration.
                toler = Pyrotext.MainCfg.Instance.WindowsMagneticTolerance;
                endsDeviation = Pyrotext.MainCfg.Instance.WindowsEdgeEndsDeviation;
                VentVItem v = (VentVItem)(aElement);
                for (int i = 0; i < v.Contour.Count; ++i)
                {
                    Point prev;
                    Point cur;
                    if (i < v.Contour.Count - 1)
                    {
                        prev = model.Points.Items[v.Contour[i]];
                    }
                    else
                    {
                        prev = model.Points.Items[v.Contour[v.Contour.Count - 1]];
                    }
                    if (i < v.Contour.Count - 1)
                    {
                        cur = model.Points.Items[v.Contour[i + 1]];
                    }
                    else
                    {
                        cur = model.Points.Items[v.Contour[0]];
                    }
                    if (prev.Number != cur.Number)
                    {
                        // Both ends are placed at z2, the contour's level, so a window edge is
                        // compared in the contour plane whatever the item's own Z values are.
                        XYZ p1 = new XYZ(cur.X, cur.Y, z2);
                        XYZ p2 = new XYZ(prev.X, prev.Y, z2);
                        Autodesk.Revit.DB.Line l = Autodesk.Revit.DB.Line.CreateBound(p2, p1);
                        lines.Add(Tuple.Create(prev.Number, cur.Number, (Autodesk.Revit.DB.Curve)l));
                    }
                }
            }
            #endregion

            // Tuple layout: Item1 is the distance from the element end to the contour segment,
            // Item2 and Item3 are the contour edge point numbers, Item4 is that edge as a line,
            // Item5 is the element point number, Item6 is the element end position, and Item7 is
            // the loop index (0 for Contour, k for FloorHoles[k-1]).
            Tuple<double, int, int, Autodesk.Revit.DB.Curve, int, XYZ, int> minProjStart = null;
            Tuple<double, int, int, Autodesk.Revit.DB.Curve, int, XYZ, int> minProjEnd = null;
            foreach (Tuple<int, int, Autodesk.Revit.DB.Curve> tpl in lines)
            {
                XYZ startline = tpl.Item3.GetEndPoint(0);
                XYZ endline = tpl.Item3.GetEndPoint(1);
                // Only the axis of this direction matters, because the parallel test below takes
                // the absolute value of the dot product.
                XYZ dirLine = (startline.Subtract(endline)).Normalize();
                #region check Outer Loop
                // Outer contour edges are walked closed, with the last point joined back to the
                // first.
                for (int j = 0; j < this.Contour.Count; ++j)
                {
                    Point prev;
                    Point cur;
                    if (j < this.Contour.Count - 1)
                    {
                        prev = model.Points.Items[this.Contour[j]];
                    }
                    else
                    {
                        prev = model.Points.Items[this.Contour[this.Contour.Count - 1]];
                    }
                    if (j < this.Contour.Count - 1)
                    {
                        cur = model.Points.Items[this.Contour[j + 1]];
                    }
                    else
                    {
                        cur = model.Points.Items[this.Contour[0]];
                    }
                    XYZ p1 = new XYZ(prev.X, prev.Y, prev.Z);
                    XYZ p2 = new XYZ(cur.X, cur.Y, cur.Z);
                    // Contour edges shorter than 0.01 are skipped, so no line is built for
                    // coincident or nearly coincident points.
                    if (p1.DistanceTo(p2) < 0.01)
                    {
                        continue;
                    }
                    Autodesk.Revit.DB.Line l = Autodesk.Revit.DB.Line.CreateBound(p1, p2);
                    XYZ l1 = l.Direction;
                    // Edges count as parallel when the absolute dot product of the unit directions
                    // is within 0.01 of 1. Opposite directions also pass, so a dot of -0.995 is
                    // accepted while 0.98 is rejected.
                    bool check = Math.Abs(Math.Abs(dirLine.DotProduct(l1)) - 1) < 0.01;
                    if (!check)
                    {
                        continue;
                    }
                    // s and e are the distances from the element edge's start and end points to
                    // this contour segment.
                    double s = l.Distance(startline);
                    double e = l.Distance(endline);
                    // When both ends lie about equally close (they differ by less than
                    // endsDeviation) and both are within toler, the edge is a candidate for both
                    // ends. Otherwise only the nearer end is offered, and only if it is within
                    // toler. With toler 0.1 and endsDeviation 0.01, s=0.05 and e=0.055 update
                    // both; s=0.05 and e=0.3 update only the start.
                    if (Math.Abs(e - s) < endsDeviation && s < toler && e < toler)
                    {
                        // The comparison is strict, so among equally distant edges the first one
                        // found is kept.
                        if (minProjStart == null || minProjStart.Item1 > s)
                        {
                            minProjStart = Tuple.Create(s, prev.Number, cur.Number, (Autodesk.Revit.DB.Curve)l, tpl.Item1, startline, 0);
                        }
                        if (minProjEnd == null || minProjEnd.Item1 > e)
                        {
                            minProjEnd = Tuple.Create(e, prev.Number, cur.Number, (Autodesk.Revit.DB.Curve)l, tpl.Item2, endline, 0);
                        }
                    }
                    else if (s < e && s < toler)
                    {
                        if (minProjStart == null || minProjStart.Item1 > s)
                        {
                            minProjStart = Tuple.Create(s, prev.Number, cur.Number, (Autodesk.Revit.DB.Curve)l, tpl.Item1, startline, 0);
                        }
                    }
                    else if (e < s && e < toler)
                    {
                        if (minProjEnd == null || minProjEnd.Item1 > e)
                        {
                            minProjEnd = Tuple.Create(e, prev.Number, cur.Number, (Autodesk.Revit.DB.Curve)l, tpl.Item2, endline, 0);
                        }
                    }
                }
                #endregion Outer
                #region check Holes
                // Floor holes are tested with the same parallel and distance rules as the outer
                // loop, and their candidates record loop index i+1.
                for (int i = 0; i < this.FloorHoles.Count; ++i)
                {
                    List<int> loop = FloorHoles[i];
                    for (int j = 0; j < loop.Count; ++j)
                    {
                        Point prev;
                        Point cur;
                        if (j < loop.Count - 1)
                        {
                            prev = model.Points.Items[loop[j]];
                        }
                        else
                        {
                            prev = model.Points.Items[loop[loop.Count - 1]];
                        }
                        if (j < loop.Count - 1)
                        {
                            cur = model.Points.Items[loop[j + 1]];
                        }
                        else
                        {
                            cur = model.Points.Items[loop[0]];
                        }
                        XYZ p1 = new XYZ(prev.X, prev.Y, prev.Z);
                        XYZ p2 = new XYZ(cur.X, cur.Y, cur.Z);
                        if (p1.DistanceTo(p2) < 0.01)
                        {
                            continue;
                        }
                        Autodesk.Revit.DB.Line l = Autodesk.Revit.DB.Line.CreateBound(p1, p2);
                        XYZ l1 = l.Direction;
                        bool check = Math.Abs(Math.Abs(dirLine.DotProduct(l1)) - 1) < 0.01;
                        if (!check)
                        {
                            continue;
                        }
                        double s = l.Distance(startline);
                        double e = l.Distance(endline);
                        if (Math.Abs(e - s) < endsDeviation && s < toler && e < toler)
                        {
                            // Unlike the outer loop, a hole edge displaces an existing candidate
                            // only when it is closer by more than 0.01. With a current 0.050 and a
                            // hole at 0.045, the current candidate is kept.
                            if (minProjStart == null || Math.Abs(minProjStart.Item1 - s) > 0.01 && minProjStart.Item1 > s)
                            {
                                minProjStart = Tuple.Create(s, prev.Number, cur.Number, (Autodesk.Revit.DB.Curve)l, tpl.Item1, startline, i + 1);
                            }
                            if (minProjEnd == null || Math.Abs(minProjEnd.Item1 - e) > 0.01 && minProjEnd.Item1 > e)
                            {
                                minProjEnd = Tuple.Create(e, prev.Number, cur.Number, (Autodesk.Revit.DB.Curve)l, tpl.Item2, endline, i + 1);
                            }
                        }
                        else if (s < e && s < toler)
                        {
                            if (minProjStart == null || Math.Abs(minProjStart.Item1 - s) > 0.01 && minProjStart.Item1 > s)
                            {
                                minProjStart = Tuple.Create(s, prev.Number, cur.Number, (Autodesk.Revit.DB.Curve)l, tpl.Item1, startline, i + 1);
                            }
                        }
                        else if (e < s && e < toler)
                        {
                            if (minProjEnd == null || Math.Abs(minProjEnd.Item1 - e) > 0.01 && minProjEnd.Item1 > e)
                            {
                                minProjEnd = Tuple.Create(e, prev.Number, cur.Number, (Autodesk.Revit.DB.Curve)l, tpl.Item2, endline, i + 1);
                            }
                        }
                    }
                }
                #endregion Holes
            }
            // A projection is reported only when both ends found a candidate; a single match gives
            // an empty list.
            if (minProjStart != null && minProjEnd != null)
            {
                // get xyz projection here
                Autodesk.Revit.DB.Curve c1 = minProjStart.Item4;
                XYZ p1 = minProjStart.Item6;
                // The element end is projected onto the chosen contour line, and r1.Distance is
                // the gap between them.
                IntersectionResult r1 = c1.Project(p1);

                ProjectionInfo pi1 = new ProjectionInfo();
                pi1.distance = r1.Distance;
                // Each coordinate of the projected point is passed through
                // UnitConverter.ToInternalFromMeters, while distance is stored as Project returned
                // it.
                pi1.xyz = new XYZ(UnitConverter.ToInternalFromMeters(r1.XYZPoint.X),
                                    UnitConverter.ToInternalFromMeters(r1.XYZPoint.Y),
                                    UnitConverter.ToInternalFromMeters(r1.XYZPoint.Z));
                // n1 and n2 identify the contour edge that receives the new point, and previousN
                // is the element point that extendLoops renumbers.
                pi1.n1 = minProjStart.Item2;
                pi1.n2 = minProjStart.Item3;
                pi1.previousN = minProjStart.Item5;
                pi1.loopIndex = minProjStart.Item7;

                // The order of the list is fixed: the start projection first, then the end
                // projection.
                result.AddLast(pi1);
                
                Autodesk.Revit.DB.Curve c2 = minProjEnd.Item4;
                XYZ p2 = minProjEnd.Item6;
                IntersectionResult r2 = c2.Project(p2);

                ProjectionInfo pi2 = new ProjectionInfo();
                pi2.distance = r2.Distance;
                pi2.xyz = new XYZ(UnitConverter.ToInternalFromMeters(r2.XYZPoint.X),
                                    UnitConverter.ToInternalFromMeters(r2.XYZPoint.Y),
                                    UnitConverter.ToInternalFromMeters(r2.XYZPoint.Z));
                pi2.n1 = minProjEnd.Item2;
                pi2.n2 = minProjEnd.Item3;
                pi2.previousN = minProjEnd.Item5;
                pi2.loopIndex = minProjEnd.Item7;

                result.AddLast(pi2);

                return result;
            }
            
            return result;
        }

        /// <summary>
        /// Mutates this compartment, the model's point table and the element's own point list in
        /// place. Once both projections exist, each one within 0.25 inserts a new model point at
        /// the projected position into the matched loop and renumbers the element to it. When no
        /// projection exists and the element is a Stair, stair points that lie on the contour plane
        /// and inside the outline may be added as a two-point floor hole instead.
        /// </summary>
        public void extendLoops(IObjectBase aElement)
        {
            LinkedList<ProjectionInfo> result = new LinkedList<ProjectionInfo>();
            Type ctype = typeof(CompScheldue);
            if (!Common.IsInstance(Parent, ctype))
            {
                return;
            }
            CompScheldue cs = ((CompScheldue)Parent);
            Type type = typeof(IxnotecModel);
            if (!Common.IsInstance(cs.Parent, type))
            {
                return;
            }
            IxnotecModel model = cs.Parent;

            // The list created above is discarded; getProjection returns either zero or two
            // entries.
            result = getProjection(aElement);

            if (result.Count == 2)
            {
                foreach (ProjectionInfo pi in result)
                {
                    // A projection farther than 0.25 is skipped, so only the other end may still
                    // change the loops.
                    if (pi.distance > 0.25)
                    {
                        continue;
                    }

                    int index;
                    List<int> loop;
                    // Loop index 0 selects Contour and k selects FloorHoles[k-1]. The live list is
                    // taken, so inserts change the compartment directly.
                    if (pi.loopIndex == 0)
                    {
                        loop = this.Contour;
                    }
                    else
                    {
                        index = pi.loopIndex - 1;
                        loop = this.FloorHoles[index];
                    }

                    bool found = false;
                    int prev, next;
                    int i;
                    // Searches the loop for the edge n1 to n2 in loop order. prev is always
                    // loop[i] and next wraps to loop[0] on the last step.
                    for (i = 0; i < loop.Count; ++i)
                    {
                        if (i < loop.Count - 1)
                        {
                            prev = loop[i];
                        }
                        else
                        {
                            prev = loop[loop.Count - 1];
                        }
                        int j = i + 1;
                        if (i < loop.Count - 1)
                        {
                            next = loop[j];
                        }
                        else
                        {
                            next = loop[0];
                        }

                        // A direct n1 to n2 edge stops the scan with i at that edge; the insertion
                        // is made after the loop.
                        if (prev == pi.n1 && next == pi.n2)
                        {
                            found = true;
                            break;
                        }
                        else if (prev == pi.n1 && next != pi.n2)
                        {
                            if (i < loop.Count - 1)
                            {
                                // Case n1, x, n2: b says whether the new point is closer to n1
                                // than x is. If so it goes at j, between n1 and x; otherwise at
                                // j+1, between x and n2. With n1 at 0, x at 1.0 and the new point
                                // at 0.4, it goes before x. The scan continues afterwards because
                                // found stays false.
                                if (loop.Count > j + 1
                                    && loop[j + 1] == pi.n2)
                                {
                                    Point p3 = model.Points.Items[prev];
                                    Point s3 = model.Points.Items[next];
                                    bool b = false;
                                    if (p3.ToRevitObject().DistanceTo(pi.xyz)
                                        < p3.ToRevitObject().DistanceTo(s3.ToRevitObject()))
                                    {
                                        b = true;
                                    }
                                    // The element is renumbered even when the loop already holds
                                    // num. The Contains guard keeps a number from appearing twice
                                    // in the loop if AddPoint returns one already present.
                                    int num = model.AddPoint(pi.xyz);
                                    replacePointNums(aElement, pi.previousN, num);
                                    if (!loop.Contains(num))
                                    {
                                        loop.Insert(!b ? j + 1 : j, num);
                                    }
                                }
                                else if (loop[0] == pi.n2)
                                {
                                    Point p3 = model.Points.Items[prev];
                                    Point s3 = model.Points.Items[next];
                                    bool b = false;
                                    if (p3.ToRevitObject().DistanceTo(pi.xyz)
                                        < p3.ToRevitObject().DistanceTo(s3.ToRevitObject()))
                                    {
                                        b = true;
                                    }
                                    int num = model.AddPoint(pi.xyz);
                                    replacePointNums(aElement, pi.previousN, num);
                                    if (!loop.Contains(num))
                                    {
                                        if (b)
                                        {
                                            loop.Insert(j, num);
                                        }
                                        else
                                        {
                                            loop.Add(num);
                                        }
                                    }
                                }
                            }
                            else if (loop[0] == pi.n2)
                            {
                                Point p3 = model.Points.Items[prev];
                                Point s3 = model.Points.Items[next];
                                bool b = false;
                                if (p3.ToRevitObject().DistanceTo(pi.xyz)
                                    < p3.ToRevitObject().DistanceTo(s3.ToRevitObject()))
                                {
                                    b = true;
                                }
                                int num = model.AddPoint(pi.xyz);
                                replacePointNums(aElement, pi.previousN, num);
                                if (!loop.Contains(num))
                                {
                                    if (b)
                                    {
                                        loop.Insert(j, num);
                                    }
                                    else
                                    {
                                        loop.Add(num);
                                    }
                                }
                            }
                        }
                    }
                    // For a direct edge match the new point goes right after n1. On the closing
                    // edge (i at the last index) it is appended, which places it between the last
                    // entry and loop[0].
                    if (found)
                    {
                        int num = model.AddPoint(pi.xyz);
                        replacePointNums(aElement, pi.previousN, num);
                        if (!loop.Contains(num))
                        {
                            if (i < loop.Count - 1)
                            {
                                loop.Insert(i + 1, num);
                            }
                            else
                            {
                                loop.Add(num);
                            }
                        }
                    }
                }
            }
            else if (result.Count == 0 && Common.IsInstance(aElement, typeof(Stair)))
            {
                Stair st = (Stair)(aElement);
                List<Point> p = new List<Point>();
                for (int i = 0; i < st.Points.Count; ++i)
                {
                    p.Add(model.Points.Items[st.Points[i]]);
                }

                List<Point> contour = new List<Point>();
                for (int i = 0; i < this.Contour.Count; ++i)
                {
                    contour.Add(model.Points.Items[this.Contour[i]]);
                }

                List<List<Point>> holes = new List<List<Point>>();
                for (int i = 0; i < this.FloorHoles.Count; ++i)
                {
                    List<int> loop = FloorHoles[i];
                    List<Point> hole = new List<Point>();
                    for (int j = 0; j < loop.Count; ++j)
                    {
                        hole.Add(model.Points.Items[loop[j]]);
                    }
                    holes.Add(hole);
                }

                // At least three contour points are needed before a plane and polygon test make
                // sense; otherwise nothing is added.
                if (contour.Count >= 3)
                {
                    XYZ o = contour[0].ToRevitObject();
                    // A horizontal plane through the first contour point is used, so every point
                    // is compared by its plan position in that plane's UV coordinates.
                    Plane plane = Plane.CreateByNormalAndOrigin(XYZ.BasisZ, o);
                    List<UV> contourUVs = new List<UV>();
                    List<List<UV>> holesUVs = new List<List<UV>>();
                    List<UV> p3UVs = new List<UV>();

                    foreach (Point ph in contour)
                    {
                        double param = 0;
                        UV pUV = null;
                        // Points whose projection returns no UV are left out of the polygon.
                        plane.Project(ph.ToRevitObject(), out pUV, out param);
                        if (pUV != null)
                        {
                            contourUVs.Add(pUV);
                        }
                    }
                    foreach (List<Point> h in holes)
                    {
                        List<UV> holUVs = new List<UV>();
                        foreach (Point ph in h)
                        {
                            double param = 0;
                            UV pUV = null;
                            plane.Project(ph.ToRevitObject(), out pUV, out param);
                            if (pUV != null)
                            {
                                holUVs.Add(pUV);
                            }
                        }
                        holesUVs.Add(holUVs);
                    }
                    foreach (Point ph in p)
                    {
                        double param = 0;
                        UV pUV = null;
                        plane.Project(ph.ToRevitObject(), out pUV, out param);
                        // Only stair points whose distance from the plane is under 0.01 metres,
                        // converted to internal units, are kept. This limits the fallback to stair
                        // points at the contour's level.
                        if (pUV != null && param < UnitConverter.ToInternalFromMeters(0.01))
                        {
                            p3UVs.Add(pUV);
                        }
                    }
                    List<int> idx = new List<int>();
                    // A candidate must lie inside the outer polygon and outside every floor hole;
                    // the hole scan stops at the first hole that contains it.
                    foreach (var pri in p3UVs)
                    {
                        if (GeometryHelpers.PointInPolygon(pri, contourUVs))
                        {
                            bool outsideHoles = true;
                            foreach (List<UV> hu in holesUVs)
                            {
                                outsideHoles = !GeometryHelpers.PointInPolygon(pri, hu);
                                if (!outsideHoles)
                                {
                                    break;
                                }
                            }
                            if (!outsideHoles)
                            {
                                continue;
                            }
                            // The UV point is rebuilt as plane origin + U*XVec + V*YVec, which
                            // puts it back in 3D at the plane's elevation before it is registered
                            // with the model.
                            XYZ x = plane.XVec * pri.U;
                            XYZ y = plane.YVec * pri.V;
                            XYZ p3 = plane.Origin + x + y;
                            idx.Add(model.AddPoint(p3));
                        }
                    }

                    // A new loop is appended only when exactly two stair points qualify. That
                    // two-point loop is then treated like any other floor hole by getProjection,
                    // AsString and getConnectedPasses.
                    if (idx.Count == 2)
                    {
                        this.FloorHoles.Add(idx);
                    }
                }
            }
            
            return;
        }

        /// <summary>
        /// Only the first occurrence of currentNum is replaced, and nothing changes if newNum is
        /// already in the element's list, so a number never appears twice there. Element types
        /// other than Stair, Pass and VentVItem are ignored, as is a currentNum that is not found.
        /// </summary>
        public void replacePointNums(IObjectBase aElement, int currentNum, int newNum)
        {
            if (Common.IsInstance(aElement, typeof(Stair)))
            {
                Stair s = (Stair)(aElement);
                if (!s.Points.Contains(newNum))
                {
                    for (int i = 0; i < s.Points.Count; ++i)
                    {
                        if (s.Points[i] == currentNum)
                        {
                            s.Points[i] = newNum;
                            break;
                        }
                    }
                }
            }
            else if (Common.IsInstance(aElement, typeof(Pass)))
            {
                Pass p = (Pass)(aElement);
                if (!p.Contour.Contains(newNum))
                {
                    for (int i = 0; i < p.Contour.Count; ++i)
                    {
                        if (p.Contour[i] == currentNum)
                        {
                            p.Contour[i] = newNum;
                            break;
                        }
                    }
                }
            }
            else if (Common.IsInstance(aElement, typeof(VentVItem)))
            {
                VentVItem v = (VentVItem)(aElement);
                if (!v.Contour.Contains(newNum))
                {
                    for (int i = 0; i < v.Contour.Count; ++i)
                    {
                        if (v.Contour[i] == currentNum)
                        {
                            v.Contour[i] = newNum;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the two contour point numbers that lie farthest apart in 3D, checking every
        /// ordered pair. Returns null when the parent chain is missing, when there are fewer than
        /// two distinct numbers, or when either chosen number is 0 or lower.
        /// </summary>
        public Tuple<int, int> getMidLinePointNums()
        {
            Type ctype = typeof(CompScheldue);
            if (!Common.IsInstance(Parent, ctype))
            {
                return null;
            }
            CompScheldue cs = ((CompScheldue)Parent);
            Type type = typeof(IxnotecModel);
            if (!Common.IsInstance(cs.Parent, type))
            {
                return null;
            }
            IxnotecModel model = cs.Parent;
            // Starting at double.MinValue means the first distinct pair is always taken. Later
            // pairs replace it only when strictly farther, so the first of several equal maxima
            // wins.
            double distMax = double.MinValue;
            int pnum1 = -1, pnum2 = -1;
            foreach (int n1 in this.Contour)
            {
                XYZ p1 = model.Points.Items[n1].ToRevitObject();
                foreach (int n2 in this.Contour)
                {
                    if (n1 != n2)
                    {
                        XYZ p2 = model.Points.Items[n2].ToRevitObject();
                        double distance = p1.DistanceTo(p2);
                        if (distance > distMax)
                        {
                            distMax = distance;
                            pnum1 = n1;
                            pnum2 = n2;
                        }
                    }
                }
            }
            if (pnum1 > 0 && pnum2 > 0)
            {
                return Tuple.Create(pnum1, pnum2);
            }
            return null;
        }

        /// <summary>
        /// A pass counts as connected when any of its edges, including the closing edge, has both
        /// end point numbers in Contour, or both in the same floor hole. Membership is enough; the
        /// two numbers need not be adjacent in this loop. CeilingHoles are not consulted.
        /// </summary>
        public LinkedList<Pass> getConnectedPasses()
        {
            LinkedList<Pass> res = new LinkedList<Pass>();
            Type ctype = typeof(CompScheldue);
            if (!Common.IsInstance(Parent, ctype))
            {
                return res;
            }
            CompScheldue cs = ((CompScheldue)Parent);
            Type type = typeof(IxnotecModel);
            if (!Common.IsInstance(cs.Parent, type))
            {
                return res;
            }
            foreach (var p in cs.Parent.Passes.Items)
            {
                bool connected = false;
                // Scanning a pass stops at its first connecting edge; results follow the
                // enumeration order of Passes.Items.
                for (int i = 0; i < p.Value.Contour.Count && !connected; ++i)
                {
                    int n1 = p.Value.Contour[i];
                    int n2;
                    if (i != p.Value.Contour.Count - 1)
                    {
                        n2 = p.Value.Contour[i + 1];
                    }
                    else
                    {
                        n2 = p.Value.Contour[0];
                    }
                    if (this.Contour.Contains(n1) && this.Contour.Contains(n2))
                    {
                        connected = true;
                    }
                    else
                    {
                        foreach (var hole in this.FloorHoles)
                        {
                            if (hole.Contains(n1) && hole.Contains(n2))
                            {
                                connected = true;
                                break;
                            }
                        }
                    }
                }
                if (connected)
                {
                    res.AddLast(p.Value);
                }
            }
            return res;
        }

        /// <summary>
        /// Gives the plan area of the outer contour from point X and Y with the shoelace formula.
        /// Holes and Z are ignored. An empty contour or a missing parent chain gives 0.
        /// </summary>
        public double getArea()
        {
            Type ctype = typeof(CompScheldue);
            if (Common.IsInstance(Parent, ctype))
            {
                CompScheldue cs = ((CompScheldue)Parent);
                Type type = typeof(IxnotecModel);
                if (Common.IsInstance(cs.Parent, type))
                {
                    IxnotecModel model = cs.Parent;
                    List<double> xs = new List<double>();
                    List<double> ys = new List<double>();
                    foreach (int n in this.Contour)
                    {
                        Point p = model.Points.Items[n];
                        xs.Add(p.X);
                        ys.Add(p.Y);
                    }
                    double A = 0;
                    int n1 = this.Contour.Count;
                    int i, j = n1 - 1;
                    // j = i++ pairs each vertex with its predecessor, starting with the last and
                    // the first. For the unit square (0,0),(1,0),(1,1),(0,1) the sum is -2, so the
                    // result is |-2/2| = 1.
                    for (i = 0; i < n1; j = i++)
                    {
                        A += (xs[j] + xs[i])
                            * (ys[j] - ys[i]);
                    }
                    return Math.Abs(A / 2.0);
                }
            }
            return 0;
        }

        /// <summary>
        /// Token layout: Number, CompType, contour numbers, then "-10" followed by floor holes
        /// separated by "0" (or "-11" when there is no floor), then "-20" with ceiling holes (or
        /// "-21" when there is no ceiling). Number 5, type 2, contour 1 2 3 and one floor hole 4 5
        /// 6 give "5 2 1 2 3 -10 4 5 6". Loops must not contain 0 or the marker values, since Parse
        /// reads those as separators.
        /// </summary>
        public override string AsString()
        {
            string res = null;
            res = String.Format("{0} {1} ", Number, CompType);
            foreach (int n in Contour)
            {
                string ns = String.Format("{0} ", n);
                res += ns;
            }
            if (HasFloor)
            {
                // Holes are written only when HasFloor is true; with no floor, "-11" is written
                // and any floor holes are dropped from the text.
                if (FloorHoles.Count > 0)
                {
                    res += "-10 ";
                    for (int i = 0; i < FloorHoles.Count; ++i)
                    {
                        foreach (int n in FloorHoles[i])
                        {
                            string ns = String.Format("{0} ", n);
                            res += ns;
                        }
                        if (i != FloorHoles.Count - 1)
                        {
                            res += "0 ";
                        }
                    }
                }
            }
            else
            {
                res += "-11 ";
            }
            // The ceiling section follows the same rule: "-20" only when holes exist, and "-21"
            // when HasCeiling is false.
            if (HasCeiling)
            {
                if (CeilingHoles.Count > 0)
                {
                    res += "-20 ";
                    for (int i = 0; i < CeilingHoles.Count; ++i)
                    {
                        foreach (int n in CeilingHoles[i])
                        {
                            string ns = String.Format("{0} ", n);
                            res += ns;
                        }
                        if (i != CeilingHoles.Count - 1)
                        {
                            res += "0 ";
                        }
                    }
                }
            }
            else
            {
                res += "-21 ";
            }
            // The name comment is handled by AppendNameComment; Parse calls its counterpart
            // ParseNameComment before splitting tokens.
            AppendNameComment(ref res);
            return res.Trim();
        }

        /// <summary>
        /// Reads the layout written by AsString and needs at least three tokens. Contour and both
        /// hole lists are cleared before the loop, so a token that fails to parse as an integer
        /// leaves them cleared or partly filled, and false is returned.
        /// </summary>
        public override Boolean Parse(string input)
        {
            ParseNameComment(ref input);
            string[] spl = input.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            if (spl.Length > 2)
            {
                try
                {
                    int i;
                    Number = Int32.Parse(spl[0]);
                    CompType = Int32.Parse(spl[1]);
                    i = 2;
                    Contour.Clear();
                    FloorHoles.Clear();
                    CeilingHoles.Clear();
                    // Both flags reset to true; only the tokens -11 and -21 turn them off.
                    HasFloor = true;
                    HasCeiling = true;
                    bool openedFloor = false;
                    bool openedCeiling = false;
                    List<int> loop = new List<int>();
                    // Parsing is a small state machine: openedFloor is set after -10 and
                    // openedCeiling after -20. Points collect in loop until 0, -10, -20 or the end
                    // decides where they go. Tracing "5 2 1 2 3 -10 4 5 6 0 7 8 -20 9 10" gives
                    // Contour [1,2,3], FloorHoles [4,5,6] and [7,8], and CeilingHoles [9,10].
                    for (; i < spl.Length; ++i)
                    {
                        int n = Int32.Parse(spl[i]);
                        // -11 and -21 do not close the pending loop, so in "1 2 3 -11 -21" the
                        // contour points are still stored by the end-of-input step.
                        if (n == -11)
                        {
                            HasFloor = false;
                            continue;
                        }
                        if (n == -21)
                        {
                            HasCeiling = false;
                            continue;
                        }
                        if (n == -10)
                        {
                            // The first -10 stores the pending points as Contour, or as a ceiling
                            // hole when a ceiling section is open. A second -10 while the floor
                            // section is already open clears the pending points without storing
                            // them.
                            if (!openedFloor)
                            {
                                if (!openedCeiling)
                                {
                                    Contour.AddRange(loop);
                                }
                                else
                                {
                                    List<int> floorLoop = new List<int>();
                                    floorLoop.AddRange(loop);
                                    CeilingHoles.Add(floorLoop);
                                }
                            }
                            openedFloor = true;
                            openedCeiling = false;
                            loop.Clear();
                        }
                        else if (n == -20)
                        {
                            // -20 ends a floor hole when the floor section is open. It stores the
                            // contour when no section is open. When the ceiling section is already
                            // open, the pending points are cleared without being stored.
                            if (!openedFloor)
                            {
                                if (!openedCeiling)
                                {
                                    Contour.AddRange(loop);
                                }
                            }
                            else if (!openedCeiling)
                            {
                                List<int> floorLoop = new List<int>();
                                floorLoop.AddRange(loop);
                                FloorHoles.Add(floorLoop);
                            }
                            openedFloor = false;
                            openedCeiling = true;
                            loop.Clear();
                        }
                        else if (n == 0)
                        {
                            // 0 closes a hole in the open section. A 0 before any -10 or -20
                            // discards the points collected so far instead of adding them to
                            // Contour.
                            if (openedFloor)
                            {
                                if (!openedCeiling)
                                {
                                    List<int> floorLoop = new List<int>();
                                    floorLoop.AddRange(loop);
                                    FloorHoles.Add(floorLoop);
                                } 
                            }
                            else if (openedCeiling)
                            {
                                List<int> floorLoop = new List<int>();
                                floorLoop.AddRange(loop);
                                CeilingHoles.Add(floorLoop);
                            }
                            loop.Clear();
                        }
                        else
                        {
                            loop.Add(n);
                        }
                    }
                    // Points left after the last token go to Contour, or to the hole list of
                    // whichever section is open.
                    if (loop.Count > 0)
                    {
                        if (!openedFloor)
                        {
                            if (!openedCeiling)
                            {
                                Contour.AddRange(loop);
                            }
                            else
                            {
                                List<int> floorLoop = new List<int>();
                                floorLoop.AddRange(loop);
                                CeilingHoles.Add(floorLoop);
                            }
                        }
                        else
                        {
                            if (!openedCeiling)
                            {
                                List<int> floorLoop = new List<int>();
                                floorLoop.AddRange(loop);
                                FloorHoles.Add(floorLoop);
                            }
                        }
                    }
                    
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the outline from the room solid clipped between the segment level's elevation and
        /// that elevation plus segment.Height. Each downward-facing face gives Contour from its
        /// first curve loop and FloorHoles from the rest. aElement must be a
        /// FireAnalyticalModelRoom, since the cast throws otherwise. Success requires a Level and
        /// at least three contour points.
        /// </summary>
        public virtual Boolean InitGeometry(AnalyticalModelElementBase aElement, RoomSegment segment)
        {
            Type ctype = typeof(CompScheldue);
            if (!Common.IsInstance(Parent, ctype))
            {
                return false;
            }
            CompScheldue cs = ((CompScheldue)Parent);
            Type type = typeof(IxnotecModel);
            if (!Common.IsInstance(cs.Parent, type))
            {
                return false;
            }
            IxnotecModel model = cs.Parent;
            if (aElement != null && aElement.IsValid)
            {
                Autodesk.Revit.DB.Solid sl =
                    AnalyticalGeometryUtils.GetRoomSolid((Room)((FireAnalyticalModelRoom)aElement).GetParentSpatialElement());
                if (sl == null)
                {
                    return false;
                }

                Document doc = aElement.Representation.Document;
                ElementId lId = segment.LevelId;
                Autodesk.Revit.DB.Element levelElement = doc.GetElement(lId);
                if (levelElement != null)
                {
                    Type t = typeof(Autodesk.Revit.DB.Level);
                    // The exact type must be Level; an element of a derived type is not accepted.
                    if (levelElement.GetType() == t)
                    {
                        Autodesk.Revit.DB.Level lvl = (Autodesk.Revit.DB.Level)levelElement;

                        XYZ p = new XYZ(0, 0, lvl.Elevation);
                        Plane botPlane = Plane.CreateByNormalAndOrigin(XYZ.BasisZ, p);

                        XYZ p2 = new XYZ(0, 0, lvl.Elevation + segment.Height);
                        // CutWithHalfSpace keeps the side the plane normal points to. The bottom
                        // plane faces up and keeps material above the level, and the top plane
                        // faces down and keeps material below level plus height.
                        Plane topPlane = Plane.CreateByNormalAndOrigin(XYZ.BasisZ.Negate(), p2);

                        Autodesk.Revit.DB.Solid solidbot = BooleanOperationsUtils.CutWithHalfSpace(sl, botPlane);
                        Autodesk.Revit.DB.Solid solidtop = BooleanOperationsUtils.CutWithHalfSpace(solidbot, topPlane);

                        // Only faces whose normal at UV.Zero matches -Z within 0.001 are used. If
                        // several qualify, each overwrites Contour in turn, so the last one wins,
                        // and all their inner loops accumulate in FloorHoles without it being
                        // cleared first.
                        for (int i = 0; i < solidtop.Faces.Size; ++i)
                        {
                            Autodesk.Revit.DB.Face f = solidtop.Faces.get_Item(i);
                            XYZ n = f.ComputeNormal(UV.Zero);
                            XYZ negBasisZ = XYZ.BasisZ.Negate();
                            if (n.IsAlmostEqualTo(negBasisZ, 0.001))
                            {
                                IList<Autodesk.Revit.DB.CurveLoop> list = f.GetEdgesAsCurveLoops();
                                for (int j = 0; j < list.Count; ++j)
                                {
                                    Autodesk.Revit.DB.CurveLoop c = list[j];
                                    List<int> pts = new List<int>();
                                    foreach (Autodesk.Revit.DB.Curve crv in c)
                                    {
                                        // Tessellate returns a curve's end points too, so
                                        // consecutive curves repeat their shared vertex. The
                                        // previous-index check drops that repeat, which relies on
                                        // AddPoint giving the same number for the same point. For
                                        // A→B then B→C this yields a, b, c.
                                        IList<XYZ> points = crv.Tessellate();
                                        foreach (XYZ pt in points)
                                        {
                                            int pIdx = model.AddPoint(pt);
                                            if (pts.Count > 0 && pts[pts.Count - 1] == pIdx)
                                            {
                                                continue;
                                            }
                                            pts.Add(pIdx);
                                        }
                                        // Dropping a last index equal to the first keeps each loop
                                        // open in storage, as every consumer joins the last point
                                        // back to the first itself.
                                        if (pts.Count > 1 && pts[pts.Count - 1] == pts[0])
                                        {
                                            pts.RemoveAt(pts.Count - 1);
                                        }
                                    }
                                    if (j == 0)
                                    {
                                        Contour = pts;
                                    }
                                    else
                                    {
                                        FloorHoles.Add(pts);
                                    }
                                }
                            }
                        }
                        // Points already added to the model and any FloorHoles appended stay in
                        // place even when false is returned.
                        if (this.Contour.Count < 3)
                        {
                            return false;
                        }

                        return true;
                    }
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Works like the segment overload but reads the element's own geometry with default
        /// Options, so no clipping happens. After that it gathers ceiling holes from the room's
        /// ceiling element. aElement must also be a FireAnalyticalModelRoom, because of the cast on
        /// the next line.
        /// </summary>
        public virtual Boolean InitGeometry(AnalyticalModelElementBase aElement)
        {
            Type ctype = typeof(CompScheldue);
            if (!Common.IsInstance(Parent, ctype))
            {
                return false;
            }
            CompScheldue cs = ((CompScheldue)Parent);
            Type type = typeof(IxnotecModel);
            if (!Common.IsInstance(cs.Parent, type))
            {
                return false;
            }
            IxnotecModel model = cs.Parent;
            if (aElement != null && aElement.IsValid)
            {
                Alviria.Revit.Analysis.FireAnalyticalModelRoom fmr = (FireAnalyticalModelRoom)aElement;
                Autodesk.Revit.DB.Options opt = new Autodesk.Revit.DB.Options();
                Autodesk.Revit.DB.GeometryElement ge = aElement.Representation.get_Geometry(opt);
                if (ge == null)
                {
                    return false;
                }

                foreach (Autodesk.Revit.DB.GeometryObject go in ge)
                {
                    Type t = typeof(Autodesk.Revit.DB.Solid);
                    // Only objects whose exact runtime type is Solid are read; other geometry
                    // objects in the element are skipped.
                    if (go.GetType() != t)
                    {
                        continue;
                    }
                    Autodesk.Revit.DB.Solid sl = (Autodesk.Revit.DB.Solid)go;
                    for (int i = 0; i < sl.Faces.Size; ++i)
                    {
                        if (!sl.Faces.get_Item(i).ComputeNormal(UV.Zero).IsAlmostEqualTo(XYZ.BasisZ.Negate(), 0.001))
                        {
                            continue;
                        }
                        IList<Autodesk.Revit.DB.CurveLoop> list = sl.Faces.get_Item(i).GetEdgesAsCurveLoops();
                        for (int j = 0; j < list.Count; ++j)
                        {
                            Autodesk.Revit.DB.CurveLoop c = list[j];
                            List<int> pts = new List<int>();
                            foreach (Autodesk.Revit.DB.Curve crv in c)
                            {
                                IList<XYZ> points = crv.Tessellate();
                                foreach (XYZ pt in points)
                                {
                                    int pIdx = model.AddPoint(pt);
                                    if (pts.Count > 0 && pts[pts.Count - 1] == pIdx)
                                    {
                                        continue;
                                    }
                                    pts.Add(pIdx);
                                }
                                if (pts.Count > 1 && pts[pts.Count - 1] == pts[0])
                                {
                                    pts.RemoveAt(pts.Count - 1);
                                }
                            }
                            if (j == 0)
                            {
                                Contour = pts;
                            }
                            else
                            {
                                FloorHoles.Add(pts);
                            }
                        }
                    }
                }

                Type t2 = typeof(Alviria.Revit.Analysis.FireAnalyticalModel);
                // Ceiling holes are collected only when the model's parent is a
                // FireAnalyticalModel that knows the room's CeilingId; otherwise CeilingHoles is
                // left unchanged.
                if (Common.IsInstance(model.Parent, t2))
                {
                    Alviria.Revit.Analysis.FireAnalyticalModel fam = (Alviria.Revit.Analysis.FireAnalyticalModel)model.Parent;
                    ElementId cId = fmr.CeilingId;
                    Alviria.Revit.Analysis.AnalyticalModelElementBase amc = fam.GetElement(cId);
                    if (amc != null && amc.IsValid)
                    {
                        Autodesk.Revit.DB.GeometryElement ge2 = amc.Representation.get_Geometry(opt);
                        if (ge2 != null)
                        {
                            foreach (Autodesk.Revit.DB.GeometryObject go in ge2)
                            {
                                Type t = typeof(Autodesk.Revit.DB.Solid);
                                if (go.GetType() != t)
                                {
                                    continue;
                                }
                                Autodesk.Revit.DB.Solid sl = (Autodesk.Revit.DB.Solid)go;
                                for (int i = 0; i < sl.Faces.Size; ++i)
                                {
                                    // Every face of the ceiling solid is scanned without a normal
                                    // filter. Each face's first loop is ignored and its later
                                    // loops become CeilingHoles, so an opening through the slab
                                    // can be recorded from more than one face.
                                    IList<Autodesk.Revit.DB.CurveLoop> list = sl.Faces.get_Item(i).GetEdgesAsCurveLoops();
                                    for (int j = 0; j < list.Count; ++j)
                                    {
                                        Autodesk.Revit.DB.CurveLoop c = list[j];
                                        List<int> pts = new List<int>();
                                        foreach (Autodesk.Revit.DB.Curve crv in c)
                                        {
                                            IList<XYZ> points = crv.Tessellate();
                                            foreach (XYZ pt in points)
                                            {
                                                int pIdx = model.AddPoint(pt);
                                                if (pts.Count > 0 && pts[pts.Count - 1] == pIdx)
                                                {
                                                    continue;
                                                }
                                                pts.Add(pIdx);
                                            }
                                            if (pts.Count > 1 && pts[pts.Count - 1] == pts[0])
                                            {
                                                pts.RemoveAt(pts.Count - 1);
                                            }
                                        }
                                        if (j > 0)
                                        {
                                            CeilingHoles.Add(pts);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Success depends only on the outer contour; ceiling holes do not affect the
                // result.
                if (this.Contour.Count < 3)
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// This type is the key under which other objects file this compartment in their
        /// Connections, as AddConnection does here.
        /// </summary>
        public override LinkObjectType GetLinkObjectType()
        {
            return LinkObjectType.LOT_COMP;
        }

        /// <summary>
        /// Does nothing here; being virtual, a subclass can supply behaviour.
        /// </summary>
        public virtual void DefineConnectendStairs()
        {
        }


        #region Data
        /// <summary>
        /// Protected so instances come from the Create methods. Every collection starts non-null
        /// and empty, both flags start true, and CompType starts at -1.
        /// </summary>
        protected Comp()
        {
            compType = -1;
            hasFloor = true;
            hasCeiling = true;
            contour = new List<int>();
            floorHoles = new List<List<int>>();
            ceilingHoles = new List<List<int>>();
            connections = new Dictionary<LinkObjectType, List<int>>();
        }

        public Int32 CompType
        {
            get
            {
                return compType;
            }
            set
            {
                compType = value;
            }
        }

        public Boolean HasFloor
        {
            get
            {
                return hasFloor;
            }
            set
            {
                hasFloor = value;
            }
        }

        public Boolean HasCeiling
        {
            get
            {
                return hasCeiling;
            }
            set
            {
                hasCeiling = value;
            }
        }

        /// <summary>
        /// Returns the live list, so changes made by extendLoops or by callers affect this
        /// compartment directly. The setter swaps the whole list reference.
        /// </summary>
        public List<int> Contour
        {
            get
            {
                return contour;
            }
            set
            {
                contour = value;
            }
        }

        /// <summary>
        /// Each entry is an open loop of point numbers that consumers close back to its first
        /// entry. Entries may have just two points when added by the Stair fallback in extendLoops.
        /// </summary>
        public List<List<int>> FloorHoles
        {
            get
            {
                return floorHoles;
            }
            set
            {
                floorHoles = value;
            }
        }

        public List<List<int>> CeilingHoles
        {
            get
            {
                return ceilingHoles;
            }
            set
            {
                ceilingHoles = value;
            }
        }

        /// <summary>
        /// Maps each link type to the Numbers of the connected elements, without duplicates when
        /// filled through AddConnection.
        /// </summary>
        public Dictionary<LinkObjectType, List<int>> Connections
        {
            get
            {
                return connections;
            }
            set
            {
                connections = value;
            }
        }

        private Int32 compType;
        private Boolean hasFloor;
        private Boolean hasCeiling;
        private List<int> contour;
        private List<List<int>> floorHoles;
        private List<List<int>> ceilingHoles;
        private Dictionary<LinkObjectType, List<int>> connections;
        #endregion
    }
}
