using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The lesson text panel shows what a step's markup builds; its width, font size and colour scheme.
/// </summary>
public class ContentPanelTests : LessonTest
{
    public override void Dispose()
    {
        // The scheme and the font size are static in ContentMenu: back to the defaults of a fresh start.
        if (ContentMenu.IsUsingDarkScheme())
        {
            ContentMenu.SetColorSchemeToDark(false);
        }
        ContentMenu.SetIdealFontSizeMinMaxPerc(0.5f);
        base.Dispose();
    }

    public class SSNoText : StepSetupObj
    {
        public override void EnterStep() { }
        public override void ExitStep() { }
        public override void InterruptStep() { }
        public override void RefreshStep() { }
    }

    // A scene whose steps show the given markups (null: a step without text), from a text file of its own
    // in the player's data folder.
    void Scene(params string[] markups)
    {
        string file = "Panel" + Guid.NewGuid().ToString("N");
        Directory.CreateDirectory(Path.Combine(dataPath, "Translation"));
        File.WriteAllText(Path.Combine(dataPath, "Translation", file + ".xml"), "<messages>" + string.Concat(
            markups.Select((m, i) => "<message id=\"S" + i + "\"><language>" + m + "</language></message>")) + "</messages>");
        LessonScene.CameraRig();
        LessonScene.Steps(markups.Select((m, i) => m == null ? LessonScene.Step<SSNoText>("S" + i)
            : LessonScene.Step<SSShowContentText>("S" + i, s => { s.textFileName = file; s.textID = "S" + i; })).ToArray());
        Engine.Step();
    }

    static GameObject UI(GameObject parent, string name)
    {
        GameObject go = LessonScene.Child(parent, name);
        go.AddComponent<RectTransform>();
        return go;
    }

    static List<Transform> Panel()
    {
        return ContentMenu.GetContentHolder().Cast<Transform>().ToList();
    }

    [Fact]
    public void AStepShowsWhatItsMarkupBuilds()
    {
        Scene("[Title]Planets[/Title]\nThe {b}Sun{/b}\n  is a star.\n\n[IndexHeader]\n[IndexSDName]Sky[/IndexSDName]\n"
            + "[IndexLesson]L1[/IndexLesson]\n[IndexPart]P1[/IndexPart]\n[IndexStep]Go[Action]selectStep:S1[/Action][/IndexStep]\n"
            + "[Image]Images/Placeholder[/Image]\n[PageBreak]\n[Table]\n[tr][td]Name[/td][td]AU[/td][/tr]\n[tr][td]Mars[/td][/tr]\n[/Table]\n"
            + "[Slider:speed][Init:5]\n[Checkbox:orbits][Init:true][Title:Orbits]\nMore[Action]openLink[/Action]", "B");
        List<Transform> panel = Panel();
        // Text elements keep the name ContentText whatever their prefab; an index step is named after its step.
        Assert.Equal(Enumerable.Repeat("ContentText", 6).Concat(new[] { "ContentIndexStep:S1", "ContentImage", "ContentText", "PageBreak(Clone)",
            "ContentTable", "ContentText", "speed", "orbits", "ContentText" }), panel.Select(t => t.name));
        Assert.Equal(new[] { "Planets\n", "The <b>Sun</b>\nis a star.\n", "Índice\n", "Sky\n", "\nL1\n", "P1\n", "Go\n" },
            panel.Take(7).Select(t => t.GetComponentInChildren<Text>().text));
        Assert.Equal(FontStyle.Bold, panel[0].GetComponent<Text>().fontStyle);
        Assert.NotNull(panel[7].GetComponent<Image>().sprite);
        Assert.Equal(2, panel[10].GetComponent<GridLayoutGroup>().constraintCount);
        Text[] cells = panel[10].GetComponentsInChildren<Text>();
        Assert.Equal(new[] { "Name", "AU", "Mars", "" }, cells.Select(t => t.text));
        Assert.Equal(new[] { true, true, false, false }, cells.Select(t => t.color == Color.white));
        Assert.Equal(5f, panel[12].GetComponent<Slider>().value);
        Assert.True(panel[13].GetComponent<Toggle>().isOn);
        Assert.Equal("Orbits", panel[13].GetComponentInChildren<Text>().text);
        Assert.Equal("More\n", panel[14].GetComponentInChildren<Text>().text);
        Assert.Equal(384f, ((RectTransform)ContentMenu.GetContentHolder().parent.parent).rect.width);

        // An action other than selectStep only reports itself; an index line selects its step.
        List<string> logs = new List<string>();
        Application.LogCallback log = (message, stack, type) => logs.Add(message);
        Application.logMessageReceived += log;
        LessonScene.Click(panel[14].gameObject);
        Application.logMessageReceived -= log;
        Assert.Equal(new[] { "SHOULD EXECUTE THIS UNIQUE ACTION: openLink" }, logs);
        Assert.Null(panel[0].GetComponent<Button>());
        LessonScene.Click(panel[6].gameObject);
        Assert.Equal("S1", SceneSetupManager.GetSelectedStepID());
        Assert.Equal(new[] { "B\n" }, LessonScene.PanelTexts());
    }

