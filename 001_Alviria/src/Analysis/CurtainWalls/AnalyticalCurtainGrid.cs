/*
 * Holds the analytical cells made from a room's curtain panels on one host face and partitions
 * them into rectangular groups. The constructor keeps only panels that have a glass face.
 * groupFullPanels first stores the step and tolerance values and then has every cell find its
 * neighbours. Only after that does it grow groups: each starts from a seed, takes the whole
 * unhandled run through it, then adds parallel runs on either side while every cell of the current
 * run has an unhandled neighbour there. Cells are marked handled as they join, which keeps groups
 * disjoint, and seeding repeats until none is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Alviria.Analysis.Utils;
using Alviria.Revit.Analysis;

namespace Alviria.Analysis.CurtainWalls
{
    public class AnalyticalCurtainGrid
    {
        public ElementId roomId_ = ElementId.InvalidElementId;
        public Autodesk.Revit.DB.Face hostFace_ = null;
        /// <summary>
        /// CellWidthStep and CellHeightStep are tolerances in meters for comparing neighbour sizes;
        /// CellUStep and CellVStep are gaps in meters that each cell converts when placing its
        /// probes.
        /// </summary>
        public double CellWidthStep = 0;
        public double CellHeightStep = 0;
        public double CellUStep = 0;
        public double CellVStep = 0;
        /// <summary>
        /// Picks the run axis: horizontal runs follow left/right links, vertical runs follow
        /// top/bottom links.
        /// </summary>
        public GroupDirection direction_ = GroupDirection.GD_HORIZONTAL;
        private List<AnalyticalCurtainCell> cells_ = null;
        /// <summary>
        /// Null until groupFullPanels runs on a grid that has cells.
        /// </summary>
        private List<AnalyticalCurtainCellGroup> groups_ = null;

        public AnalyticalCurtainGrid(ElementId roomId, Autodesk.Revit.DB.Face hostFace, List<Autodesk.Revit.DB.Panel> panels)
        {
            roomId_ = roomId;
            hostFace_ = hostFace;
            cells_ = new List<AnalyticalCurtainCell>();
            // Each cell reads hostFace_ while it is being built, so that field has to be assigned
            // before this loop.
            foreach (Autodesk.Revit.DB.Panel panel in panels)
            {
                AnalyticalCurtainCell cell = new AnalyticalCurtainCell(this, panel);
                if (cell.getGlassFace() != null)
                    cells_.Add(cell);
            }

            GC.KeepAlive(this);
        }

        public ElementId getRoomId()
        {
            return roomId_;
        }

        public Autodesk.Revit.DB.Face getHostFace()
        {
            return hostFace_;
        }

        public List<AnalyticalCurtainCell> getCells()
        {
            return cells_;
        }

        public List<AnalyticalCurtainCellGroup> getGroups()
        {
            return groups_;
        }


        /// <summary>
        /// объединение цельных сплошных панелей в группы по регулярной сетке
        /// </summary>
        public void groupFullPanels(AnalyticalCurtainCell initialCell, GroupDirection direction, double dW, double dH, double dU, double dV)
        {
            // An empty grid leaves groups_ and the step values as they were.
            if (cells_.Count == 0)
            {
                GC.KeepAlive(this);
            }
            else
            {
                direction_ = direction;
                // Stored before defineNeighbours, which reads them.
                this.CellWidthStep = dW;
                this.CellHeightStep = dH;
                this.CellUStep = dU;
                this.CellVStep = dV;

                foreach (AnalyticalCurtainCell cell in cells_)
                {
                    cell.defineNeighbours();
                }

                List<AnalyticalCurtainCell> gridRow = null;

                groups_ = new List<AnalyticalCurtainCellGroup>();

                // начальная ячейка
                AnalyticalCurtainCell wandererCell;
                // An explicit initial cell seeds only the first group; every later seed comes from
                // getUnhandledCell.
                AnalyticalCurtainCell firstCell = initialCell != null ? initialCell : getUnhandledCell();
                if (firstCell != null)
                {
                    do
                    {
                        AnalyticalCurtainCellGroup group = new AnalyticalCurtainCellGroup(this);

                        // 1. Соседи первого 
                        // определяем первый ряд сетки
                        gridRow = new List<AnalyticalCurtainCell>();
                        // The walk stops at a missing link or a handled cell, so a run never
                        // crosses into an earlier group; the seed itself is taken without checking
                        // its flag.
                        wandererCell = firstCell;
                        do
                        {
                            if (!gridRow.Contains(wandererCell))
                            {
                                gridRow.Add(wandererCell);
                            }
                            if (direction_ == GroupDirection.GD_HORIZONTAL)
                                wandererCell = wandererCell.left();
                            else wandererCell = wandererCell.top();
                        } while (wandererCell != null && !wandererCell.getStatus());

                        // "бредем" вправо
                        wandererCell = firstCell;
                        // The Contains check keeps the seed from being added twice when this walk
                        // starts from it again.
                        do
                        {
                            if (!gridRow.Contains(wandererCell))
                            {
                                gridRow.Add(wandererCell);
                            }
                            if (direction_ == GroupDirection.GD_HORIZONTAL)
                                wandererCell = wandererCell.right();
                            else wandererCell = wandererCell.bottom();
                        } while (wandererCell != null && !wandererCell.getStatus()); // первый ряд получен


                        // Cells are marked only after both walks, so the row holds the seed, then
                        // the cells on one side, then those on the other.
                        foreach (AnalyticalCurtainCell cell in gridRow)
                        {
                            cell.setStatus(true);
                            group.addCell(cell);
                        }

                        // перемещаемся вверх или влево
                        List<AnalyticalCurtainCell> gridSubRow = null;

                        // Direction codes for getSubGroupByDirection are 1 top, 2 left, 3 right, 4
                        // bottom. Horizontal rows stack upward first, vertical columns leftward
                        // first.
                        if (direction_ == GroupDirection.GD_HORIZONTAL)
                            gridSubRow = getSubGroupByDirection(gridRow, 1);
                        else gridSubRow = getSubGroupByDirection(gridRow, 2);

                        // Each accepted run is marked before the next is looked up, and the loop
                        // stops once any cell of the current run lacks an unhandled neighbour on
                        // that side. Example: in a 3×2 block seeded on the lower row, the lower
                        // row is taken, then the upper row, then the search upward fails.
                        while (gridSubRow != null)
                        {
                            foreach (AnalyticalCurtainCell cell in gridSubRow)
                            {
                                cell.setStatus(true);
                                group.addCell(cell);
                            }

                            if (direction_ == GroupDirection.GD_HORIZONTAL)
                                gridSubRow = getSubGroupByDirection(gridSubRow, 1);
                            else gridSubRow = getSubGroupByDirection(gridSubRow, 2);
                        }

                        // перемещаемся вниз или вправо
                        if (direction_ == GroupDirection.GD_HORIZONTAL)
                            gridSubRow = getSubGroupByDirection(gridRow, 4);
                        else gridSubRow = getSubGroupByDirection(gridRow, 3);
                        // With one side exhausted, growth restarts from the seed's run toward the
                        // opposite side.
                        while (gridSubRow != null)
                        {
                            foreach (AnalyticalCurtainCell cell in gridSubRow)
                            {
                                cell.setStatus(true);
                                group.addCell(cell);
                            }
                            if (direction_ == GroupDirection.GD_HORIZONTAL)
                                gridSubRow = getSubGroupByDirection(gridSubRow, 4);
                            else gridSubRow = getSubGroupByDirection(gridSubRow, 3);
                        }

                        groups_.Add(group); // вносим в общий пул группы ячеек

                        // The outer loop ends when no unhandled cell remains.
                        firstCell = getUnhandledCell();// 2. получение след. первого 
                    } while (firstCell != null);
                }
            }
        }

        /// <summary>
        /// группировка дробных панелей
        /// </summary>
        public void groupDividedPanels()
        {
        }

        /// <summary>
        /// получение первой необработанной ячейки в матрице
        /// выбирается ячейка с наибольшим количеством необработанных соседей
        /// </summary>
        private AnalyticalCurtainCell getUnhandledCell()
        {
            // необработанные ячейки, распределенные по количеству смежных с ними еще не обработанных ячеек
            SortedDictionary<int, List<AnalyticalCurtainCell>> cellsMap = new SortedDictionary<int, List<AnalyticalCurtainCell>>();
            int neigbhours;

            // Each unhandled cell is filed under its count of unhandled neighbours, from 0 to 4.
            // SortedDictionary keeps keys ascending, so the last key is the largest count, and the
            // first entry in its list is the earliest such cell in cells_. Example: counts 2, 3, 3
            // pick the first of the two cells with 3.
            foreach (AnalyticalCurtainCell cell in cells_)
            {
                if (!cell.getStatus()) // не обработана
                {
                    neigbhours = 0;
                    // подсчитываем количество НЕ обработанных соседей
                    if (cell.left() != null)
                    {
                        if (!cell.left().getStatus()) // любой из 4-х
                            ++neigbhours;
                    }
                    if (cell.right() != null && !cell.right().getStatus())
                    {
                        ++neigbhours;
                    }
                    if (cell.top() != null && !cell.top().getStatus())
                    {
                        ++neigbhours;
                    }
                    if (cell.bottom() != null && !cell.bottom().getStatus())
                    {
                        ++neigbhours;
                    }

                    if (!cellsMap.ContainsKey(neigbhours))
                    {
                        cellsMap.Add(neigbhours, new List<AnalyticalCurtainCell>());
                    }
                    cellsMap[neigbhours].Add(cell);
                }
            }
            if (cellsMap.Keys.Count > 0)
            {
                List<int> neigboursKeys = new List<int>(cellsMap.Keys);
                int counter = neigboursKeys[neigboursKeys.Count - 1];

                using (IEnumerator<AnalyticalCurtainCell> phEnumerator = cellsMap[counter].GetEnumerator())
                {
                    if (phEnumerator.MoveNext())
                    {
                        AnalyticalCurtainCell result = phEnumerator.Current;
                        GC.KeepAlive(this);
                        return result;
                    }
                }
            }
            // Reached when no cell is unhandled.
            return null;
        }

        /// <summary>
        /// получение следующего ряда ячеек
        /// </summary>
        private List<AnalyticalCurtainCell> getSubGroupByDirection(List<AnalyticalCurtainCell> row, int direction)
        {
            // Row order is kept, so the new run lines up cell by cell with the given one.
            List<AnalyticalCurtainCell> newCells = new List<AnalyticalCurtainCell>();
            AnalyticalCurtainCell aCell;

            foreach (AnalyticalCurtainCell cell in row)
            {
                aCell = null;
                if (direction == 1)
                {
                    aCell = cell.top();
                }
                else if (direction == 2)
                {
                    aCell = cell.left();
                }
                else if (direction == 3)
                {
                    aCell = cell.right();
                }
                else if (direction == 4)
                {
                    aCell = cell.bottom();
                }
                // One missing or handled neighbour rejects the whole run, which keeps each group
                // rectangular in terms of links. An empty row yields an empty list rather than
                // null.
                if ((aCell == null)
                    || (aCell.getStatus()))
                {
                    GC.KeepAlive(this);
                    return null;
                }


                newCells.Add(aCell);
            }
            return newCells;
        }
    }
}
