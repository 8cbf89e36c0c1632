/*
 * Sets this object's LayoutElement preferred size every frame, in the editor too. When a child
 * Text is assigned, the height comes from that text's preferred height. Otherwise the size comes
 * from fractions of the screen, or of a fixed 1000 in VR and mock VR.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class SetPreferredSize : MonoBehaviour {
    private LayoutElement myElement;
    public Text childText;

    /// <summary>
    /// A negative value disables an axis; 0.1 gives 108 on a 1080-high screen, or 100 in VR.
    /// </summary>
    public float preferredHeightInScreenPercentage = -1;
    public float preferredWidthInScreenPercentage = -1;

	// Use this for initialization
	void Start () {
        myElement = this.gameObject.GetComponent<LayoutElement>();

        if (myElement == null)
        {
            Debug.LogError("Improperly set up SetPreferredSize for " + this.gameObject.name);
            this.enabled = false;
            return;
        }
	}
	
	// Update is called once per frame
	void Update () {
        if(childText == null){
            if(InterfaceInitializer.inVR || InterfaceInitializer.mockVR){
                if (preferredHeightInScreenPercentage >= 0)
                {
                    myElement.preferredHeight = 1000 * preferredHeightInScreenPercentage;
                }
                if (preferredWidthInScreenPercentage >= 0)
                {
                    myElement.preferredWidth = 1000 * preferredWidthInScreenPercentage;
                }
            }else{
                if (preferredHeightInScreenPercentage >= 0)
                {
                    myElement.preferredHeight = Screen.height * preferredHeightInScreenPercentage;
                }
                if (preferredWidthInScreenPercentage >= 0)
                {
                    myElement.preferredWidth = Screen.width * preferredWidthInScreenPercentage;
                }
            }
	    }else{
            // Pads the text's preferred height by 20%, so 50 becomes 60; width is left alone and
            // the fractions are ignored.
            myElement.preferredHeight = 1.2f * LayoutUtility.GetPreferredHeight(childText.GetComponent<RectTransform>());
        }
    }
}
