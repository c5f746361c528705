using System;
using System.Windows.Forms;
using Alviria.Revit.Analysis;
using Alviria.Revit.Ixnotec.FlatText;

internal partial class StringConstants
{
    /// <summary>
    ///     Loads all the string constant texts from the language_text.txt file.
    /// </summary>
    public static void Localize(string rootFolder)
    {
        try {
            Localize();
            StringConstantsLocalizer.Localize(rootFolder);
            PyrotextLibraryLocalizer.Localize(rootFolder);
        }
        catch (Exception) {
            MessageBox.Show("An error occurred while parsing the language file. Using the default language - English");
        }
    }
}
