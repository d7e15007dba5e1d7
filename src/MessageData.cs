/*
 * Holds a list of game strings for one language, plus a table of suffixes per language. Callers
 * read entries by index through GetString.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MessageData : DataClassBase
{
    /// <summary>
    /// 言語の種類
    /// </summary>
    public enum LANGUAGE
    {
        JAPAN = 0,
        ENGLISH,
        KOREAN,
        CHINESE,
        MAX_NUM,
    }
    /// <summary>
    /// Indexed by LANGUAGE value, so the entries must stay in enum order. For example, KOREAN (2)
    /// maps to "kr".
    /// </summary>
    public static string[] language_suffix = new string[(int)LANGUAGE.MAX_NUM]
    {
        "ja",
        "en",
        "kr",
        "ch",
    };

    public static string GetCurrentSuffix(LANGUAGE lang = LANGUAGE.JAPAN)
    {
        return language_suffix[(int)lang];
    }

    public LANGUAGE language = LANGUAGE.JAPAN;

    public List<string> data = new List<string>();

    /// <summary>
    /// A null list, or an id at or beyond the list count, returns an empty string instead of
    /// throwing.
    /// </summary>
    public string GetString(int id)
    {
        if( null == data )
        { 
            return string.Empty; 
        }
        if( id >= data.Count )
        {
            return string.Empty;
        }
        return data[id];
    }
}
