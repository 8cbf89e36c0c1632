using UnityEngine;

public static class Tweener
{
    /// <summary>
    /// Ease in and out (smoothstep): slow at both ends, 0.5 at the middle. Input is clamped to 0..1.
    /// </summary>
    public static float EaseTween(float t)
    {
        t = Mathf.Clamp01(t);
        return t * t * (3f - 2f * t);
    }
}
