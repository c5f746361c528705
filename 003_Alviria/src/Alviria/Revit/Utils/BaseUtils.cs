/*
 * Static helpers for a base-type check, range scaling, linear interpolation over a key/value table
 * and a test for whether a point lies on a straight segment. They share no state and can be called
 * in any order; the curve overload of the segment test reduces the curve to its two end points and
 * passes them to the point overload.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace Alviria.Revit.Utils
{
    public class BaseUtils
    {
        /// <summary>
        /// Compares the runtime type and each of its base types, stopping before object; obj must
        /// not be null because GetType is called on it, and passing typeof(object) as type always
        /// returns false.
        /// </summary>
        public static bool IsInstance(object obj, Type type)
        {
            Type objType = obj.GetType();

            if (objType != typeof(object)) // object-a nem értelmezett a .IsInstanceOf()-nál nélküle
            {
                do
                {
                    if (objType == type)
                    {
                        return true;
                    }

                    objType = objType.BaseType;
                }
                while (objType != typeof(object)); // ha az Object-re lépünk, akkor végig mentünk az öröklési hierarchiában a szülőkön keresztül
            }

            return false;
        }

        /// <summary>
        /// Returns |param / (max - min)|. When min is negative and max is not, all three values are
        /// first shifted by |min|, e.g. param 0, min -10, max 10 gives 10 / 20 = 0.5. Otherwise
        /// nothing is shifted, e.g. param 5, min 2, max 12 gives 5 / 10 = 0.5. Equal min and max
        /// divide by zero.
        /// </summary>
        public static double Normalize(double param, double min, double max)
        {
            if (min < 0 && max >= 0) // ha előjeles, akkor független min-től
            {
                double fcorr = Math.Abs(min);
                param = fcorr + param;
                max = fcorr + max;
                min = fcorr + min;
            }

            return Math.Abs(param / (max - min));
        }

        /// <summary>
        /// Keys are paired in the dictionary's enumeration order, so a bracket is found only when
        /// they come out ascending. A param outside the keys, or a map with fewer than two keys,
        /// returns null.
        /// </summary>
        public static double? Interpolate(Dictionary<double, double> map, double param)
        {
            double[] keys = new double[map.Keys.Count];
            map.Keys.CopyTo(keys, 0);

            for (int i = 0; i < keys.Length - 1; i++)
            {
                double lower = keys[i];
                int nextIndex = i + 1;
                double upper = keys[nextIndex];

                if (param == lower)
                {
                    return map[lower];
                }
                else if (param == upper)
                {
                    return map[upper];
                }
                else if (param > lower && param < upper)
                {
                    // e.g. param = 10; lower = 5; upper = 17; => lower paraméternek itt pl. a 7 érték felel meg!
                    double delta = upper - lower;
                    // Each end is weighted by the distance to the other end: for map {5: 7, 17:
                    // 19} and param 10, delta is 12 and the result is 7 * 7/12 + 19 * 5/12 = 12.
                    return map[lower] * (Math.Abs(upper - param) / delta) + map[upper] * (Math.Abs(lower - param) / delta);
                }
            }

            return null;
        }

        /// <summary>
        /// Only the end points are read, so for an arc the test runs against the chord.
        /// </summary>
        public static bool IsPointOnSegment(Curve line, XYZ xyz)
        {
            XYZ lineEnd1 = line.GetEndPoint(0);
            XYZ lineEnd2 = line.GetEndPoint(1);
            return IsPointOnSegment(lineEnd1, lineEnd2, xyz);
        }

        public static bool IsPointOnSegment(XYZ start, XYZ end, XYZ xyz)
        {
            if (start != null && end != null && xyz != null)
            {
               
                double startX = start.X;
                double startY = start.Y;
                double startZ = start.Z;
                double endX = end.X;
                double endY = end.Y;
                double endZ = end.Z;

                double px = xyz.X;
                double py = xyz.Y;
                double pz = xyz.Z;

                double Dx = endX - startX;
                double Dy = endY - startY;
                double Dz = endZ - startZ;
                double Dxp = px - startX;
                double Dyp = py - startY;
                double Dzp = pz - startZ;
                double Dxpe = endX - px;
                double Dype = endY - py;
                double Dzpe = endZ - pz;
                double DE = Math.Sqrt(Dx * Dx + Dy * Dy + Dz * Dz);
                double DP = Math.Sqrt(Dxp * Dxp + Dyp * Dyp + Dzp * Dzp);
                double DPE = Math.Sqrt(Dxpe * Dxpe + Dype * Dype + Dzpe * Dzpe);
                // The point is on the segment when its distances to the two ends sum to the
                // segment length; an end point passes because one distance is zero. The sums are
                // compared with exact equality and no tolerance.
                if (DE == DP + DPE)
                {
                    return true;
                }

                return false;
            }

            return false;
        }
    }
}
