using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using UnityEngine.Events;

/// <summary>
/// Builds UI elements from lesson markup: square-bracket tags start special lines, plain lines are
/// grouped into text blocks, and an [Action]...[/Action] pair turns an element into a button.
/// </summary>
public class ContentCreatorFromText : MonoBehaviour
{
	public static List<RectTransform> GetContentFromText (string text, UnityAction<string> actionListener = null)
	{
		List<RectTransform> ret = new List<RectTransform>();

		//Do a little cleanup to the text
		text = text.Replace("\r", string.Empty);
		// Braces become angle brackets so rich-text tags can be stored in XML without clashing
		// with XML markup; ReadFileAndCreateXML does the reverse swap.
		text = text.Replace("{", "<");
		text = text.Replace("}", ">");

		string[] lines = text.Split(new string[] { "\n" }, System.StringSplitOptions.None);

		string tempText = string.Empty;

		for(int i = 0; i < lines.Length; i++)
		{
			string currLine = lines[i];
			//If theres an action in the line, put it at the end
			if(FindUniqueAction(currLine) != string.Empty)
			{
				// Moving the action to the end lets a line still start with its tag, so the
				// StartsWith checks below see it. This runs only when the line holds exactly one
				// action pair.
				currLine = currLine.Replace("[Action]" + FindUniqueAction(currLine) + "[/Action]", string.Empty) + "[Action]" + FindUniqueAction(currLine) + "[/Action]";
			}

			// A tag line first flushes any pending text, so the text keeps its place before the
			// tagged element in the returned order.
			if(currLine.Trim().StartsWith("["))
			{
				//Check if last line was ended and create it
				if(tempText != string.Empty)
				{
					ret.Add(CreateTextContent(tempText, actionListener));
					tempText = string.Empty;
				}
				//Check for our tags
				if(currLine.Trim().StartsWith("[Title]"))
				{
					ret.Add(CreateTextContent(currLine.Replace("[Title]", string.Empty).Replace("[/Title]", string.Empty) + "\n", actionListener, "ContentTitle", "ContentTitle"));
				}
				else if(currLine.Trim().StartsWith("[IndexHeader"))
				{
					ret.Add(CreateTextContent(LanguageManager.GetMessage("INDEX_BTN") + "\n", actionListener, "ContentIndexHeader", "ContentIndexHeader"));
				}
				else if(currLine.Trim().StartsWith("[IndexSDName"))
				{
					ret.Add(CreateTextContent(currLine.Replace("[IndexSDName]", string.Empty).Replace("[/IndexSDName]", string.Empty) + "\n", actionListener, "ContentSDName", "ContentSDName"));
				}
				else if(currLine.Trim().StartsWith("[IndexLesson"))
				{
					ret.Add(CreateTextContent("\n" + currLine.Replace("[IndexLesson]", string.Empty).Replace("[/IndexLesson]", string.Empty) + "\n", actionListener, "ContentIndexLesson", "ContentIndexLesson"));
				}
				else if(currLine.Trim().StartsWith("[IndexPart"))
				{
					ret.Add(CreateTextContent(currLine.Replace("[IndexPart]", string.Empty).Replace("[/IndexPart]", string.Empty) + "\n", actionListener, "ContentIndexPart", "ContentIndexPart"));
				}
				else if(currLine.Trim().StartsWith("[IndexStep"))
				{
					// Keeps only the part after "selectStep:", so an action like "selectStep:4"
					// gives the object name "ContentIndexStep:4".
					string stepStringOnly = FindUniqueAction(currLine).Replace("selectStep:", string.Empty);
					ret.Add(CreateTextContent(currLine.Replace("[IndexStep]", string.Empty).Replace("[/IndexStep]", string.Empty) + "\n", actionListener, "ContentIndexStep", "ContentIndexStep", "ContentIndexStep:" + stepStringOnly));
				}
				else if(currLine.Trim().StartsWith("[PageBreak]"))
				{
					ret.Add(CreateLineBreak());
				}
				else if(currLine.Trim().StartsWith("[Image]"))
				{
					ret.Add(CreateImageContent(currLine.Replace("[Image]", string.Empty).Replace("[/Image]", string.Empty), actionListener));
					ret.Add(CreateTextContent("\n", actionListener));
				}
				else if(currLine.Trim().StartsWith("[Table]"))
				{
					string tableContent = string.Empty;
					//+= until we hit the end of the table (which requires us to increase the counter to go all the way past the end of the table
					// The closing tag may stand anywhere in its line: on the table's own line or indented.
					for(; i < lines.Length && !lines[i].Contains("[/Table]"); i++)
					{
						tableContent += lines[i];
					}
					// If [/Table] is never found, i equals lines.Length here and this indexing
					// throws.
					tableContent += lines[i];
					ret.Add(CreateTableContent(tableContent, actionListener));
					ret.Add(CreateTextContent("\n", actionListener));
				}
				else if(currLine.Trim().StartsWith("[Slider"))
				{
					//Create a slider
					string prefabName = GetPrefab(currLine, "MOInfoSlider");

					GameObject sliderGO = GameObject.Instantiate(StyleManager.GetResource<GameObject>(prefabName));
					sliderGO.name = "SliderInfo";
					Regex r = new Regex(@"\[Init:(.+?)\]");
					// A [Slider] line must carry an [Init:x] float. Without it, float.Parse gets
					// an empty string and throws. Lesson data writes the decimal separator as a dot,
					// whatever the device's culture.
					sliderGO.GetComponent<Slider>().value = float.Parse(r.Match(currLine.Trim()).Groups[1].ToString(), System.Globalization.CultureInfo.InvariantCulture);
					r = new Regex(@"\[Slider:(.+?)\]");
					string tableID = r.Match(currLine.Trim()).Groups[1].ToString();
					// Callers parent every returned element as a RectTransform, so controls are
					// returned the same way as text.
					ret.Add(sliderGO.GetComponent<RectTransform>()); //needs to be RectTransform because of the rest of the code
					// The object is renamed to the id from [Slider:id] so the value can be found
					// by name later. The name "SliderInfo" above lasts only until this line.
					sliderGO.name = tableID;
				}
				else if(currLine.Trim().StartsWith("[Checkbox"))
				{
					//Create a checkbox
					string prefabName = GetPrefab(currLine, "MOInfoCheckbox");

					GameObject checkGO = GameObject.Instantiate(StyleManager.GetResource<GameObject>(prefabName));
					checkGO.name = "CheckInfo";
					Regex r = new Regex(@"\[Init:(.+?)\]");
					// bool.Parse accepts only "true" or "false" (any case). A missing [Init:]
					// throws here.
					checkGO.GetComponent<Toggle>().isOn = bool.Parse(r.Match(currLine.Trim()).Groups[1].ToString());
					r = new Regex(@"\[Title:(.+?)\]");
					checkGO.GetComponentInChildren<Text>().text = r.Match(currLine.Trim()).Groups[1].ToString();
					r = new Regex(@"\[Checkbox:(.+?)\]");
					string tableID = r.Match(currLine.Trim()).Groups[1].ToString();
					ret.Add(checkGO.GetComponent<RectTransform>()); //needs to be RectTransform because of the rest of the code
					checkGO.name = tableID;
				}
				else
				{
					Debug.Log("[ContentCreatorFromText] Invalid tag found: " + currLine.Trim());
				}
			}
			else if(currLine.Trim() == string.Empty)
			{
				//If it's an empty line and we have stuff to print, do it
				if(tempText != string.Empty)
				{
					ret.Add(CreateTextContent(tempText, actionListener));
					tempText = string.Empty;
				}
			}
			else
			{
				// Consecutive plain lines build up into one text block until a blank line or a tag
				// line ends it.
				tempText += currLine.Trim() + "\n";
			}
		}
		//Check for empty last piece of text
		if(tempText != string.Empty)
		{
			ret.Add(CreateTextContent(tempText, actionListener));
		}

		return ret;
	}

