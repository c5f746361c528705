/*
 * Reads one language file into a code, a display name and a key-to-text map; Read(string) opens
 * the file and hands the stream to Read(Stream).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ZenveRix.LocaleUtils;

internal class LanguageDict
{
	private string code_;

	private string name_;

	private Dictionary<string, string> dict_;

	public string Code
	{
		get
		{
			return code_;
		}
		set
		{
			code_ = value;
		}
	}

	public string Name
	{
		get
		{
			return name_;
		}
		set
		{
			name_ = value;
		}
	}

	public Dictionary<string, string> Dict
	{
		get
		{
			return dict_;
		}
		set
		{
			dict_ = value;
		}
	}

	public LanguageDict()
	{
		string text = (name_ = "");
		code_ = text;
		dict_ = new Dictionary<string, string>();
	}

	public bool Read(string filepath)
	{
		if (!File.Exists(filepath))
		{
			GC.KeepAlive(this);
			return false;
		}
		bool result;
		using (Stream stream = File.OpenRead(filepath))
		{
			result = Read(stream);
		}
		GC.KeepAlive(this);
		return result;
	}

	public bool Read(Stream stream)
	{
		// The reader is not disposed, so the stream stays open for its owner to close.
		StreamReader streamReader = new StreamReader(stream, Encoding.UTF8);
		_ = string.Empty;
		int num = 0;
		for (string text = streamReader.ReadLine(); text != null; text = streamReader.ReadLine())
		{
			text = text.Trim();
			if (num == 0)
			{
				// An empty separator array splits on whitespace, so a first line of "en English"
				// gives code "en" and name "English"; a header with fewer than two words throws.
				char[] separator = new char[0];
				string[] array = text.Split(separator);
				code_ = array[0];
				name_ = array[1];
			}
			else if (!string.IsNullOrEmpty(text) && !string.IsNullOrWhiteSpace(text))
			{
				// The key is the text before the first space or tab and the value is the trimmed
				// rest; lines with neither are skipped, and a repeated key keeps its first value.
				int num2 = text.IndexOfAny(new char[2] { ' ', '\t' });
				if (num2 < 0)
				{
					continue;
				}
				string key = text.Substring(0, num2).Trim();
				string value = text.Substring(num2).Trim();
				if (!dict_.ContainsKey(key))
				{
					dict_.Add(key, value);
				}
			}
			num++;
		}
		GC.KeepAlive(this);
		return true;
	}
}
