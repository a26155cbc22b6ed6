// Stand-in for the outside localisation snippet: Language.Get looks a key up in the game's strings
// file, Resources/Strings.txt beside the built program (one KEY=text a line; \n in a text is a
// new line; blank lines and lines starting with # are skipped). An unknown key returns the key.
using System;
using System.Collections.Generic;
using System.IO;

public static class Language
{
	static Dictionary<string, string> dTexts;

	public static string Get(string key)
	{
		if (dTexts == null)
			dTexts = Load(Path.Combine(AppContext.BaseDirectory, "Resources", "Strings.txt"));
		string sText;
		return key != null && dTexts.TryGetValue(key, out sText) ? sText : key;
	}

	static Dictionary<string, string> Load(string path)
	{
		Dictionary<string, string> d = new Dictionary<string, string>();
		if (!File.Exists(path))
			return d;
		foreach (string sLine in File.ReadAllLines(path))
		{
			int i = sLine.IndexOf('=');
			if (i <= 0 || sLine.StartsWith("#"))
				continue;
			d[sLine.Substring(0, i).Trim()] = sLine.Substring(i + 1).Replace("\\n", "\n");
		}
		return d;
	}
}
