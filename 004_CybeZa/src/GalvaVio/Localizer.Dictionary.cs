using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GalvaVio
{
	public partial class Localizer
	{
		private static Dictionary<string, string> dict = new Dictionary<string, string>();

		// Loads <dir>/<name> (else <dir>/LANG/<name>), lines "CODE=text", '#' comments.
		// Returns -1 when missing, unreadable or empty, else the count of bad lines (0: clean). Errors go to GetErrs.
		private static int LoadDict(string dir, string name)
		{
			string path = Path.Combine(dir, name);
			if (!File.Exists(path))
				path = Path.Combine(Path.Combine(dir, "LANG"), name);
			if (!File.Exists(path))
			{
				NativeMethods.AddErr("EL203. Dictionary not found: " + Path.Combine(dir, name));
				return -1;
			}
			string[] lines;
			try { lines = File.ReadAllLines(path, Encoding.UTF8); }
			catch (Exception e)
			{
				NativeMethods.AddErr("EL204. Failed to read the dictionary " + path + ": " + e.Message);
				return -1;
			}
			Dictionary<string, string> d = new Dictionary<string, string>();
			int bad = 0;
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i].Trim();
				if (line.Length == 0 || line[0] == '#')
					continue;
				int eq = line.IndexOf('=');
				if (eq <= 0)
				{
					bad++;
					NativeMethods.AddErr("EL205. " + path + ", line " + (i + 1) + ": no CODE=text");
					continue;
				}
				d[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
			}
			if (d.Count == 0)
			{
				NativeMethods.AddErr("EL206. The dictionary " + path + " is empty");
				return -1;
			}
			dict = d;
			return bad;
		}

		// The text for the code in the loaded dictionary, the code itself when it has none.
		public static string LANG(string _WordCode)
		{
			string s;
			return _WordCode != null && dict.TryGetValue(_WordCode, out s) ? s : _WordCode;
		}
	}
}
