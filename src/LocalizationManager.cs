using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts by key in the system language, read from Resources/Localization.txt: a header line
/// "KEY;English;German" and then one line a key. A language without a column falls back to
/// English.
/// </summary>
public class LocalizationManager
{
    public static LocalizationManager i = new LocalizationManager();

    Dictionary<string, string> texts = new Dictionary<string, string>();

    public void init(string language)
    {
        string[] lines = ((TextAsset)Resources.Load("Localization", typeof(TextAsset))).text.Split('\n');
        int column = System.Array.IndexOf(lines[0].Trim().Split(';'), language);
        if (column < 1)
        {
            column = 1;
        }
        texts.Clear();
        for (int l = 1; l < lines.Length; l++)
        {
            string[] cells = lines[l].Trim().Split(';');
            if (cells.Length > column)
            {
                texts[cells[0]] = cells[column];
            }
        }
    }

    public string GetText(string key)
    {
        string text;
        return texts.TryGetValue(key, out text) ? text : key;
    }

    public static SystemLanguage GetApplicationSystemLanguage()
    {
        return Application.systemLanguage;
    }
}
