/*
 * Keeps an image's layout height in step with its sprite's aspect ratio, capped to a share of the
 * screen. It runs every frame through Update, and callers may also call SetPreferedSize right
 * after assigning a sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContentImageSizeController : MonoBehaviour
{
	private Image myImage;
	private LayoutElement myLayout;
	private RectTransform myTransform;
	private bool initialized = false;
	private float maxScreenHeightPerc = 0.6f;
	private float VRSizeMultiplyer = 3f;

	void Init()
	{
		if(initialized)
		{
			return;
		}

		initialized = true;

		myImage = gameObject.GetComponent<Image>();
		myLayout = gameObject.GetComponent<LayoutElement>();
		myTransform = gameObject.GetComponent<RectTransform>();
	}

	void Update()
	{
		SetPreferedSize();
	}

	public void SetPreferedSize()
	{
		Init();
		///IMAGE RESIZING
		if(myImage.sprite != null)
		{
			//Get proportion
			float imageProportion = (float) myImage.sprite.texture.height / (float)myImage.sprite.texture.width;

			float widthMultiplyer = 1f;
			//On VR we multiply it by the VR size multiplyer (for readibility)
			if(InterfaceInitializer.inVR || InterfaceInitializer.mockVR)
			{
				widthMultiplyer = VRSizeMultiplyer;
			}

			// Width is the smaller of the rect width and the scaled texture width. For example, a
			// 400x200 texture in an 800-wide rect gives min(800, 400) * 0.5 = 200, or min(800,
			// 1200) * 0.5 = 400 in VR.
			float prefferedHeight = Mathf.Min(myTransform.rect.width, myImage.sprite.texture.width * widthMultiplyer) * imageProportion;
			//Limit to percentage then
			if(InterfaceInitializer.inVR || InterfaceInitializer.mockVR)
			{
				// VR uses a fixed 1000-unit base instead of the screen, so the cap is always 600.
				myLayout.preferredHeight = Mathf.Min(prefferedHeight, 1000f * maxScreenHeightPerc);
			}
			else
			{
				myLayout.preferredHeight = Mathf.Min(prefferedHeight, Screen.height * maxScreenHeightPerc);
			}
		}
	}
}
