// The host's part for one prison level: builds Level1 in code as the scene would hold it, then
// runs frames and does what the engine and the player would, printing what the scripts did.
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Invector.CharacterController;

public static class Program
{
    /// <summary>
    /// Makes a named object, parents it only when a parent is given and sets its active flag last,
    /// so objects such as Blood, OkBtn and the UI panels exist from the start but stay hidden until
    /// something activates them.
    /// </summary>
    static GameObject New(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent) go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    static void Step(string line) { Console.WriteLine(line); }

    /// <summary>The player walks: the host moves its transform a little each frame.</summary>
    static void Walk(Transform player, Vector3 to)
    {
        // Vector3.MoveTowards lands exactly on the target once it is within one step, so the exact
        // comparison ends the loop; a 4-unit walk at 4/30 per step takes about 30 steps, each
        // followed by one host frame.
        while (player.position != to)
        {
            player.position = Vector3.MoveTowards(player.position, to, 4f / 30f);
            Host.Frame();
        }
    }

    public static int Main()
    {
        // Turns off Debug logging, so the stubs' Debug.Log lines stay out of the output and the
        // Step lines are what gets printed.
        Debug.unityLogger.logEnabled = false;
        Application.LoadLevel("Level1");
        // ScriptManager.Awake reads LevelSelected into level, so the key is stored before that
        // component is added below.
        PlayerPrefs.SetInt("LevelSelected", 1);
        // One clip serves every sound: 60000 samples at 1000 Hz gives a 60-second length, so a
        // source started with it reports isPlaying for a minute of real time.
        var clip = AudioClip.Create("clip", 60000, 1, 1000, false);
        var blood = New("Blood", null, false);

        // The GameManager object with its scripts, the objective panel, the clock and the UI panels.
        var manager = New("GameManager");
        // The three GameManager scripts share this object, which is also handed to the player's
        // health, the arrow, the enemy and the exit.
        var scripts = manager.AddComponent<ScriptManager>();
        var gameplay = manager.AddComponent<GamePlayManager>();
        var ui = manager.AddComponent<UIManager>();
        New("BtnTap").AddComponent<AudioSource>().clip = clip;
        var panel = New("ObjectivePanel");
        panel.AddComponent<TweenColor>();
        // The objective text sits under the panel, so hiding the panel hides it too; its
        // AudioSource plays as the typing sound.
        gameplay.Objective = New("Objective", panel).AddComponent<Text>();
        var typing = gameplay.Objective.gameObject.AddComponent<AudioSource>();
        typing.clip = clip;
        typing.Play();
        gameplay.ObjectiveTexts = "Beat the prisoner and reach the exit.";
        gameplay.OkBtn = New("OkBtn", panel, false);
        gameplay.timerText = New("Clock").AddComponent<Text>();
        gameplay.Level_clockTime = 180f;
        gameplay.allowTimer = true;
        // The game UI, pause, success, fail and loading panels start hidden and the minimap shown;
        // the Step lines report how the scripts change them.
        ui.GameplayUI = New("GameplayUI", null, false);
        ui.PausePanel = New("PausePanel", null, false);
        ui.LevelSuccessPanel = New("LevelSuccessPanel", null, false);
        ui.LevelFailPanel = New("LevelFailPanel", null, false);
        ui.MiniMap = New("MiniMap");
        ui.loading = New("Loading", null, false);

        // The player, its hand and the arrow that points at the next task.
        var player = New("Player");
        player.tag = "Player";
        var body = player.AddComponent<CapsuleCollider>();
        player.AddComponent<Rigidbody>();
        player.AddComponent<PlayerHealth>().gameManager = manager;
        var playerAnim = player.AddComponent<Animator>();
        player.AddComponent<vTopDownController>();
        var melee = player.AddComponent<vMeleeManager>();
        // The hand collider is the player's child tagged PlayerHand; the punch loop hands it to
        // the enemy as the collider that touched it.
        var hand = New("Hand", player).AddComponent<BoxCollider>();
        hand.tag = "PlayerHand";
        // The arrow and its mesh start hidden; GetChild(0) further down reads this mesh, the
        // arrow's only child.
        var arrow = New("Arrow", player, false);
        var follow = arrow.AddComponent<FollowTarget>();
        follow.GameManager = manager;
        New("ArrowMesh", arrow, false);

        // One melee enemy with its health bar and the trigger that notices the player.
        var enemy = New("Prisoner");
        enemy.transform.position = new Vector3(0f, 0f, 8f);
        var fighter = enemy.AddComponent<FightingScript>();
        fighter.player = player.transform;
        fighter.gameManager = manager;
        fighter.bloodObj = blood;
        fighter.hitSounds = new[] { clip };
        fighter.health = 40f;
        fighter.animName = "idle";
        // A stopping distance of 1 makes the agent halt 1 unit short of its destination, so an
        // enemy sent at the player stays about 1 unit away.
        enemy.AddComponent<NavMeshAgent>().stoppingDistance = 1f;
        var enemyAnim = enemy.AddComponent<Animator>();
        enemy.AddComponent<AudioSource>();
        enemy.AddComponent<BoxCollider>();
        // The bar sits inside HealthBg, which bar.transform.parent reads back once the enemy is
        // down.
        var bar = New("Bar", New("HealthBg", enemy));
        var nearBy = New("NearBy", enemy);
        // With no physics, this trigger never fires by itself; the host sends it OnTriggerEnter
        // once the player is close.
        nearBy.AddComponent<SphereCollider>().isTrigger = true;
        nearBy.AddComponent<PlayerTriggerNearBy>();

        // The final task zone, the only destination, with one kill needed for the arrow.
        var exit = New("FinalTask");
        exit.transform.position = new Vector3(6f, 0f, -6f);
        exit.AddComponent<BoxCollider>().isTrigger = true;
        var finalTask = exit.AddComponent<DestinationReached>();
        finalTask.isFinalTask = true;
        finalTask.Gm = manager;
        // The exit is the only destination, and a single kill meets the kill count.
        scripts.destinations.Add(exit.transform);
        scripts.totalKillCount = 1;

        Host.Run(4f);
        Step("objective: \"" + gameplay.Objective.text + "\", OK shown " + gameplay.OkBtn.activeSelf
            + ", typing sound " + typing.isPlaying + ", clock " + gameplay.timerText.text + ", minimap " + ui.MiniMap.activeSelf);
        // Presses OK the way the button would, passing the button object.
        ui.ObjectiveOkBtnPressed(gameplay.OkBtn);
        Host.Run(1.1f);
        Step("OK pressed: objective panel " + panel.activeSelf + ", gameplay UI " + ui.GameplayUI.activeSelf
            + ", minimap " + ui.MiniMap.activeSelf + ", time scale " + Time.timeScale);

        // Walks from the origin to z = 4, half way to the enemy at z = 8.
        Walk(player.transform, new Vector3(0f, 0f, 4f));
        // The trigger message a collider would get is sent by hand, with the player's body
        // collider as the one that entered.
        nearBy.SendMessage("OnTriggerEnter", body);
        Host.Frame();
        Step("player near: enemy points " + enemyAnim.GetBool("point_out") + ", attacks " + fighter.startAttack);
        Host.Run(7f);
        Step("6 s later: enemy points " + enemyAnim.GetBool("point_out") + ", attack " + enemyAnim.GetBool("attack")
            + ", distance " + Vector3.Distance(enemy.transform.position, player.transform.position).ToString("0.0"));

        // Punches until the enemy's health reaches 0, at most 10 times; each punch opens the melee
        // hit window, touches the enemy with the hand and runs 0.3, then closes the window and
        // runs 0.3 again before the next.
        for (int i = 1; fighter.health > 0 && i <= 10; i++)
        {
            melee.applyDamage = true;
            enemy.SendMessage("OnTriggerEnter", hand);
            Host.Run(0.3f);
            melee.applyDamage = false;
            Host.Run(0.3f);
            Step("punch " + i + ": enemy health " + fighter.health + ", bar " + bar.transform.localScale.x.ToString("0.00"));
        }
        Step("enemy down: dead " + fighter.die + ", health bar shown " + bar.transform.parent.gameObject.activeSelf
            + ", kills " + scripts.killCount + "/" + scripts.totalKillCount);
        Step("arrow shown " + arrow.activeSelf + " pointing at " + follow.Target + " (mesh " + arrow.transform.GetChild(0).gameObject.activeSelf
            + "), time scale " + Time.timeScale.ToString("0.00"));

        // Walks to the exit's position, (6, 0, -6), and then enters its trigger by hand as above.
        Walk(player.transform, exit.transform.position);
        exit.SendMessage("OnTriggerEnter", body);
        Step("final zone: player sits " + playerAnim.GetBool("sit") + ", gameplay UI " + ui.GameplayUI.activeSelf
            + ", clock " + gameplay.timerText.text);
        Host.Run(6f);
        // Defaults to 1 when the key was never written, so a 2 shows the next level was unlocked.
        int unlocked = PlayerPrefs.GetInt("UnLockedLevels", 1);
        Step("level complete: panel " + ui.LevelSuccessPanel.activeSelf + ", fail panel " + ui.LevelFailPanel.activeSelf
            + ", unlocked level " + unlocked + ", clock " + gameplay.timerText.text + ", time scale "
            + Time.timeScale.ToString("0.00") + ", ads " + string.Join(" ", ConsoliAds.Instance.calls));
        // Exit code 0 only when the success panel is up and level 2 is unlocked; any other outcome
        // gives 1.
        return ui.LevelSuccessPanel.activeSelf && unlocked == 2 ? 0 : 1;
    }
}