    [Fact]
    public void ExitClearsThePanelAndADragSetsItsWidthWithinTheLimit()
    {
        Scene("A", "B", null);
        RectTransform menu = (RectTransform)ContentMenu.GetContentHolder().parent.parent;
        ContentMenu.DraggerPulled(new Vector2(1000, 0));
        Assert.Equal(768f, menu.rect.width);
        LessonScene.Click(GameObject.Find("NextBtn"));
        Assert.Equal(new[] { "B\n" }, LessonScene.PanelTexts());
        Assert.Equal(384f, menu.rect.width);

        LessonScene.Click(GameObject.Find("NextBtn"));
        Assert.False(ContentMenu.IsShowing());
        Assert.False(menu.gameObject.activeSelf);
    }

    [Fact]
    public void DarkSchemeAndFontSizeFromTheSettingsMenu()
    {
        Scene("[Title]T[/Title]\n[Table]\n[tr][td]H[/td][/tr]\n[/Table]\nGo[Action]x[/Action]", "B");
        GameObject tinted = new GameObject("Tinted");
        tinted.SetActive(false);
        tinted.AddComponent<Text>();
        ChangeColorBasedOnUserPref pref = tinted.AddComponent<ChangeColorBasedOnUserPref>();
        pref.darkStyleColor = Color.black;
        pref.lightStyleColor = Color.white;
        tinted.SetActive(true);
        GameObject menu = new GameObject("Configuration");
        menu.SetActive(false);
        ConfigurationGUIHandler handler = menu.AddComponent<ConfigurationGUIHandler>();
        UI(menu, "ColorSchemeToggle").AddComponent<Toggle>().onValueChanged.AddListener(handler.SetContentToDark);
        Slider font = UI(menu, "FontSizeSlider").AddComponent<Slider>();
        font.onValueChanged.AddListener(handler.FontChanged);
        menu.SetActive(true);
        Engine.Step();
        Assert.Equal(0.5f, font.value);
        // The panel shows its text at the ideal size: halfway from 2% to 6% of the screen's height.
        Assert.All(Panel(), t => Assert.Equal(28, t.GetComponentInChildren<Text>().fontSize));
        Assert.Equal(Color.white, tinted.GetComponent<Text>().color);

        LessonScene.Click(GameObject.Find("ColorSchemeToggle"));
        Color grey = new Color(0.2f, 0.2f, 0.2f, 1f), blue = new Color(0.1f, 0.35f, 0.8f, 1f);
        // Only text of the plain text colour turns white; the action keeps its colour.
        Assert.Equal(new[] { Color.white, Color.white, Color.white, blue }, Panel().Select(t => t.GetComponentInChildren<Text>().color));
        Assert.Equal(Color.black, ContentMenu.GetContentHolder().parent.GetComponent<Image>().color);
        Assert.Equal(Color.black, tinted.GetComponent<Text>().color);
        LessonScene.Click(GameObject.Find("NextBtn"));
        Assert.Equal(Color.white, Panel()[0].GetComponent<Text>().color);

        font.value = 0f;
        Assert.Equal(14, Panel()[0].GetComponent<Text>().fontSize);
        font.value = 1f;
        Assert.Equal(43, Panel()[0].GetComponent<Text>().fontSize);
        LessonScene.Click(GameObject.Find("ColorSchemeToggle"));
        Assert.Equal(grey, Panel()[0].GetComponent<Text>().color);
        // Both are kept for the next start.
        Assert.Empty(Engine.Exceptions);
        Engine.Reset();
        LessonScene.Open(dataPath);
        Assert.Equal(1f, PlayerPrefs.GetFloat("FontSizePerc"));
        Assert.Equal(0, PlayerPrefs.GetInt("UsingDarkScheme", -1));
    }

    [Fact]
    public void MarkupRules()
    {
        // Lesson data writes decimals with a dot, also on a device whose culture writes a comma.
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            Scene("a[Action]x[/Action] b[Action]y[/Action]\n[Unknown]\n[Checkbox:c][Prefab:MOInfoCheckbox][Init:FALSE][Title:T]\n"
                + "[Table]\n[tr][td]go[Action]z[/Action][/td][/tr]\n[/Table]\n[Table][tr][td][/td][td]b[/td][/tr][/Table]\nAfter\n"
                + "[Table]\n[tr][td]c[/td][/tr]\n  [/Table]\n[Slider:s][Init:2.5]");
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
        List<Transform> panel = Panel();
        // Two actions in a line make no button; an unknown tag is left out. A table may close on its own line
        // or on an indented one, and its cells may be empty.
        Assert.Equal(new[] { "ContentText", "c", "ContentTable", "ContentText", "ContentTable", "ContentText", "ContentText",
            "ContentTable", "ContentText", "s" }, panel.Select(t => t.name));
        Assert.Equal(new[] { "", "b" }, panel[4].GetComponentsInChildren<Text>().Select(t => t.text));
        Assert.Equal("After\n", panel[6].GetComponent<Text>().text);
        Assert.Equal(2.5f, panel[9].GetComponent<Slider>().value);
        Assert.Equal("a[Action]x[/Action] b[Action]y[/Action]\n", panel[0].GetComponent<Text>().text);
        Assert.Null(panel[0].GetComponent<Button>());
        Assert.False(panel[1].GetComponent<Toggle>().isOn);
        Assert.Equal("go", panel[2].GetComponentInChildren<Text>().text);
        Assert.NotNull(panel[2].GetChild(0).GetComponent<Button>());
    }
}
