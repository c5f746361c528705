/*
 * Turns one curtain panel into a bounding box in the host face's UV space and links it to the
 * boxes beside it. The constructor projects the corners of the glass face's first edge loop onto
 * the grid's host surface. From them it derives the box, its midpoint, the glass area and the mean
 * projection distance. defineNeighbours then probes four points just outside the box, using the
 * grid's step and tolerance values, so it can only run after the constructor and after the grid
 * has stored those values. The handled flag is read and written by the grid while it groups cells.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Alviria.Revit.Analysis;
using Alviria.Revit.Utils;
using Alviria.Analysis.Utils;
using Autodesk.Revit.UI.Selection;

namespace Alviria.Analysis.CurtainWalls
{
    public class AnalyticalCurtainCell
    {
        /// <summary>
        /// Starts at zero and only defineNeighbours raises it, by one for each accepted side match.
        /// </summary>
        private int neighboursCount_ = 0;
        /// <summary>
        /// Set by the grid once the cell has joined a group; run walks and seed selection pass over
        /// cells whose flag is true.
        /// </summary>
        private bool handled_ = false;
        /// <summary>
        /// Measured along the V axis of the host face; stays zero when the box could not be built.
        /// </summary>
        private double w_; // ширина ячейки
        /// <summary>
        /// Measured along the U axis, so height here means the U extent.
        /// </summary>
        private double h_; // высота ячейки
        /// <summary>
        /// Holds a running sum during construction and is then divided into the mean over the
        /// projected points.
        /// </summary>
        private double distance_ = 0; // расстояние
        private double area_; // площадь стекла
        private AnalyticalCurtainGrid grid_ = null;
        private AnalyticalCurtainCell left_ = null;
        private AnalyticalCurtainCell right_ = null;
        private AnalyticalCurtainCell top_ = null;
        private AnalyticalCurtainCell bottom_ = null;
        private Autodesk.Revit.DB.Panel panel_ = null;
        private Autodesk.Revit.DB.Face glassFace_ = null;
        /// <summary>
        /// Corners of the UV box; min_, max_ and midpoint_ stay null unless at least three edge
        /// points were projected.
        /// </summary>
        private Autodesk.Revit.DB.UV min_ = null;
        private Autodesk.Revit.DB.UV max_ = null;
        private Autodesk.Revit.DB.UV midpoint_ = null;
        public AnalyticalCurtainCell(AnalyticalCurtainGrid grid, Autodesk.Revit.DB.Panel panel)
        {
            grid_ = grid;
            panel_ = panel;
            // When the panel yields no glass face, every geometric field keeps its default and the
            // grid discards the cell.
            glassFace_ = Alviria.Analysis.Utils.CurtainWallUtils.GetPanelGlassFace(panel);
            if (glassFace_ != null)
            {
                area_ = glassFace_.Area;
                List<Autodesk.Revit.DB.UV> uvPoints = new List<Autodesk.Revit.DB.UV>();
                // Only the first curve loop of the glass face is read.
                using (IEnumerator<CurveLoop> loopIterator = glassFace_.GetEdgesAsCurveLoops().GetEnumerator())
                {
                    if (loopIterator.MoveNext())
                    {
                        CurveLoop loop = loopIterator.Current;
                        // получение координат точек грани стекла
                        using (IEnumerator<Curve> iterator = loop.GetEnumerator())
                        {
                            while (iterator.MoveNext())
                            {
                                // Each curve contributes its start point, so a closed loop gives
                                // each corner once.
                                XYZ location = iterator.Current.GetEndPoint(0);
                                UV uvP = null;
                                double distance = 0;
                                // Projection gives the point's UV on the host surface and its
                                // distance from it; a point with a null UV adds to neither the
                                // list nor the sum.
                                grid.hostFace_.GetSurface().Project(location, out uvP, out distance);
                                if (uvP != null)
                                {
                                    uvPoints.Add(uvP);
                                    distance_ += distance;
                                }
                            }
                        }
                    }
                }
                int count = uvPoints.Count;
                distance_ /= count;
                // Fewer than three points enclose no area, so the box fields are left null.
                if (uvPoints.Count >= 3)
                {
                    // экстремальные точки
                    double minV = double.MaxValue;
                    double minU = double.MaxValue;
                    double maxV = double.MinValue;
                    double maxU = double.MinValue;
                    // Names are crossed: maxV gathers the largest U and maxU the largest V, so
                    // max_ below is (largest U, largest V). Example: points (0,0), (2,0), (2,1),
                    // (0,1) give min_ (0,0), max_ (2,1), h_ 2, w_ 1 and midpoint_ (1, 0.5).
                    foreach (UV uvPt in uvPoints)
                    {
                        // минимальные координаты
                        if (uvPt.U < minU)
                        {
                            minU = uvPt.U;
                        }
                        if (uvPt.U > maxV)
                        {
                            maxV = uvPt.U;
                        }
                        if (uvPt.V < minV)
                        {
                            minV = uvPt.V;
                        }
                        if (uvPt.V > maxU)
                        {
                            maxU = uvPt.V;
                        }
                    }
                    min_ = new UV(minU, minV);
                    max_ = new UV(maxV, maxU);
                    h_ = max_.U - min_.U;
                    w_ = max_.V - min_.V;
                    midpoint_ = min_.Add(max_) * 0.5;
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// True once the grid has placed the cell in a group.
        /// </summary>
        public Boolean getStatus()
        {
            return handled_;
        }

        /// <summary>
        /// ширина ячейки
        /// </summary>
        public double getWidth()
        {
            return w_;
        }

        /// <summary>
        /// высота ячейки
        /// </summary>
        public double getHeight()
        {
            return h_;
        }

        /// <summary>
        /// среднее расстояние от точек стекла до грани основы
        /// </summary>
        public double getDistance()
        {
            return distance_;
        }

        /// <summary>
        /// площадь стекла
        /// </summary>
        public double getArea()
        {
            return area_;
        }

        /// <summary>
        /// количество соседей
        /// </summary>
        public int getGetNeighboursCount()
        {
            return neighboursCount_;
        }

        /// <summary>
        /// Lower corner of the UV box; null when the constructor could not build it.
        /// </summary>
        public UV getMin()
        {
            return min_;
        }
        public UV getMax()
        {
            return max_;
        }
        public UV getMidPoint()
        {
            return midpoint_;
        }

        public Autodesk.Revit.DB.Face getGlassFace()
        {
            return glassFace_;
        }

        public Autodesk.Revit.DB.Panel getPanel()
        {
            return panel_;
        }

        public AnalyticalCurtainGrid getGrid()
        {
            return grid_;
        }

        public void setStatus(Boolean isHandled)
        {
            handled_ = isHandled;
        }

        /// <summary>
        /// определение соседних ячеек гриды
        /// </summary>
        public void defineNeighbours()
        {
            // Uses midpoint_ from the constructor; each probe lands one grid step beyond the
            // matching edge of this box.
            UV position = midpoint_;
            /* определяем 4-х соседей */
            // 1 Left
            double dULeft = UnitConverter.ToInternalFromMeters(grid_.CellUStep) + w_ * 0.5;
            UV leftVecU = UV.BasisV.Negate() * dULeft;
            UV leftPosition = position.Add(leftVecU);
            // 2 Right
            double dURight = UnitConverter.ToInternalFromMeters(grid_.CellUStep) + w_ * 0.5;
            UV rightVecU = UV.BasisV * dURight;
            UV rightPosition = position.Add(rightVecU);
            // 3 Top
            double dVTop = UnitConverter.ToInternalFromMeters(grid_.CellVStep) + h_ * 0.5;
            UV topVecV = UV.BasisU * dVTop;
            UV topPosition = position.Add(topVecV);
            // 4 Bottom
            double dVBottom = UnitConverter.ToInternalFromMeters(grid_.CellVStep) + h_ * 0.5;
            UV bottomVecV = UV.BasisU.Negate() * dVBottom;
            UV bottomPosition = position.Add(bottomVecV);

            // Every cell of the grid is tested. When several contain the same probe, the last one
            // in list order stays linked, and each match still adds to the count.
            foreach (AnalyticalCurtainCell cell in grid_.getCells())
            {
                ElementId pId = panel_.Id;
                // Skips this cell itself, matched by panel id.
                if (cell.panel_.Id == pId) continue;

                if (cell.contains(leftPosition))
                {
                    // A side neighbour is kept only if the two heights, converted to meters,
                    // differ by less than CellHeightStep. For example, 3.00 m and 3.02 m pass a
                    // step of 0.05.
                    double deltaU = Math.Abs(cell.h_ - this.h_);
                    double deltaV = UnitConverter.Meters(deltaU);
                    if (deltaV < grid_.CellHeightStep)
                    {
                        left_ = cell;
                        neighboursCount_++;
                    }
                }
                if (cell.contains(rightPosition))
                {
                    double deltaU = Math.Abs(cell.h_ - this.h_);
                    double deltaV = UnitConverter.Meters(deltaU);
                    if (deltaV < grid_.CellHeightStep)
                    {
                        right_ = cell;
                        neighboursCount_++;
                    }
                }
                if (cell.contains(topPosition))
                {
                    // Above and below, widths are compared instead, against CellWidthStep.
                    double deltaV = Math.Abs(cell.w_ - this.w_);
                    double deltaU = UnitConverter.Meters(deltaV);
                    if (deltaU < grid_.CellWidthStep)
                    {
                        top_ = cell;
                        neighboursCount_++;
                    }
                }
                if (cell.contains(bottomPosition))
                {
                    double deltaV = Math.Abs(cell.w_ - this.w_);
                    double deltaU = UnitConverter.Meters(deltaV);
                    if (deltaU < grid_.CellWidthStep)
                    {
                        bottom_ = cell;
                        neighboursCount_++;
                    }
                }
            }
        }

        /// <summary>
        /// Bounds are inclusive, so a point exactly on a shared edge lies in both cells; min_ and
        /// max_ must be set.
        /// </summary>
        public Boolean contains(UV point)
        {
            Boolean result;

            if ((point.U >= min_.U
              && point.U <= max_.U)
              && (point.V >= min_.V
              && point.V <= max_.V))
            {
                result = true;
            }
            else
            {
                result = false;
            }

            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Links set by defineNeighbours; null when no cell passed the probe and size test on that
        /// side.
        /// </summary>
        public AnalyticalCurtainCell left()
        {
            return left_;
        }

        public AnalyticalCurtainCell right()
        {
            return right_;
        }

        public AnalyticalCurtainCell top()
        {
            return top_;
        }

        public AnalyticalCurtainCell bottom()
        {
            return bottom_;
        }

    }
}
