/*
 * Drives this object's LayoutElement preferred height and width every frame, in the editor too.
 * The sizes come from a reference rect or, with no reference, from fractions of the screen size,
 * and layout groups then apply them.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CopyReferenceSizeToLayout : MonoBehaviour {
    private LayoutElement myElement;
    public RectTransform reference;
    public bool setReferenceWidth = true;
    public bool setReferenceHeight = true;

    /// <summary>
    /// These are fractions of Screen.height and Screen.width, so 0.25 of 1080 gives 270; a negative
    /// value skips the axis. Unlike CopyReferenceSize, there is no fixed VR base.
    /// </summary>
    public float preferredHeightInScreenPercentage = -1;
    public float preferredWidthInScreenPercentage = -1;

	// Use this for initialization
	void Start () {
        myElement = this.gameObject.GetComponent<LayoutElement>();

        if (myElement == null)
        {
            Debug.LogError("Improperly set up SetPreferredSize for " + this.gameObject.name);
            // Disabling here keeps Update from touching a missing LayoutElement.
            this.enabled = false;
            return;
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (reference != null)
        {
            if (setReferenceHeight)
            {
                myElement.preferredHeight = reference.rect.height;
            }

            if (setReferenceWidth)
            {
                myElement.preferredWidth = reference.rect.width;
            }
        }
        else
        {
            if (preferredHeightInScreenPercentage >= 0)
            {
                myElement.preferredHeight = Screen.height * preferredHeightInScreenPercentage;
            }
            if (preferredWidthInScreenPercentage >= 0)
            {
                myElement.preferredWidth = Screen.width * preferredWidthInScreenPercentage;
            }
        }
	}
}
