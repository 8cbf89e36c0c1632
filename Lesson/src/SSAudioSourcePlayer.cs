using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SSAudioSourcePlayer : StepSetupObj
{
    public AudioSource source;
    public AudioClip[] clipsToPlayConsecutevely;
    public bool stopOnExit = true;

    public override void EnterStep()
    {
        // Started by name so ExitStep can stop it by the same name. A sequence still running (on a
        // refresh) is stopped first, so the source never plays two at once.
        this.StopCoroutine("PlayAllClips");
        this.StartCoroutine("PlayAllClips");
    }

    public override void ExitStep()
    {
        // With stopOnExit off, the clip sequence keeps playing after the step has ended.
        if (stopOnExit)
        {
            source.Stop();
            StopCoroutine("PlayAllClips");
        }
    }

    public override void RefreshStep()
    {
        EnterStep();
    }

    public override void InterruptStep()
    {
    }

    IEnumerator PlayAllClips()
    {
        // With no clips given, whatever clip is already on the source is played once.
        if(clipsToPlayConsecutevely.Length == 0)
        {
            source.Play();
            yield break;
        }

        for (int i = 0; i < clipsToPlayConsecutevely.Length; i++)
        {
            source.clip = clipsToPlayConsecutevely[i];
            source.Play();
            // Waits for each clip's full length before switching, so clips play back to back.
            yield return new WaitForSeconds(source.clip.length);
        }
    }
}
