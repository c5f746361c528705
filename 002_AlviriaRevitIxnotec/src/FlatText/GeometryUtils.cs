using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class GeometryUtils
    {
        /// <summary>
        /// Compute the sum of the components of the cross product of two vectors: A x B
        /// </summary>
        /// <param name="a">vector A</param>
        /// <param name="b">vector B</param>
        /// <returns>Sum of the components of the cross product</returns>
        public static double CrossProduct(XYZ a, XYZ b)
        {
            return (a.Y * b.Z - a.Z * b.Y) - (a.X * b.Z - a.Z * b.X) + (a.X * b.Y - a.Y * b.X);
        }

        /// <summary>
        /// Face is Convex or not?
        /// </summary>
        /// <param name="face">face object for check</param>
        /// <returns>Flag Convex or not</returns>
        public static bool isConvex(Face face)
        {
            if (face == null)
            {
                return false;
            }

            var curveLoop = face.GetEdgesAsCurveLoops();
            if (curveLoop.Count > 1)
            {
                return false;
            }

            var points = new List<XYZ>();
            foreach (var curve in curveLoop.First())
            {
                foreach (XYZ point in curve.Tessellate())
                {
                    if (points.Count > 0 && points.Last().IsAlmostEqualTo(point))
                    {
                        continue;
                    }

                    points.Add(point);
                }
            }

            if (points.Count >= 2)
            {
                var f = points.First();
                var l = points.Last();
                if (f.IsAlmostEqualTo(l))
                {
                    points.RemoveAt(points.Count - 1);
                }
            }

            if (points.Count == 3)
            {
                return true;
            }

            return isConvex(points);
        }

        /// <summary>
        /// Points on plane is Convex or not?
        /// </summary>
        /// <param name="points">List of Points for check</param>
        /// <returns>Flag Convex or not</returns>
        public static bool isConvex(IList<XYZ> points)
        {
            int size = points.Count;
            XYZ signal = null;
            for (int i = 0; i < size; ++i)
            {
                var p0 = XYZ.Zero;
                var p1 = XYZ.Zero;
                var p2 = XYZ.Zero;
                if (i == size - 2)
                {
                    p0 = points[i];
                    var k = i + 1;
                    p1 = points[k];
                    p2 = points[0];
                }
                else
                {
                    p0 = points[i];
                    var j = i + 1;
                    p1 = points[j % size];
                    p2 = points[(j + 1) % size];
                }

                var a = p1.Subtract(p0);
                var b = p2.Subtract(p1);
                var res = a.CrossProduct(b);
                if (res.GetLength() > 1e-05)
                {
                    if (signal != null && res.DotProduct(signal) < 0)
                    {
                        return false;
                    }

                    signal = res;
                }
            }

            return true;
        }
    }
}
