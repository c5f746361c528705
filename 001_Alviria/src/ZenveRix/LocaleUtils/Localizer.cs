/*
 * Keeps a process-wide registry of LanguageDicts keyed by language code, plus one active
 * dictionary that LOC reads from. The Init overloads load dictionaries from a stream or a folder,
 * register each new code once and choose the active one. SetActiveLanguageDict switches the active
 * dictionary later, by code or by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace ZenveRix.LocaleUtils;

internal class Localizer
{
	private static LanguageDict s_ActiveLanguageDict = null;

	private static Dictionary<string, LanguageDict> s_Dictionaries = new Dictionary<string, LanguageDict>();

	private Localizer()
	{
	}

	public static bool Init(Stream stream)
	{
		if (stream != null)
		{
			LanguageDict languageDict = new LanguageDict();
			if (languageDict.Read(stream))
			{
				// A stream-loaded dictionary becomes active only if none is active yet.
				if (s_ActiveLanguageDict == null)
				{
					s_ActiveLanguageDict = languageDict;
				}
				string code = languageDict.Code;
				if (!s_Dictionaries.ContainsKey(code))
				{
					string code2 = languageDict.Code;
					s_Dictionaries.Add(code2, languageDict);
				}
				return true;
			}
		}
		return false;
	}

	public static bool Init(string rootFolder)
	{
		string path = Path.Combine(rootFolder, "lang");
		// Order matters here. rootFolder/lang.text becomes active even over an earlier dictionary,
		// and lang/lang.text is used only if nothing is active yet. Then every *.txt in lang is
		// registered, and the first of them becomes active only if still none is.
		if (File.Exists(Path.Combine(rootFolder, "lang.text")))
		{
			LanguageDict languageDict = new LanguageDict();
			if (languageDict.Read(Path.Combine(rootFolder, "lang.text")))
			{
				s_ActiveLanguageDict = languageDict;
				string code = languageDict.Code;
				// If this code is already registered, the new dictionary is active but the
				// registry keeps the older one.
				if (!s_Dictionaries.ContainsKey(code))
				{
					string code2 = languageDict.Code;
					s_Dictionaries.Add(code2, languageDict);
				}
			}
		}
		if (s_ActiveLanguageDict == null && File.Exists(Path.Combine(path, "lang.text")))
		{
			LanguageDict languageDict2 = new LanguageDict();
			if (languageDict2.Read(Path.Combine(path, "lang.text")))
			{
				s_ActiveLanguageDict = languageDict2;
				string code3 = languageDict2.Code;
				if (!s_Dictionaries.ContainsKey(code3))
				{
					string code4 = languageDict2.Code;
					s_Dictionaries.Add(code4, languageDict2);
				}
			}
		}
		if (Directory.Exists(path))
		{
			// Enumeration order is not defined, so which folder file becomes active by default can
			// vary.
			IEnumerator<string> enumerator = Directory.EnumerateFiles(path, "*.txt", SearchOption.TopDirectoryOnly).GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					string current = enumerator.Current;
					LanguageDict languageDict3 = new LanguageDict();
					if (!languageDict3.Read(current))
					{
						continue;
					}
					if (s_ActiveLanguageDict == null)
					{
						s_ActiveLanguageDict = languageDict3;
					}
					string code5 = languageDict3.Code;
					if (!s_Dictionaries.ContainsKey(code5))
					{
						string code6 = languageDict3.Code;
						s_Dictionaries.Add(code6, languageDict3);
					}
				}
			}
			finally
			{
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
		}
		// Also true when a dictionary was already active before this call.
		return s_ActiveLanguageDict != null;
	}

	public static bool Init()
	{
		return Init(Path.GetDirectoryName(typeof(Localizer).Assembly.Location));
	}

	public static string LOC(string code, string defaultValue)
	{
		if (s_ActiveLanguageDict != null && s_ActiveLanguageDict.Dict.ContainsKey(code))
		{
			return s_ActiveLanguageDict.Dict[code];
		}
		return defaultValue;
	}

	/// <summary>
	/// Falls back to the key itself: LOC("btn_ok") with no entry returns "btn_ok".
	/// </summary>
	public static string LOC(string code)
	{
		if (s_ActiveLanguageDict != null && s_ActiveLanguageDict.Dict.ContainsKey(code))
		{
			return s_ActiveLanguageDict.Dict[code];
		}
		return code;
	}

	public static bool SetActiveLanguageDict(string code)
	{
		if (s_Dictionaries.ContainsKey(code))
		{
			s_ActiveLanguageDict = s_Dictionaries[code];
			return true;
		}
		// A match by code comes first; otherwise the first dictionary whose display name equals
		// the argument is chosen.
		foreach (KeyValuePair<string, LanguageDict> item in s_Dictionaries)
		{
			if (!(item.Value.Name == code))
			{
				continue;
			}
			s_ActiveLanguageDict = item.Value;
			return true;
		}
		return false;
	}

	public static Dictionary<string, LanguageDict> GetDictionaries()
	{
		return s_Dictionaries;
	}
}
