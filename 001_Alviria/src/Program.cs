/*
 * Helpers for room boundary and wall geometry work: matching boundary segments from two lists that
 * coincide or overlap, comparing doubles within a tolerance, keeping only the planar faces of a
 * wall opening, and testing room type codes. GetConnections relies on the shared
 * Configuration.PointsEqualityTolerance for its overlap checks.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Alviria.Revit.Utils;

internal partial class Module1
{
    /// <summary>
    /// Returns segments that touch across the two lists, without duplicates. For each segment of
    /// the first list, only the first match in the second list counts, because every match ends
    /// with a break.
    /// </summary>
    internal static List<BoundarySegment> GetConnections(List<BoundarySegment> segmentsCollection1, List<BoundarySegment> segmentsCollection2)
    {
        List<BoundarySegment> boundarySegments = new List<BoundarySegment>();
        foreach (BoundarySegment segment1 in segmentsCollection1)
        {
            Curve curve1 = segment1.GetCurve();
            foreach (BoundarySegment segment2 in segmentsCollection2)
            {
                Curve curve2 = segment2.GetCurve();
                // The two curves have the same endpoints in either direction. In that case the
                // first list's segment is kept.
                if ((curve1.GetEndPoint(0).IsAlmostEqualTo(curve2.GetEndPoint(0)) &&
                     curve1.GetEndPoint(1).IsAlmostEqualTo(curve2.GetEndPoint(1))) ||
                    (curve1.GetEndPoint(1).IsAlmostEqualTo(curve2.GetEndPoint(0))
                     && curve1.GetEndPoint(0).IsAlmostEqualTo(curve2.GetEndPoint(1))))
                {

                    if (!boundarySegments.Contains(segment1))
                    {
                        boundarySegments.Add(segment1);
                    }
                    break;
                }
                // Both ends of curve2 project onto curve1 within tolerance, so curve2 lies along
                // curve1. Here the shorter, second-list segment is kept. For example, (2,0)-(5,0)
                // on (0,0)-(10,0) keeps the segment for (2,0)-(5,0).
                IntersectionResult curveIntersect = curve1.Project(curve2.GetEndPoint(0));
                IntersectionResult curveIntersect1 = curve1.Project(curve2.GetEndPoint(1));
                if (curveIntersect != null && Math.Abs(curveIntersect.Distance) < Configuration.PointsEqualityTolerance
                     && curveIntersect1 != null && Math.Abs(curveIntersect1.Distance) < Configuration.PointsEqualityTolerance)
                {
                    if (!boundarySegments.Contains(segment2)) boundarySegments.Add(segment2);
                    break;
                }
                // This is the reverse test. Curve1 lies along curve2, so the first list's segment
                // is kept.
                curveIntersect = curve2.Project(curve1.GetEndPoint(0));
                curveIntersect1 = curve2.Project(curve1.GetEndPoint(1));
                if (curveIntersect != null && Math.Abs(curveIntersect.Distance) < Configuration.PointsEqualityTolerance
                     && curveIntersect1 != null && Math.Abs(curveIntersect1.Distance) < Configuration.PointsEqualityTolerance)
                {
                    if (!boundarySegments.Contains(segment1)) boundarySegments.Add(segment1);
                    break;
                }

            }
        }
        return boundarySegments;
    }

    /// <summary>
    /// The comparison is strict, so a difference exactly equal to eps is not equal.
    /// </summary>
    internal static bool AlmostEqual(double v1, double v2, double eps)
    {
        return Math.Abs(v1 - v2) < eps;
    }

    internal static List<PlanarFace> GetWallOpeningPlanarFaces(Wall wall, ElementId openingId)
    {
        List<PlanarFace> faces = new List<PlanarFace>();
        foreach (Face face in Alviria.Revit.Analysis.AnalyticalGeometryUtils.GetWallOpeningFaces(wall, openingId))
            if (face is PlanarFace) faces.Add((PlanarFace)face);
        return faces;
    }

    // Room types: 0 an ordinary (habitable, year-round) room; other types (e.g. 1, passable below) are not.
    internal static bool IsHabitableForKEOTypeRoom(int roomType)
    {
        return roomType == 0;
    }

    /// <summary>
    /// Uses the same test as the habitable-for-KEO check. Only type 0 qualifies.
    /// </summary>
    internal static bool IsHabitableForInsolationTypeRoom(int roomType)
    {
        return roomType == 0;
    }

    internal static bool IsYearRoundTypeRoom(int roomType)
    {
        return roomType == 0;
    }

    /// <summary>
    /// Needs an unsafe context because the graph is passed by raw pointer to Splitter.Destroy.
    /// </summary>
    internal static unsafe void DestroyLevelObjectsGraph(RoomSplitter.LevelObjectsGraph* graph)
    {
        RoomSplitter.Splitter.Destroy(graph);
    }
}
