/*
 * CST_GRADIENT or one of three CST_DISCRET_ variants, numbered 1 to 4, so 0 matches no member.
 */
namespace Alviria.WPF
{
    public enum ColorScaleType
    {
        CST_GRADIENT = 1,
        CST_DISCRET_BEGIN,
        CST_DISCRET_END,
        CST_DISCRET_MID
    }
}
