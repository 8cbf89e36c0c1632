/*
 * Tests build a LineDrawer through Line: a growth factor of 1, a black end colour and a 0.1 arrow
 * head. Line then activates it and runs one frame before the test reads the LineRenderer the
 * drawer made. Each case varies the references, text anchor or material, then checks the
 * renderer's positions, widths and material and where the text anchor sits. Many cases also move
 * or hide a reference and run another frame to see the line follow.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// LineDrawer draws a line or an arrow through its active references and places its text anchor.
/// </summary>
public class LineTests : LessonTest
{
    /// <summary>
    /// Both fields are reset by each Line call: drawer holds the component and line holds the
    /// LineRenderer found on the same object.
    /// </summary>
    LineDrawer drawer;
    LineRenderer line;

    [Fact]
    public void ALineJoinsItsReferencesAndFollowsThemWithItsTextInTheMiddle()
    {
        GameObject a = Point(0f), b = Point(1f);
        Line(false, LineDrawer.TextAnchor.Middle, new[] { a, b });
        Assert.Equal(new[] { a.transform.position, b.transform.position }, Positions());
        Assert.Equal(0.05f, line.startWidth, 4);
        Assert.Equal(0.1f, line.endWidth, 4);
        Assert.Equal(Color.black, line.endColor);
        Assert.True(line.useWorldSpace);
        // Without a material of its own the line is drawn with additive particles.
        Assert.Equal("Particles/Additive", line.sharedMaterial.shader.name);

        b.transform.position = new Vector3(1f, 1f, 0f);
        // A moved reference shows up in the line after one frame.
        Engine.Step();
        Assert.Equal(new[] { a.transform.position, b.transform.position }, Positions());
        // With the Middle anchor the text sits halfway between (0, 0, 0) and (1, 1, 0), at (0.5,
        // 0.5, 0).
        Near(new Vector3(0.5f, 0.5f, 0f), drawer.textAnchor.transform.position);

        // An arrow head asked for after the start is there from the next frame.
        drawer.makeArrowHead = true;
        Engine.Step();
        Assert.Equal(b.transform.position, drawer.transform.Find("ArrowHead").GetComponent<LineRenderer>().GetPosition(1));
    }

    [Fact]
    public void AnArrowHeadTakesTheEndOfTheLastSegment()
    {
        GameObject a = Point(0f), b = Point(1f);
        Line(true, LineDrawer.TextAnchor.End, new[] { a, b });
        LineRenderer head = drawer.transform.Find("ArrowHead").GetComponent<LineRenderer>();
        // The line stops one head length short of b, at 0.9 on a segment from 0 to 1, and the head
        // starts there.
        Near(new Vector3(0.9f, 0f, 0f), Positions()[1]);
        Near(new Vector3(0.9f, 0f, 0f), head.GetPosition(0));
        Assert.Equal(b.transform.position, head.GetPosition(1));
        Assert.Equal(0.2f, head.startWidth, 4);
        Assert.Equal(b.transform.position, drawer.textAnchor.transform.position);

        // A last segment shorter than the head: the head spans it and the line stops just past its start.
        b.transform.position = new Vector3(0.05f, 0f, 0f);
        Engine.Step();
        // The 0.05 segment is shorter than the 0.1 head, so the line ends at 0.005, a tenth of
        // that segment.
        Near(new Vector3(0.005f, 0f, 0f), Positions()[1]);
        Assert.Equal(Vector3.zero, head.GetPosition(0));
    }

    [Fact]
    public void InactiveReferencesAreSkippedAndFewerThanTwoHideTheLine()
    {
        GameObject a = Point(0f), hidden = Point(0.5f), b = Point(1f);
        hidden.SetActive(false);
        // The inactive first reference is skipped, so the Start anchor sits on a.
        Line(false, LineDrawer.TextAnchor.Start, new[] { hidden, a, b });
        Assert.Equal(new[] { a.transform.position, b.transform.position }, Positions());
        Assert.Equal(a.transform.position, drawer.textAnchor.transform.position);

        b.SetActive(false);
        Engine.Step();
        // A single active reference is too few, so the line is switched off.
        Assert.False(line.enabled);
        // The line comes back with its second reference.
        b.SetActive(true);
        Engine.Step();
        Assert.True(line.enabled);
        Assert.Equal(new[] { a.transform.position, b.transform.position }, Positions());
    }

    [Fact]
    public void ItsMaterialIsACopyTiledByLengthAndPannedWhenAnimated()
    {
        Material shared = new Material(Shader.Find("Unlit/Texture")) { mainTexture = new Texture2D(4, 4) };
        Line(false, LineDrawer.TextAnchor.Free, new[] { Point(0f), Point(1.5f) }, d =>
        {
            d.lineMaterial = shared;
            d.stretch = false;
            d.tilingFactor = 2f;
            d.animate = true;
            d.pannerSpeed = 0.25f;
        });
        Material applied = line.sharedMaterial;
        Assert.NotSame(shared, applied);
        // Without stretching, the texture tiles by length times tilingFactor: 1.5 × 2 gives 3
        // along the line.
        Assert.Equal(new Vector2(3f, 1f), applied.mainTextureScale);
        // The offset falls by 0.25 each frame: -0.25 after the first frame and -0.75 after two
        // more.
        Assert.Equal(-0.25f, applied.mainTextureOffset.x, 4);
        Engine.Run(2);
        Assert.Equal(-0.75f, applied.mainTextureOffset.x, 4);
        // The offset wraps at a whole turn.
        Engine.Step();
        Assert.Equal(0f, applied.mainTextureOffset.x, 4);
        // The shared material keeps its default scale and offset, so only the copy changed.
        Assert.Equal(new Vector2(1f, 1f), shared.mainTextureScale);
        Assert.Equal(Vector2.zero, shared.mainTextureOffset);
    }

    /// <summary>
    /// The object stays inactive until the fields and setup are applied. One frame then runs so the
    /// drawer has built its renderer before the test reads it.
    /// </summary>
    void Line(bool arrow, LineDrawer.TextAnchor anchor, GameObject[] references, System.Action<LineDrawer> setup = null)
    {
        GameObject go = new GameObject("Line");
        go.SetActive(false);
        drawer = go.AddComponent<LineDrawer>();
        drawer.references = new List<GameObject>(references);
        drawer.growthFactor = 1f;
        drawer.endColor = Color.black;
        drawer.makeArrowHead = arrow;
        drawer.arrowHeadLength = 0.1f;
        drawer.textPosition = anchor;
        drawer.textAnchor = new GameObject("Label");
        setup?.Invoke(drawer);
        go.SetActive(true);
        Engine.Step();
        line = go.GetComponent<LineRenderer>();
    }

    static GameObject Point(float x)
    {
        GameObject go = new GameObject("Point");
        go.transform.position = new Vector3(x, 0f, 0f);
        return go;
    }

    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-5f, expected + " != " + actual);

    Vector3[] Positions()
    {
        Vector3[] result = new Vector3[line.positionCount];
        line.GetPositions(result);
        return result;
    }
}
