using UnityEngine;
using System;
using System.Text.Json;

/// <summary>
/// Stores objects as JSON strings in PlayerPrefs.
/// </summary>
public static class SerializeHelper
{
    private static readonly JsonSerializerOptions m_Options = new JsonSerializerOptions { IncludeFields = true };

    public static void Serialize<T>(string key, T obj)
    {
        PlayerPrefs.SetString(key, JsonSerializer.Serialize(obj, m_Options));
    }

    /// <summary>
    /// Null when the key is missing or its text cannot be read as T.
    /// </summary>
    public static T Deserialize<T>(string key) where T : class
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return null;
        }
        try
        {
            return JsonSerializer.Deserialize<T>(PlayerPrefs.GetString(key), m_Options);
        }
        catch (Exception)
        {
            return null;
        }
    }
}
