/*
 * Builds scalar and vector points from a ValuePoint's X, Y and Z, each starting with an empty list
 * of values or vectors.
 */
using System.Collections.Generic;

namespace Alviria.Revit.Ixnotec
{
    public partial class ScalarValuePoint
    {
        public ScalarValuePoint(ValuePoint xyz) : base(xyz.X, xyz.Y, xyz.Z) { _values = new List<double>(); }
    }

    public partial class VectorValuePoint
    {
        public VectorValuePoint(ValuePoint xyz) : base(xyz.X, xyz.Y, xyz.Z) { _vectors = new List<ValuePoint>(); }
    }
}
