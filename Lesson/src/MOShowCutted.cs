/*
 * Switches an object between a whole look and a cut-open look by activating one list of child
 * objects and deactivating the other. Direct children whose lowercased name contains "cutted" go
 * to cutted, and others containing "whole", or "mesh" when addMeshAsWhole is set, go to whole.
 * FindEm does this from the Inspector context menu and then turns both automatic flags off, so
 * Init at runtime does not scan and add the same children again. Init runs once and applies the
 * saved showingCutted state.
 */
using System.Collections.Generic;
using UnityEngine;

public class MOShowCutted : MonoBehaviour {

    public List<GameObject> cutted;

    /// <summary>
    /// Mirrors showingCutted and is set only by ShowCutted and ShowWhole.
    /// </summary>
    [HideInInspector]
    public bool isCutted;
    public List<GameObject> whole;

    Transform myTransform;    
    bool initialized = false;

    public bool showingCutted;

    [Tooltip("Add to the lists any direct children with 'whole' or 'cutted' in the name")]
    public bool addCuttedAutomatically = true;

    [Tooltip("Add to the whole list direct children with 'mesh' in the name")]
    public bool addMeshAsWhole = true;

    [ContextMenu("Find Meshes and Cuts")]
    public void FindEm() {

        if(cutted == null) {
            cutted = new List<GameObject>();
        }

        if(whole == null) {
            whole = new List<GameObject>();
        }

        myTransform = gameObject.GetComponent<Transform>();

        if (addCuttedAutomatically) {

            Transform[] transformsInChildren = gameObject.GetComponentsInChildren<Transform>(true);

            foreach (Transform ti in transformsInChildren) {
                // A name containing both "cutted" and "whole" goes to cutted only, because this
                // test is checked first.
                if (ti.parent == myTransform && ti.gameObject.name.ToLower().Contains("cutted")) {
                    cutted.Add(ti.gameObject);
                }
                else if(ti.parent == myTransform) {
                    if(ti.gameObject.name.ToLower().Contains("whole") || (ti.gameObject.name.ToLower().Contains("mesh") && addMeshAsWhole)) {
                        whole.Add(ti.gameObject);
                    }
                }
            }            

        }

        // The flags are switched off only when something was found, so an empty search can be run
        // again later.
        if(whole.Count == 0 && cutted.Count == 0) {
            Debug.LogWarning("No cutted/whole fond for " + gameObject.name);
        }
        else {
            addMeshAsWhole = false;
            addCuttedAutomatically = false;
        }
    }

    void Awake() {
        Init();
    }

    void Init() {

        if (initialized) {
            return;
        }

        // Set before the ShowCutted or ShowWhole call at the end, whose own Init call then returns
        // at once instead of recursing.
        initialized = true;

        myTransform = gameObject.GetComponent<Transform>();

        if (addCuttedAutomatically) {

            Transform[] transformsInChildren = gameObject.GetComponentsInChildren<Transform>(true);

            foreach (Transform ti in transformsInChildren) {
                if (ti.parent == myTransform && ti.gameObject.name.ToLower().Contains("cutted")) {
                    cutted.Add(ti.gameObject);
                }
                else if (ti.parent == myTransform) {
                    if (ti.gameObject.name.ToLower().Contains("whole") || (ti.gameObject.name.ToLower().Contains("mesh") && addMeshAsWhole)) {
                        whole.Add(ti.gameObject);
                    }
                }
            }

        }

        if (whole.Count == 0 && cutted.Count == 0) {
            Debug.LogWarning("No cutted/whole fond for " + gameObject.name);
        }

        if (showingCutted) {
            ShowCutted();
        }
        else {
            ShowWhole();
        }
    }

    public void ShowCutted() {

        // Calling Init here lets callers use this before Awake has run.
        Init();
        showingCutted = true;

        foreach (GameObject go in whole) {
            go.SetActive(false);
        }

        foreach (GameObject go in cutted) {
            go.SetActive(true);
        }

        isCutted = true;

    }

    public void ShowWhole() {

        Init();
        showingCutted = false;

        foreach (GameObject go in cutted) {
            go.SetActive(false);
        }

        foreach (GameObject go in whole) {
            go.SetActive(true);
        }

        isCutted = false;

    }

    public void ToggleShowingCutted() {

        if (showingCutted) {
            ShowWhole();
        }
        else {
            ShowCutted();
        }
    }
    
}
