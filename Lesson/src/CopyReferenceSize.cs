/*
 * Resizes this RectTransform every frame, in the editor too. With a reference set, it matches the
 * reference rect's size; with no reference, it uses a fraction of the screen. Each axis is set on
 * its own through its flag or fraction, and a negative fraction leaves that axis alone.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CopyReferenceSize : MonoBehaviour {
    private RectTransform myTransform;
    public RectTransform reference;
    public bool setReferenceWidth = true;
    public bool setReferenceHeight = true;

    /// <summary>
    /// These are fractions, not percents: 0.5 on a 1920-wide screen gives 960, and -1 disables the
    /// axis. They are ignored while reference is set.
    /// </summary>
    public float useScreenWidthPercentage = -1;
    public float useScreenHeightPercentage = -1;

	// Use this for initialization
	void Start () {
        myTransform = this.gameObject.GetComponent<RectTransform>();

        if (myTransform == null)
        {
            Debug.LogError("Improperly set up SetPreferredSize for " + this.gameObject.name);
            // Disabling here keeps Update from running without a RectTransform.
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
                myTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, reference.rect.height);
            }

            if (setReferenceWidth)
            {
                myTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, reference.rect.width);
            }
        }
        else
        {
            if (useScreenWidthPercentage >= 0)
            {
                // In VR or mock VR the base is a fixed 1000 instead of the screen size, so 0.5
                // gives 500.
                if(InterfaceInitializer.inVR || InterfaceInitializer.mockVR){
                    myTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1000 * useScreenWidthPercentage);
                }else{
                    myTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Screen.width * useScreenWidthPercentage);
                }
            }
            if (useScreenHeightPercentage >= 0)
            {
                if(InterfaceInitializer.inVR || InterfaceInitializer.mockVR){
                    myTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 1000 * useScreenHeightPercentage);
                }else{
                    myTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Screen.height * useScreenHeightPercentage);
                }
            }
        }
	}
}
