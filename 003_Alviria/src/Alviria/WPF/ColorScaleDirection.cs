/*
 * Color scale direction, either min to max or max to min, numbered from 1 so that 0 is unnamed.
 */
namespace Alviria.WPF
{
    public enum ColorScaleDirection
    {
        CSD_MIN_TO_MAX = 1,
        CSD_MAX_TO_MIN
    }
}