	/// <summary>
	/// The plain prefab is used when there is no action, and the action prefab when the text
	/// contains exactly one action pair.
	/// </summary>
	private static RectTransform CreateTextContent(string text, UnityAction<string> actionListener, string prefabName = "ContentText", string actionPrefabName = "ContentTextWithAction", string goName = "ContentText")
	{
		string realText = text;

		//Check for unique action (first one only)
		string actionCode = FindUniqueAction(text);

		//remove the action text
		if(actionCode != string.Empty)
		{
			realText = text.Replace("[Action]" + actionCode + "[/Action]", string.Empty);
		}

		//Create the content prefab
		GameObject theText = null;
		//Default text prefab
		if(actionCode == string.Empty)
		{
			theText = GameObject.Instantiate(StyleManager.GetResource<GameObject>(prefabName));
		}
		else //Prefab with action
		{
			theText = GameObject.Instantiate(StyleManager.GetResource<GameObject>(actionPrefabName));
		}

		theText.name = goName;
		theText.GetComponentInChildren<Text>().text = realText;

		//if we have action, add it to the holder
		if(actionCode != string.Empty)
		{
			AddUniqueActionButton(actionCode, theText, theText.GetComponentInChildren<Text>(), actionListener);
		}

		return theText.GetComponent<RectTransform>();
	}

