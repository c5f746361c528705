/*
 * Marks a template entry as standard, which is zero and the default, or custom.
 */
namespace Alviria.Revit.Ixnotec
{
    public enum TemplateEntryType
    {
        TET_STANDARD = 0,
        TET_CUSTOM
    }
}
