/*
 * Color scale mark kinds numbered 0 to 3, where CSMT_NONE, which is 0, is the default.
 */
namespace Alviria.WPF
{
    public enum ColorScaleMarksType
    {
        CSMT_NONE = 0,
        CSMT_UNIFORM,
        CSMT_PREASSIGNED,
        CSMT_COMBINED
    }
}
