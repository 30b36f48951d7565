// Stand-in for NGUI's Localization: reads Resources/Localization.txt (CSV "KEY,English,..."), Get falls back to the key.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static bool mLoaded;
	static string mLanguage;
	static int mIndex;
	static string[] mLanguages;
	static Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();

	public static string[] knownLanguages
	{
		get { Load(); return mLanguages; }
	}

	public static string language
	{
		get { Load(); return mLanguage; }
		set
		{
			Load();
			mLanguage = value;
			int i = mLanguages == null ? -1 : System.Array.IndexOf(mLanguages, value);
			if (i >= 0) mIndex = i;
		}
	}

	public static string Get(string key)
	{
		Load();
		string[] v;
		if (key != null && mDictionary.TryGetValue(key, out v) && mIndex < v.Length)
			return v[mIndex].Length > 0 ? v[mIndex] : v[0];
		return key;
	}

	internal static void Reset()
	{
		mLoaded = false;
		mLanguages = null;
		mDictionary.Clear();
	}

	static void Load()
	{
		if (mLoaded) return;
		mLoaded = true;
		mLanguage = "English";
		mIndex = 0;
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null || asset.text == null) return;
		List<List<string>> rows = ReadCsv(asset.text.TrimStart('\uFEFF'));
		if (rows.Count == 0) return;
		mLanguages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
		mIndex = System.Math.Max(0, System.Array.IndexOf(mLanguages, mLanguage));
		for (int r = 1; r < rows.Count; r++)
		{
			List<string> row = rows[r];
			if (row[0].Length == 0) continue;
			string[] v = new string[mLanguages.Length];
			for (int i = 0; i < v.Length; i++) v[i] = i + 1 < row.Count ? row[i + 1].Replace("\\n", "\n") : "";
			mDictionary[row[0]] = v;
		}
	}

	static List<List<string>> ReadCsv(string s)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder sb = new StringBuilder();
		bool quoted = false, any = false;
		for (int i = 0; i <= s.Length; i++)
		{
			char c = i < s.Length ? s[i] : '\n';
			if (quoted && i < s.Length)
			{
				if (c != '"') sb.Append(c);
				else if (i + 1 < s.Length && s[i + 1] == '"') { sb.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') quoted = any = true;
			else if (c == ',') { row.Add(sb.ToString()); sb.Length = 0; any = true; }
			else if (c == '\n' || c == '\r')
			{
				if (any || sb.Length > 0) { row.Add(sb.ToString()); rows.Add(row); row = new List<string>(); }
				sb.Length = 0;
				any = quoted = false;
			}
			else sb.Append(c);
		}
		return rows;
	}
}
