/*
 * Creates one instance of the prefab on enter, optionally parented under a given transform or the
 * main camera, and destroys it on exit. The instance is held in prefab, so a refresh destroys the
 * old instance before creating a new one.
 */
using UnityEngine;

public class SSInstantiate : StepSetupObj 
{
    public Transform targetParent = null;
    public GameObject PrefabToInstantiate;
    GameObject prefab = null;
    public bool setMainCameraAsParent = false;

    public override void EnterStep()
    {
        if(setMainCameraAsParent)
        {
            if (targetParent)
                Debug.Log("Target parent of SSInstantiate will be overriden by camera, maybe setup is improper?");

            // This overwrites the field, so targetParent still holds the camera on later enters.
            targetParent = MainCameraManager.mainCam.transform;
        }

        var go = Instantiate(PrefabToInstantiate);
        if (targetParent != null)
        {            
            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // new parent.
            go.GetComponent<Transform>().SetParent(targetParent, false);
        }
        prefab = go;

        ResetShaders(go);
    }

    public override void ExitStep()
    {
        if(prefab != null)
        Destroy(prefab);
    }

    public override void RefreshStep()
    {
        ExitStep();
        EnterStep();
    }

    public override void InterruptStep()
    {
    }

    void ResetShaders(GameObject go)
    {
        // Reassigns each shared material's shader with the shader looked up by its own name,
        // inactive children included; a material that throws is logged and skipped, and the loop
        // goes on.
        foreach (var rend in go.GetComponentsInChildren<Renderer>(true))
        {
            foreach (var mat in rend.sharedMaterials)
            {
                try
                {
                    var shaderName = mat.shader.name;
                    mat.shader = Shader.Find(shaderName);
                }
                catch(System.Exception ex)
                {
                    Debug.LogWarning(ex.Message + " on " + rend.gameObject);
                }
            }
        }
    }
}
