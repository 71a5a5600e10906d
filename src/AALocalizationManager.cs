using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AALocalizationManager : MonoBehaviour
{
    public static AALocalizationManager instance;

    private static string[] languages;
    private static Dictionary<string, string[]> terms;

    private void Awake()
    {
        instance = this;
        if (terms == null)
        {
            // Read once: a term column, then one column a language.
            string[] lines = Resources.Load<TextAsset>("Localization").text.Split('\n');
            languages = lines[0].Trim().Split(',');
            terms = lines.Skip(1).Select(l => l.Trim().Split(',')).Where(c => c.Length > 1).ToDictionary(c => c[0]);
        }
    }

    /// <summary>
    /// The term's text in the system language, else in English; null for a term not held.
    /// </summary>
    public string Translate(string term)
    {
        if (!terms.TryGetValue(term, out string[] cells))
        {
            return null;
        }
        int column = Array.IndexOf(languages, Application.systemLanguage.ToString());
        string text = column > 0 && column < cells.Length ? cells[column] : string.Empty;
        return string.IsNullOrEmpty(text) ? cells[Array.IndexOf(languages, "English")] : text;
    }
}
