using System.IO;
using UnityEngine;

/// <summary>
/// Reads files placed beside the installed data, under Application.persistentDataPath.
/// </summary>
public static class FileHandler
{
    /// <summary>
    /// The file's text, or an empty string when there is no such file.
    /// </summary>
    public static string ReadExtFile(string path)
    {
        string fullPath = Path.Combine(Application.persistentDataPath, path);
        if (!File.Exists(fullPath))
        {
            return string.Empty;
        }
        return File.ReadAllText(fullPath);
    }
}
