using UnityEngine;
using System.Collections.Generic;
using System.Xml;

//This class adds/remove the step setups in the list to the StepSetupManager
//Optionally, calling DoTheWholeShebang will clone the current Steps and ContentShowers, using the Ids in the textAssetNameToConvert
//ATENTION: This will create as many empty Steps with correct Ids as each message element in the XML passed to the property textAssetNameToConvert
//You'll have to place your objects yourself to match the right text
public class AdditiveStepSetups : MonoBehaviour {

	public List<StepSetupObjs> sceneSetup = new List<StepSetupObjs>();
	[Space(30)]
	public string textAssetNameToConvert = string.Empty;

	void Start()
	{
		StepSetupManager.AddStepSetups(sceneSetup);
	}

	void OnDestroy()
	{
		StepSetupManager.RemoveStepSetups(sceneSetup);
	}



	/// <summary>
	/// Editor-only helper: one step per message element with an id, copying navigation settings and
	/// setup objects from the first step and adding a text shower.
	/// </summary>
	[ContextMenu ("CreateStepsAndStepContentShowers")]
	void DoTheWholeShebang()
	{
		// The first entry acts as the template, so at least one is required.
		if(sceneSetup.Count == 0)
		{
			Debug.Log("Create the first step setup so I can copy the model...");
			return;
		}

		TextAsset textAsset = Resources.Load<TextAsset>("Translation/" + textAssetNameToConvert);
		
		if(textAsset == null)
		{
			Debug.Log("Inform the name of a file on a Translation folder...");
			return;
		}
		
		XmlDocument doc = new XmlDocument();
		// Without a resolver, external entities and DTDs in the text file are not fetched.
		doc.XmlResolver = null;
		doc.LoadXml(textAsset.text);

		// A new holder is created each time this runs, so running it twice creates duplicate steps
		// and objects.
		GameObject newSSHolder = new GameObject("SS_TextSetups");
		Transform newSSHolderParent = newSSHolder.transform;
		newSSHolderParent.parent = transform;

		XmlNodeList nodeList = doc.GetElementsByTagName("message");
		foreach(XmlNode node in nodeList)
		{			
			if(node.Attributes["id"] != null)
			{
				Debug.Log("Id " + node.Attributes["id"].Value);

				GameObject go = new GameObject(node.Attributes["id"].Value);
				go.transform.parent = newSSHolderParent;
				SSShowContentText ssText = go.AddComponent<SSShowContentText>();
				ssText.textFileName = textAssetNameToConvert;
				ssText.textID = node.Attributes["id"].Value;

				StepSetupObjs newSS = new StepSetupObjs();
				newSS.allowSelectNext = sceneSetup[0].allowSelectNext;
				newSS.allowSelectPrev = sceneSetup[0].allowSelectPrev;
				newSS.forceNextStepID = sceneSetup[0].forceNextStepID;
				newSS.forcePrevStepID = sceneSetup[0].forcePrevStepID;
				newSS.stepID = node.Attributes["id"].Value;
				newSS.setupObjs = new List<GameObject>();
				// Objects are shared by reference with the first step, not cloned.
				foreach(GameObject ssObj in sceneSetup[0].setupObjs)
				{
					newSS.setupObjs.Add(ssObj);
				}
				
				newSS.setupObjs.Add(go);

				sceneSetup.Add(newSS);
			}
		}
	}
	

}
