using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using msclr.interop;

namespace GalvaVio
{
	public class EmptyHelper
	{
		public EmptyHelper()
		{
		}
		public static void DoNothing()
		{
		}

	}

	// Summary:
	//    a class with static functions to work with the localization dictionaries
	// 
	// Discussion: 
	//    at initialization the application must call 
	//       Localizer.Init(
	//             "appName",    // just for displaying the name in the message box
	//             appDir        // app Dir
	//        );      
	//    and InitDict then attempts to find the dictionary in the appDir directory and in appDir/LANG.
	//    Whenever a string has to be displayed it should be replaced with
	//    a call to Localizer.LANG("ALVIRIA_003").
	//    The "ALVIRIA_003" is a unique indentifier for the string, which is
	//    expected to be found in the dictionary with a new string in another language.
	public partial class Localizer
    {
        private static string appName;
        private static string appDir;


        private static void ShowErrs()
        {
            List<string> errs = GetErrs();
            foreach (string err in errs)
            {
                System.Windows.Forms.MessageBox.Show(err, appName + ":Alviria_Localizer");
            }
        }


        public static bool Init(string _AppName, string _AppDir)
        {
            appName = _AppName; appDir = _AppDir;
            return true;
        }


		public static bool InitDict(string lang_name)
		{
			// Dictionaries work like this:
			// - starting point is the application directory
			// - if app dir ends with LANG, the dictionary name must first be looked for in the folder immediately above
			// - if not found there it is looked for in the "LANG" directory beneath it
			// - if not found, then the default dictionary is used, with a code EL201

			NativeMethods.ClearErrs();

			// Select the parent dir, if the app dir is the LANG directory
			string exedir;
			if (appDir.EndsWith("LANG"))
				exedir = Directory.GetParent(appDir).FullName;
			else
				exedir = appDir;


			string dict_fullname = Path.Combine(exedir, lang_name);
			int res = -2;
			if (File.Exists(dict_fullname))
				res = LoadDict(exedir, lang_name);
			if (res != 0)
			{
				string langdir = Path.Combine(exedir, "LANG");
				dict_fullname = Path.Combine(langdir, lang_name);
				if (File.Exists(dict_fullname))
					res = LoadDict(langdir, lang_name);
			}
			
			bool use_default = false;
			bool defaultless = false;
			if (res < 0)
			{ // not found => using default dictionary
				if (InitDict())
				{
					res = 0;
					use_default = true;
				}
				else
				{
					res = -3;
					defaultless = true;
				}
			}
			else
			{
				defaultless = false;
			}
			
			ShowErrs();
			if (use_default)
			{
				System.Windows.Forms.MessageBox.Show("EL201. Failed to initialize dictionary. The default dictionary is used", appName + ":Alviria_Localizer");
			}
			if (defaultless)
			{
				System.Windows.Forms.MessageBox.Show("EL202. Failed to initialize any dictionary. The default dictionary is missing or corrupted.", appName + ":Alviria_Localizer");
			}


			NativeMethods.ClearErrs();

			return res >= 0;
		}
		public static bool InitDict()
		{
			// Find appdir
			string appdir;
            string dict_name = "lang.text";
           
            if (appDir.EndsWith("LANG"))
				appdir = Directory.GetParent(appDir).FullName;
			else
				appdir = appDir;

			string dict_fullname = Path.Combine(appdir, dict_name);
            
            if(!File.Exists(dict_fullname))
            {
                dict_fullname = Path.Combine(Path.Combine(appdir, "LANG"), dict_name);
                if (!File.Exists(dict_fullname))
                    return false;
            }
           
			return LoadDict(appdir, dict_name) == 0;
		}
		public static unsafe char* stdLANG(string _WordCode)
		{
			msclr.interop.marshal_context context = new msclr.interop.marshal_context();

			return context.marshal_as(LANG(_WordCode));
		}
        public static unsafe List<string> GetErrs()
        {
            List<string> strlist = new List<string>();
            int count = NativeMethods.GetErrsCount();
            for (int i = 0; i < (count>5?5:count); i++)
            {
                strlist.Add(new string(NativeMethods.GetErr(i)));
            }
            return strlist;
        }
	}
}
