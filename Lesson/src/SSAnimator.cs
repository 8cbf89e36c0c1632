/*
 * Plays named Animator states for each step phase, one AnimatorSetup per animator. An empty state
 * name skips that animator for that phase. Every play first applies the setup's speed. On exit
 * with no exit state and stopAnimationsOnExit set, the animator is frozen at speed zero at time
 * zero instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class SSAnimator : StepSetupObj {

    public List<AnimatorSetup> animators = new List<AnimatorSetup>();

    public override void EnterStep()
    {
        foreach (var anim in animators)
        {
            if (anim.enter != string.Empty)
            {
                anim.target.speed = anim.speed;
                anim.target.Play(anim.enter);
                // At speed zero the animator does not advance, so the enter state is replayed at
                // timeToRewind (normalized time) to hold that frame as a still pose; for example,
                // 0.5 holds the state's midpoint.
                if (anim.speed == 0)
                {
                    anim.target.Play(anim.enter, anim.layer, anim.timeToRewind);
                }
            }
        }
    }

    public override void ExitStep()
    {
        foreach (var anim in animators)
        {
            if (anim.exit != string.Empty)
            {
                anim.target.speed = anim.speed;
                anim.target.Play(anim.exit, anim.layer, 0f);
            }
            else if(anim.stopAnimationsOnExit)
            {
                anim.target.speed = 0;
                // With speed zero, each layer stays at time zero of the states played here.
                for (int i = 0, count = anim.target.layerCount; i < count; i++)
                {
                    anim.target.Play(anim.enter, i, 0f);
                    anim.target.Play(anim.refresh, i, 0f);
                }
            }
        }
    }

    public override void RefreshStep()
    {
        foreach (var anim in animators)
        {
            if (anim.refresh != string.Empty)
            {
                anim.target.speed = anim.speed;
                anim.target.Play(anim.refresh, anim.layer, 0f);
            }
        }
    }

    public override void InterruptStep()
    {
        foreach (var anim in animators)
        {
            if (anim.interrupt != string.Empty)
            {
                anim.target.speed = anim.speed;
                anim.target.Play(anim.interrupt, anim.layer, 0f);
            }
        }
    }
}

[System.Serializable]
public class AnimatorSetup
{
    public Animator target;
    public int layer;
    public float timeToRewind;
    /// <summary>
    /// An empty name means that phase leaves this animator untouched.
    /// </summary>
    public string enter = string.Empty;
    public string exit = string.Empty;
    public string interrupt = string.Empty;
    public string refresh = string.Empty;
    public float speed = 1;
    public bool stopAnimationsOnExit = true;
}
