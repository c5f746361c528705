/*
 * Builds a shared instance that looks for the translation file next to the add-in's assembly, then
 * in its LANG subfolder, and loads the first one found.
 */
using System.Reflection;
using System.IO;


namespace Alviria.Revit.Services
{
    public partial class LocalizationService
    {
        /// <summary>
        /// Created when the type initializes, so the file search runs then.
        /// </summary>
        private static readonly LocalizationService _instance = new LocalizationService();
        private string _defaultLangFilename;
        private string _defaultLangFoldername;
        public LocalizationService()
        {
            _defaultLangFilename = "lang.text";
            _defaultLangFoldername = "LANG";
            Init();
        }

        public static LocalizationService Instance { get { return _instance; } }

        private ZenveRix.LocaleUtils.LanguageDict _dict;

        /// <summary>
        /// Reads the lang.text of the given folder; the first line is "code name", each other
        /// line "KEY text".
        /// </summary>
        public bool LoadDict(string folder)
        {
            var dict = new ZenveRix.LocaleUtils.LanguageDict();
            if (!dict.Read(Path.Combine(folder, _defaultLangFilename)))
                return false;
            _dict = dict;
            return true;
        }

        public string LOC(string key, string defaultValue)
        {
            if (_dict != null && _dict.Dict.ContainsKey(key))
                return _dict.Dict[key];
            return defaultValue;
        }

        private bool Init()
        {
            string path;
            string assemblyLocation = Path.GetDirectoryName(typeof(LocalizationService).Assembly.Location);
            path = Path.Combine(assemblyLocation, _defaultLangFilename);
            // The folder is passed to LoadDict, not the file path. A file beside the assembly
            // takes priority over one in the subfolder.
            if (File.Exists(path))
            {
                LoadDict(assemblyLocation);
                return true;
            }
            string langFolder = Path.Combine(assemblyLocation, _defaultLangFoldername);
            path = Path.Combine(langFolder, _defaultLangFilename);
            if (File.Exists(path))
            {
                LoadDict(langFolder);
                return true;
            }
            // Neither location holds the file, so nothing is loaded.
            return false;

        }
    }
}
