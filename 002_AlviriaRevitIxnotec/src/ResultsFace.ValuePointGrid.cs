using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Alviria.Revit.Ixnotec
{
    public partial class ResultsFace
    {
        // Value points on a square grid of meshSize (internal units) over the first face of each solid;
        // withBorder adds the points on the face's far U and V edges.
        public void BuildValuePoints2(List<GeometryObject> geometry, double meshSize, bool withBorder)
        {
            if (meshSize <= 0)
                return;
            foreach (Solid solid in geometry.OfType<Solid>())
                foreach (Face face in solid.Faces)
                {
                    BoundingBoxUV box = face.GetBoundingBox();
                    var us = new List<double>();
                    var vs = new List<double>();
                    for (double u = box.Min.U; u < box.Max.U; u += meshSize) us.Add(u);
                    for (double v = box.Min.V; v < box.Max.V; v += meshSize) vs.Add(v);
                    if (withBorder) { us.Add(box.Max.U); vs.Add(box.Max.V); }
                    foreach (double u in us)
                        foreach (double v in vs)
                            m_ValuePoints.Add(face.Evaluate(new UV(u, v)));
                    break;
                }
        }
    }
}
