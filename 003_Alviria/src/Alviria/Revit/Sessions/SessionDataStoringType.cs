/*
 * Where session data is stored: SDST_PROJECT, which is zero and the default, or SDST_HDD.
 */
namespace Alviria.Revit.Sessions
{
    public enum SessionDataStoringType
    {
        SDST_PROJECT = 0,
        SDST_HDD
    }
}
