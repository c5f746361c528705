/*
 * Orders cells ascending by the neighbour count from defineNeighbours, returning 1, -1 or 0 as the
 * first count is larger, smaller or equal.
 */
using System;
using System.Collections.Generic;

namespace Alviria.Analysis.CurtainWalls
{
    public class CompareByNeighboursCount : Comparer<AnalyticalCurtainCell>
    {
        public override int Compare(AnalyticalCurtainCell a, AnalyticalCurtainCell b)
        {
            bool result = a.getGetNeighboursCount() > b.getGetNeighboursCount();
            GC.KeepAlive(this);
            return result ? 1 : (a.getGetNeighboursCount() < b.getGetNeighboursCount() ? -1 : 0);
        }
    }
}
