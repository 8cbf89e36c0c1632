/*
 * Checks how texts are chosen by language and by source. The tests cover the settings menu's
 * language toggles and confirmation popup, Translation XML files written under dataPath and under
 * a bundled Resources folder, and TextXMLToken labels that read a message by file and token.
 * Messages builds the XML and Write saves it, and each test gives its files a unique name. The
 * language index is global, so it is saved when the test object is made and put back in Dispose.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Translated texts, bundled and external, and the language chosen in the settings menu.
/// </summary>
public class TranslationTests : LessonTest
{
    /// <summary>
    /// Read when the test object is made, before any test changes the index.
    /// </summary>
    readonly int language = GlobalSettings.languageIndex;

    public override void Dispose()
    {
        GlobalSettings.languageIndex = language;
        base.Dispose();
    }

    // The settings menu's language part, its objects named as ConfigurationGUIHandler looks them up.
    static void LanguageMenu()
    {
        // The menu stays inactive while its children are added, so ConfigurationGUIHandler wakes
        // with every named object present.
        GameObject menu = UI(null, "Configuration");
        menu.SetActive(false);
        menu.AddComponent<ConfigurationGUIHandler>();
        GameObject languages = UI(menu, "LanguageConfigMenu");
        ToggleGroup group = languages.AddComponent<ToggleGroup>();
        UI(languages, "PortugueseToggle").AddComponent<Toggle>().group = group;
        UI(languages, "EnglishToggle").AddComponent<Toggle>().group = group;
        GameObject popup = UI(menu, "PopupConfirmLanguageChange");
        UI(popup, "ChangeLangOKBtn").AddComponent<Button>();
        UI(popup, "ChangeLangCancelBtn").AddComponent<Button>();
        // The popup starts hidden. The cancel test expects GameObject.Find to miss it, because
        // Find only returns active objects.
        popup.SetActive(false);
        menu.SetActive(true);
    }

    static GameObject UI(GameObject parent, string name)
    {
        // Each object is given a RectTransform, which replaces the Transform Unity gave it.
        GameObject go = parent == null ? new GameObject(name) : LessonScene.Child(parent, name);
        go.AddComponent<RectTransform>();
        return go;
    }

    static void Lesson()
    {
        LessonScene.CameraRig();
        LessonScene.Steps(LessonScene.Step<SSShowContentText>("Intro", s => { s.textFileName = "Lesson01"; s.textID = "Intro"; }));
        LanguageMenu();
        Engine.Step();
    }

    static bool IsOn(string toggle)
    {
        return GameObject.Find(toggle).GetComponent<Toggle>().isOn;
    }

    // A text object showing a token, as the interface's labels do.
    static TextXMLToken Label(string file, string token, bool autoUpdate = false)
    {
        // The object stays inactive until file, token and autoUpdate are set, so the label reads
        // its text with them when activated.
        GameObject go = new GameObject(token);
        go.SetActive(false);
        TextXMLToken label = go.AddComponent<TextXMLToken>();
        go.AddComponent<Text>();
        label.tagFileName = file;
        label.token = token;
        label.autoUpdate = autoUpdate;
        go.SetActive(true);
        return label;
    }

    static string Messages(string version, params string[] idAndLanguages)
    {
        // A null version leaves out the v attribute. For example, Messages("2", "A",
        // "<language>x</language>") gives <messages v="2"><message
        // id="A"><language>x</language></message></messages>. The arguments must come as id and
        // body pairs.
        string xml = "<messages" + (version == null ? "" : " v=\"" + version + "\"") + ">";
        for (int i = 0; i < idAndLanguages.Length; i += 2)
        {
            xml += "<message id=\"" + idAndLanguages[i] + "\">" + idAndLanguages[i + 1] + "</message>";
        }
        return xml + "</messages>";
    }

    static void Write(string folder, string file, string text)
    {
        // Creates the Translation subfolder if it is missing; an existing file of that name is
        // overwritten.
        Directory.CreateDirectory(Path.Combine(folder, "Translation"));
        File.WriteAllText(Path.Combine(folder, "Translation", file + ".xml"), text);
    }

    [Fact]
    public void TheChosenLanguageIsUsedFromTheNextStart()
    {
        // Portuguese is set before the lesson so the intro panel and the toggle start in
        // Portuguese.
        GlobalSettings.languageIndex = (int)languageIndex.portuguese;
        Lesson();
        Assert.Equal("Introdução\n", LessonScene.PanelTexts()[0]);
        Assert.True(IsOn("PortugueseToggle"));
        LessonScene.Click(GameObject.Find("EnglishToggle"));
        Assert.False(IsOn("PortugueseToggle"));
        Scene scene = SceneManager.GetActiveScene();
        // Confirming is expected to unload the current scene and load build index 0.
        LessonScene.Click(GameObject.Find("ChangeLangOKBtn"));
        Assert.False(scene.isLoaded);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);

        // The next start: a new run begins with the default language, and the saved choice replaces it.
        Assert.Empty(Engine.Exceptions);
        GlobalSettings.languageIndex = (int)languageIndex.portuguese;
        Engine.Reset();
        LessonScene.Open(dataPath);
        Lesson();
        Assert.Equal((int)languageIndex.english, GlobalSettings.languageIndex);
        Assert.Equal("Introduction\n", LessonScene.PanelTexts()[0]);
        Assert.True(IsOn("EnglishToggle"));
        // The interface label also comes out in English after the restart.
        Assert.Equal("Index", Label("", "INDEX_BTN").GetComponent<Text>().text);
    }

    [Fact]
    public void CancelKeepsTheLanguage()
    {
        GlobalSettings.languageIndex = (int)languageIndex.portuguese;
        Lesson();
        LessonScene.Click(GameObject.Find("EnglishToggle"));
        LessonScene.Click(GameObject.Find("ChangeLangCancelBtn"));
        Assert.Null(GameObject.Find("PopupConfirmLanguageChange"));
        Assert.True(IsOn("PortugueseToggle"));
        Assert.False(IsOn("EnglishToggle"));
        // Cancelling writes no LangPref key to PlayerPrefs.
        Assert.False(PlayerPrefs.HasKey("LangPref"));
        Assert.Equal((int)languageIndex.portuguese, GlobalSettings.languageIndex);
    }

    [Fact]
    public void ExternalMessagesReplaceBundledOnesOnlyWhenNewer()
    {
        // Bundled files of their own: LanguageManager keeps every file it has read for the whole run.
        string bundled = Path.Combine(dataPath, "Resources"), resources = Engine.ResourcesPath;
        // The GUID suffix makes these file names unique, so no text cached by another test is
        // reused.
        string id = "Merge" + Guid.NewGuid().ToString("N");
        // Bundled and external versions per file: 1 against 2 (external newer), 2 against 1
        // (bundled newer), and none against none. Both files hold A, only the bundled file holds
        // B, and only the external file holds C.
        string[] versions = { "1", "2", "2", "1", null, null };
        for (int i = 0; i < 3; i++)
        {
            Write(bundled, id + i, Messages(versions[2 * i], "A", "<language>bundled</language>", "B", "<language>only bundled</language>"));
            Write(dataPath, id + i, Messages(versions[2 * i + 1], "A", "<language>external</language>", "C", "<language>only external</language>"));
        }
        // The bundled files are found only while the Resources path points at the new folder;
        // finally puts the path back even if an assert fails.
        Engine.ResourcesPath = bundled;
        try
        {
            Assert.Equal("external", Label(id + 0, "A").targetText.text);
            // B and C each exist in only one file, and both are merged into the result.
            Assert.Equal("only bundled", Label(id + 0, "B").targetText.text);
            Assert.Equal("only external", Label(id + 0, "C").targetText.text);
            Assert.Equal("bundled", Label(id + 1, "A").targetText.text);
            // Without versions the external file counts as newer.
            Assert.Equal("external", Label(id + 2, "A").targetText.text);
        }
        finally
        {
            Engine.ResourcesPath = resources;
        }
    }

    [Fact]
    public void MessagesFollowTheLanguageAndFallBackToTheDefault()
    {
        string id = "Languages" + Guid.NewGuid().ToString("N");
        // Both has PT and EN. OnlyES has ES and PT_PT but neither PT nor EN. Untyped has EN and an
        // untyped text.
        Write(dataPath, id, Messages(null,
            "Both", "<language type=\"PT\">pt</language><language type=\"EN\">en</language>",
            "OnlyES", "<language type=\"ES\">es</language><language type=\"PT_PT\">ptpt</language>",
            "Untyped", "<language type=\"EN\">en</language><language>default</language>"));
        GlobalSettings.languageIndex = (int)languageIndex.portuguese;
        // both follows later language changes because autoUpdate is on, while fixedBoth keeps the
        // text it first read.
        TextXMLToken both = Label(id, "Both", true), fixedBoth = Label(id, "Both");
        Assert.Equal("pt", both.targetText.text);
        // Without the language: English, else the first language given, unless an untyped text is the default.
        Assert.Equal("es", Label(id, "OnlyES").targetText.text);
        Assert.Equal("default", Label(id, "Untyped").targetText.text);
        // A token that is not in the file gives an empty text.
        Assert.Equal("", Label(id, "Missing").targetText.text);
        Assert.Equal("", Label(id, "").targetText.text);

        GlobalSettings.languageIndex = (int)languageIndex.english;
        // One frame lets autoUpdate labels pick up the new index.
        Engine.Step();
        Assert.Equal("en", both.targetText.text);
        Assert.Equal("pt", fixedBoth.targetText.text);
        // A new label made in English takes the EN text over the untyped default.
        Assert.Equal("en", Label(id, "Untyped").targetText.text);
    }
}
