/*
 * Tests whether a point lies on the border of one or more closed loops of Revit XYZ points. The
 * test checks each edge in turn and uses a fixed 0.01 tolerance.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Alviria.Utils
{
    public class GMeshUtils
    {
        /// <summary>
        /// A point is on the segment when the distance from start to point plus the distance from
        /// point to end equals the segment length within 0.01, in coordinate units. For example,
        /// start (0,0,0), end (10,0,0) and point (5,0.1,0) give 5.001 + 5.001 = 10.002, which is
        /// off by 0.002, so the result is true. Any null argument yields false.
        /// </summary>
        private static bool IsPointOnSegment(XYZ start, XYZ end, XYZ xyz)
        {
            if (start != null && end != null && xyz != null)
            {
                double xs, ys, zs;
                double xe, ye, ze;
                double x, y, z;

                x = xyz.X;
                y = xyz.Y;
                z = xyz.Z;
                xs = start.X;
                ys = start.Y;
                zs = start.Z;
                xe = end.X;
                ye = end.Y;
                ze = end.Z;
                
                var dx1 = xe - xs; var dy1 = ye - ys; var dz1 = ze - zs;
                var dx2 = xe - x; var dy2 = ye - y; var dz2 = ze - z;
                var tx = x - xs; var ty = y - ys; var tz = z - zs;
                var length = System.Math.Sqrt(dx1 * dx1 + dy1 * dy1 + dz1 * dz1);
                var lengthPart1 = System.Math.Sqrt(tx * tx + ty * ty + tz * tz);
                var lengthPart2 = System.Math.Sqrt(dx2 * dx2 + dy2 * dy2 + dz2 * dz2);

                if (System.Math.Abs(length - (lengthPart1 + lengthPart2)) < 0.01)
                {
                    return true;
                }
                return false;
            }

            return false;
        }

        private static bool IsPointOnBorder(IList<XYZ> loop, XYZ xyz)
        {
            for (int i = 0; i < loop.Count; i++)
            {
                var start = loop[i];
                XYZ end;
                // The last vertex pairs with the first, so the loop is treated as closed; an empty
                // loop returns false.
                if (i == loop.Count - 1)
                {
                    end = loop[0];
                }
                else
                {
                    end = loop[i + 1];
                }

                if (IsPointOnSegment(start, end, xyz))
                {
                    return true;
                }
            }

            return false;
        }
        private static bool IsPointOnBorder(List<IList<XYZ>> loops, XYZ xyz)
        {
            // Returns true as soon as any loop's border contains the point; an empty list of loops
            // returns false.
            foreach (var loop in loops)
            {
                if (IsPointOnBorder(loop, xyz))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
