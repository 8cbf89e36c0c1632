/*
 * Sets the main texture of one material on the target's Renderer on enter and restores it on exit;
 * the texture restored is the one captured in Awake, before any step ran.
 */
using UnityEngine;

public class SSChangeTexture : StepSetupObj
{
    public GameObject targetMesh;
    public int materialNumber = 0;
    public Texture newTexture;
    Texture originalTexture;

    void Awake()
    {
        originalTexture = targetMesh.GetComponent<Renderer>().materials[materialNumber].mainTexture;
    }

    public override void EnterStep()
    {
        targetMesh.GetComponent<Renderer>().materials[materialNumber].mainTexture = newTexture;
    }

    public override void ExitStep()
    {
        targetMesh.GetComponent<Renderer>().materials[materialNumber].mainTexture = originalTexture;
    }

    public override void InterruptStep()
    {
    }

    public override void RefreshStep()
    {
    }
}
