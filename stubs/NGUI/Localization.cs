// Stand-in for the NGUI toolkit's Localization (not the real library): the known languages and the selected one.
using System;
using UnityEngine;

public static class Localization
{
    public static string[] knownLanguages = { "Japanese", "English", "Korean", "Chinese" };

    static string mLanguage;

    public static string language
    {
        get
        {
            if (mLanguage == null)
            {
                var system = Application.systemLanguage.ToString();
                mLanguage = Array.IndexOf(knownLanguages, system) >= 0 ? system : knownLanguages[0];
            }
            return mLanguage;
        }
        set
        {
            if (mLanguage == value) return;
            mLanguage = value;
            Console.WriteLine("[Localization] language " + value);
        }
    }
}
