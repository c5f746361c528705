namespace Alviria.Revit.Ixnotec
{
    // Values of the panels' data type box (GetDataType: selected index + 1).
    public enum ResultDisplayDataType
    {
        RDDT_NONE = 0,
        RDDT_SOLV = 1
    }
}
