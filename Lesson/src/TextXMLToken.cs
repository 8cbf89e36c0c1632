/*
 * Fills a UI Text with the localized message for its token through LanguageManager. It does this
 * once on Awake and then every frame while autoUpdate is on, so a language switch shows up without
 * other calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextXMLToken : MonoBehaviour
{
    public Text targetText;
    public bool autoUpdate = false;
    public string token = string.Empty;
    public string tagFileName = string.Empty;

    [ContextMenu("Set Name as Token")]
    public void SetNameAsToken()
    {
        token = this.name;
    }

    void Awake()
    {
        // Falls back to a Text on this object when none is assigned in the inspector.
        if (targetText == null)
        {
            targetText = this.gameObject.GetComponent<Text>();
        }

        UpdateText();
    }
    
    void Update()
    {
        if (autoUpdate)
        {
            UpdateText();
        }
    }

    protected virtual string GetText()
    {
        string resultText;

        // An empty token clears the text, and an empty tagFileName reads from the Default file.
        if (token == string.Empty)
        {
            resultText = string.Empty;
        }
        else if (tagFileName == string.Empty)
        {
            resultText = LanguageManager.GetMessage(token);
        }
        else
        {
            resultText = LanguageManager.GetMessage(tagFileName, token);
        }

        return resultText;
    }

    public void UpdateText()
    {
        string resultText = GetText();
        this.targetText.text = resultText;
    }

    /// <summary>
    /// SetToken and Clear both refresh the text at once.
    /// </summary>
    public void SetToken(string token)
    {
        this.token = token;
        this.UpdateText();
    }

    public void Clear(){
        this.token = string.Empty;
        this.UpdateText();
    }
}
