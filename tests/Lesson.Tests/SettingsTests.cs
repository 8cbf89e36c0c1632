/*
 * Checks that GlobalSettings takes the app name from Config/AppConfig under Engine.ResourcesPath,
 * trimmed, with appName adding "Apk"; with no file the name is empty and is read again on the next
 * access.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The application's name comes from the bundled Config/AppConfig.
/// </summary>
public class SettingsTests : LessonTest
{
    [Fact]
    public void TheAppNameComesFromTheConfig()
    {
        GlobalSettings.Reset();
        Assert.Equal("LessonPlayer", GlobalSettings.rawAppName);
        Assert.Equal("LessonPlayerApk", GlobalSettings.appName);
    }

    [Fact]
    public void AMissingConfigIsReadAgainAndALoadedNameIsKept()
    {
        string resources = Engine.ResourcesPath, config = Path.Combine(dataPath, "Resources", "Config");
        Directory.CreateDirectory(config);
        Engine.ResourcesPath = Path.Combine(dataPath, "Resources");
        try
        {
            GlobalSettings.Reset();
            Assert.Equal("", GlobalSettings.rawAppName);
            Assert.Equal("Apk", GlobalSettings.appName);
            File.WriteAllText(Path.Combine(config, "AppConfig.txt"), "  Planets \n");
            Assert.Equal("PlanetsApk", GlobalSettings.appName);
            // Once loaded, the name stays even after the path returns to the bundled resources.
            Engine.ResourcesPath = resources;
            Assert.Equal("Planets", GlobalSettings.rawAppName);
        }
        finally
        {
            // Runs even when an assertion throws, so later tests read the bundled name.
            Engine.ResourcesPath = resources;
            GlobalSettings.Reset();
        }
    }
}
