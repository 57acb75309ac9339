/*
 * Localized text by key from the "Localization" table in Resources (JSON: one entry per key with
 * its English and Vietnamese text). language is the saved choice until Languagemanager sets it;
 * a key missing from the table comes back as itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CustomLocalization
{
    [Serializable]
    public class Entry
    {
        public string key;
        public string English;
        public string Vietnamese;
    }

    [Serializable]
    public class Table
    {
        public List<Entry> list;
    }

    private static string mLanguage;
    private static Dictionary<string, Entry> table;

    public static string language
    {
        get
        {
            if (string.IsNullOrEmpty(mLanguage))
                mLanguage = Constant.GetStringPref("language", "English");
            return mLanguage;
        }
        set { mLanguage = value; }
    }

    public static string Get(string key)
    {
        if (table == null)
        {
            table = new Dictionary<string, Entry>();
            TextAsset asset = Resources.Load("Localization") as TextAsset;
            foreach (Entry entry in JsonUtility.FromJson<Table>(asset.text).list)
                table[entry.key] = entry;
        }
        Entry e;
        if (!table.TryGetValue(key, out e))
            return key;
        return language == "Vietnamese" ? e.Vietnamese : e.English;
    }
}
