/*
 * Merges analytical curtain cells into one rectangle and builds DirectShape geometry for it. The
 * grid appends cells with addCell. createGeometry then joins their UV boxes on the grid's host
 * face and evaluates the four corners in model space. It pushes the corners off the face by the
 * cells' mean projection distance and hands the loop to AnalyticalGeometryUtils. The same pass
 * fills the total glass area, width and height, so those getters only carry values after
 * createGeometry has run.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Alviria.Analysis.Utils;
using Alviria.Revit.Analysis;


namespace Alviria.Analysis.CurtainWalls
{
    public class AnalyticalCurtainCellGroup
    {
        private AnalyticalCurtainGrid grid_ = null;
        private List<AnalyticalCurtainCell> cells_ = null;
        /// <summary>
        /// Filled only by createGeometry, which adds to it on every call.
        /// </summary>
        private double totalGlassArea_ = 0;
        private double width_ = 0;
        private double height_ = 0;
        public AnalyticalCurtainCellGroup(AnalyticalCurtainGrid grid)
        {
            grid_ = grid;
            cells_ = new List<AnalyticalCurtainCell>();
        }

        public void addCell(AnalyticalCurtainCell cell)
        {
            cells_.Add(cell);
            GC.KeepAlive(this);
        }

        public List<GeometryObject> createGeometry(ElementId materialId)
        {
            // Without a host face nothing is built and null is returned.
            Autodesk.Revit.DB.Face face = grid_.hostFace_;
            if (face != null)
            {
                double midDistance;
                List<XYZ> floorPoints;

                double minU = double.MaxValue;
                double minV = double.MaxValue;
                // Crossed names as in the cell: maxV gathers the largest U and maxU the largest V.
                double maxV = double.MinValue;
                double maxU = double.MinValue;

                midDistance = 0;
                foreach (AnalyticalCurtainCell cell in cells_)
                {
                    midDistance += cell.getDistance();
                    UV min = cell.getMin();
                    UV max = cell.getMax();

                    if (minU > min.U)
                        minU = min.U;

                    if (minV > min.V)
                        minV = min.V;

                    if (maxV < max.U)
                        maxV = max.U;

                    if (maxU < max.V)
                        maxU = max.V;

                    double area = cell.getArea();
                    totalGlassArea_ += area;
                }
                midDistance /= cells_.Count;
                UV leftBottom = new UV(minU, minV);
                UV rightTop = new UV(maxV, maxU);

                // Width is the V extent and height the U extent, matching the cell's convention.
                width_ = rightTop.V - leftBottom.V;
                height_ = rightTop.U - leftBottom.U;

                XYZ pointLB = face.Evaluate(leftBottom);
                XYZ pointLT = face.Evaluate(new UV(minU, maxU));
                XYZ pointRT = face.Evaluate(rightTop);
                XYZ pointRB = face.Evaluate(new UV(maxV, minV));

                floorPoints = new List<XYZ>();
                // Every corner moves along the face normal taken at UV (0,0), by the mean
                // distance, so the loop sits where the glass sits on average.
                floorPoints.Add(pointLB.Add(face.ComputeNormal(Autodesk.Revit.DB.UV.Zero).Normalize() * midDistance));
                floorPoints.Add(pointLT.Add(face.ComputeNormal(Autodesk.Revit.DB.UV.Zero).Normalize() * midDistance));
                floorPoints.Add(pointRT.Add(face.ComputeNormal(Autodesk.Revit.DB.UV.Zero).Normalize() * midDistance));
                floorPoints.Add(pointRB.Add(face.ComputeNormal(Autodesk.Revit.DB.UV.Zero).Normalize() * midDistance));

                List<GeometryObject> brepLoop = AnalyticalGeometryUtils.LoopToValidDirectShapeGeometry(floorPoints, materialId);
                GC.KeepAlive(this);
                return brepLoop;
            }
            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// общая площадь стёкол объединённых в группу
        /// </summary>
        public double getTotalGlassArea()
        {
            return totalGlassArea_;
        }

        public List<AnalyticalCurtainCell> getCells()
        {
            return cells_;
        }

        public AnalyticalCurtainGrid getGrid()
        {
            return grid_;
        }

    }
}
