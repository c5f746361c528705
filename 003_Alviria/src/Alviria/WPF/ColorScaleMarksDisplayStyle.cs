/*
 * Absolute or relative display of color scale marks; the numbering starts at 1, so 0 matches no
 * member.
 */
namespace Alviria.WPF
{
    public enum ColorScaleMarksDisplayStyle
    {
        CSMDS_ABSOLUTE = 1,
        CSMDS_RELATIVE
    }
}
