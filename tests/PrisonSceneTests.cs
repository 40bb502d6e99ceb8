/*
 * Exercises small standalone prison scene behaviours one at a time: opening a gate, a camera cut
 * scene, a grab bar the player must fill, spawning, patrolling, material glow, timed disabling,
 * screen fades and animator triggers. At places a Body point with a collider, and Touch delivers
 * that collider to a component's OnTriggerEnter, so waypoints and spawn points can be built and
 * touched without physics. Each test builds its objects, moves time on with the host and checks
 * the resulting state.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class PrisonSceneTests : EngineTest
{
    static GameObject Off()
    {
        var go = new GameObject();
        go.SetActive(false);
        return go;
    }

    static Transform At(float x, float z)
    {
        var t = Body("Point").transform;
        t.position = new Vector3(x, 0, z);
        return t;
    }

    static void Touch(Component c, Transform point) { c.SendMessage("OnTriggerEnter", point.GetComponent<Collider>()); }

    [Fact]
    public void J13_GateOpensAndAlerts()
    {
        var zone = Make<OpenGate>();
        var player = Body("Player");
        var anim = player.gameObject.AddComponent<Animator>();
        var guard = Make<EnemyAiScript>();
        var gate = Make<TweenRotation>();
        var btn = zone.OpenGateBtn = Off();
        var hint = zone.HintImage = Off();
        guard.enabled = false;
        guard.Waypoints = new[] { At(0, 5), At(0, 9) };
        gate.to = Vector3.up * 90;
        zone.transform.position = Vector3.one;
        zone.Player = player.gameObject;
        zone.PoliceMan = guard.gameObject;
        zone.Gate = gate.gameObject;
        Host.Frame();
        // Entering the zone shows the gate button. Clicking it hides the button, stops the guard
        // following, snaps the player to the zone at Vector3.one and plays Unlock.
        zone.SendMessage("OnTriggerEnter", player);
        Assert.True(btn.activeSelf);
        zone.GateBtnClicked();
        Assert.False(btn.activeSelf || guard.canFollow);
        Assert.True(anim.GetBool("Unlock") && player.transform.position == Vector3.one);
        guard.followTarget = guard.Waypoints[1];
        // After 4.6 seconds the hint shows, the guard follows again, the zone is disabled, and the
        // gate has rotated to its 90 degree target.
        Host.Run(4.6f);
        Assert.True(hint.activeSelf && guard.canFollow && !zone.gameObject.activeSelf);
        Assert.Equal(90f, gate.transform.localEulerAngles.y, 2);
    }

    [Fact]
    public void J14_CutSceneToursTheCamera()
    {
        var mgr = Make<ScriptManager>();
        var cut = Make<DistractCutSceneCafe>();
        var tray = cut.trayPrisoner = Make<Animator>().transform;
        var cam = Make<LerpCamera>();
        var text = Make<Text>();
        var ui = mgr.gameUIContainer = new GameObject();
        var pad = new GameObject();
        mgr.playerThings = new[] { pad };
        cam.enabled = false;
        cam.speed = 10;
        cam.lerpPoints = new[] { At(0, 0), At(0, 10), At(0, 20), At(0, 30) };
        cam.Description = text.gameObject;
        cut.mgr = mgr;
        cut.cam = cam.transform;
        // The first frame hides the game UI and the player's controls.
        Host.Frame();
        Assert.False(ui.activeSelf || pad.activeSelf);
        // At 5.1 seconds time is paused and the tray prisoner faces -z and walks.
        Host.Run(5.1f);
        Assert.True(Time.timeScale == 0 && tray.forward == Vector3.back && tray.GetComponent<Animator>().GetBool("walk"));
        // The descriptions read "To", "This" and "Or" at 7.1, 14.1 and 20.1 seconds. By 36.1
        // seconds time is restored, the UI and controls are back, and the cut scene object is
        // destroyed.
        Host.Run(2);
        Assert.StartsWith("To", text.text);
        Host.Run(7);
        Assert.StartsWith("This", text.text);
        Host.Run(6);
        Assert.StartsWith("Or", text.text);
        Host.Run(16);
        Assert.True(Time.timeScale == 1 && ui.activeSelf && pad.activeSelf && cut == null);
    }

    [Fact]
    public void J15_PressesRelease()
    {
        var bar = Make<IncreaseBar>();
        var slider = bar.sliderBar = Make<Slider>(null, new GameObject());
        var player = Make<Animator>();
        var agent = Make<NavMeshAgent>();
        var col = agent.gameObject.AddComponent<SphereCollider>();
        var cam = Make<SmoothFollow>();
        var ui = bar.gameUI = Off();
        slider.maxValue = 100;
        player.SetBool("grabbed", true);
        agent.enabled = col.enabled = false;
        cam.tag = "MainCamera";
        cam.angle = 30;
        bar.player = player.gameObject;
        bar.villain = agent.gameObject;
        Host.Frame();
        // The bar shows 9.7 one frame after adding 10, so it falls back a little each frame.
        bar.Increase(10);
        Host.Frame();
        Assert.Equal(9.7f, slider.value, 3);
        // A total of about 25 is not enough to release the player. The extra 1 releases it: the
        // player taunts, the UI returns, and the villain's agent and collider come back on.
        bar.Increase(15);
        Assert.False(ui.activeSelf);
        bar.Increase(1);
        Assert.True(player.GetBool("taunt") && ui.activeSelf && agent.enabled && col.enabled);
        // One second later the grab has ended, the bar and its slider parent are hidden, and the
        // camera angle is 0.
        Host.Run(1);
        Assert.False(player.GetBool("grabbed") || bar.gameObject.activeSelf || slider.transform.parent.gameObject.activeSelf);
        Assert.Equal(0f, cam.angle);
    }

    [Fact]
    public void J16_SpawnsWithTriggers()
    {
        var gen = Make<GenerateObjects>();
        var enemy = gen.ObjectToGenerate = Make<NavMeshAgent>().gameObject;
        var p = gen.parentObject = new[] { new GameObject().transform, new GameObject().transform };
        // Three spawn points are shared between two parents: the first two clones go under parent
        // 0 and the third under parent 1.
        var pts = gen.spawnPoints = new[] { At(1, 0), At(2, 0), At(3, 0) };
        enemy.AddComponent<Animator>();
        enemy.AddComponent<ChangeAnimationState>();
        enemy.AddComponent<FightingScript>().enabled = false;
        enemy.SetActive(false);
        gen.finalPoint = Off();
        gen.triggers = new[] { "sit", "talk" };
        gen.canChangeParent = true;
        // The 30 degree turn on the last point checks that rotation is copied as well as position.
        pts[2].eulerAngles = Vector3.up * 30;
        Host.Frame();
        var s = new[] { p[0].GetChild(0), p[0].GetChild(1), p[1].GetChild(0) };
        for (int i = 0; i < 3; i++) Assert.True(s[i].position == pts[i].position && s[i].rotation == pts[i].rotation && !s[i].GetComponent<NavMeshAgent>().enabled);
        // The last clone is given the final point as the object it opens.
        Assert.Equal(gen.finalPoint, s[2].GetComponent<FightingScript>().objectToOpen);
        var a = System.Array.ConvertAll(s, t => t.GetComponent<Animator>());
        // Triggers are applied by index, so the third clone has none.
        Assert.True(a[0].GetBool("sit") && a[1].GetBool("talk"));
        Assert.False(a[2].GetBool("sit") || a[2].GetBool("talk"));
    }

    [Fact]
    public void J17_PatrolsAndIdles()
    {
        var walker = Make<MoveToWaypoints>();
        var anim = walker.gameObject.AddComponent<Animator>();
        var player = Body("Player");
        var w = walker.Waypoints = new[] { At(0, 5), At(5, 0) };
        Host.Frame();
        // The walker starts facing the first waypoint, straight along +z.
        Assert.Equal(Vector3.forward, walker.transform.forward);
        // The second touch comes straight after the first and still turns the walker toward the
        // second waypoint along +x. A further touch only sends it back after three seconds.
        Touch(walker, w[0]);
        Touch(walker, w[1]);
        Host.Frame();
        Assert.Equal(Vector3.right, walker.transform.forward);
        Host.Run(3);
        Touch(walker, w[1]);
        Host.Frame();
        Assert.Equal(Vector3.forward, walker.transform.forward);
        // The player's touch switches the walker to idle.
        walker.SendMessage("OnTriggerEnter", player);
        Assert.True(anim.GetBool("ToIdle") && !anim.GetBool("ToWalk"));
    }

    [Fact]
    public void J18_GlowsBetweenMaterials()
    {
        var glow = Make<MaterialFading>();
        var rend = glow.gameObject.AddComponent<MeshRenderer>();
        glow.Material1 = new Material(Shader.Find("M1")) { color = Color.black };
        rend.material = glow.Material2 = new Material(Shader.Find("M2"));
        // After one second the renderer shows Material1 in black.
        Host.Frame(1);
        Assert.True(rend.material.name == "M1" && rend.material.color == Color.black);
        // With startGlow set, the colour is white one second later and has a red value of 0.5 a
        // second after that.
        glow.startGlow = true;
        Host.Frame(1);
        Assert.Equal(Color.white, rend.material.color);
        Host.Frame(1);
        Assert.Equal(0.5f, rend.material.color.r, 3);
    }

    [Fact]
    public void J19_DisablesOrDestroys()
    {
        var hide = Make<DisableMeAfterTime>();
        var kill = Make<DisableMeAfterTime>();
        hide.RequiredTime = 2;
        kill.DestroyMe = true;
        // The hidden object turns off between 1.9 and 2.1 seconds. Reactivating it restarts the
        // count.
        Host.Run(1.9f);
        Assert.True(hide.gameObject.activeSelf);
        Host.Run(0.2f);
        Assert.False(hide.gameObject.activeSelf);
        hide.gameObject.SetActive(true);
        Host.Run(1.9f);
        // The destroying object, left with its default time, still exists at 3.9 seconds and is
        // gone by 4.1 seconds.
        Assert.True(hide.gameObject.activeSelf && kill);
        Host.Run(0.2f);
        Assert.False(hide.gameObject.activeSelf || kill);
    }

    [Fact]
    public void J20_FadesOut()
    {
        var fade = Make<MyFade>();
        var other = Make<MyFade>();
        var tex = new Texture2D(1, 1);
        other.enabled = false;
        // Half a second into the fade the alpha is 0.75. Afterwards the object is off and its
        // generated black texture is destroyed.
        Host.Frame(0.5f);
        var gui = fade.GetComponent<GUITexture>();
        var black = (Texture2D)gui.texture;
        Assert.Equal(0.75f, gui.color.a);
        Host.Run(2, 0.5f);
        Assert.False(fade.gameObject.activeSelf || black);
        other.painFadeObj = other.gameObject;
        // FadeIn with alpha 0.5 starts at 0.25, and the object is destroyed within the fade time.
        other.FadeIn(new Color(1, 0, 0, 0.5f), tex, 1);
        Assert.Equal(0.25f, other.GetComponent<GUITexture>().color.a);
        Host.Run(1, 0.5f);
        Assert.True(other == null);
    }

    [Fact]
    public void J21_FiresTheNamedTrigger()
    {
        var state = Make<ChangeAnimationState>();
        var anim = state.gameObject.AddComponent<Animator>();
        Host.Frame();
        // ChangeTrigger raises the trigger with the name it is given.
        state.ChangeTrigger("Wave");
        Assert.True(anim.GetBool("Wave"));
    }
}
