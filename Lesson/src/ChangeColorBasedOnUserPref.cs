/*
 * Tints this object's Text and Image with one of two inspector colors according to ContentMenu's
 * dark-scheme flag. It polls that flag every frame and recolors only when the flag flips.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeColorBasedOnUserPref : MonoBehaviour {
    public Color darkStyleColor;
    public Color lightStyleColor;
    private Text myText;
    private Image myImage;

    private bool isDark;

    void Start()
    {
        myText = this.gameObject.GetComponent<Text>();
        myImage = this.gameObject.GetComponent<Image>();
        SetCorrectColor(ContentMenu.IsUsingDarkScheme());
        isDark = ContentMenu.IsUsingDarkScheme();
    }

    void Update()
    {
        if(isDark != ContentMenu.IsUsingDarkScheme()){
            isDark = ContentMenu.IsUsingDarkScheme();
            SetCorrectColor(isDark);
        }
    }

    private void SetCorrectColor(bool dark){
        // Either component may be absent; each one that is present gets the same color.
        if(myText != null){
            if(dark){
                myText.color = darkStyleColor;
            }else{
                myText.color = lightStyleColor;
            }
        }
        if(myImage != null){
            if(dark){
                myImage.color = darkStyleColor;
            }else{
                myImage.color = lightStyleColor;
            }
        }
    }
}
