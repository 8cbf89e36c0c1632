/*
 * Builds a tutor by hand through Tutor, with feedback, subtitle and body children, and gives it
 * states made by State. Each state pairs one-second clips with subtitle text assets. States are
 * requested through a step action, through the static SetTutorState, through
 * OnEnableSetTutorState, and through AdditiveTutorStates, which adds states for as long as its
 * object lives. MouseClick presses and releases the mouse over the tutor to toggle mute.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The tutor plays its states (clips, subtitles, language), is muted by a click and follows the viewpoint.
/// </summary>
public class TutorTests : LessonTest
{
    /// <summary>
    /// Set by Tutor; each test calls Tutor before reading these fields.
    /// </summary>
    ZalreviaTutorHandler tutor;
    AudioSource source;

    public TutorTests()
    {
        // A state asked for while no tutor exists waits for the next tutor (across scenes): none is pending here.
        ZalreviaTutorHandler.SetTutorState(string.Empty);
    }

    [Fact]
    public void AStepStatePlaysItsClipsWithSubtitlesInTheLanguageOnlyOnce()
    {
        // At index 0 the test expects the _EN state to be chosen for T1Intro.
        GlobalSettings.languageIndex = 0;
        Tutor(100f, State("T1Intro_EN", true, "Hello", "Bye"), State("T1Intro_PT", true, "Ola"));
        LessonScene.Steps(LessonScene.Step<SSSetTutorState>("A", s => s.stateToSetOnEnter = "T1Intro"));
        Engine.Step();
        Assert.True(source.isPlaying);
        Assert.True(tutor.subtitlesGO.activeSelf);
        Assert.Equal("Hello", tutor.subtitlesText.text);
        // After 63 frames the second clip is playing, with audioFeedback on and its subtitle
        // shown. After 65 more frames the sequence is over and both are hidden.
        Engine.Run(63);
        Assert.True(tutor.audioFeedback.activeSelf);
        Assert.Equal("Bye", tutor.subtitlesText.text);
        Engine.Run(65);
        Assert.False(source.isPlaying);
        Assert.False(tutor.subtitlesGO.activeSelf);
        Assert.False(tutor.audioFeedback.activeSelf);

        // Entering A again requests T1Intro again, but playOnlyOnce keeps it silent.
        SceneSetupManager.SelectStepByID("A");
        Engine.Step();
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void AClickMutesAndUnmutesAndAPlainStateServesALanguageWithoutItsOwn()
    {
        // At index 1 the plain T2Hint is expected, not T2Hint_EN.
        GlobalSettings.languageIndex = 1;
        Tutor(100f, State("T2Hint", false, "Dica"), State("T2Hint_EN", false, "Hint"));
        Engine.Step();
        ZalreviaTutorHandler.SetTutorState("T2Hint");
        Assert.Equal("Dica", tutor.subtitlesText.text);

        // The click mutes by volume only; the clip keeps playing.
        MouseClick();
        Assert.Equal(0f, source.volume);
        Assert.True(tutor.muttedFeedback.activeSelf);
        Assert.True(source.isPlaying);
        // Asking for the state playing does not restart it.
        ZalreviaTutorHandler.SetTutorState("T2Hint");
        Assert.True(source.time > 0f);

        // By then the clip has ended, and because the state is not once-only, requesting it again
        // plays it anew.
        Engine.Run(70);
        ZalreviaTutorHandler.SetTutorState("T2Hint");
        Assert.True(source.isPlaying);
        // An unknown state stops the tutor.
        ZalreviaTutorHandler.SetTutorState("T2Unknown");
        Assert.False(source.isPlaying);
        Assert.False(tutor.subtitlesGO.activeSelf);

        MouseClick();
        Assert.Equal(1f, source.volume);
        Assert.False(tutor.muttedFeedback.activeSelf);
    }

    [Fact]
    public void AStateAskedForBeforeItExistsPlaysWhenAdditiveStatesBringIt()
    {
        GlobalSettings.languageIndex = 0;
        GameObject asker = new GameObject("Asker");
        asker.SetActive(false);
        // The asker wakes before any tutor exists and requests T3Extra, which is not among the
        // tutor's own states, so nothing plays at first.
        asker.AddComponent<OnEnableSetTutorState>().state = "T3Extra";
        asker.SetActive(true);
        Tutor(100f, State("T3Base", true, "Base"));
        Engine.Step();
        Assert.False(source.isPlaying);

        GameObject extra = new GameObject("Extra");
        extra.SetActive(false);
        // Activating extra adds its states, and the pending request plays at once.
        extra.AddComponent<AdditiveTutorStates>().states = new[] { State("T3Extra", false, "Extra") };
        extra.SetActive(true);
        Assert.True(source.isPlaying);
        Assert.Equal("Extra", tutor.subtitlesText.text);

        // The states leave with their object.
        Object.Destroy(extra);
        Engine.Run(70);
        // Re-enabling the asker requests T3Extra again after the destroyed object has taken its
        // states away, so the tutor stays silent.
        asker.SetActive(false);
        asker.SetActive(true);
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void TheTutorFollowsTheSelectedViewpointAndFacesTheCamera()
    {
        Tutor(0.3f);
        GameObject table = new GameObject("Table");
        table.transform.position = new Vector3(3f, 0f, 0f);
        Viewpoint viewpoint = Viewpoint.AddDefaultViewpoint(table, "TableVP");
        Engine.Step();
        MainCameraManager.SelectViewpoint(viewpoint);
        Engine.Run(300);
        Vector3 at = tutor.transform.position;
        // After 300 frames the tutor is expected within the 0.3 tolerance of the viewpoint's
        // tutorPosition.
        Assert.InRange(Vector3.Distance(at, viewpoint.tutorPosition.position), 0f, 0.3f);
        // Within the tolerance it stays still.
        Engine.Run(10);
        Assert.Equal(at, tutor.transform.position);

        Transform cam = Camera.main.transform, body = tutor.myMesh;
        // look is a point ahead of the camera along its forward direction, at half the body's
        // distance from the camera. The body is expected to face it within half a degree.
        Vector3 look = cam.position + cam.forward * Vector3.Distance(body.position, cam.position) * 0.5f;
        Assert.InRange(Vector3.Angle(body.forward, look - body.position), 0f, 0.5f);
    }

    /// <summary>
    /// Built inactive so ZalreviaTutorHandler wakes with its states, tolerance and child references
    /// already set. The BoxCollider gives the object a shape under the mouse.
    /// </summary>
    void Tutor(float tolerance, params ZalreviaTutorState[] states)
    {
        LessonScene.CameraRig();
        GameObject go = new GameObject("Tutor");
        go.SetActive(false);
        go.transform.localScale = Vector3.one * 0.2f;
        go.AddComponent<BoxCollider>();
        source = go.AddComponent<AudioSource>();
        tutor = go.AddComponent<ZalreviaTutorHandler>();
        tutor.states = states;
        tutor.maxDistTolerance = tolerance;
        tutor.audioFeedback = LessonScene.Child(go, "Glow");
        tutor.subtitlesGO = LessonScene.Child(go, "Subtitles");
        tutor.subtitlesText = LessonScene.Child(tutor.subtitlesGO, "Text").AddComponent<Text>();
        tutor.muttedFeedback = LessonScene.Child(go, "Muted");
        tutor.myMesh = LessonScene.Child(go, "Body").transform;
        go.SetActive(true);
    }

    /// <summary>
    /// A state with a one-second clip per subtitle.
    /// </summary>
    static ZalreviaTutorState State(string id, bool once, params string[] subtitles)
    {
        ZalreviaTutorState state = new ZalreviaTutorState { stateID = id, playOnlyOnce = once };
        // Each subtitle gives one clip named after it (44100 mono samples at 44100 Hz) and a
        // TextAsset holding that text, so clips and subtitles line up by index.
        state.clips = System.Array.ConvertAll(subtitles, s => AudioClip.Create(s, 44100, 1, 44100, false));
        state.subtitleText = System.Array.ConvertAll(subtitles, s => new TextAsset(s));
        return state;
    }

    void MouseClick()
    {
        // The mouse is placed on the tutor's screen point, held down for one frame and released on
        // the next, so both the press and the release are seen.
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(tutor.transform.position));
        Input.SetMouseButton(0, true);
        Engine.Step();
        Input.SetMouseButton(0, false);
        Engine.Step();
    }
}
