/*
 * Swaps one material slot on each listed renderer while the step is active. Enter stores the
 * replaced material in that setup's orig, and exit writes it back when resetOnExit is set. A
 * refresh runs exit then enter.
 */
using UnityEngine;

public class SSChangeMaterial : StepSetupObj 
{
    public StepMaterialSetup[] setups;
    Material orig;
    public bool resetOnExit = true;

    public override void EnterStep()
    {
        foreach (var setup in setups)
        {
            setup.orig = setup.renderer.materials[setup.materialIndex];
            // Renderer.materials hands back an array copy, so the slot is changed in the copy and
            // the whole array is assigned back; changing the copy alone would not reach the
            // renderer.
            var mats = setup.renderer.materials;
            mats[setup.materialIndex] = setup.mat;
            setup.renderer.materials = mats;
        }
    }

    public override void ExitStep()
    {
        if (resetOnExit)
        {
            foreach (var setup in setups)
            {
                var mats = setup.renderer.materials;
                mats[setup.materialIndex] = setup.orig;
                setup.renderer.materials = mats;
            }
        }
    }

    public override void RefreshStep()
    {
        ExitStep();
        EnterStep();
    }

    public override void InterruptStep()
    {
    }
}

[System.Serializable]
public class StepMaterialSetup
{
    public Renderer renderer;
    public Material mat;
    public int materialIndex = 0;
    [HideInInspector]
    public Material orig;
}