	private static RectTransform CreateImageContent(string source, UnityAction<string> actionListener)
	{
		string realSource = source;

		//Check for unique action (first one only)
		string actionCode = FindUniqueAction(source);

		//remove the action text
		if(actionCode != string.Empty)
		{
			realSource = source.Replace("[Action]" + actionCode + "[/Action]", string.Empty);
		}

		//Create the image prefab
		GameObject theContent = GameObject.Instantiate(StyleManager.GetResource<GameObject>("ContentImage"));
		theContent.name = "ContentImage";

		//Load image
		theContent.GetComponent<Image>().sprite = ZalreviaResources.Load<Sprite>(realSource);
		//Tell the size controller to bring it back to normal size
		theContent.GetComponent<ContentImageSizeController>().SetPreferedSize();

		//If we have unique action in this case, try adding
		if(actionCode != string.Empty)
		{
			AddUniqueActionButton(actionCode, theContent, theContent.GetComponent<Image>(), actionListener);
		}

		return theContent.GetComponent<RectTransform>();
	}

	private static RectTransform CreateLineBreak()
	{
		//Create break aka empty space prefab
		GameObject theLine = GameObject.Instantiate(StyleManager.GetResource<GameObject>("PageBreak"));

		return theLine.GetComponent<RectTransform>();
	}

	/// <summary>
	/// Rows are [tr]...[/tr] and cells are [td]...[/td]. The column count is the longest row, and
	/// shorter rows are padded with empty cells.
	/// </summary>
	private static RectTransform CreateTableContent(string source, UnityAction<string> actionListener)
	{
		//Remove any table markings (common)
		string realSource = source.Replace("[Table]", string.Empty).Replace("[/Table]", string.Empty);

		List<List<string>> rows = new List<List<string>>();
		int maxElementsInTable = 0;

		// The non-greedy match with no Singleline option means a row cannot span a newline;
		// callers join the lines without newlines first.
		Regex rowRegex = new Regex(@"\[tr\](.+?)\[/tr\]");
		//get all rows. For each row, put it's pieces in an entry in a list of string
		foreach(Match match in rowRegex.Matches(realSource))
		{
			List<string> row = new List<string>();
			// A cell may be empty: [td][/td].
			Regex cellRegex = new Regex(@"\[td\](.*?)\[/td\]");
			foreach(Match cell in cellRegex.Matches(match.Groups[1].ToString()))
			{
				row.Add(cell.Groups[1].ToString());
			}

			if(row.Count > maxElementsInTable)
			{
				maxElementsInTable = row.Count;
			}

			rows.Add(row);
		}

		//Create the table prefab
		GameObject theTable = GameObject.Instantiate(StyleManager.GetResource<GameObject>("ContentTable"));
		//make sure to have the right number of columns
		theTable.GetComponent<GridLayoutGroup>().constraintCount = maxElementsInTable;
		theTable.name = "ContentTable";
		RectTransform tableRT = theTable.GetComponent<RectTransform>();

		RectTransform lastCell = null;

		//first is title
		bool isTitleReplicating = true;

		//With the rows at hand, we know how many columns we have, send this info to the method
		foreach(List<string> row in rows)
		{
			for(int i = 0; i < maxElementsInTable; i++)
			{
				string text = string.Empty;

				if(row.Count > i)
				{
					text = row[i];
				}

				RectTransform currCell = CreateTableCellContent(text, actionListener, isTitleReplicating);
				currCell.SetParent(tableRT, false);
				lastCell = currCell;
			}
			isTitleReplicating = false;
		}

		//Create a new cell or grid size reference
		GameObject cellRef = GameObject.Instantiate(StyleManager.GetResource<GameObject>("ContentTableCellSizeRef"));
		cellRef.name = "CellSizeRef";
		RectTransform cellRefRT = cellRef.GetComponent<RectTransform>();
		cellRefRT.SetParent(theTable.GetComponent<RectTransform>(), false);

		cellRefRT.anchorMin = new Vector2(0, 0);
		// The size reference is 98% of the table width divided by the column count. For example,
		// with 4 columns the anchor x is 0.245. Zero rows gives a column count of 0, which divides
		// by zero here.
		cellRefRT.anchorMax = new Vector2(0.98f / maxElementsInTable, 1);
		cellRefRT.offsetMin = new Vector2(0, 0);
		cellRefRT.offsetMax = new Vector2(0, 0);

		// lastCell is null when the table has no rows.
		cellRef.GetComponent<CopyReferenceSize>().reference = lastCell;
		UIGridCellSizeController grellCellRef = theTable.GetComponent<UIGridCellSizeController> ();
		grellCellRef.gridElementRef = cellRefRT;
		grellCellRef.secondaryGridElementRefForVerticalLayout = cellRefRT;
		grellCellRef.constraintForGridOnVertical = maxElementsInTable;

		// The wait count is set to 2, which presumably lets the layout settle before the grid
		// reads cell sizes.
		grellCellRef.SetWaitCount (2);

		return tableRT;
	}

