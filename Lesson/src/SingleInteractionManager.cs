/// <summary>
/// Button codes of the VR grips. They follow the 0..6 codes of InputManager.ButtonMapping so that a
/// grip press is never taken for a click or trigger.
/// </summary>
public static class SingleInteractionManager
{
    public enum InputButtons
    {
        LGRIP = 7,
        RGRIP = 8
    }
}
