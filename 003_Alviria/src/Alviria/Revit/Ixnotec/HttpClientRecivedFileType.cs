/*
 * Internal kind of a received file: HCRF_UNDF is zero and the default, followed by HCRF_TXT and
 * HCRF_ZIP.
 */
namespace Alviria.Revit.Ixnotec
{
    internal enum HttpClientRecivedFileType
    {
        HCRF_UNDF = 0,
        HCRF_TXT,
        HCRF_ZIP
    }
}
