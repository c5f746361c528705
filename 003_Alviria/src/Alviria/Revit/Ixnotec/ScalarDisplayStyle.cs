/*
 * Scalar display styles are numbered from 1, so default(ScalarDisplayStyle), which is 0, matches
 * no member.
 */
namespace Alviria.Revit.Ixnotec
{
    public enum ScalarDisplayStyle
    {
        SDS_MARKERS = 1,
        SDS_GRADIENT,
        SDS_DIAGRAM
    }
}
