/*
 * Tests the jungle gameplay scripts on scenes built by hand: helpers make bare GameObjects and set
 * only the fields a script reads, then Host.Frame and Host.Run advance simulated frames and time
 * before asserting on active states, UI text, time scale, PlayerPrefs and recorded ad calls.
 * Jungle builds a full gameplay manager with four hidden levels, while Gpm and Ui make minimal
 * managers for tests that drive one script directly. A bare Assert.False(obj) relies on Object's
 * bool conversion, which is false for null or a destroyed object.
 */
using ControlFreak2;
using SWS;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JungleTests : EngineTest
{
    /// <summary>
    /// The active state is set before parenting, so Go(false, parent) gives a child that is
    /// inactive by itself whatever its parent's state becomes later.
    /// </summary>
    static GameObject Go(bool on = true, GameObject parent = null)
    {
        var go = new GameObject();
        go.SetActive(on);
        if (parent) go.transform.parent = parent.transform;
        return go;
    }

    static T Add<T>(Component c) where T : Component { return c.gameObject.AddComponent<T>(); }

    /// <summary>
    /// Every public GameObject field of MyUIManager gets a new object, active only for InGameUI and
    /// MiniMap, so every panel starts hidden and tests can watch them open.
    /// </summary>
    static MyUIManager Ui()
    {
        var ui = Make<MyUIManager>();
        ui.ObjectiveText = Make<Text>();
        foreach (var f in typeof(MyUIManager).GetFields())
            if (f.FieldType == typeof(GameObject)) f.SetValue(ui, Go(f.Name is "InGameUI" or "MiniMap"));
        return ui;
    }

    static MyGamePlayManager Gpm(int enemies)
    {
        var gm = Make<MyGamePlayManager>();
        // Disabled as soon as it is made; EndPoint is an inactive object so J24 and J25 can see it
        // turn active when the last enemy dies.
        gm.enabled = false;
        gm.LevelEnemies = enemies;
        gm.EndPoint = Go(false).transform;
        return gm;
    }

    /// <summary>
    /// Gives an enemy what its death touches: a kinematic Rigidbody, which J24 sees removed and J25
    /// sees made non-kinematic, and a minimap icon returned so tests can check it is destroyed.
    /// </summary>
    static GameObject Icon(Component c)
    {
        Add<Animator>(c);
        Add<Rigidbody>(c).isKinematic = true;
        return Add<bl_MiniMapItem>(c).icon = Go();
    }

    static MyGamePlayManager Jungle(int level)
    {
        PlayerPrefs.SetInt("LevelSelected", level);
        Ui().enabled = false;
        var gm = Make<MyGamePlayManager>();
        gm.Player = Go();
        gm.WeaponsScript = Make<PlayerWeapons>();
        gm.HitBtn = Make<TouchButtonSpriteAnimator>();
        gm.Arrow = new Sprite();
        gm.Knife = new Sprite();
        gm.bulletsPanel = Go();
        gm.HungerBar = Go(false).AddComponent<Slider>();
        gm.HungerBar.maxValue = 200;
        gm.HealthBar = Make<Slider>();
        // The timer text sits under an inactive parent, so it is visible only once that parent is
        // activated: level 9 shows it, level 7 does not.
        gm.TimerText = Make<Text>("Timer", Go(false));
        gm.ObjectiveOkBtn = Make<Button>().gameObject;
        gm.levelLoadFadeObj = Make<LevelLoadFade>().gameObject;
        gm.Levels = new GameObject[4];
        // Each of the four inactive level roots gets a spawn child at (i, 0, 5) and an end child
        // with one active and one inactive grandchild; J22 expects the player on Levels[0]'s spawn
        // point.
        for (int i = 0; i < 4; i++)
        {
            var lv = gm.Levels[i] = Go(false);
            Go(true, lv).transform.position = new Vector3(i, 0, 5);
            var end = Go(true, lv);
            Go(true, end);
            Go(false, end);
        }
        return gm;
    }

    [Fact]
    public void J22_Level7SetsUpHuntWithHungerBar()
    {
        var gm = Jungle(7);
        var ui = Object.FindObjectOfType<MyUIManager>();
        var text = ui.ObjectiveText;
        var ok = gm.ObjectiveOkBtn.GetComponent<Button>();
        // Made non-interactable before the first frame, so the assert after 6 s shows it switched
        // back on together with the new objective text.
        ok.interactable = false;
        Host.Frame();
        var level = gm.Levels[0].transform;
        Assert.Equal(level.GetChild(0).position, gm.Player.transform.position);
        Assert.Equal(8, gm.WeaponsScript.currentWeapon);
        Assert.Same(gm.Arrow, gm.HitBtn.sprite);
        Assert.Equal(4, gm.LevelEnemies);
        Assert.True(level.gameObject.activeSelf && gm.HungerBar.gameObject.activeSelf && gm.EndPoint.GetChild(1).gameObject.activeSelf);
        Assert.False(gm.HealthBar.gameObject.activeSelf || gm.TimerText.gameObject.activeInHierarchy || gm.EndPoint.gameObject.activeSelf);
        Assert.True(ui.ObjectivePanel.activeSelf);
        Assert.Equal("Y", text.text);
        Assert.False(ok.interactable);
        Host.Run(6f);
        Assert.Equal("You are going out of food, hunt Deers to get some food.", text.text);
        Assert.True(ok.interactable);
        Assert.InRange(gm.HungerBar.value, 173.9f, 174f);
    }

    [Fact]
    public void JungleClockShowsMinutesSecondsAndReloadsOnce()
    {
        var gm = Jungle(9);
        Host.Frame();
        Assert.Equal("1 : 29", gm.TimerText.text);
        Assert.True(gm.TimerText.gameObject.activeInHierarchy);
        Assert.Same(gm.Knife, gm.HitBtn.sprite);
        Assert.False(gm.bulletsPanel.activeSelf);
        // Set to 61 s, one frame later the text reads 1 : 0, so seconds are not padded to two
        // digits.
        gm.Level_clockTime = 61f;
        Host.Frame();
        Assert.Equal("1 : 0", gm.TimerText.text);
        // Just over a second left: one frame still leaves a single LevelLoadFade, a second appears
        // within the next second and the manager is gone 1.1 s after that.
        gm.Level_clockTime = 1.05f;
        Host.Frame();
        Assert.Single(Object.FindObjectsOfType<LevelLoadFade>());
        Host.Run(1f);
        Assert.Equal(2, Object.FindObjectsOfType<LevelLoadFade>().Length);
        Host.Run(1.1f);
        Assert.False(gm);
    }

    [Fact]
    public void J23_ObjectiveFreezesPauseResumesAudioAndLevelCompletes()
    {
        var gm = Gpm(0);
        var ui = Ui();
        ui.ObjectivePanel.SetActive(true);
        var music = Make<AudioSource>();
        music.clip = Clip(60f);
        music.Play();
        // This source has a clip but is never played; ResumeGame must leave it stopped while the
        // music that was playing before the pause starts again.
        var idle = Make<AudioSource>();
        idle.clip = Clip(60f);
        Host.Run(0.5f);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(ui.MiniMap.activeSelf);
        ui.OkBtnClicked();
        Assert.Equal(1f, Time.timeScale);
        Assert.True(ui.MiniMap.activeSelf && ui.InGameUI.activeSelf);
        Assert.False(ui.ObjectivePanel.activeSelf);
        ui.PauseBtnClicked();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(ui.PausePanel.activeSelf);
        Assert.False(ui.InGameUI.activeSelf || music.isPlaying);
        ui.ResumeGame();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(ui.PausePanel.activeSelf || idle.isPlaying);
        Assert.True(music.isPlaying && ui.InGameUI.activeSelf);
        PlayerPrefs.SetInt("LevelSelected", 8);
        // StartCoroutine steps the routine to its first yield at once, so LevelSelected 8 already
        // gives UnLockedLevels 9 before any frame; the panel then appears between 0.9 and 1.1 s
        // later.
        ui.StartCoroutine(ui.LevelComplete());
        Assert.Equal(9, PlayerPrefs.GetInt("UnLockedLevels"));
        Assert.False(gm.allowTimer || ui.InGameUI.activeSelf || music.isPlaying);
        Host.Run(0.9f);
        Assert.False(ui.LevelCompletePanel.activeSelf);
        Host.Run(0.2f);
        Assert.True(ui.LevelCompletePanel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(new[] { "ShowInterstitial(3)", "ShowInterstitial(4)" }, ConsoliAds.Instance.calls);
    }

    [Fact]
    public void LevelEndsNeverLowerUnlockedLevelsAndButtonsLoad()
    {
        Application.LoadLevel(3);
        Gpm(0);
        var ui = Ui();
        PlayerPrefs.SetInt("LevelSelected", 8);
        // A stored unlock count of 10 must survive completing level 8, which alone would give 9.
        PlayerPrefs.SetInt("UnLockedLevels", 10);
        Host.Run(0.5f);
        ui.OkBtnClicked();
        ui.StartCoroutine(ui.LevelComplete());
        Assert.Equal(10, PlayerPrefs.GetInt("UnLockedLevels"));
        ui.StartCoroutine(ui.LevelFailed());
        Host.Run(1.1f);
        Assert.True(ui.LevelFailPanel.activeSelf);
        ui.RestartRetry();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(3, Application.loadedLevel);
        MainMenu.backFromGame = false;
        // LoadNextLevel goes to level 0 with backFromGame set and the loading image shown; after
        // one more frame the UI manager no longer exists.
        ui.LoadNextLevel();
        Assert.True(ui.LoadingImg.activeSelf && MainMenu.backFromGame);
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal(new[] { "ShowInterstitial(4)", "ShowInterstitial(5)", "ShowInterstitial(1)" }, ConsoliAds.Instance.calls);
        Host.Frame();
        Assert.False(ui);
    }

    [Fact]
    public void J24_EachKilledAnimalCountsDownToEndPoint()
    {
        var gm = Gpm(2);
        var deer = new[] { Make<HuntingAnimals>(), Make<HuntingAnimals>() };
        var icon = Icon(deer[0]);
        Icon(deer[1]);
        foreach (var d in deer) Add<splineMove>(d).gameObject.layer = 9;
        Host.Frame();
        // One death takes LevelEnemies from 2 to 1 and leaves EndPoint hidden; the second death
        // shows EndPoint at once, without waiting for a frame.
        deer[0].Die();
        Host.Frame();
        Assert.True(deer[0].GetComponent<Animator>().GetBool("Death"));
        Assert.Equal(0, deer[0].gameObject.layer);
        Assert.Null(deer[0].GetComponent<Rigidbody>());
        Assert.False(deer[0].GetComponent<splineMove>().moving || icon || gm.EndPoint.gameObject.activeSelf);
        Assert.Equal(1, gm.LevelEnemies);
        deer[1].Die();
        Assert.True(gm.EndPoint.gameObject.activeSelf);
    }

    [Fact]
    public void J25_CrocLungesRetreatsReturnsAndDiesOnThirdHit()
    {
        var gm = Gpm(1);
        var player = Make<Rigidbody>();
        var water = Make<WaterZone>();
        var croc = Make<CrocAttack>("CROC");
        var health = Add<HealthScriptCroc>(croc);
        var icon = Icon(croc);
        var anim = croc.GetComponent<Animator>();
        croc.Player = player.gameObject;
        croc.TempTarget = Go().transform;
        croc.TempTarget.position = new Vector3(10, 0, 10);
        croc.transform.position = new Vector3(0, 0, 15);
        Host.Run(1f);
        Assert.Equal(15f, croc.transform.position.z);
        water.swimTimeState = true;
        Host.Run(1.8f);
        Assert.True(anim.GetBool("Attack"));
        // Each lunge adds -80 to the player's z velocity: -80 after the first, -160 after the
        // second one 8 s later.
        Assert.Equal(-80f, player.velocity.z);
        Host.Run(4f);
        Assert.False(anim.GetBool("Attack"));
        Assert.Equal(croc.TempTarget.position, croc.transform.position);
        Host.Run(4f);
        Assert.Equal(-160f, player.velocity.z);
        // Two Die calls leave the croc alive; after four calls and one frame it is dead,
        // non-kinematic, without its icon, and LevelEnemies is 0.
        health.Die();
        health.Die();
        Assert.False(health.dead);
        health.Die();
        health.Die();
        Host.Frame();
        Assert.True(health.dead && anim.GetBool("die") && gm.EndPoint.gameObject.activeSelf);
        Assert.False(croc.GetComponent<Rigidbody>().isKinematic || icon);
        Assert.Equal(0, gm.LevelEnemies);
    }

    [Fact]
    public void J26_PteroScreechesSlowsTimeAttacksAndAlternates()
    {
        Gpm(1);
        var player = Make<FPSPlayer>();
        Add<LeanColliderDamage>(player);
        var ptero = Make<PteroAttack>();
        var health = Add<HealthScriptCroc>(ptero);
        Icon(ptero);
        var screech = Add<AudioSource>(ptero);
        screech.clip = Clip(1f);
        ptero.target = player.transform;
        ptero.secondPos = Go().transform;
        ptero.secondPos.position = new Vector3(-15, -5, -5);
        ptero.againFollowRange = 8;
        ptero.currentDest = Go().transform;
        ptero.description = Go(false);
        var info = Make<Text>("Info", ptero.description);
        // With isSLowMo set, about 7 s in timeScale sits between 0.15 and 0.2 and the description
        // reads Attack Now!!.
        ptero.isSLowMo = true;
        ptero.transform.position = new Vector3(0, 0, 30);
        Host.Run(1.6f);
        Assert.True(screech.isPlaying);
        Host.Run(4f);
        Assert.True(screech.isPlaying);
        Host.Run(1.5f);
        Assert.InRange(Time.timeScale, 0.15f, 0.2f);
        Assert.True(ptero.description.activeSelf);
        Assert.Equal("Attack Now!!.", info.text);
        // After one hit the player has 90 hit points and time is normal again; the next approach
        // parents currentDest to the player and slows time again but deals no second hit within 6
        // s.
        Host.Run(9.5f);
        Assert.Equal(90f, player.hitPoints);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(ptero.currentDest.parent);
        Host.Run(6f);
        Assert.Equal(player.transform, ptero.currentDest.parent);
        Assert.Equal(90f, player.hitPoints);
        Assert.True(Time.timeScale < 1f);
        health.Die();
        Host.Frame();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(ptero.GetComponent<Animator>().GetBool("Fly"));
        var ui = Ui();
        ui.enabled = false;
        ui.PauseBtnClicked();
        Host.Run(0.1f);
        Assert.Equal(0f, Time.timeScale);
        ptero.SetDescription(true);
        ptero.SetDescription(false);
        Assert.False(ptero.description.activeSelf);
    }

    [Fact]
    public void J27_PlayerWakesEveryFleshAi()
    {
        var zone = Make<EnableEnemyAiJungle>();
        var ai = new[] { Make<AI>(), Make<AI>() };
        foreach (var a in ai)
        {
            a.tag = "Flesh";
            // The chained assignment disables all three components, evaluating from right to left.
            a.enabled = Add<NPCAttack>(a).enabled = Add<CharacterDamage>(a).enabled = false;
        }
        Go().tag = "Flesh";
        Host.Frame();
        // An Enemy contact wakes nothing; only a Player contact wakes both AIs and deactivates the
        // zone.
        zone.SendMessage("OnTriggerEnter", Body("Enemy"));
        Assert.False(ai[0].enabled);
        zone.SendMessage("OnTriggerEnter", Body("Player"));
        foreach (var a in ai)
            Assert.True(a.enabled && a.GetComponent<NPCAttack>().enabled && a.GetComponent<CharacterDamage>().enabled);
        Assert.False(zone.gameObject.activeSelf);
    }

    [Fact]
    public void J28_ShowsAmmoOfFirstWeapon()
    {
        var text = Make<Text>();
        Add<RemainingBulletsText>(text);
        Host.Frame();
        var gun = Make<WeaponBehavior>();
        gun.bulletsLeft = 12;
        gun.ammo = 60;
        gun.bulletsPerClip = 30;
        Make<WeaponBehavior>().bulletsLeft = 7;
        Host.Run(0.1f);
        // The 2 equals ammo 60 over bulletsPerClip 30; the text follows the first WeaponBehavior
        // made, not the second one with 7 bullets, and tracks bulletsLeft on each frame, as 11
        // shows below.
        Assert.Equal("12 / 2", text.text);
        gun.bulletsLeft = 11;
        Host.Frame();
        Assert.Equal("11 / 2", text.text);
    }
}
