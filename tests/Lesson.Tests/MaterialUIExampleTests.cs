/*
 * Tests set up pieces of the MaterialUI example scenes by hand and check what they show.
 * Validators placed beside a MaterialInputField judge each text as it is set. The app bar example
 * recolours a bar's panel, title and icons. The picker example opens time and date dialogs and
 * turns each affirmed answer into a toast. ClickButton routes each example call through a real
 * button click.
 */
using System;
using System.Globalization;
using System.Reflection;
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The MaterialUI examples: input field validators, app bar colours, time and date pickers.
/// </summary>
public class MaterialUIExampleTests : LessonTest
{
    // An input field with its message line and the given validator beside it, as the example scene holds them.
    static InputField Field<T>(out MaterialInputField material) where T : MonoBehaviour
    {
        GameObject go = new GameObject("InputField");
        go.SetActive(false);
        InputField input = go.AddComponent<InputField>();
        material = go.AddComponent<MaterialInputField>();
        material.inputField = input;
        material.validationText = LessonScene.Child(go, "Validation").AddComponent<Text>();
        go.AddComponent<T>();
        // The components are added while the object is inactive, and one frame runs after
        // activation so they are started before any text is set.
        go.SetActive(true);
        Engine.Step();
        return input;
    }

    // A button whose click runs the action, clicked once.
    static void ClickButton(Action action)
    {
        Button button = new GameObject("Button").AddComponent<Button>();
        button.onClick.AddListener(() => action());
        LessonScene.Click(button.gameObject);
    }

    [Fact]
    public void LengthValidationAcceptsAtMostTenCharacters()
    {
        InputField input = Field<Example07LengthValidation>(out MaterialInputField material);
        // The empty starting text counts as valid.
        Assert.True(material.isTextValid);
        input.text = "abcdefghijk";
        Assert.False(material.isTextValid);
        // Eleven characters fail with this message, while ten pass and clear it.
        Assert.Equal("Must be at most 10 characters", material.validationText.text);
        input.text = "abcdefghij";
        Assert.True(material.isTextValid);
        Assert.Equal("", material.validationText.text);
    }

    [Fact]
    public void LetterValidationAcceptsOnlyLettersAndSpaces()
    {
        InputField input = Field<Example07LetterValidation>(out MaterialInputField material);
        input.text = "Ada Lovelace";
        Assert.True(material.isTextValid);
        // A digit, a hyphen and an accented letter are each rejected with the same message.
        foreach (string bad in new[] { "R2D2", "Ada-Lovelace", "Zoë" })
        {
            input.text = bad;
            Assert.False(material.isTextValid);
            Assert.Equal("Must only contain letters", material.validationText.text);
        }
    }

    [Fact]
    public void AppBarColoursContrastWithThePickedPanelColour()
    {
        GameObject go = new GameObject("AppBar");
        MaterialAppBar bar = go.AddComponent<MaterialAppBar>();
        bar.panelGraphic = go.AddComponent<Image>();
        bar.titleText = LessonScene.Child(go, "Title").AddComponent<Text>();
        bar.buttonIcons = new Graphic[] { LessonScene.Child(go, "Icon").AddComponent<Image>() };
        Example12 example = go.AddComponent<Example12>();
        // Example12 reads its bar from the non-public field m_MaterialAppBar, so the test fills
        // that field by reflection.
        typeof(Example12).GetField("m_MaterialAppBar", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(example, bar);

        // Index 0 gives a teal panel with light icons and text, and index 1 gives a white panel
        // with dark ones.
        ClickButton(() => example.ChangeBarColor(0));
        Assert.Equal(MaterialColor.teal500, bar.panelGraphic.color);
        Assert.Equal(MaterialColor.iconLight, bar.buttonIcons[0].color);
        Assert.Equal(MaterialColor.textLight, bar.titleText.color);

        ClickButton(() => example.ChangeBarColor(1));
        Assert.Equal(Color.white, bar.panelGraphic.color);
        Assert.Equal(MaterialColor.iconDark, bar.buttonIcons[0].color);
        Assert.Equal(MaterialColor.textDark, bar.titleText.color);

        // Past the list: the current colour, transparent; the elements still follow its brightness.
        ClickButton(() => example.ChangeBarColor(3));
        Assert.Equal(new Color(1f, 1f, 1f, 0f), bar.panelGraphic.color);
        Assert.Equal(MaterialColor.textDark, bar.titleText.color);
    }

    [Fact]
    public void PickersShowTheAnsweredTimeAndDateAsToasts()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // Formatting is pinned to the invariant culture so the toast texts do not depend on the
        // machine, and the old culture is restored in finally.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            Example15 example = new GameObject("Example15").AddComponent<Example15>();
            ClickButton(example.OnTimePickerButtonClicked);
            Assert.True(DialogManager.openDialog.isTimePicker);
            // The time picker opens with DateTime.MinValue's date, carrying only a time.
            Assert.Equal(DateTime.MinValue, DialogManager.openDialog.value.Date);
            DialogManager.openDialog.Affirm(new DateTime(2000, 1, 1, 14, 5, 0));

            ClickButton(example.OnDatePickerButtonClicked);
            DateTime opened = DialogManager.openDialog.value;
            Assert.False(DialogManager.openDialog.isTimePicker);
            // The date picker opens on a year from 1980 to 2049 and a month no later than 11.
            Assert.InRange(opened.Year, 1980, 2049);
            Assert.InRange(opened.Month, 1, 11);
            DialogManager.openDialog.Affirm(new DateTime(2021, 3, 7));

            // A dismissed picker shows nothing.
            ClickButton(example.OnDatePickerButtonClicked);
            DialogManager.openDialog.Dismiss();
            Assert.Null(DialogManager.openDialog);
            // Only the two affirmed answers were shown, and the dismissed picker added nothing.
            Assert.Equal(new[] { "14:05", "07 Mar, 2021" }, ToastManager.shownTexts);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}
