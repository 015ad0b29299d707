using System.IO;
using UnityEngine;

/// <summary>
/// The save is one JSON file in Application.persistentDataPath.
/// </summary>
public static class MySave
{
    private static string SavePath()
    {
        return Path.Combine(Application.persistentDataPath, "save.json");
    }

    public static bool HasGameSaveData()
    {
        return File.Exists(SavePath());
    }

    public static string Load()
    {
        return File.ReadAllText(SavePath());
    }

    public static void Save(string json)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(SavePath(), json);
    }
}
