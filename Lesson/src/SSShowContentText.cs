using UnityEngine;

/// <summary>
/// This Step Setup shows the content text in the bottomcontentpanel
/// Just need to call the ContentMenu.SetContentText
/// </summary>
public class SSShowContentText : StepSetupObj {
	public string textFileName;
	public string textID;

	public override void EnterStep(){
		// The text is looked up by file name and ID in the "Translation" field for the current
		// language.
		ContentMenu.SetContentText(LanguageManager.GetMessage(textFileName, textID, "Translation"));
	}
	
	/// <summary>
	/// Exit always clears the panel, whatever text was on it before.
	/// </summary>
	public override void ExitStep(){
		ContentMenu.ClearContentText();
	}
	
	public override void RefreshStep(){
		EnterStep();
	}

    public override void InterruptStep()
    {
        
    }
}
