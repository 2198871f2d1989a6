// Stand-in for NGUI's Localization (not shipped here): reads a CSV whose header is KEY then the
// language names (quoted fields may hold commas, quotes and line breaks); language picks a column
// by name; Get gives that column's text, or the key itself when it is missing.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    static List<string> languages = new List<string>();
    static Dictionary<string, List<string>> texts = new Dictionary<string, List<string>>();

    public static string language { get; set; }

    public static bool LoadCSV(TextAsset asset, bool merge = false)
    {
        List<List<string>> rows = Parse(asset.text);
        if (rows.Count == 0) return false;
        if (!merge) texts.Clear();
        languages = rows[0].GetRange(1, rows[0].Count - 1);
        for (int i = 1; i < rows.Count; i++)
            if (rows[i].Count > 1) texts[rows[i][0]] = rows[i].GetRange(1, rows[i].Count - 1);
        return true;
    }

    public static string Get(string key)
    {
        List<string> row;
        int column = languages.IndexOf(language);
        return texts.TryGetValue(key, out row) && column >= 0 && column < row.Count ? row[column] : key;
    }

    static List<List<string>> Parse(string text)
    {
        var rows = new List<List<string>>();
        var row = new List<string>();
        var field = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c != '"') field.Append(c);
                else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]);
                else quoted = false;
            }
            else if (c == '"') quoted = true;
            else if (c == ',') { row.Add(field.ToString()); field.Clear(); }
            else if (c == '\n')
            {
                row.Add(field.ToString());
                field.Clear();
                rows.Add(row);
                row = new List<string>();
            }
            else if (c != '\r') field.Append(c);
        }
        if (field.Length > 0 || row.Count > 0)
        {
            row.Add(field.ToString());
            rows.Add(row);
        }
        return rows;
    }
}
