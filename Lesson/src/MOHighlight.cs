/*
 * Swaps the materials of chosen child objects for a colored highlight material and back.
 * Initialize runs once: it fills highlightObjects from the Inspector list plus direct children
 * whose lowercased name contains "mesh", "cutted" or "whole". It then builds one highlight
 * material per object and records the material each renderer had at that moment. Highlight writes
 * the color into those per-object materials and assigns them, and Unhighlight puts back the
 * recorded ones. Highlighting again with the color already on display unhighlights instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MOHighlight : MonoBehaviour {
    
    public List<GameObject> highlightObjects;

    /// <summary>
    /// Each entry is a newly created material, so coloring one object does not change
    /// highlightMaterialToUse or the other objects.
    /// </summary>
    Dictionary<GameObject, Material> highlightMaterials;
    /// <summary>
    /// Captured once in Initialize; Unhighlight always restores these, not whatever the renderer
    /// held just before Highlight.
    /// </summary>
    Dictionary<GameObject, Material> origMaterials;
    Transform myTransform;    
    bool highlighted;

    public Material highlightMaterialToUse;

    bool initialized = false;

    [Tooltip("Add to the list any direct children with 'Mesh', 'Whole' or 'Cutted' in the name")]
    public bool addHighlightsAutomatically = true;

    public Color highlightColor = Color.blue;

    void Awake() {
        Initialize();
    }

    void Initialize() {

        if (initialized) {
            return;
        }

        initialized = true;
        myTransform = gameObject.GetComponent<Transform>();

        if (addHighlightsAutomatically) {

            Transform[] transformsInChildren = gameObject.GetComponentsInChildren<Transform>(true);
          
            foreach (Transform ti in transformsInChildren) {
                if (ti.parent == myTransform) {
                    if (ti.gameObject.name.ToLower().Contains("mesh") || ti.gameObject.name.ToLower().Contains("cutted") || ti.gameObject.name.ToLower().Contains("whole")) {
                        highlightObjects.Add(ti.gameObject);
                    }
                    
                }
            }
            
        }

        if (highlightObjects.Count == 0) {
            Debug.LogWarning("No highlight found for " + gameObject.name);
        }

        highlightMaterials = new Dictionary<GameObject, Material>();
        origMaterials = new Dictionary<GameObject, Material>();

        foreach (GameObject go in highlightObjects) {

            if (highlightMaterialToUse == null) {
                // Without a chosen material, the highlight uses the Custom/UnlitTransparent shader
                // with the object's own main texture.
                Material newMaterial = new Material(Shader.Find("Custom/UnlitTransparent"));
                newMaterial.mainTexture = go.GetComponent<Renderer>().material.mainTexture;
                newMaterial.name = "DynamicHighlightMaterial";

                highlightMaterials.Add(go, newMaterial);
            }
            else {
                Material newMaterial = new Material(highlightMaterialToUse);
                highlightMaterials.Add(go, newMaterial);
            }

            origMaterials.Add(go, go.GetComponent<Renderer>().material);
        }
    }

    public void Highlight() {
        Initialize();
        Highlight(highlightColor);
    }

    public void Highlight(Color c) {

        Initialize();

        if(highlighted && highlightColor.Equals(c)) {
            Unhighlight();
            return;
        }

        foreach(GameObject go in highlightObjects) {
            Material currentMaterial = go.GetComponent<Renderer>().material;
            // The alpha comes from the renderer's current material. Once highlighted, that is the
            // highlight material, so a recolor keeps the previous highlight's alpha.
            if (currentMaterial.HasProperty("_Color")) {
                c.a = currentMaterial.color.a;
            }

            Material dynamicHighlightMaterial = highlightMaterials[go];
            dynamicHighlightMaterial.color = c;

            if (highlightMaterialToUse == null) {
                // Only generated materials switch shader. An alpha above 0.98 counts as opaque and
                // uses Custom/UnlitDiffuse, and anything lower uses Custom/UnlitTransparent. For
                // example, alpha 1 gives UnlitDiffuse and 0.5 gives UnlitTransparent.
                if (c.a > 0.98f) {
                    dynamicHighlightMaterial.shader = Shader.Find("Custom/UnlitDiffuse");
                }
                else {
                    dynamicHighlightMaterial.shader = Shader.Find("Custom/UnlitTransparent");
                }
            }            

            go.GetComponent<Renderer>().material = dynamicHighlightMaterial;
        }

        highlighted = true;

        // Stored with the alpha taken from the last object, and later calls compare against it to
        // decide whether to unhighlight.
        highlightColor = c;
    }

    public void HighlightWithHex(string hex) {
        Initialize();
        Highlight(hex);
    }

    public void Highlight(string hex) {

        Initialize();

        // Example: "#00FF00" gives r 0, g 1, b 0 with the alpha of highlightColor. A fourth pair
        // such as "80" sets alpha to 128/255 ≈ 0.50, though Highlight(Color) then replaces it with
        // each material's alpha.
        string newHex = hex.Replace("#", string.Empty).ToLower();

        try {
            
            float a = highlightColor.a;

            if (newHex.Length == 8) {
                a = Int32.Parse(newHex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber) / 255.0f;
            }

            float r = Int32.Parse(newHex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber) / 255.0f;
            float g = Int32.Parse(newHex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber) / 255.0f;
            float b = Int32.Parse(newHex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber) / 255.0f;

            Highlight(new Color(r, g, b, a));
        }
        catch(Exception e) {            
            Debug.LogWarning(e.Message);            
            // A malformed string reuses highlightColor, which unhighlights if the objects are
            // already highlighted.
            Highlight(highlightColor);
        }
        
    }

    public void Unhighlight() {

        Initialize();

        foreach(GameObject go in highlightObjects) {
            go.GetComponent<Renderer>().material = origMaterials[go];
        }

        highlighted = false;
    }

    public void ToggleHighlight() {

        Initialize();

        if (highlighted) {
            Unhighlight();
        }
        else {            
            Highlight(highlightColor);
        }

    }

	
}
