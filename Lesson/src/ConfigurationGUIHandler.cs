/*
 * Wires a settings menu that is built in the scene. Awake finds child objects by name, sets the
 * language toggles, the color-scheme toggle and the font slider from the current global state, and
 * hooks up the language popup buttons. Picking a different language only stores a pending index
 * and shows a confirmation popup. OK saves that index and reloads the first scene, while Cancel
 * resets the toggles to the language still in effect. The resolution, font, color and
 * text-position handlers pass their values straight to XRSettings or ContentMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.XR;

public class ConfigurationGUIHandler : MonoBehaviour
{
	GameObject langConfirmPopup;
	ToggleGroup langToggle;

	int languageSelected = -1;

	public Toggle[] textPositionToggles;

    void Awake()
    {
		// Passing true includes inactive children, so the popup is found even while it is hidden.
		// Matching is by exact object name, so a renamed child is skipped and its field stays
		// null.
		RectTransform[] allChildren = gameObject.GetComponentsInChildren<RectTransform>(true);
		foreach(RectTransform child in allChildren)
		{
			if(child.name == "PortugueseToggle")
			{
				// The current language's toggle is switched on and gets no listener, so it never
				// opens the popup. The other toggle gets a listener that ignores off events, such
				// as the one a group sends when this toggle turns on.
				if(GlobalSettings.languageIndex == (int)languageIndex.portuguese)
					child.GetComponent<Toggle>().isOn = true;
				else
					child.GetComponent<Toggle>().onValueChanged.AddListener(isOn => SetConfirmLanguagePopup((int)languageIndex.portuguese, isOn));
			}
			else if(child.name == "EnglishToggle")
			{
				if(GlobalSettings.languageIndex == (int)languageIndex.english)
					child.GetComponent<Toggle>().isOn = true;
				else
					child.GetComponent<Toggle>().onValueChanged.AddListener(isOn => SetConfirmLanguagePopup((int)languageIndex.english, isOn));
			}
			else if(child.name == "PopupConfirmLanguageChange")
			{
				langConfirmPopup = child.gameObject;
			}
			else if(child.name == "ChangeLangOKBtn")
			{
				child.gameObject.GetComponent<Button>().onClick.AddListener(ConfirmLanguageChange);
			}
			else if(child.name == "ChangeLangCancelBtn")
			{
				child.gameObject.GetComponent<Button>().onClick.AddListener(CancelLanguageChange);
			}
			else if(child.name == "LanguageConfigMenu")
			{
				langToggle = child.gameObject.GetComponent<ToggleGroup>();
			}
			else if(child.name == "ColorSchemeToggle")
			{
				child.GetComponent<Toggle>().isOn = ContentMenu.IsUsingDarkScheme();
			}
			else if(child.name == "FontSizeSlider")
			{
				child.GetComponent<Slider>().value = ContentMenu.GetIdealFontSizePerc();
			}
		}
	}

    public void LowResChanged(bool isOn)
    {
        if (isOn)
        {
            // Each resolution handler acts only when its toggle turns on, so switching between
            // 0.6, 0.8 and 1.0 applies only the newly chosen scale.
            XRSettings.eyeTextureResolutionScale = 0.6f;
        }
    }

    public void MidResChanged(bool isOn)
    {
        if (isOn)
        {
            XRSettings.eyeTextureResolutionScale = 0.8f;
        }
    }

    public void HighResChanged(bool isOn)
    {
        if (isOn)
        {
            XRSettings.eyeTextureResolutionScale = 1.0f;
        }
    }

    public void FontChanged(float value)
    {
        ContentMenu.SetIdealFontSizeMinMaxPerc(value);
    }

	public void SetContentToDark(bool dark)
	{
		ContentMenu.SetColorSchemeToDark(dark);
	}

	void SetConfirmLanguagePopup(int languageIndex, bool isOn)
	{
		if(isOn == false)
			return;

		languageSelected = languageIndex;
		langConfirmPopup.SetActive(true);
	}

	void ConfirmLanguageChange()
    {
		PlayerPrefs.SetInt("LangPref", (int)languageSelected);

		GlobalSettings.languageIndex = languageSelected;
		PlayerPrefs.Save();
		SceneManager.LoadScene(0);
	}

	void CancelLanguageChange()
    {
        langConfirmPopup.SetActive(false);
		languageSelected = -1;
        // With switch-off disallowed, the group would keep the pending language's toggle on.
        // Allowing it lets both toggles be set from the stored language. The other toggle's
        // listener then sees only false, so the popup does not reopen.
        langToggle.allowSwitchOff = true;
		Toggle[] allChildren = gameObject.GetComponentsInChildren<Toggle>(true);
		foreach(Toggle child in allChildren)
		{
			if(child.name == "PortugueseToggle")
			{
				if(GlobalSettings.languageIndex == (int)languageIndex.portuguese)
					child.GetComponent<Toggle>().isOn = true;
				else
					child.GetComponent<Toggle>().isOn = false;
			}
			else if(child.name == "EnglishToggle")
			{
				if(GlobalSettings.languageIndex == (int)languageIndex.english)
					child.GetComponent<Toggle>().isOn = true;
				else
					child.GetComponent<Toggle>().isOn = false;
			}
		}
		langToggle.allowSwitchOff = false;
	}

	public void TextPositionToggleChange(bool isOn){
		if(isOn == false)
			return; //if this toggle is false, its because another one is being turned on, so ignore

		// The index in the inspector array is the preset number, so turning on the third toggle
		// passes 2.
		for(int i = 0 ; i < textPositionToggles.Length ; i++){
			if(textPositionToggles[i].isOn == true){
				ContentMenu.ChangePositionPreset(i);
				return; //found the one activated, no need to process others
			}
		}
		
	}
}
