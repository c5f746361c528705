/*
 * Two-value direction flag for grouping: horizontal is 0, vertical is 1.
 */
namespace Alviria.Analysis.CurtainWalls
{
    public enum GroupDirection
    {
        GD_HORIZONTAL = 0, GD_VERTICAL = 1
    }
}
