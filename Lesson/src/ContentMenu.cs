/*
 * Runs a single content panel, created lazily the first time any static member reads instance.
 * Outside VR the panel sits on the overlay canvas, and its width follows a fraction of the screen.
 * In VR it sits on the world canvas and is moved to one of the numbered reference transforms.
 * SetContentText turns lesson text into UI elements through ContentCreatorFromText and parents
 * them under the content holder. It then applies the font size and colour scheme, both of which
 * are kept in PlayerPrefs. A context-menu tool also converts per-language step text assets into
 * message XML files.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;
using System.IO;

public class ContentMenu : MonoBehaviour
{
	/// <summary>
	/// Both show percentages are fractions of screen width.
	/// </summary>
	static float defaultShowPercentage = 0.3f;
	static float maxShowPercentage = 0.6f;

	static float minFontSizePerc = 0.02f;
	static float maxFontSizePerc = 0.06f;
	static float minVRFontSize = 28;
	static float maxVRFontSize = 48;
	/// <summary>
	/// A 0..1 position between the minimum and maximum font sizes, restored from PlayerPrefs in
	/// Initialize.
	/// </summary>
	static float currPercFontSize = 0.5f; //whats being displayed at the moment

	private static ContentMenu _instance;

	private RectTransform myCanvas;
	private List<RectTransform> textPositionReferencesForVR;
	/// <summary>
	/// Index into textPositionReferencesForVR, set by ChangePositionPreset; it must be a valid
	/// index when PositionVRText runs.
	/// </summary>
	private int currentVRTextIndex = 0;

	private GameObject contentMenuPrefab;

	private GameObject contentMenuGO;
	private RectTransform myTransform;
	private RectTransform contentHolder;

	/// <summary>
	/// Fraction of screen width currently shown; it stays 0 in VR because Show returns early there.
	/// </summary>
	private float percentageShowing = 0;

	private static bool usingDarkColorScheme = false;
	/// <summary>
	/// Text colour of the ContentText prefab; scheme changes swap only texts that exactly match it
	/// or white.
	/// </summary>
	private Color darkTextColor;

	//Instance abstraction
	static ContentMenu instance
	{
		get { return Instance(); }
	}

	static ContentMenu Instance()
	{
		if(_instance == null)
		{
			GameObject newCM = new GameObject("ContentMenu");
			// _instance is assigned before Initialize runs, so the Hide call inside Initialize
			// reaches this object instead of creating another.
			_instance = newCM.AddComponent<ContentMenu>();
			_instance.Initialize();
		}
		return _instance;
	}

	void Initialize()
	{
		//Find canvas
		if(!InterfaceInitializer.inVR && !InterfaceInitializer.mockVR)
		{
			myCanvas = CanvasManager.GetOverlayCanvasGO().GetComponent<RectTransform>();
			contentMenuPrefab = StyleManager.GetResource<GameObject>("ContentMenu");

		}
		else
		{
			myCanvas = CanvasManager.GetWorldCanvas().GetComponent<RectTransform>();
			contentMenuPrefab = StyleManager.GetResource<GameObject>("ContentMenu4VR");
			textPositionReferencesForVR = new List<RectTransform>(9);
			foreach(RectTransform ref_r in myCanvas.GetComponentsInChildren<RectTransform>(true))
			{
				if(ref_r.gameObject.name.StartsWith("TextLocationOption"))
				{
					// Substring(18) skips the "TextLocationOption" prefix, so
					// "TextLocationOption3" is inserted at index 2. Insert throws if that index
					// exceeds the current count.
					textPositionReferencesForVR.Insert(int.Parse(ref_r.gameObject.name.Substring(18)) - 1, ref_r);
				}
			}
		}


		//Create content menu
		contentMenuGO = GameObject.Instantiate(contentMenuPrefab);
		contentMenuGO.name = "ContentMenu";

		myTransform = contentMenuGO.GetComponent<RectTransform>();
		myTransform.SetParent(myCanvas, false);
		// Being the first sibling makes the panel draw behind the canvas's other children.
		myTransform.SetAsFirstSibling();

		Hide();

		// The panel stays inactive until SetContentText, which uses activeSelf as its sign that
		// old content exists.
		contentMenuGO.SetActive(false);

		// The search includes inactive children; if several are named ContentHolder, the last one
		// found wins.
		foreach(RectTransform rt in contentMenuGO.GetComponentsInChildren<RectTransform>(true))
		{
			if(rt.gameObject.name == "ContentHolder")
			{
				contentHolder = rt;
			}
		}

		//Do some initial work for color, check for text color
		GameObject tempContentText = StyleManager.GetResource<GameObject> ("ContentText");
		// Reads the colour from the prefab asset itself, without instantiating it.
		darkTextColor = tempContentText.GetComponentInChildren<Text> ().color;


		if(PlayerPrefs.HasKey("UsingDarkScheme"))
		{
			usingDarkColorScheme = PlayerPrefs.GetInt("UsingDarkScheme") == 1;
		}

		if(PlayerPrefs.HasKey("FontSizePerc"))
		{
			currPercFontSize = PlayerPrefs.GetFloat("FontSizePerc");
		}
	}

	/// <summary>
	/// Creates the instance
	/// </summary>
	public static void StartUp()
	{
		Instance();
	}

	/// <summary>
	/// Show with no args
	/// </summary>
	public static void Show()
	{
		// Only a nearly closed panel opens to the default width, so a width the user has dragged
		// is kept.
		if(instance.percentageShowing < 0.1f)
		{
			Show(defaultShowPercentage);
		}
	}

	/// <summary>
	/// Hide with no args
	/// </summary>
	public static void Hide()
	{
		Show(0);
	}
	/// <summary>
	/// Sets our size with no showing/hiding animation, length or ease
	/// in terms of percentage
	/// </summary>
	public static void Show(float perc, bool tween = true)
	{
		//this effectively ignores any toggling of the menu for the time being until a reset, but shouldn't be any issues (yet)
		if(InterfaceInitializer.inVR || InterfaceInitializer.mockVR)
		{
			return;
		}

		instance.percentageShowing = perc;

		// For example, 0.3 on a 1920-wide screen gives 576 pixels.
		instance.myTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Screen.width * perc);
	}

	public static bool IsShowing()
	{
		return instance.percentageShowing > 0.02f;
	}

	/// <summary>
	/// Called by the dragger to set our size with percentage
	/// </summary>
	public static void DraggerPulled(Vector2 position)
	{
		// For example, x = 1500 on a 1920-wide screen gives 0.78, which is clamped to 0.6.
		float perc = position.x / Screen.width;
		perc = Mathf.Clamp(perc, 0, maxShowPercentage);
		Show(perc, false);
	}

	public static float GetShowingPercentage()
	{
		return instance.percentageShowing;
	}

	public static RectTransform GetContentHolder()
	{
		return instance.contentHolder;
	}

	public static void SetContentText(string text)
	{
		//Remove any previous text
		if(instance.contentMenuGO.activeSelf)
		{
			ClearContentText();
		}

		instance.contentMenuGO.SetActive(true);

		//if we are on VR, make sure the text if properly located
		if(InterfaceInitializer.inVR || InterfaceInitializer.mockVR)
		{
			instance.PositionVRText();
		}

		Show();

		//create content from text and put into our content holder
		List<RectTransform> content = ContentCreatorFromText.GetContentFromText(text, ExecuteAction);
		foreach(RectTransform rt in content)
		{
			rt.SetParent(instance.contentHolder, false);
		}
		// This must come after parenting, since UpdateFontSize only reaches texts already under
		// the holder.
		instance.UpdateFontSize();

		//Reset our scroll
		instance.contentHolder.parent.gameObject.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;

		// New elements arrive in their prefab colours, so only the dark scheme needs a recolouring
		// pass.
		if(usingDarkColorScheme)
		{
			instance.UpdateCurrentColorScheme();
		}
	}

	/// <summary>
	/// A panel action "selectStep:" followed by a step ID selects that step; any other action is
	/// only logged.
	/// </summary>
	static void ExecuteAction(string action)
	{
		if(action.StartsWith("selectStep:"))
		{
			// For example, "selectStep:12" selects step "12".
			SceneSetupManager.SelectStepByID(action.Replace("selectStep:", string.Empty));
		}
		else
		{
			Debug.Log("SHOULD EXECUTE THIS UNIQUE ACTION: " + action);
		}
	}

	//For VR text
	public static void ChangePositionPreset(int index)
	{
		instance.currentVRTextIndex = index;
		instance.PositionVRText();
	}

	void PositionVRText()
	{
		// Copies position, rotation and scale from the chosen reference, so presets can differ in
		// all three.
		instance.contentMenuGO.GetComponent<RectTransform>().position = textPositionReferencesForVR[currentVRTextIndex].position;
		instance.contentMenuGO.GetComponent<RectTransform>().rotation = textPositionReferencesForVR[currentVRTextIndex].rotation;
		instance.contentMenuGO.GetComponent<RectTransform>().localScale = textPositionReferencesForVR[currentVRTextIndex].localScale;
	}

	//Destroy internals
	public static void ClearContentText()
	{
		Hide();

		// GetComponentsInChildren also returns the holder itself, hence the name check. Destroy
		// takes effect at the end of the frame.
		foreach(RectTransform childRT in instance.contentHolder.GetComponentsInChildren<RectTransform>(true))
		{
			if(childRT.gameObject.name != "ContentHolder")
			{
				Destroy(childRT.gameObject);
			}
		}

		instance.contentMenuGO.SetActive(false);
	}

	public static float GetIdealFontSize()
	{
		if(InterfaceInitializer.inVR || InterfaceInitializer.mockVR)
		{
			// This gives a range of 28 to 48. For example, 0.5 gives 38.
			return minVRFontSize + currPercFontSize * (maxVRFontSize - minVRFontSize);
		}
		else
		{
			// For example, 0.5 on a 1080-high screen gives (0.02+0.02)*1080 = 43.2.
			return (minFontSizePerc + (maxFontSizePerc - minFontSizePerc) * currPercFontSize) * Screen.height;
		}
	}

	public static float GetIdealFontSizePerc()
	{
		return currPercFontSize;
	}

	/// <summary>
	/// The value is stored as given; GetIdealFontSize expects it to lie between 0 and 1.
	/// </summary>
	public static void SetIdealFontSizeMinMaxPerc(float perc)
	{
		currPercFontSize = perc;
		PlayerPrefs.SetFloat("FontSizePerc", perc);
		PlayerPrefs.Save();

		instance.UpdateFontSize();
	}

	public static void SetColorSchemeToDark(bool useDark)
	{
		ContentMenu.usingDarkColorScheme = useDark;

		if (useDark)
			PlayerPrefs.SetInt ("UsingDarkScheme", 1);
		else
			PlayerPrefs.SetInt ("UsingDarkScheme", 0);

		PlayerPrefs.Save ();

		instance.UpdateCurrentColorScheme ();
	}

	public static bool IsUsingDarkScheme()
	{
		return usingDarkColorScheme;
	}

	private void UpdateCurrentColorScheme()
	{
		if(usingDarkColorScheme)
		{
			foreach(Text curText in contentHolder.GetComponentsInChildren<Text>(true))
			{
				// Colour matching is exact, so texts in any other colour keep their colour.
				if(curText.color == darkTextColor)
				{
					curText.color = Color.white;
				}
			}
			// The holder's parent carries the panel background image.
			contentHolder.parent.gameObject.GetComponent<Image>().color = Color.black;
		}
		else
		{
			foreach(Text curText in contentHolder.GetComponentsInChildren<Text>(true))
			{
				if(curText.color == Color.white)
				{
					curText.color = darkTextColor;
				}
			}
			contentHolder.parent.gameObject.GetComponent<Image>().color = Color.white;
		}
	}


	private void UpdateFontSize()
	{
		foreach(Text curText in contentHolder.GetComponentsInChildren<Text>(true))
		{
			// The cast truncates, so 43.2 becomes 43.
			curText.fontSize = (int)GetIdealFontSize();
		}
	}

	//Testing for converting
	[ContextMenu("CreateXMLsfromHTMLs")]
	void ReadFilesAndCreateXMLs()
	{
		//Load names
		TextAsset[] textNames = Resources.LoadAll<TextAsset>("htmls/");

		// Each "_PT" asset names one conversion; its prefix is used to load the EN and ES
		// versions.
		foreach(TextAsset ta in textNames)
		{
			//Its an html (Pt)
			if(ta.name.EndsWith("_PT"))
			{
				ReadFileAndCreateXML(ta.name.Replace("_PT", string.Empty));
			}
		}
	}

	void ReadFileAndCreateXML(string htmlFilePrefixName)
	{
		//Load files
		TextAsset fileEN = ZalreviaResources.Load<TextAsset> ("htmls/" + htmlFilePrefixName + "_EN");
		TextAsset filePT = ZalreviaResources.Load<TextAsset> ("htmls/" + htmlFilePrefixName + "_PT");
		TextAsset fileES = ZalreviaResources.Load<TextAsset> ("htmls/" + htmlFilePrefixName + "_ES");

		Dictionary<string, string> enDic = new Dictionary<string, string>();
		Dictionary<string, string> ptDic = new Dictionary<string, string>();
		Dictionary<string, string> esDic = new Dictionary<string, string>();

		if(fileEN != null)
		{
			ReadStepContents(enDic, fileEN);
		}

		if(filePT != null)
		{
			ReadStepContents(ptDic, filePT);
		}

		if(fileES != null)
		{
			ReadStepContents(esDic, fileES);
		}

		StringBuilder encodedStr = new StringBuilder();
		encodedStr.Append("<messages>\n");
		// Only PT step names become messages, so EN or ES steps missing from PT are dropped. A
		// step missing from EN or ES gets an empty language element.
		foreach(string key in ptDic.Keys)
		{
			encodedStr.Append("<message id=\"" + key + "\">\n");
			//pt
			encodedStr.Append("\t<language type=\"PT\">");
			// Angle brackets are stored as braces so rich text does not break the XML;
			// GetContentFromText swaps them back. Ampersands are escaped for the XML.
			encodedStr.Append(ptDic[key].TrimEnd().Replace("&", "&amp;").Replace("<", "{").Replace(">", "}"));
			encodedStr.Append("\n\t</language>\n");

			//en
			encodedStr.Append("\t<language type=\"EN\">");
			if(fileEN != null)
			{
				if(enDic.ContainsKey(key))
				{
					encodedStr.Append(enDic[key].TrimEnd().Replace("&", "&amp;").Replace("<", "{").Replace(">", "}"));
				}
			}
			encodedStr.Append("\n\t</language>\n");

			//es
			encodedStr.Append("\t<language type=\"ES\">");
			if(fileES != null)
			{
				if(esDic.ContainsKey(key))
				{
					encodedStr.Append(esDic[key].TrimEnd().Replace("&", "&amp;").Replace("<", "{").Replace(">", "}"));
				}
			}
			encodedStr.Append("\n\t</language>\n");

			encodedStr.Append("</message>\n\n");
		}
		encodedStr.Append("</messages>");

		// Does nothing if the folder already exists.
		Directory.CreateDirectory(Application.dataPath + "/00_Extras/ConvertedXMLs");

		File.WriteAllText(Application.dataPath + "/00_Extras/ConvertedXMLs/" + htmlFilePrefixName + ".xml", encodedStr.ToString());
		Debug.Log("Converted " + htmlFilePrefixName);
	}

	void ReadStepContents(Dictionary<string, string> stepContents, TextAsset textAsset)
	{
		// A line starting with "#" begins a step named by the rest of that line; lines before the
		// first "#" are ignored.
		string[] lines = textAsset.text.Replace("\r", string.Empty).Split('\n');
		StringBuilder currStep = null;
		string stepName = string.Empty;
		foreach(string line in lines)
		{
			//# means new step
			if(line.StartsWith("#"))
			{
				if(currStep != null && stepName != string.Empty)
				{
					// Dictionary.Add throws if two steps in one file share a name after trailing
					// whitespace is trimmed.
					stepContents.Add(stepName.TrimEnd(), currStep.ToString());
					stepName = string.Empty;
					currStep = null;
				}

				currStep = new StringBuilder();
				// A bare "#" gives an empty name, so the lines that follow are skipped until the
				// next "#".
				stepName = line.Substring(1);
			}
			else if(currStep != null && stepName != string.Empty)
			{
				currStep.Append(line.Trim() + "\n");
			}
		}

		// The last step has no following "#", so it is stored here.
		if(currStep != null && stepName != string.Empty)
		{
			stepContents.Add(stepName.TrimEnd(), currStep.ToString());
		}
	}
}
