/*
 * Keeps the last awakened instance so a static call can show or hide its ambient object.
 */
using UnityEngine;

public class AmbientManager : MonoBehaviour {
    private static AmbientManager instance;
    public GameObject ambientGO;

    void Awake() {
        instance = this;
    }

    public static void SetAmbientVisibility(bool visible){
        instance.ambientGO.SetActive(visible);
    }
}
