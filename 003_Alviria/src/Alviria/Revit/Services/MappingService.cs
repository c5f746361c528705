/*
 * Loads classifier files, keeps each one's entries under a priority key, and lets one list be made
 * active; every lookup then runs against that active list. Initialize clears all earlier state and
 * records the folder. LoadClassificatorFile parses a file into entries. ActivateClassificator
 * picks the list. GetClaccificatorCodeId returns an index that GetCode and GetPropertiesStringById
 * read back, with -1 or an empty string when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Alviria.Revit.Services
{
	// Classifiers read from the mapping folder. A file holds lines "code;pattern;properties" ("//" comments):
	// a name or comment matching the pattern (regex, any case) or holding "_code" gets the code and its properties.
	public sealed class MappingService : IServiceBase
	{
		private class Entry
		{
			public string Code, Pattern, Properties;
		}

		private string _folder;
		private readonly Dictionary<string, List<Entry>> _classificators = new Dictionary<string, List<Entry>>();
		private List<Entry> _active;

		public bool Initialize(string folder, string application)
		{
			Release();
			_folder = folder;
			return !string.IsNullOrEmpty(application) && Directory.Exists(folder);
		}

		public bool LoadClassificatorFile(string priority, string autoSelectValue, string autoSelectRule, string filename)
		{
			// Relative names resolve against the folder given to Initialize; rooted names, or any
			// name before Initialize, are used as given.
			string path = _folder != null && !Path.IsPathRooted(filename) ? Path.Combine(_folder, filename) : filename;
			if (!File.Exists(path))
				return false;
			var entries = new List<Entry>();
			foreach (string raw in File.ReadAllLines(path))
			{
				string line = raw.Trim();
				// Splitting into at most three parts keeps later ';' inside the properties, e.g.
				// "A1;x;p;q" gives properties "p;q".
				string[] parts = line.Split(new[] { ';' }, 3);
				if (line.StartsWith("//") || parts.Length < 2 || parts[0].Trim().Length == 0)
					continue;
				entries.Add(new Entry { Code = parts[0].Trim(), Pattern = parts[1].Trim(), Properties = parts.Length > 2 ? parts[2].Trim() : string.Empty });
			}
			// Reloading a priority replaces its list, but an already active list stays in use
			// until ActivateClassificator runs again.
			_classificators[priority] = entries;
			return entries.Count > 0;
		}

		public void ActivateClassificator(string priority)
		{
			_classificators.TryGetValue(priority, out _active);
		}

		public bool IsValid()
		{
			return _active != null;
		}

		public int GetClaccificatorCodeId(string text)
		{
			if (_active == null || string.IsNullOrEmpty(text))
				return -1;
			for (int i = 0; i < _active.Count; i++)
			{
				Entry e = _active[i];
				// Entries are tried in file order and the first hit wins; the "_code" test ignores
				// case, so code "A1" matches "wall_a1".
				if (text.IndexOf("_" + e.Code, StringComparison.OrdinalIgnoreCase) >= 0
					|| (e.Pattern.Length > 0 && Regex.IsMatch(text, e.Pattern, RegexOptions.IgnoreCase)))
					return i;
			}
			return -1;
		}

		public string GetCode(int id)
		{
			return _active != null && id >= 0 && id < _active.Count ? _active[id].Code : string.Empty;
		}

		public string GetPropertiesStringById(int id)
		{
			return _active != null && id >= 0 && id < _active.Count ? _active[id].Properties : string.Empty;
		}

		public string GetPropertiesStringById(int id, string suffix)
		{
			return string.Format("{0} {1}", GetPropertiesStringById(id), suffix).Trim();
		}

		public void Release()
		{
			_classificators.Clear();
			_active = null;
		}
	}
}