	private static RectTransform CreateTableCellContent(string text, UnityAction<string> actionListener, bool title = false)
	{
		string realText = text;

		//Check for action
		string actionCode = FindUniqueAction(text);

		//remove the action text
		if(actionCode != string.Empty)
		{
			realText = text.Replace("[Action]" + actionCode + "[/Action]", string.Empty);
		}

		//Create the cell
		GameObject theCell = GameObject.Instantiate(StyleManager.GetResource<GameObject>("ContentTableCell"));
		theCell.name = "Cell";
		theCell.GetComponentInChildren<Text>().text = realText;

		if(title)
		{
			Image[] imgs = theCell.GetComponentsInChildren<Image>();
			foreach(Image image in imgs)
			{
				// Only the child named "Background" is tinted, so other images in the cell keep
				// their colours.
				if (image.gameObject.name == "Background") {
					image.color = new Color (0.42745098f, 0.49411765f, 0.5294118f);
				}
			}
			theCell.GetComponentInChildren<Text>().color = Color.white;
		}

		if(actionCode != string.Empty)
		{
			AddUniqueActionButton(actionCode, theCell, theCell.GetComponentInChildren<Text>(), actionListener);
		}

		return theCell.GetComponent<RectTransform>();
	}

	/// <summary>
	/// Returns the action only when there is exactly one [Action] pair. With zero or two or more
	/// pairs it returns empty, and the text stays as written.
	/// </summary>
	private static string FindUniqueAction(string orig)
	{
		string actionCode = string.Empty;
		if(orig.Contains("[Action]"))
		{
			Regex r = new Regex(@"\[Action\](.+?)\[/Action\]");
			MatchCollection results = r.Matches(orig);
			if(results.Count == 1)
			{
				actionCode = results[0].Groups[1].ToString();
			}
		}
		return actionCode;
	}

	private static void AddUniqueActionButton(string action, GameObject target, Graphic targetGraphic, UnityAction<string> actionListener)
	{
		Button theButton = target.AddComponent<Button>();
		// Navigation is turned off so keyboard or controller focus does not move onto content
		// buttons.
		Navigation navigation = Navigation.defaultNavigation;
		navigation.mode = Navigation.Mode.None;
		theButton.navigation = navigation;

		if(targetGraphic != null)
		{
			theButton.targetGraphic = targetGraphic;
		}

		if(actionListener == null)
		{
			// With no listener, a click only logs the action.
			theButton.onClick.AddListener(delegate {Debug.Log ("SHOULD EXECUTE THIS UNIQUE ACTION: "+action);} );

		}
		else
		{
			theButton.onClick.AddListener(delegate {actionListener(action);} );
		}
	}

	private static string GetPrefab(string line, string defaultPrefab)
	{
		if(line.Contains("[Prefab"))
		{
			Regex r = new Regex(@"\[Prefab:(.+?)\]");
			return r.Match(line.Trim()).Groups[1].ToString();
		}
		return defaultPrefab;
	}

	private static string GetMessage(string line)
	{
		if(line.Contains("[Message"))
		{
			Regex r = new Regex(@"\[Message:(.+?)\]");
			return r.Match(line.Trim()).Groups[1].ToString();
		}
		return string.Empty;
	}
}
