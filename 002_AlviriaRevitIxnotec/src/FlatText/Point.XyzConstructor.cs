/*
 * Lets a Point be built from a Revit XYZ by passing its X, Y and Z to the three-value constructor.
 */
using Autodesk.Revit.DB;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public partial class Point
    {
        protected Point(XYZ xyz) : this(xyz.X, xyz.Y, xyz.Z) { }
    }
}
