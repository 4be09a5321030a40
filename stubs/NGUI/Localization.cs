// Replacement for NGUI: Localization, the text table read from a CSV asset (static API; a
// MonoBehaviour only so that it can be added as a component).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Localization : MonoBehaviour
{
    private static string[] mLanguages;
    private static Dictionary<string, string[]> mTable = new Dictionary<string, string[]>();
    private static int mIndex = -1;

    /// <summary>
    /// The language names of the loaded table's header, or null before a table is loaded.
    /// </summary>
    public static string[] knownLanguages
    {
        get { return mLanguages; }
    }

    /// <summary>
    /// The selected language. Setting a name the table does not know keeps the selection.
    /// </summary>
    public static string language
    {
        get { return mIndex >= 0 ? mLanguages[mIndex] : null; }
        set
        {
            int i = mLanguages == null ? -1 : Array.IndexOf(mLanguages, value);
            if (i >= 0)
            {
                mIndex = i;
            }
        }
    }

    /// <summary>
    /// Reads a table whose first row is KEY followed by the language names, and each further row
    /// a key followed by its texts. Keeps the selected language if the new table knows it, else
    /// selects the first.
    /// </summary>
    public static bool LoadCSV(TextAsset asset)
    {
        if (asset == null || asset.text == null)
        {
            return false;
        }
        List<List<string>> rows = ReadRows(asset.text.TrimStart('\uFEFF'));
        if (rows.Count == 0 || rows[0].Count < 2)
        {
            return false;
        }
        string current = language;
        string[] languages = new string[rows[0].Count - 1];
        for (int i = 0; i < languages.Length; i++)
        {
            languages[i] = rows[0][i + 1].Trim();
        }
        mTable = new Dictionary<string, string[]>();
        for (int r = 1; r < rows.Count; r++)
        {
            string key = rows[r][0].Trim();
            if (key.Length > 0)
            {
                mTable[key] = rows[r].GetRange(1, rows[r].Count - 1).ToArray();
            }
        }
        mLanguages = languages;
        mIndex = Math.Max(0, Array.IndexOf(languages, current));
        return true;
    }

    /// <summary>
    /// The key's text in the selected language; the key itself where there is none.
    /// </summary>
    public static string Get(string key)
    {
        string[] texts;
        if (mIndex >= 0 && mTable.TryGetValue(key, out texts) && mIndex < texts.Length && texts[mIndex].Length > 0)
        {
            return texts[mIndex];
        }
        return key;
    }

    /// <summary>
    /// Splits CSV text into rows of fields; a quoted field may hold commas, line breaks and "".
    /// </summary>
    private static List<List<string>> ReadRows(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c != '"')
                {
                    cell.Append(c);
                }
                else if (i + 1 < text.Length && text[i + 1] == '"')
                {
                    cell.Append('"');
                    i++;
                }
                else
                {
                    quoted = false;
                }
            }
            else if (c == '"')
            {
                quoted = true;
            }
            else if (c == ',')
            {
                row.Add(cell.ToString());
                cell.Clear();
            }
            else if (c == '\n' || c == '\r')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                {
                    i++;
                }
                row.Add(cell.ToString());
                cell.Clear();
                rows.Add(row);
                row = new List<string>();
            }
            else
            {
                cell.Append(c);
            }
        }
        if (cell.Length > 0 || row.Count > 0)
        {
            row.Add(cell.ToString());
            rows.Add(row);
        }
        return rows;
    }
}
