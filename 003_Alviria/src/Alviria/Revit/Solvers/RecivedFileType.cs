/*
 * Has the same three kinds and values, 0 to 2, as HttpClientRecivedFileType, under EAPICRFT_
 * names.
 */
namespace Alviria.Revit.Solvers
{
    public enum RecivedFileType
    {
        EAPICRFT_UNDF = 0,
        EAPICRFT_TXT,
        EAPICRFT_ZIP
    }
}
