/*
 * Shows and hides a set of child objects and tints their materials with a color given as a Color
 * or a hex string. Initialize fills detailObjects once, from the Inspector list plus direct
 * children whose lowercased name contains "detail". Every public method calls Initialize first, so
 * they work even before Awake. showingDetails and detailColor together decide what a show call
 * does: asking for the color already on display hides the objects instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MOColoredDetails : MonoBehaviour {

	public List<GameObject> detailObjects;
    
    Transform myTransform;    
    bool showingDetails;
    bool initialized = false;

    [Tooltip("Add to the list any direct children with 'Highlight' in the name")]
    public bool addDetailsAutomatically = true;

    public Color detailColor = Color.blue;

    /// <summary>
    /// When true, each material keeps its own alpha and takes only the red, green and blue of the
    /// new color.
    /// </summary>
    public bool keepAlpha = true;

    void Awake() {
        Initialize();
    }

    void Initialize() {
        
        if (initialized) {
            return;
        }

        initialized = true;

        myTransform = gameObject.GetComponent<Transform>();

        if (addDetailsAutomatically) {            

            // The true argument includes inactive children, which matters because hidden details
            // are kept inactive.
            Transform[] transformsInChildren = gameObject.GetComponentsInChildren<Transform>(true);

            foreach (Transform ti in transformsInChildren) {
                // Only direct children count; deeper descendants are skipped even if their names
                // match.
                if (ti.parent == myTransform) {
                    
                    if(ti.gameObject.name.ToLower().Contains("detail")) {
                        detailObjects.Add(ti.gameObject);
                    }
                    
                }
            }
                        
        }

        if (detailObjects.Count == 0) {
            Debug.LogWarning("No details found for " + gameObject.name);
        }
        
    }

    public void ShowDetails() {
        Initialize();
        // Uses the current detailColor, so a second call toggles the details off.
        ShowDetails(detailColor);
    }

    public void ShowDetails(Color c) {

        Initialize();

        if(showingDetails && detailColor.Equals(c)) {
            HideDetails();
            return;
        }

        // c is changed per material below when keepAlpha is set, so its alpha is saved here to be
        // put back before it is stored.
        float alphaTemp = c.a;
                
        foreach(GameObject go in detailObjects) {

            if (!keepAlpha) {
                go.SetActive(true);
                Material[] colorMaterials = go.GetComponent<Renderer>().materials;
                
                foreach(Material m in colorMaterials) {
                    m.color = c;
                    m.SetColor("_OutlineColor", c);
                }
            }
            else {
                go.SetActive(true);                
                Material[] colorMaterials = go.GetComponent<Renderer>().materials;

                foreach (Material m in colorMaterials) {

                    // A material without a _Color property takes whatever alpha c held after the
                    // previous material.
                    if (m.HasProperty("_Color")) {
                        c.a = m.color.a;
                    }
                    
                    m.color = c;
                    m.SetColor("_OutlineColor", c);
                }
            }
        }

        showingDetails = true;

        c.a = alphaTemp;
        // detailColor keeps the alpha that was asked for, not one taken from a material, so a
        // later call with the same Color matches it and hides.
        detailColor = c;
    }

    public void ShowDetailsWithHex(string hex) {
        Initialize();
        ShowDetails(hex);
    }

    public void ShowDetails(string hex) {

        Initialize();

        // Example: "#FF8000" becomes "ff8000"; six digits keep the alpha of detailColor, r =
        // 255/255 = 1, g = 128/255 ≈ 0.50, b = 0. With eight digits, as "ff800080", the last pair
        // sets alpha to 128/255 ≈ 0.50.
        string newHex = hex.Replace("#", string.Empty).ToLower();

        try {
            
           float a = detailColor.a;

            if (newHex.Length == 8) {
                a = Int32.Parse(newHex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber) / 255.0f;
            }

            float r = Int32.Parse(newHex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber) / 255.0f;
            float g = Int32.Parse(newHex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber) / 255.0f;
            float b = Int32.Parse(newHex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber) / 255.0f;

            ShowDetails(new Color(r, g, b, a));
        }
        catch (Exception e) {
            Debug.LogWarning(e.Message);            
            // A malformed string falls back to the stored color, which hides the details if they
            // are already showing.
            ShowDetails(detailColor);
        }
        
    }

    public void HideDetails() {
        Initialize();
        foreach(GameObject go in detailObjects) {
            go.SetActive(false);
        }
        showingDetails = false;
    }

    public void ToggleDetails() {

        Initialize();

        if (showingDetails) {
            HideDetails();
        }
        else {
            ShowDetails(detailColor);
        }

    }

	
}
