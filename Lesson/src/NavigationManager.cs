/*
 * Builds the lesson's previous/next navigation menu on first use and lets static callers show,
 * hide and rewire its two buttons to step ids. Init must run first, since every static method goes
 * through the stored instance. Either Show method creates the menu lazily, and the Hide methods do
 * nothing until it exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class NavigationManager : MonoBehaviour {
    private static NavigationManager instance;

    private GameObject navMenu;
    private Button prevBtn;
    private Button nextBtn;

    public void Init() {
        instance = this;
    }

    /// <summary>
    /// Non-VR uses the overlay canvas prefab, while VR or mock VR uses the world canvas variant.
    /// Both buttons are found by name, inactive ones included, and start hidden.
    /// </summary>
    private void InitMenu() {
        if(!InterfaceInitializer.inVR && !InterfaceInitializer.mockVR){
            navMenu = Instantiate(StyleManager.GetResource<GameObject>("NavigationMenu"));
            navMenu.name = "NavigationMenu";
            navMenu.GetComponent<RectTransform>().SetParent(CanvasManager.GetOverlayCanvasGO().GetComponent<RectTransform>(), false);
        }else{
            navMenu = Instantiate(StyleManager.GetResource<GameObject>("NavigationMenu4VR"));
            navMenu.name = "NavigationMenu";
            navMenu.GetComponent<RectTransform>().SetParent(CanvasManager.GetWorldCanvasGO().GetComponent<RectTransform>(), false);
        }

        foreach(Button btn in navMenu.GetComponentsInChildren<Button>(true)){
            if(btn.gameObject.name == "PrevBtn"){
                prevBtn = btn;
                prevBtn.gameObject.SetActive(false);
            }

            if(btn.gameObject.name == "NextBtn"){
                nextBtn = btn;
                nextBtn.gameObject.SetActive(false);
            }
        }
    }

    public static void ShowPrevBtn(string prevStepID) {
        if(instance.navMenu == null){
            instance.InitMenu();
        }

        instance.prevBtn.gameObject.SetActive(true);
        // Clearing the listeners first keeps repeated calls from stacking handlers; the lambda
        // captures this call's step id.
        instance.prevBtn.onClick.RemoveAllListeners();
        instance.prevBtn.onClick.AddListener(() => { SceneSetupManager.SelectStepByID(prevStepID); });
        instance.PositionForVR();
    }

    public static void HidePrevBtn() {
        if(instance.navMenu == null){
            return;
        }
        instance.prevBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Follows the same sequence as ShowPrevBtn, for the next button.
    /// </summary>
    public static void ShowNextBtn(string nextStepID) {
        if(instance.navMenu == null){
            instance.InitMenu();
        }
        
        instance.nextBtn.gameObject.SetActive(true);
        instance.nextBtn.onClick.RemoveAllListeners();
        instance.nextBtn.onClick.AddListener(() => { SceneSetupManager.SelectStepByID(nextStepID); });
        instance.PositionForVR();
    }

    public static void HideNextBtn() {
        if(instance.navMenu == null){
            return;
        }
        instance.nextBtn.gameObject.SetActive(false);
    }

    private void PositionForVR(){
    }
}
