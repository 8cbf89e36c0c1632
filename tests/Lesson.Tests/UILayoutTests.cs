using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;
using Xunit;

/// <summary>
/// The canvases, and the layout helpers that size panel content, grids and the camera's view.
/// </summary>
public class UILayoutTests : LessonTest
{
    // The layout helpers read their fields from Start on, so a component added and then set is as a scene holds it.
    static T Ui<T>(string name, float width = 0f, float height = 0f) where T : Component
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        go.AddComponent<LayoutElement>();
        return go.AddComponent<T>();
    }

    // A Vive camera rig (the only camera a Vive scene needs) whose laser input module adapts the canvases.
    static void ViveRig()
    {
        XRSettings.enabled = true;
        XRSettings.loadedDeviceName = "OpenVR";
        GameObject rig = new GameObject("CameraRig");
        rig.SetActive(false);
        rig.AddComponent<InterfaceInitializer>();
        GameObject vive = rig.AddComponent<MainCameraManager>().htcViveCamera = LessonScene.Child(rig, "[CameraRig]");
        GameObject head = LessonScene.Child(vive, "Camera (head)");
        head.tag = "MainCamera";
        head.AddComponent<Camera>();
        LessonScene.Child(vive, "InputModule").AddComponent<Wacki.LaserPointerInputModule>();
        vive.SetActive(false);
        rig.SetActive(true);
    }

    [Fact]
    public void PanelContentFollowsThePanelWidthAndTheCameraMakesRoomForIt()
    {
        LessonScene.CameraRig();
        Camera cam = MainCameraManager.mainCam;
        cam.gameObject.AddComponent<MCamViewportControl>();
        LessonScene.Steps(
            LessonScene.Step<SSShowContentText>("Planets", s => { s.textFileName = "Lesson01"; s.textID = "Planets"; }),
            LessonScene.Step<SSShowContentText>("Intro", s => { s.textFileName = "Lesson01"; s.textID = "Intro"; }));
        // The grid follows its size reference a frame behind, so the layout settles over a few frames.
        Engine.Run(8);
        // The panel opens on 0.3 of the screen, and the camera draws on the rest.
        Assert.Equal(new Rect(0.3f, 0f, 0.7f, 1f), cam.rect);
        RectTransform table = GameObject.Find("ContentTable").GetComponent<RectTransform>();
        GridLayoutGroup grid = table.GetComponent<GridLayoutGroup>();
        // Three columns sharing 98% of the table's width, as high as a cell.
        Assert.Equal(3, grid.constraintCount);
        Assert.Equal(table.rect.width * 0.98f / 3f, grid.cellSize.x, tolerance: 1e-2f);
        Assert.Equal(40f, grid.cellSize.y, tolerance: 1e-2f);
        float narrow = grid.cellSize.x;

        ContentMenu.DraggerPulled(new Vector2(640f, 0f));
        Engine.Run(8);
        Assert.Equal(new Rect(0.5f, 0f, 0.5f, 1f), cam.rect);
        Assert.True(grid.cellSize.x > narrow + 50f);
        Assert.Equal(table.rect.width * 0.98f / 3f, grid.cellSize.x, tolerance: 1e-2f);

        // The 320 x 160 image keeps its proportion, no wider than the panel nor than itself.
        SceneSetupManager.SelectStepByID("Intro");
        Engine.Run(2);
        LayoutElement image = GameObject.Find("ContentImage").GetComponent<LayoutElement>();
        Assert.Equal(160f, image.preferredHeight, tolerance: 1e-2f);
        ContentMenu.DraggerPulled(new Vector2(128f, 0f));
        Engine.Run(2);
        Assert.Equal(image.GetComponent<RectTransform>().rect.width / 2f, image.preferredHeight, tolerance: 1e-2f);
        Assert.InRange(image.preferredHeight, 1f, 70f);
    }

    [Fact]
    public void CanvasesAreMadeOnceReusedByNameAndTheWorldCanvasFollowsTheViewpoint()
    {
        LessonScene.CameraRig();
        GameObject sceneCamCanvas = new GameObject("CameraCanvas");
        sceneCamCanvas.AddComponent<Canvas>();
        Assert.Same(CanvasManager.GetOverlayCanvasGO(), CanvasManager.GetOverlayCanvas().gameObject);
        Assert.Same(sceneCamCanvas, CanvasManager.GetCameraCanvasGO());
        Canvas world = CanvasManager.GetWorldCanvas();
        Assert.Same(world.gameObject, CanvasManager.GetWorldCanvasGO());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<UnityEngine.EventSystems.EventSystem>());

        Viewpoint vp = Viewpoint.AddViewpoint(new GameObject("Tower"), "Top", new Vector3(2f, 1f, -3f), Vector3.zero);
        MainCameraManager.SelectViewpoint(vp);
        Assert.Equal(vp.vrFloorPos.position + Vector3.up * 2.5f, world.transform.position);
        // On a desktop the world canvas keeps its own camera.
        Engine.Step();
        Assert.Null(world.worldCamera);
    }

    [Fact]
    public void InVRCanvasesUseTheLaserCameraAndSizesUseAThousandUnitBase()
    {
        ViveRig();
        Engine.Step();
        Canvas world = CanvasManager.GetWorldCanvas();
        Assert.NotNull(world.worldCamera);
        Assert.Same(GameObject.Find("InputModule").GetComponent<Wacki.LaserPointerInputModule>().UICamera, world.worldCamera);

        Ui<CopyReferenceSize>("Box").useScreenWidthPercentage = 0.5f;
        Ui<SetPreferredSize>("Row").preferredHeightInScreenPercentage = 0.25f;
        Engine.Step();
        Assert.Equal(500f, GameObject.Find("Box").GetComponent<RectTransform>().rect.width);
        Assert.Equal(250f, GameObject.Find("Row").GetComponent<LayoutElement>().preferredHeight);
    }

    [Fact]
    public void SizeHelpersCopyReferencesTextOrScreenShares()
    {
        // The desktop rig sets the interface mode, which the screen shares depend on.
        LessonScene.CameraRig();
        RectTransform reference = Ui<RectTransform>("Reference", 300f, 120f);
        CopyReferenceSize copy = Ui<CopyReferenceSize>("Copy", 10f, 10f), share = Ui<CopyReferenceSize>("Share");
        copy.reference = reference;
        copy.setReferenceWidth = false;
        copy.useScreenWidthPercentage = share.useScreenWidthPercentage = 0.5f;
        CopyReferenceSizeToLayout toLayout = Ui<CopyReferenceSizeToLayout>("ToLayout"), layoutShare = Ui<CopyReferenceSizeToLayout>("LayoutShare");
        toLayout.reference = reference;
        layoutShare.preferredWidthInScreenPercentage = 0.25f;
        SetPreferredSize byText = Ui<SetPreferredSize>("ByText"), broken = new GameObject("Broken").AddComponent<SetPreferredSize>();
        byText.childText = Ui<Text>("Text");
        byText.childText.text = "one line";
        byText.preferredHeightInScreenPercentage = broken.preferredHeightInScreenPercentage = 0.5f;
        Engine.Step();

        // A reference wins over the screen share, and only the chosen axes are copied.
        Assert.Equal(new Vector2(10f, 120f), ((RectTransform)copy.transform).rect.size);
        Assert.Equal(640f, ((RectTransform)share.transform).rect.width);
        LayoutElement layout = toLayout.GetComponent<LayoutElement>(), shared = layoutShare.GetComponent<LayoutElement>();
        Assert.Equal((300f, 120f), (layout.preferredWidth, layout.preferredHeight));
        Assert.Equal((320f, -1f), (shared.preferredWidth, shared.preferredHeight));
        float textHeight = LayoutUtility.GetPreferredHeight(byText.childText.rectTransform);
        Assert.Equal(1.2f * textHeight, byText.GetComponent<LayoutElement>().preferredHeight, tolerance: 1e-3f);
        Assert.False(broken.enabled);
    }

    [Fact]
    public void GridCellsWaitThenCopyTheirReferenceAndPortraitUsesTheSecondOne()
    {
        Screen.SetResolution(720, 1280, false);
        UIGridCellSizeController cells = Ui<UIGridCellSizeController>("Grid");
        cells.gridElementRef = Ui<RectTransform>("Wide", 100f, 50f);
        cells.secondaryGridElementRefForVerticalLayout = Ui<RectTransform>("Tall", 200f, 80f);
        cells.constraintForGridOnVertical = 1;
        GridLayoutGroup portrait = cells.gameObject.AddComponent<GridLayoutGroup>();
        portrait.constraintCount = 3;
        Engine.Step();
        Assert.Equal(1, portrait.constraintCount);
        Assert.Equal(new Vector2(200f, 80f), portrait.cellSize);

        Screen.SetResolution(1280, 720, false);
        cells.SetWaitCount(2);
        Engine.Run(2);
        Assert.Equal(new Vector2(200f, 80f), portrait.cellSize);
        Engine.Step();
        Assert.Equal(new Vector2(100f, 50f), portrait.cellSize);
    }
}
