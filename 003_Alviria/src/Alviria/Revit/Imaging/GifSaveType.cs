/*
 * Enumerates two GIF save modes; AST_AUTO is zero, so it is the default value.
 */
namespace Alviria.Revit.Imaging
{
    public enum GifSaveType
    {
        AST_AUTO = 0,
        AST_REQUEST
    }
}
