/*
 * Vector display styles are numbered from 1, so an uninitialised value of 0 matches no member.
 */
namespace Alviria.Revit.Ixnotec
{
    public enum VectorsDisplayStyle
    {
        VDS_DEFORMED_SHAPE = 1,
        VDS_VECTORS
    }
}
