/*
 * Builds a prison level scene from plain game objects and checks the level flow and the enemy
 * behaviour against it. Scene creates the script manager, the gameplay manager and the UI manager
 * with hidden panels and fills the ui, sm and gm fields, so each test calls it before using those
 * fields. Player assembles the player with its controller, melee manager, health slider and a
 * hidden Arrow child. Enemy adds a FightingScript that targets that player, reports to the
 * manager's object and owns a HealthBg/Bar child. The tests move time on with the host and check
 * panels, time scale, saved preferences, the ad calls log and animator flags.
 */
using Invector.CharacterController;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class PrisonLevelTests : EngineTest
{
    UIManager ui;
    ScriptManager sm;
    GamePlayManager gm;

    static GameObject Go(string name, bool on = true, GameObject parent = null)
    {
        var g = new GameObject(name);
        if (parent) g.transform.parent = parent.transform;
        g.SetActive(on);
        return g;
    }

    /// <summary>
    /// Makes a T component and adds each extra component type to the same object.
    /// </summary>
    static T Add<T>(string name, params System.Type[] types) where T : Component
    {
        var c = Make<T>(name);
        foreach (var t in types) c.gameObject.AddComponent(t);
        return c;
    }

    /// <summary>
    /// Asserts only activeSelf, so a child under an inactive parent still passes.
    /// </summary>
    static void On(params GameObject[] gs)
    {
        foreach (var g in gs) Assert.True(g.activeSelf);
    }

    static void Off(params GameObject[] gs)
    {
        foreach (var g in gs) Assert.False(g.activeSelf);
    }

    /// <summary>
    /// Delivers OnTriggerEnter by message, so the component's trigger handler runs without any
    /// physics step.
    /// </summary>
    static void Enter(Component c, Collider other)
    {
        c.SendMessage("OnTriggerEnter", other);
    }

    void Scene()
    {
        // The tap sound object is found by its name, BtnTap, in the sound test.
        Make<AudioSource>("BtnTap").clip = Clip();
        sm = Make<ScriptManager>("GameManager");
        gm = sm.gameObject.AddComponent<GamePlayManager>();
        gm.Objective = Add<Text>("Objective", typeof(AudioSource));
        // An empty objective keeps the typing effect from running in tests that do not set one.
        gm.ObjectiveTexts = "";
        gm.OkBtn = Go("OkBtn", false);
        ui = Make<UIManager>("UI");
        ui.GameplayUI = Go("GameplayUI");
        ui.PausePanel = Go("Pause", false);
        ui.LevelSuccessPanel = Go("Success", false);
        ui.LevelFailPanel = Go("Fail", false);
        ui.loading = Go("Loading", false);
    }

    static PlayerHealth Player()
    {
        var p = Add<PlayerHealth>("Player", typeof(CapsuleCollider), typeof(Rigidbody), typeof(Animator), typeof(AudioSource), typeof(vMeleeManager), typeof(vTopDownController));
        p.tag = "Player";
        p.hitSounds = new[] { Clip() };
        p.bloodObj = Go("Blood");
        p.playerHealthslider = Make<Slider>();
        p.playerHealthslider.maxValue = 100;
        // The inactive Arrow child is looked up by name in J4, which expects it to be shown once
        // every kill is made.
        Go("Arrow", false, p.gameObject);
        return p;
    }

    FightingScript Enemy(PlayerHealth p, float x)
    {
        var e = Add<FightingScript>("Enemy", typeof(Animator), typeof(NavMeshAgent), typeof(AudioSource));
        e.transform.position = new Vector3(x, 0, 0);
        e.player = p.transform;
        e.gameManager = sm.gameObject;
        // The enemy reuses the player's hit sounds and blood object, so no further assets are
        // needed.
        e.hitSounds = p.hitSounds;
        e.bloodObj = p.bloodObj;
        e.animName = "idle";
        // The Bar object sits under HealthBg. J4 checks its x scale after a hit.
        Go("Bar", true, Go("HealthBg", true, e.gameObject));
        return e;
    }

    [Fact]
    public void J1_CutSceneThenObjectiveTypesAndPauses()
    {
        // Loading Level4 first matters because the test expects EnemyCount to end at 7.
        Application.LoadLevel("Level4");
        Scene();
        var typing = gm.Objective.GetComponent<AudioSource>();
        typing.clip = Clip(60f);
        typing.Play();
        gm.ObjectiveTexts = "Escape";
        gm.isCutSceneOnStart = true;
        gm.CutSceneParent = Go("CutScene");
        gm.ObjectsToEnable = new[] { Go("Guard", false), Go("Door", false) };
        // The cut scene is still shown at 4.9 seconds and gone by 5.1 seconds. At that point the
        // listed objects are on, time is paused, and only the first letter of the objective has
        // been typed.
        Host.Run(4.9f);
        On(gm.CutSceneParent);
        Host.Run(0.2f);
        Off(gm.CutSceneParent, gm.OkBtn);
        On(gm.ObjectsToEnable);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("E", gm.Objective.text);
        // Typing carries on while Time.timeScale is 0, and one more second finishes the word. Then
        // the OK button shows and the typing sound stops, although its clip is 60 seconds long.
        Host.Run(1f);
        Assert.Equal("Escape", gm.Objective.text);
        On(gm.OkBtn);
        Assert.False(typing.isPlaying);
        Assert.Equal(7, HealthScript.EnemyCount);
    }

    [Fact]
    public void ClockShowsMmSsAndFailsOnceUnderOneSecond()
    {
        Scene();
        gm.ObjectiveTexts = "Go";
        gm.timerText = Make<Text>();
        gm.allowTimer = true;
        // 61.5 seconds shows as 01:01 because the fraction is dropped. After 60 seconds, 1.5
        // seconds remain and the clock shows 00:01.
        gm.Level_clockTime = 61.5f;
        Host.Frame();
        Assert.Equal("01:01", gm.timerText.text);
        Host.Run(60f);
        Assert.Equal("00:01", gm.timerText.text);
        Assert.Equal("Go", gm.Objective.text);
        // Half a second later about one second remains. The clock reads 00:00 and allowTimer is
        // cleared, so the failure fires only once. Two seconds later the fail panel and OK button
        // show, the gameplay UI is hidden, and a single interstitial call with 5 is logged.
        Host.Run(0.5f);
        Assert.Equal("00:00", gm.timerText.text);
        Assert.False(gm.allowTimer);
        Host.Run(2f);
        On(ui.LevelFailPanel, gm.OkBtn);
        Off(ui.GameplayUI);
        Assert.Equal(new[] { "ShowInterstitial(5)" }, ConsoliAds.Instance.calls);
    }

    [Fact]
    public void J2_ObjectiveOkPauseResumeAndLevelButtons()
    {
        Application.LoadLevel(2);
        MainMenu.backFromGame = false;
        Scene();
        var map = ui.MiniMap = Go("MiniMap");
        ui.GameplayUI.SetActive(false);
        var panel = Make<TweenColor>("ObjectivePanel");
        // A tween factor of 1 lets the test see the objective panel tween back afterwards, because
        // the factor must then be below 1.
        panel.tweenFactor = 1f;
        var ok = Go("Ok", true, panel.gameObject);
        // The mini map is hidden while the objective panel is up. Pressing OK restores a time
        // scale of 1, shows the map and hides the button.
        Host.Run(0.1f);
        Off(map);
        Time.timeScale = 0f;
        ui.ObjectiveOkBtnPressed(ok);
        Assert.Equal(1f, Time.timeScale);
        On(map);
        Off(ok);
        Host.Run(1f);
        On(ui.GameplayUI);
        Off(panel.gameObject);
        Assert.True(panel.tweenFactor < 1f);
        ui.PauseBtnPressed();
        Assert.Equal(0f, Time.timeScale);
        On(ui.PausePanel);
        Off(ui.GameplayUI);
        ui.ResumeBtnPressed();
        Assert.Equal(1f, Time.timeScale);
        Off(ui.PausePanel);
        On(ui.GameplayUI);
        // Restart shows the loading panel and reloads the current level, 2. Home loads level 0.
        // Next sets MainMenu.backFromGame. Each of the last two logs one interstitial call.
        ui.RestartBtnPressed();
        On(ui.loading);
        Assert.Equal(2, Application.loadedLevel);
        ui.HomeBtnPressed();
        Assert.Equal(0, Application.loadedLevel);
        ui.NextBtnPressed();
        Assert.True(MainMenu.backFromGame);
        Assert.Equal(new[] { "ShowInterstitial(3)", "ShowInterstitial(1)" }, ConsoliAds.Instance.calls);
    }

    [Fact]
    public void TapSoundOnlyOnSoundOneAndUnlockNeverLowers()
    {
        PlayerPrefs.SetInt("LevelSelected", 3);
        Scene();
        var tap = GameObject.Find("BtnTap").GetComponent<AudioSource>();
        // The Sound preference is unset, so pausing plays no tap. After it is set to 1, resume
        // does play the tap.
        Host.Frame();
        ui.PauseBtnPressed();
        Assert.False(tap.isPlaying);
        PlayerPrefs.SetInt("Sound", 1);
        ui.ResumeBtnPressed();
        Assert.True(tap.isPlaying);
        gm.allowTimer = true;
        // Completing level 3 clears the timer, shows the success panel after two seconds, and
        // raises UnLockedLevels to 4.
        sm.LevelComplete();
        Assert.False(gm.allowTimer);
        Host.Run(2f);
        On(ui.LevelSuccessPanel);
        Assert.Equal(4, PlayerPrefs.GetInt("UnLockedLevels"));
        // Completing level 1 afterwards leaves UnLockedLevels at 4, so the value is never lowered.
        PlayerPrefs.SetInt("LevelSelected", 1);
        sm.LevelComplete();
        Host.Run(2f);
        Assert.Equal(4, PlayerPrefs.GetInt("UnLockedLevels"));
        Assert.Equal(new[] { "ShowInterstitial(3)", "ShowInterstitial(4)" }, ConsoliAds.Instance.calls);
    }

    [Fact]
    public void J3_TaskHandsOverArrowFollowsFinalCompletes()
    {
        Scene();
        var body = Body("Player");
        var anim = body.gameObject.AddComponent<Animator>();
        var final = Make<DestinationReached>("Final");
        var task = Make<DestinationReached>("Task");
        final.isFinalTask = true;
        final.Gm = task.Gm = sm.gameObject;
        task.nextTask = final.gameObject;
        final.gameObject.SetActive(false);
        // The task sits at x 10. Once the task is registered as a destination, the arrow shows its
        // sign and turns to a yaw of 90 degrees, facing +x.
        task.transform.position = new Vector3(10, 0, 0);
        sm.destinations.Add(task.transform);
        var arrow = Make<FollowTarget>("Arrow");
        arrow.GameManager = sm.gameObject;
        var sign = Go("Sign", false, arrow.gameObject);
        Host.Frame();
        On(sign);
        Assert.Equal(90, arrow.transform.eulerAngles.y, 1);
        // Reaching the task destroys it within 0.1 seconds, and its hand-over to the inactive
        // final task hides the sign.
        Enter(task, body);
        Host.Run(0.1f);
        Assert.False(task);
        Off(sign);
        // The final task makes the player sit, and the success panel follows after two seconds.
        Enter(final, body);
        Assert.True(anim.GetBool("sit"));
        Host.Run(2f);
        On(ui.LevelSuccessPanel);
    }

    [Fact]
    public void J4_EnemyPointsAttacksChasesAndDies()
    {
        Scene();
        var p = Player();
        // Enemy a at x 5 can point, and enemy b at x 1 has pointing turned off, so b's near
        // trigger starts its attack at once.
        var a = Enemy(p, 5);
        var b = Enemy(p, 1);
        a.objectToOpen = Go("Gate", false);
        a.objectToClose = Go("Wall");
        var near = Make<PlayerTriggerNearBy>("Near", a.gameObject);
        Make<PlayerTriggerNearBy>("Near", b.gameObject).canPoint = false;
        var bone = Make<Rigidbody>("Bone", a.gameObject);
        sm.totalKillCount = 2;
        Host.Frame();
        var anim = a.GetComponent<Animator>();
        var body = p.GetComponent<Collider>();
        Enter(b.transform.Find("Near"), body);
        // Entering a's near zone makes it point out with its bone held kinematic instead of
        // attacking.
        Enter(near, body);
        Assert.True(b.startAttack && bone.isKinematic && anim.GetBool("point_out") && !anim.GetBool("idle"));
        Host.Run(3f);
        // Leaving the zone returns a to idle within four seconds, while b keeps attacking.
        near.SendMessage("OnTriggerExit", body);
        Host.Run(4f);
        Assert.True(!a.startAttack && !anim.GetBool("point_out") && anim.GetBool("idle") && b.GetComponent<Animator>().GetBool("attack"));
        // Staying in the zone for 7.5 seconds turns pointing into an attack.
        Enter(near, body);
        Host.Run(7.5f);
        Assert.True(a.startAttack && !anim.GetBool("point_out") && anim.GetBool("attack"));
        var hand = Body("PlayerHand");
        // A hand hit before applyDamage is set leaves health at 100. After it is set, one hit
        // shrinks the bar to 0.92.
        Enter(a, hand);
        Assert.Equal(100f, a.health);
        p.GetComponent<vMeleeManager>().applyDamage = true;
        Enter(a, hand);
        Assert.Equal(0.92f, a.healthBar.transform.localScale.x, 3);
        // With b already dead, eight Weapon hits kill a. Its bone turns non-kinematic and its
        // animator is disabled, and the kill count reaches the total of 2. That opens the gate,
        // closes the wall, shows the arrow and slows time to 0.4 for up to 12 seconds.
        b.Die();
        for (int i = 0; i < 8; i++) Enter(a, Body("Weapon"));
        Assert.True(a.die && !bone.isKinematic && !anim.enabled);
        Assert.Equal(2, sm.killCount);
        On(a.objectToOpen, p.transform.Find("Arrow").gameObject);
        Off(a.objectToClose);
        Assert.Equal(0.4f, Time.timeScale);
        Host.Run(12f);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void StandingUpStartsAttackAndLevel4PrisonerAlertsPolice()
    {
        // Level 4 is selected, and the prisoner and police behaviour is checked under that level.
        PlayerPrefs.SetInt("LevelSelected", 4);
        Scene();
        var p = Player();
        var guard = Enemy(p, 5);
        guard.canCheckCrouch = true;
        var prisoner = Enemy(p, -20);
        var police = Enemy(p, 30);
        prisoner.gameObject.AddComponent<AlertPoliceOnPrionerDie>().police = new[] { police };
        var controller = p.GetComponent<vTopDownController>();
        // A crouching player is not noticed within half a second. Standing up starts the guard's
        // attack on the next frame.
        controller.crouch = true;
        Host.Run(0.5f);
        Assert.False(guard.startAttack);
        controller.crouch = false;
        Host.Frame();
        Assert.True(guard.startAttack && !police.startAttack);
        // The prisoner's death alone must set the police on the attack.
        prisoner.Die();
        Assert.True(prisoner.die && police.startAttack);
    }

    [Fact]
    public void J5_CanLuresGuardBackAndAlarmCallsHim()
    {
        Scene();
        var p = Player();
        var acts = p.gameObject.AddComponent<PlayerActions>();
        acts.animName = "throw";
        var can = Add<Rigidbody>("Can", typeof(BoxCollider));
        can.transform.parent = p.transform;
        can.isKinematic = true;
        var guard = Enemy(p, 10);
        acts.actionObject = can.gameObject;
        acts.affectiveObject = guard.gameObject;
        acts.btnAction = Go("ThrowBtn");
        var alarm = Add<AlarmSystem>("Alarm", typeof(AudioSource));
        alarm.tag = "Alarm";
        alarm.guards = new[] { guard };
        alarm.GetComponent<AudioSource>().clip = Clip();
        var btn = Make<PickUpItems>("Btn");
        btn.objectToPick = alarm.gameObject;
        Host.Frame();
        var ga = guard.GetComponent<Animator>();
        // Throwing plays the throw animation. At 0.7 seconds the can is released from the player
        // with a z velocity of 20 and the throw button is hidden.
        acts.ThrowCan();
        Assert.True(p.GetComponent<Animator>().GetBool("throw"));
        Host.Run(0.7f);
        Assert.Null(can.transform.parent);
        Assert.Equal(20f, can.velocity.z);
        Off(acts.btnAction);
        // The guard at x 10 walks to within 1 of the origin without running. About six seconds
        // later it runs back and stands idle at x 9 or beyond.
        Host.Run(3.5f);
        Assert.True(guard.transform.position.x <= 1f && !ga.GetBool("run"));
        Host.Run(6f);
        Assert.True(ga.GetBool("run"));
        Host.Run(3.5f);
        Assert.True(guard.transform.position.x >= 9f && ga.GetBool("idle"));
        // Picking the alarm plays its sound and sends the guard to the alarm as its other target.
        btn.Pick();
        Assert.True(alarm.GetComponent<AudioSource>().isPlaying);
        Assert.True(guard.canReachToOtherTarget && guard.otherTarget == alarm.transform);
    }

    [Fact]
    public void J6_LockedDoorHintKeyOpensSwitchDarkens()
    {
        Scene();
        var body = Body("Player");
        var pick = Go("BtnInteract", false).AddComponent<PickUpItems>();
        var btn = pick.gameObject;
        var z = new InteractScript[3];
        string[] tags = { "Key", "Door", "switch" };
        for (int i = 0; i < 3; i++)
        {
            z[i] = Make<InteractScript>(tags[i]);
            z[i].tag = tags[i];
            z[i].btnInteract = btn;
            z[i].objectToInteract = z[i].gameObject;
            z[i].Gm = sm.gameObject;
        }
        var door = z[1];
        door.isDoor = true;
        door.gameObject.AddComponent<RotateObject>().toRotationVals = new Vector3(0, 90, 0);
        z[0].lockedDoor = door.gameObject;
        var guard = z[0].objectToActive = Go("Guard", false);
        var hint = Make<Text>("Desc");
        door.desc = hint.gameObject;
        Host.Frame();
        // Without the key the door shows a hint and no button, and the hint is gone after three
        // seconds.
        Enter(door, body);
        Assert.Equal("Find a key to unlock this door.", hint.text);
        Off(btn);
        Host.Run(3f);
        Off(hint.gameObject);
        // The key zone shows the interact button only while the player is inside it.
        Enter(z[0], body);
        On(btn);
        z[0].SendMessage("OnTriggerExit", body);
        Off(btn);
        Enter(z[0], body);
        // Picking the key hides it, wakes the linked guard and marks the locked door as keyed, so
        // the next pick opens the door and rotates it to 90 degrees within a second.
        pick.Pick();
        Off(z[0].gameObject);
        On(guard);
        Assert.True(door.isKey);
        Host.Run(1f);
        Off(btn);
        Enter(door, body);
        pick.Pick();
        Host.Run(1f);
        Assert.True(door.isDoorOpened);
        Assert.Equal(90, door.transform.eulerAngles.y, 1);
        // Using the switch turns the ambient light black.
        Enter(z[2], body);
        pick.Pick();
        Assert.Equal(Color.black, RenderSettings.ambientLight);
    }

    [Fact]
    public void J7_HitsHurtUntilPlayerDiesAndLevelFails()
    {
        Scene();
        var p = Player();
        var pa = p.GetComponent<Animator>();
        var hit = Add<HitCheck>("Hand", typeof(BoxCollider));
        var anim = hit.ParentObj = Make<Animator>("Enemy");
        var col = hit.GetComponent<Collider>();
        var body = p.GetComponent<Collider>();
        Host.Frame();
        // A touch while the enemy is not attacking does no harm. In the Attack1 state a hit takes
        // health from 100 to 80, plays the hit animation and sound, and spawns a blood clone.
        Enter(hit, body);
        anim.SetState("Attack1", 1.2f);
        Enter(hit, body);
        Assert.Equal(80f, p.playerHealthslider.value);
        Assert.True(pa.GetBool("hit") && p.GetComponent<AudioSource>().isPlaying);
        Assert.NotNull(GameObject.Find("Blood(Clone)"));
        // The hand collider is off 0.5 seconds after a hit and back 0.1 seconds later, when an
        // Attack2 hit takes health to 60.
        Host.Run(0.5f);
        Assert.False(col.enabled);
        Host.Run(0.1f);
        anim.SetState("Attack2");
        Enter(hit, body);
        Assert.Equal(60f, p.playerHealth);
        // 70 more damage kills the player, and the fail panel shows two seconds later.
        p.SendMessage("ApplyDamage", 70f);
        Assert.True(p.die && pa.GetBool("Dead"));
        Host.Run(2f);
        On(ui.LevelFailPanel);
    }

    [Fact]
    public void J8_StandingAlertsCrouchingTakesDown()
    {
        Scene();
        var p = Player();
        var pa = p.GetComponent<Animator>();
        var btn = Go("AttackBtn", false).AddComponent<StealthAttackBtn>();
        var c = new StealthAttackCol[2];
        var cv = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            var f = Add<HealthScript>("Enemy", typeof(Animator), typeof(BoxCollider), typeof(EnemyAiScript));
            f.tag = "Enemy";
            f.HealthSlider = Make<Slider>("Bar", f.gameObject);
            f.EndPoint = Go("EndPoint", false);
            cv[i] = Go("Canvas", false, f.gameObject);
            c[i] = Make<StealthAttackCol>("Col", f.gameObject);
            c[i].gameObject.AddComponent<BoxCollider>();
            c[i].AttackBtn = btn.gameObject;
            // The two enemies stand at x 3 and x -3.
            f.transform.position = new Vector3(3 - 6 * i, 0, 0);
        }
        var a = btn.Enemy = c[0].transform.parent.gameObject;
        var aa = a.GetComponent<Animator>();
        btn.Player = p.gameObject;
        btn.RefPos = c[0].transform;
        var joy = Go("Joystick");
        HealthScript.EnemyCount = 1;
        Host.Frame();
        var body = p.GetComponent<Collider>();
        // A standing player in the second enemy's zone hides that zone, shows both canvases and
        // sets the first enemy following.
        c[1].SendMessage("OnTriggerStay", body);
        Off(c[1].gameObject);
        On(cv);
        Assert.True(a.GetComponent<EnemyAiScript>().canFollow);
        // The takedown button shows only for a crouching player while the enemy's animator is in
        // the Idle state, not the Shoot state.
        pa.SetBool("Crouch", true);
        aa.SetState("Shoot");
        c[0].SendMessage("OnTriggerStay", body);
        Off(btn.gameObject);
        aa.SetState("Idle");
        c[0].SendMessage("OnTriggerStay", body);
        On(btn.gameObject);
        // Pressing Tab moves the player onto the enemy, starts both stealth animations, and hides
        // the button and the enemy's canvas.
        Host.Press(KeyCode.Tab);
        Host.Frame();
        Assert.Equal(a.transform.position, p.transform.position);
        Assert.True(pa.GetBool("StealthAttack") && aa.GetBool("GetStealthAttack"));
        Off(btn.gameObject, cv[0]);
        // The joystick is hidden from the attack's start event until the enemy's death event,
        // which also shows its end point and takes EnemyCount from 1 to 0.
        a.SendMessage("SpecialAttackStart");
        Off(joy);
        a.SendMessage("SpecialAttackDead");
        On(joy, a.GetComponent<HealthScript>().EndPoint);
        Assert.Equal(0, HealthScript.EnemyCount);
    }
}
