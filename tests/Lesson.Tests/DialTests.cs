using UnityEngine;
using Xunit;

/// <summary>
/// The dial turns, scales and raises its object from its keys, the arrow keys and the controller, and
/// SSSetDialVariables tweens it.
/// </summary>
public class DialTests : LessonTest
{
    DialInputHandler handler;

    [Fact]
    public void DraggedKeysTurnScaleAndRaiseTheObject()
    {
        Dial(0.5f, 2f);
        // The rotation key is taken from the centre and turned 10 degrees around the dial.
        for (int deg = 0; deg <= 10; deg += 2)
        {
            handler.rotationKey.position = Quaternion.Euler(0f, deg, 0f) * new Vector3(0f, 0f, 0.5f);
            Engine.Step();
        }
        Assert.InRange(SignedAngle(handler.dial.forward), 24.9f, 25.1f);

        handler.scaleKey.position = new Vector3(1.85f, 0f, 0f);
        handler.dragKey.localPosition = new Vector3(0.6f, 0f, 0f);
        Engine.Step();
        Assert.Equal(4f, handler.scaleIndicationRing.localScale.x, 3);
        Assert.Equal(1.25f, handler.objectHolder.localScale.x, 3);
        Assert.Equal(0.5f, handler.objectHolder.localPosition.y, 3);
        Assert.True(handler.decreaseScaleHint.activeSelf && handler.increaseScaleHint.activeSelf);
    }

    [Fact]
    public void ArrowKeysAndTheControllerDriveTheDialWithinItsLimits()
    {
        Dial(0.5f, 2f);
        Hold(KeyCode.UpArrow);
        Assert.Equal(1f, handler.objectHolder.localPosition.y, 3);
        Assert.Equal(1.1f, handler.dragKey.localPosition.x, 3);
        Hold(KeyCode.LeftArrow);
        Assert.Equal(0.5f, handler.objectHolder.localScale.x, 3);
        Assert.Equal(3f, handler.scaleIndicationRing.localScale.x, 3);
        Assert.False(handler.decreaseScaleHint.activeSelf);
        Assert.True(handler.increaseScaleHint.activeSelf);

        InputManager.DealWithControllerRotation(-30f, "controller");
        Engine.Step();
        Assert.InRange(SignedAngle(handler.dial.forward), -30.1f, -29.9f);
    }

    [Fact]
    public void ADialWithOneScaleHidesItsScaleRingAndIgnoresScaleInput()
    {
        Dial(1f, 1f);
        Assert.False(handler.scaleKey.gameObject.activeSelf || handler.scaleIndicationRing.gameObject.activeSelf);
        Hold(KeyCode.RightArrow);
        Assert.Equal(1f, handler.objectHolder.localScale.x, 3);
    }

    [Fact]
    public void SSSetDialVariablesTweensAngleScaleAndHeight()
    {
        Dial(0.5f, 2f);
        LessonScene.Steps(
            LessonScene.Step<SSSetDialVariables>("A"),
            LessonScene.Step<SSSetDialVariables>("B", s => { s.dial = handler; s.angle = 90f; s.scalePerc = 1f; s.heightPerc = 0.25f; }),
            LessonScene.Step<SSSetDialVariables>("C", s => { s.dial = handler; s.angle = -60f; }),
            LessonScene.Step<SSSetDialVariables>("D", s => { s.dial = handler; s.angle = 0f; }));
        Engine.Step();
        SceneSetupManager.SelectStepByID("B");
        Engine.Run(30);
        Assert.InRange(handler.objectHolder.localScale.x, 1.26f, 1.99f);
        Engine.Run(100);
        Assert.InRange(SignedAngle(handler.dial.forward), 89.9f, 90.1f);
        Assert.Equal(2f, handler.objectHolder.localScale.x, 3);
        Assert.Equal(5f, handler.scaleIndicationRing.localScale.x, 3);
        Assert.Equal(0.25f, handler.objectHolder.localPosition.y, 3);
        Assert.False(handler.increaseScaleHint.activeSelf);

        // From a left turn the tween starts where the dial is, not on the mirrored side.
        SceneSetupManager.SelectStepByID("C");
        Engine.Run(130);
        SceneSetupManager.SelectStepByID("D");
        Engine.Run(10);
        Assert.InRange(SignedAngle(handler.dial.forward), -60.1f, -59.9f);
    }

    [Fact]
    public void HoveringARingEnablesItsKey()
    {
        Dial(0.5f, 2f);
        Collider rotation = handler.rotationKey.GetComponent<Collider>(), scale = handler.scaleKey.GetComponent<Collider>();
        Hover(new Vector3(0f, 0f, -1.1f));
        Assert.True(rotation.enabled && !scale.enabled);
        // The scale ring sits at the object's scale: 1.25 puts it at 4, 1.7 to 2.1 from the centre.
        Hover(new Vector3(0f, 0f, -1.9f));
        Assert.True(!rotation.enabled && scale.enabled);
        Hover(new Vector3(0f, 0f, -0.5f));
        Assert.True(!rotation.enabled && !scale.enabled);
    }

    /// <summary>
    /// A flat dial at the origin facing +z; its keys rest at the centre and its object at half scale and height.
    /// </summary>
    void Dial(float minScale, float maxScale)
    {
        LessonScene.CameraRig();
        GameObject go = new GameObject("DialHandler");
        go.SetActive(false);
        go.AddComponent<BoxCollider>().size = new Vector3(6f, 0.01f, 6f);
        handler = go.AddComponent<DialInputHandler>();
        handler.minScale = minScale;
        handler.maxScale = maxScale;
        handler.dial = LessonScene.Child(go, "Dial").transform;
        handler.rotationKey = LessonScene.Child(go, "RotationKey").transform;
        handler.scaleKey = LessonScene.Child(go, "ScaleKey").transform;
        handler.rotationKey.gameObject.AddComponent<BoxCollider>();
        handler.scaleKey.gameObject.AddComponent<BoxCollider>();
        handler.scaleIndicationRing = LessonScene.Child(go, "ScaleRing").transform;
        handler.decreaseScaleHint = LessonScene.Child(go, "Smaller");
        handler.increaseScaleHint = LessonScene.Child(go, "Bigger");
        handler.dragKey = LessonScene.Child(go, "HeightKey").transform;
        handler.objectHolder = LessonScene.Child(go, "Holder").transform;
        handler.objectHolder.localPosition = new Vector3(0f, 0.5f, 0f);
        handler.objectHolder.localScale = Vector3.one * (minScale + maxScale) * 0.5f;
        go.SetActive(true);
        Engine.Step();
    }

    /// <summary>
    /// A key held down for three seconds.
    /// </summary>
    static void Hold(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Run(180);
        Input.SetKey(key, false);
        Engine.Step();
    }

    static void Hover(Vector3 point)
    {
        // The first frame on the dial enters it; the handler listens to the frames after.
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(point));
        Engine.Run(2);
    }

    /// <summary>
    /// The turn of a direction from +z around +y, clockwise seen from above.
    /// </summary>
    static float SignedAngle(Vector3 forward) => Mathf.Atan2(forward.x, forward.z) * Mathf.Rad2Deg;
}
