/*
 * Finds the cell value in a schedule's items closest to a target number, for one of three cell
 * columns chosen by section.
 */
using System;
using System.Collections.Generic;
using Alviria.Revit.Ixnotec.FlatText;

namespace ZenveRix.Ixnotec
{
    internal static class ScheduleCellSearch
    {
        /// <summary>
        /// Sections 0, 1 and 2 select UCell, VCell and WCell. An exact match returns at once, ties
        /// keep the first item seen, and no candidates returns C. For example, C=5 over 2, 8, 7
        /// gives 7.
        /// </summary>
        internal static int findNearNumber(SValueScheldue sval, int section, int C)
        {
            int minDistance = int.MaxValue;
            int nearest = C;

            foreach (KeyValuePair<int, SValueItem> item in sval.Items)
            {
                int cell;
                if (section == 0)
                    cell = item.Value.UCell;
                else if (section == 1)
                    cell = item.Value.VCell;
                else if (section == 2)
                    cell = item.Value.WCell;
                else
                    continue;

                if (cell == C)
                    return C;

                int distance = Math.Abs(cell - C);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    nearest = cell;
                }
            }

            return nearest;
        }
    }
}
