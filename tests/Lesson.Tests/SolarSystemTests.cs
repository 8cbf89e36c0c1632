/*
 * Builds a small solar system by hand and drives it through its UI. Build adds a camera rig, two
 * stub steps, an Earth orbitor with a tilted rotor child, the system controller listing its
 * planets, and a properties handler whose three sliders are wired as in the scene. Tests set
 * slider values and advance Engine, then compare planet positions, scales and trail points with
 * values worked out from each orbit's axis, daily motion and the day read from the controller's
 * Solar_OrbitorObjeto. Toggles and a PlanetSelector are judged by which lesson step ends up
 * selected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The solar system moves, spins, scales and traces its planets, led by its sliders and planet toggles.
/// </summary>
public class SolarSystemTests : LessonTest
{
    /// <summary>
    /// Enter and exit do nothing, so step selection can be checked without side effects.
    /// </summary>
    public class SSStub : StepSetupObj
    {
        public override void EnterStep() { }
        public override void ExitStep() { }
    }

    /// <summary>
    /// Set by Build; every test reads them after calling it.
    /// </summary>
    Solar_ControleSistema system;
    Solar_OrbitorObjeto mover;
    Solar_Orbitor earth;
    Slider size, speed, distance;

    static T Make<T>(string name, Action<T> setup, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        // Inactive until setup has run, so the component's Awake and OnEnable find the configured
        // fields and the parent already in place.
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        T c = go.AddComponent<T>();
        setup(c);
        go.SetActive(true);
        return c;
    }

    // A circular orbit whose distance blend goes from 1 to 3; Earth's year is 40 days.
    static Solar_Orbitor Planet(string name, float axis, float degreesPerDay)
    {
        return Make<Solar_Orbitor>(name, o =>
        {
            o.eixoMaior = axis;
            o.movimentoDiario = degreesPerDay;
            o.escalaImg = 3f;
            o.gameObject.AddComponent<Solar_Escalador>();
        });
    }

    void Build(params Component[] extra)
    {
        LessonScene.CameraRig();
        LessonScene.Steps(LessonScene.Step<SSStub>("Earth"), LessonScene.Step<SSStub>("Mars"));
        earth = Planet("Earth", 10f, 9f);
        // The rotor is a child of Earth, tilted 23.44 degrees.
        earth.rotor = Make<Solar_RotacaoDiaria>("Globe", r => r.inclinacao = 23.44f, earth.transform);
        system = Make<Solar_ControleSistema>("SolarSystem", s =>
        {
            s.gameObject.AddComponent<Solar_OrbitorObjeto>();
            s.gameObject.AddComponent<Solar_ControleEscala>();
            s.materialTrilha = new Material(Shader.Find("Unlit/Color"));
            s.planetas.Add(new Solar_ControleSistema.Planeta { nome = "Earth", elemento = earth.gameObject });
            // Each extra component's object is listed under its own name, whether or not it
            // carries an orbitor.
            foreach (Component o in extra)
            {
                s.planetas.Add(new Solar_ControleSistema.Planeta { nome = o.name, elemento = o.gameObject });
            }
        });
        mover = system.GetComponent<Solar_OrbitorObjeto>();
        SSPropertiesHandler handler = Make<SSPropertiesHandler>("Properties", h =>
        {
            h.controle = system;
            h.sizeSlider = size = new GameObject("Size").AddComponent<Slider>();
            h.speedSlider = speed = new GameObject("Speed").AddComponent<Slider>();
            h.distanceSlider = distance = new GameObject("Distance").AddComponent<Slider>();
        });
        // The scene's Inspector wiring.
        size.onValueChanged.AddListener(handler.PlanetSizeSliderChange);
        speed.onValueChanged.AddListener(handler.OrbitSpeedSliderChange);
        distance.onValueChanged.AddListener(handler.OrbitDistanceSliderChange);
        // One step lets the new objects start before a test touches the sliders.
        Engine.Step();
    }

    Toggle PlanetToggle(string id, ToggleGroup group)
    {
        // The callback toggle carries the step id and the controller; sharing the group keeps only
        // one planet toggle on.
        Solar_CallbackToggle callback = Make<Solar_CallbackToggle>(id + "Toggle", c =>
        {
            c.id = id;
            c.controle = system;
            c.gameObject.AddComponent<Toggle>().group = group;
        });
        Toggle toggle = callback.GetComponent<Toggle>();
        // Changing the toggle passes its new value to Select.
        toggle.onValueChanged.AddListener(callback.Select);
        return toggle;
    }

    static Vector3 OnCircle(float radius, float degrees)
    {
        // The angle runs from +x toward +z in the horizontal plane.
        return new Vector3(Mathf.Cos(degrees * Mathf.Deg2Rad), 0f, Mathf.Sin(degrees * Mathf.Deg2Rad)) * radius;
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        // Tolerance of 0.001 world units.
        Assert.True(Vector3.Distance(expected, actual) < 1e-3f, $"expected {expected}, got {actual}");
    }

    [Fact]
    public void PlanetsOrbitSpinAndDrawTrailsAndTogglesSelectTheirSteps()
    {
        Build();
        speed.value = 1f;
        distance.value = 0.5f;
        float start = mover.diaAtual;
        // Sixty steps move the day on by 10, matching the 10 days a second of speed 1.
        Engine.Run(60);
        // Speed 1 is 10 days a second; distance 0.5 blends the orbit scale to 2: radius 20.
        float day = mover.diaAtual;
        Assert.Equal(start + 10f, day, tolerance: 1e-2f);
        // At 9 degrees a day Earth sits at angle 9 × day on the radius-20 circle.
        Near(OnCircle(20f, 9f * day), earth.transform.position);
        // One full spin a day: at day 10.25 the rotor has turned 90 degrees.
        float spin = day * 360f % 360f;
        // The spin runs backwards about y, and the 23.44-degree tilt about z is applied outside
        // it.
        Quaternion expected = Quaternion.Euler(0f, 0f, 23.44f) * Quaternion.AngleAxis(-spin, Vector3.up);
        Assert.True(Quaternion.Angle(expected, earth.rotor.transform.rotation) < 0.1f);

        // The closed trail starts at the planet, is a quarter year further at a quarter of its points, and ends where it began.
        LineRenderer trail = earth.GetComponent<LineRenderer>();
        Assert.Equal(360, trail.positionCount);
        Near(earth.transform.position, trail.GetPosition(0));
        Near(OnCircle(20f, 9f * (day + 10f)), trail.GetPosition(90));
        Near(trail.GetPosition(0), trail.GetPosition(359));

        ToggleGroup group = new GameObject("Planets").AddComponent<ToggleGroup>();
        Toggle earthToggle = PlanetToggle("Earth", group), marsToggle = PlanetToggle("Mars", group);
        Engine.Step();
        LessonScene.Click(marsToggle.gameObject);
        Assert.Equal("Mars", SceneSetupManager.GetSelectedStepID());
        earthToggle.GetComponent<Solar_CallbackToggle>().RetroSelect();
        Assert.Equal("Earth", SceneSetupManager.GetSelectedStepID());
        Assert.False(marsToggle.isOn);

        PlanetSelector selector = Make<PlanetSelector>("Selector", p => p.controle = system);
        selector.retroToggles.Add(new PlanetSelector.RetroReference { id = "Mars", button = marsToggle });
        selector.RetroSelect("Mars");
        Assert.True(marsToggle.isOn);
        Assert.Equal("Mars", SceneSetupManager.GetSelectedStepID());
        selector.SelectPlanet("Earth");
        Assert.Equal("Earth", SceneSetupManager.GetSelectedStepID());
    }

    [Fact]
    public void SizeAndDistanceSlidersNeverCrossAndBlendLinearToLogSize()
    {
        Build();
        // The two ends of the size blend: 10000 × 0.00003 = 0.3 and ln 10000 × 0.1 ≈ 0.921.
        float linear = 10000f * 0.00003f, log = Mathf.Log(10000f) * 0.1f;
        // Size above distance drags distance along.
        size.value = 1f;
        Assert.Equal(1f, distance.value);
        Assert.Equal(3f, earth.escala, tolerance: 1e-4f);
        Assert.Equal(log, earth.transform.localScale.x, tolerance: 1e-4f);

        // Distance below size pulls size down.
        distance.value = 0.25f;
        Assert.Equal(0.25f, size.value);
        // At 0.25 the scale is 0.3 + 0.25 × (0.921 − 0.3) ≈ 0.455.
        Assert.Equal(Mathf.Lerp(linear, log, 0.25f), earth.transform.localScale.x, tolerance: 1e-4f);
        // The distance blend from 1 to 3 at 0.25 gives 1 + 2 × 0.25 = 1.5.
        Assert.Equal(1.5f, earth.escala, tolerance: 1e-4f);
        Engine.Step();
        // After a step the trail width is 0.0001 times the length of the planet's scale vector.
        Assert.Equal(0.0001f * earth.transform.localScale.magnitude, earth.GetComponent<LineRenderer>().startWidth, tolerance: 1e-6f);
    }

    [Fact]
    public void MoonCirclesItsPlanetEccentricOrbitSpansItsApsidesAndEditingPauses()
    {
        // An axis of 1 at 90 degrees a day gives the moon a four-day year; the comet repeats
        // Earth's numbers with eccentricity 0.5.
        Solar_Orbitor moon = Planet("Moon", 1f, 90f);
        Solar_Orbitor comet = Planet("Comet", 10f, 9f);
        comet.excentricidade = 0.5f;
        // An element with no orbitor gets no trail.
        Transform rock = new GameObject("Rock").transform;
        Build(moon, comet, rock);
        Assert.Null(rock.GetComponent<Solar_OrbitorDesenho>());
        // Set after Build, so from here on the moon's position is taken around Earth.
        moon.corpoPai = earth;
        // An object shown under the moon opens its trail; hiding it closes the trail again.
        GameObject open = LessonScene.Child(moon.gameObject, "Open");
        open.SetActive(false);
        open.AddComponent<Solar_AbrirOrbita>();
        Engine.Step();
        // Activating the opener under the moon opens that moon's trail.
        open.SetActive(true);
        Assert.True(moon.GetComponent<Solar_OrbitorDesenho>().aberto);
        speed.value = 1f;
        float min = float.MaxValue, max = 0f;
        // At 10 days a second, 300 steps span 50 days, more than the comet's 40-day year, so it
        // passes both its nearest and farthest points.
        for (int i = 0; i < 300; i++)
        {
            Engine.Step();
            // The moon stays its scaled axis away from Earth at every step.
            Assert.Equal(moon.escala, Vector3.Distance(moon.transform.position, earth.transform.position), tolerance: 1e-3f);
            min = Mathf.Min(min, comet.transform.position.magnitude);
            max = Mathf.Max(max, comet.transform.position.magnitude);
        }
        float scale = comet.escala;
        // Eccentricity 0.5 on axis 10 puts the nearest point at 10 × (1 − 0.5) = 5 and the
        // farthest at 10 × (1 + 0.5) = 15, both times the scale.
        Assert.Equal(5f * scale, min, tolerance: 0.02f);
        Assert.Equal(15f * scale, max, tolerance: 0.02f);
        // The open trail leaves out the planet's own point: it starts one sample further.
        LineRenderer trail = moon.GetComponent<LineRenderer>();
        // The moon's year is 360 / 90 = 4 days over 360 samples, so one sample is 4/360 of a day;
        // Earth's position is added because the orbit is around it.
        Near(moon.Posicao(mover.diaAtual + 4f / 360f) + earth.transform.position, trail.GetPosition(0));
        // It ends one point early too, keeping no stale point that would cut back across the orbit.
        float step = Vector3.Distance(trail.GetPosition(0), trail.GetPosition(1));
        // The last segment must be between half and twice the first segment's length.
        Assert.InRange(Vector3.Distance(trail.GetPosition(trail.positionCount - 2), trail.GetPosition(trail.positionCount - 1)), 0.5f * step, 2f * step);
        open.SetActive(false);
        Assert.False(moon.GetComponent<Solar_OrbitorDesenho>().aberto);
        // An opener with no trail above it removes itself, enabled or disabled, without throwing.
        Solar_AbrirOrbita loose = new GameObject("Loose").AddComponent<Solar_AbrirOrbita>();
        loose.gameObject.SetActive(false);
        Engine.Step();
        // Unity's equality reports a destroyed component as null.
        Assert.True(loose == null);

        // A one-day trail holds just its two points.
        comet.GetComponent<Solar_OrbitorDesenho>().apenasUmDia = true;
        Engine.Step();
        Assert.Equal(2, comet.GetComponent<LineRenderer>().positionCount);

        // In edit mode the day stays fixed over ten steps; Show lets it advance again from the
        // next step.
        system.Edit();
        float day = mover.diaAtual;
        Engine.Run(10);
        Assert.Equal(day, mover.diaAtual);
        system.Show();
        Engine.Step();
        Assert.True(mover.diaAtual > day);
    }
}
