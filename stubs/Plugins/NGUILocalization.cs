// Stand-in for the NGUI plug-in's localization (Localization, UILocalize): strings from the Resources text asset
// "Localization" (CSV: a header row `KEY,English,简体中文`, then one row per key; fields may be "quoted"), the
// chosen language kept in PlayerPrefs key "Language".
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static string current;
	static string[] languages;
	static Dictionary<string, string[]> rows;

	public static string language
	{
		get
		{
			if (current == null)
				current = PlayerPrefs.GetString("Language", "English");
			return current;
		}
		set
		{
			current = value;
			PlayerPrefs.SetString("Language", value);
			foreach (UILocalize l in UILocalize.enabledOnes.ToArray())
				l.Localize();
		}
	}

	// The current language's text for key; the key itself when it has none.
	public static string Get(string key)
	{
		if (rows == null)
			Load();
		string[] row;
		if (key == null || !rows.TryGetValue(key, out row))
			return key;
		int column = System.Array.IndexOf(languages, language);
		if (column < 1)
			column = 1;
		return column < row.Length && row[column] != "" ? row[column] : key;
	}

	static void Load()
	{
		rows = new Dictionary<string, string[]>();
		languages = new string[0];
		TextAsset asset = Resources.Load("Localization") as TextAsset;
		if (asset == null)
			return;
		foreach (string line in asset.text.Replace("\r", "").Split('\n'))
		{
			if (line.Trim() == "")
				continue;
			string[] fields = SplitCsv(line);
			if (languages.Length == 0)
				languages = fields;
			else
				rows[fields[0]] = fields;
		}
	}

	static string[] SplitCsv(string line)
	{
		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (quoted && c == '"' && i + 1 < line.Length && line[i + 1] == '"')
				field.Append(line[++i]);
			else if (c == '"')
				quoted = !quoted;
			else if (c == ',' && !quoted)
			{
				fields.Add(field.ToString());
				field.Length = 0;
			}
			else
				field.Append(c);
		}
		fields.Add(field.ToString());
		return fields.ToArray();
	}
}

// On enable (and when the language changes) sets the UILabel on its object to Localization.Get(key).
public class UILocalize : MonoBehaviour
{
	internal static readonly List<UILocalize> enabledOnes = new List<UILocalize>();

	public string key;

	void OnEnable()
	{
		enabledOnes.Add(this);
		Localize();
	}

	void OnDisable()
	{
		enabledOnes.Remove(this);
	}

	internal void Localize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(key))
			label.text = Localization.Get(key);
	}
}
