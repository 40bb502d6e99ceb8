/*
 * Drives the enemy scripts through the test host. Foe builds a damageable body with an animator,
 * collider, hit sound, hidden blood object and health slider, placed along z, and Ai adds a
 * chasing AI whose player target sits a given distance ahead. Each test advances time with
 * Host.Frame or Host.Run and then checks navigation destinations, animator flags, weapon
 * visibility, health values and the shared static HealthScript.EnemyCount. Tests that depend on
 * that count assign it after the first frame. Thrower prepares a spawner whose shuriken and bullet
 * prefabs are inactive, so Shots sees only launched projectiles.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class PrisonEnemyTests : EngineTest
{
    /// <summary>
    /// Returns the transform so a setup line can place an object and assign it in one expression.
    /// </summary>
    static Transform At(Component c, float z)
    {
        c.transform.position = Vector3.forward * z;
        return c.transform;
    }

    /// <summary>
    /// An object that starts inactive lets a test see the moment the code switches it on, for
    /// example a gun, bat, end point or panel.
    /// </summary>
    static GameObject Off()
    {
        var go = new GameObject();
        go.SetActive(false);
        return go;
    }

    static Animator A(Component c) { return c.GetComponent<Animator>(); }

    /// <summary>
    /// FindObjectsOfType skips inactive objects, so the disabled prefabs from Thrower are never
    /// counted, only the live clones.
    /// </summary>
    static ShurikenCollision[] Shots() { return Object.FindObjectsOfType<ShurikenCollision>(); }

    static HealthScript Foe(float z = 0, string tag = "Enemy")
    {
        var h = Make<HealthScript>(tag);
        h.tag = tag;
        h.gameObject.AddComponent<Animator>();
        h.gameObject.AddComponent<BoxCollider>();
        h.hitSounds = new[] { Clip() };
        h.bloodObj = Off();
        h.HealthSlider = Make<Slider>();
        At(h, z);
        return h;
    }

    static EnemyAiScript Ai(float playerZ)
    {
        // The AI stands at the origin and its player sits at playerZ. With a stopping distance of
        // 1 it halts one unit short, which J9 checks as z 9 for a player at 10.
        var ai = Foe().gameObject.AddComponent<EnemyAiScript>();
        ai.Target = At(Make<PlayerHealth>("Player"), playerZ);
        ai.GetComponent<NavMeshAgent>().stoppingDistance = 1;
        A(ai).velocity = Vector3.forward * 6;
        ai.canFollow = ai.canHit = true;
        ai.OtherAttackColliders = new Collider[0];
        ai.Gun = Off();
        return ai;
    }

    [Fact]
    public void J9_RoamsThenChasesAndKicks()
    {
        var ai = Ai(10);
        var nav = ai.GetComponent<NavMeshAgent>();
        var w = new[] { Body("W"), Body("W") };
        ai.Waypoints = new[] { At(w[0], -4), At(w[1], -8) };
        ai.canRoam = ai.canKick = true;
        // On the first frame the AI heads for the first waypoint, at z -4.
        Host.Frame();
        Assert.Equal(-4f, nav.destination.z);
        // Touching the first waypoint moves the goal to z -8. Touching the second one straight
        // away must not move it again, because the assert two lines down still expects -8.
        ai.SendMessage("OnTriggerEnter", w[0]);
        ai.SendMessage("OnTriggerEnter", w[1]);
        Host.Frame();
        Assert.Equal(-8f, nav.destination.z);
        // After three seconds the same touch wraps the route back to the first waypoint at -4.
        Host.Run(3);
        ai.SendMessage("OnTriggerEnter", w[1]);
        Host.Frame();
        Assert.Equal(-4f, nav.destination.z);
        // With roaming off, four seconds of chasing bring the AI to z 9: the player at 10 minus
        // the stopping distance of 1.
        ai.canRoam = false;
        Host.Run(4);
        Assert.Equal(9f, ai.transform.position.z, 3);
        int a1 = 0;
        // Counts the frames, out of 5400, on which Attack1 is set. The test only accepts a count
        // between 75 and 135, so the attack has to repeat at some pace rather than stay on or
        // never fire.
        for (int i = 0; i < 5400; i++, Host.Frame()) a1 += A(ai).GetBool("Attack1") ? 1 : 0;
        Assert.InRange(a1, 75, 135);
    }

    [Fact]
    public void EnemyWeaponsAndRanges()
    {
        // The four AIs have players at 30, 10, 6 and 10 along z. The last player is marked dead,
        // so that AI must not raise its rifle.
        var e = new[] { Ai(30), Ai(10), Ai(6), Ai(10) };
        var bat = e[0].Bat = Off();
        e[0].hasBat = e[1].hasRifle = e[2].hasShuriken = e[3].hasRifle = true;
        e[3].Target.GetComponent<PlayerHealth>().die = true;
        // After one second the bat carrier shows Sword and the first rifle carrier shows Rifle.
        Host.Frame(1);
        Assert.True(A(e[0]).GetBool("Sword") && A(e[1]).GetBool("Rifle"));
        // Half a second later the rifle fires and the shuriken carrier throws, while the bat and
        // gun are still hidden.
        Host.Frame(0.5f);
        Assert.True(A(e[1]).GetBool("Attack1") && A(e[2]).GetBool("Throw") && !bat.activeSelf && !e[1].Gun.activeSelf);
        // At two seconds the bat and gun appear.
        Host.Frame(0.5f);
        Assert.True(bat.activeSelf && e[1].Gun.activeSelf && !A(e[3]).GetBool("Rifle"));
    }

    [Fact]
    public void J10_KillShowsTheEndPoint()
    {
        // Level1 is loaded first, and the end point test depends on it.
        Application.LoadLevel("Level1");
        var a = Foe(5);
        var b = Foe(8);
        var m = Make<vMeleeManager>("Player");
        var end = b.EndPoint = Off();
        b.HealthSlider = null;
        b.healthBar = new GameObject();
        m.tag = "Player";
        m.applyDamage = true;
        // The count is set after the first frame, so any value assigned during start-up is
        // overwritten.
        Host.Frame();
        HealthScript.EnemyCount = 2;
        // Three PlayerHand touches and three Weapon touches leave the slider at 10, and the
        // seventh touch kills the enemy and lowers the count to 1.
        for (int i = 0; i < 6; i++) a.SendMessage("OnTriggerEnter", Body(i < 3 ? "PlayerHand" : "Weapon"));
        Assert.Equal(10f, a.HealthSlider.value, 3);
        a.SendMessage("OnTriggerEnter", Body("Weapon"));
        Assert.True(A(a).GetBool("Dead") && HealthScript.EnemyCount == 1);
        // The second ApplyDamage lands on a dead enemy, and the count must stay at 0 rather than
        // go negative.
        b.ApplyDamage(100);
        b.ApplyDamage(10);
        Assert.Equal(0, HealthScript.EnemyCount);
        // One second after the kill the end point has moved to the dead enemy but is still hidden.
        // It shows by five seconds, and both bodies are destroyed by six.
        Host.Run(1);
        Assert.True(end.transform.position == b.transform.position && !end.activeSelf);
        Host.Run(4);
        Assert.True(end.activeSelf && b);
        Host.Run(1);
        Assert.True(a == null && b == null);
    }

    [Fact]
    public void HealthBarAndLevelEnds()
    {
        var bar = Foe();
        var hero = Foe(0, "Player");
        var melee = hero.gameObject.AddComponent<vMeleeManager>();
        var ui = Make<UIManager>();
        var y = bar.healthBar = new GameObject();
        var won = ui.LevelSuccessPanel = Off();
        var lost = ui.LevelFailPanel = Off();
        Make<GamePlayManager>();
        bar.HealthSlider = null;
        hero.isPlayer = true;
        ui.GameplayUI = new GameObject();
        ui.waitForLevelEnd = 0;
        Host.Frame();
        HealthScript.EnemyCount = 1;
        // The first PlayerHand touch comes before applyDamage is set and must do nothing. The next
        // two touches shrink the bar's y scale to 0.7.
        bar.SendMessage("OnTriggerEnter", Body("PlayerHand"));
        melee.applyDamage = true;
        bar.SendMessage("OnTriggerEnter", Body("PlayerHand"));
        bar.SendMessage("OnTriggerEnter", Body("Weapon"));
        Assert.Equal(0.7f, y.transform.localScale.y, 3);
        // Killing the Player-tagged body shows the fail panel on the next frame, because
        // waitForLevelEnd is 0.
        hero.ApplyDamage(100);
        Host.Frame();
        Assert.True(lost.activeSelf && !won.activeSelf);
        // Damage of 80 empties the bar, and with EnemyCount at 1 the level is won.
        bar.ApplyDamage(80);
        Host.Frame();
        Assert.True(y.transform.localScale.y == 0 && won.activeSelf);
    }

    [Fact]
    public void J11_GunBossFollowsThenFires()
    {
        var boss = Foe().gameObject.AddComponent<GunBossAi>();
        var hero = Foe(18, "Player");
        var anim = A(boss);
        var gun = boss.Gun = Off();
        boss.Target = hero.transform;
        boss.canFollow = true;
        boss.repeatAttackAfter = 1.5f;
        // At one second the boss is following and its destination is the hero at z 18.
        Host.Frame(1);
        Assert.Equal(18f, boss.GetComponent<NavMeshAgent>().destination.z);
        // At two seconds it aims and fires with the gun hidden. At three seconds the gun shows and
        // Attack1 clears. At four seconds Attack1 is set again, matching repeatAttackAfter of 1.5.
        Host.Frame(1);
        Assert.True(anim.GetBool("Rifle") && anim.GetBool("Attack1") && !gun.activeSelf);
        Host.Frame(1);
        Assert.True(gun.activeSelf && !anim.GetBool("Attack1"));
        Host.Frame(1);
        Assert.True(anim.GetBool("Attack1") && anim.GetFloat("AxisY") == 0);
        // Moving the hero away and marking it dead must leave AxisY at 0, so the boss does not
        // walk after it.
        At(hero, 25);
        hero.isDead = true;
        Host.Frame(1);
        Assert.Equal(0f, anim.GetFloat("AxisY"));
    }

    static SpawnShuriken Thrower(string tag, bool extra)
    {
        var s = Make<SpawnShuriken>(tag);
        var star = Make<Rigidbody>().gameObject;
        s.tag = tag;
        s.ShurikenSpawnPos = s.BulletSpawnPos = s.transform;
        if (extra) s.ShurikenSpawnPos1 = s.ShurikenSpawnPos2 = s.transform;
        star.AddComponent<ShurikenCollision>();
        star.SetActive(false);
        s.ShurikenPrefab = star.transform;
        // The clone is flagged as a bullet, so the spawner holds two different inactive prefabs,
        // and a bullet can be told apart from a shuriken afterwards.
        s.BulletPrefab = Object.Instantiate(star);
        s.BulletPrefab.GetComponent<ShurikenCollision>().isBullet = true;
        return s;
    }

    [Fact]
    public void J12_ThrowsAndShoots()
    {
        var s = Thrower("Enemy", false);
        var hero = Foe(-10, "Player");
        s.Enemy = hero.transform;
        HealthScript.EnemyCount = 9;
        Host.Frame();
        s.StartShuriken();
        s.StartBullet();
        // The hero is at z -10 and the spawner at the origin, so every shot flies along -z at
        // speed 20.
        foreach (var shot in Shots()) Assert.Equal(Vector3.back * 20, shot.GetComponent<Rigidbody>().velocity);
        // After 1.5 seconds only one shot is left. Its hit takes the hero from 100 to 80, and the
        // shot is gone on the next frame.
        Host.Run(1.5f);
        Assert.Single(Shots()).SendMessage("OnCollisionEnter", new Collision(hero.gameObject));
        Host.Frame();
        Assert.Equal(80f, hero.HealthSlider.value, 3);
        Assert.Empty(Shots());
    }

    [Fact]
    public void ShurikenCountAndTargets()
    {
        var player = Thrower("Player", true);
        var enemy = Thrower("Enemy", true);
        var foe = Foe();
        foe.HealthDecreaseFactor = 0.5f;
        HealthScript.EnemyCount = 9;
        Host.Frame();
        player.StartShuriken();
        Assert.Single(Shots());
        // After one Player throw gives a single shot, setting BuyBtn4 to 1 is followed by eight
        // live shots in total from the second Player throw and the Enemy's throw and bullet.
        PlayerPrefs.SetInt("BuyBtn4", 1);
        player.StartShuriken();
        enemy.StartShuriken();
        enemy.StartBullet();
        Assert.Equal(8, Shots().Length);
        // Every shot hits a foe with a decrease factor of 0.5, and its slider ends at 30. The
        // bullet is the only shot left afterwards.
        foreach (var shot in Shots()) shot.SendMessage("OnCollisionEnter", new Collision(foe.gameObject));
        Host.Frame();
        Assert.Equal(30f, foe.HealthSlider.value, 3);
        Assert.True(Assert.Single(Shots()).isBullet);
    }
}
