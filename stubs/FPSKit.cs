// Stand-in for the first-person shooter kit used on the jungle levels: the player's health,
// weapons, water zone and level fade, and the AI components that are only switched on.
using System.Collections;
using UnityEngine;

public class FPSPlayer : MonoBehaviour
{
    public float hitPoints = 100f;
    public bool playerDie;

    public void ApplyDamage(float damage, Transform attacker, bool isMeleeAttack)
    {
        if (playerDie) return;
        hitPoints -= damage;
        if (hitPoints <= 0f)
        {
            hitPoints = 0f;
            playerDie = true;
        }
    }
}

/// <summary>A body part's collider: passes damage on to the FPSPlayer on its root.</summary>
public class LeanColliderDamage : MonoBehaviour
{
    public void ApplyDamage(float damage)
    {
        transform.root.GetComponent<FPSPlayer>().ApplyDamage(damage, transform, false);
    }
}

public class WeaponBehavior : MonoBehaviour
{
    public int bulletsLeft;
    public int ammo;
    public int bulletsPerClip = 1;
}

public class PlayerWeapons : MonoBehaviour
{
    public int currentWeapon;

    public IEnumerator SelectWeapon(int index, bool isPickup, bool showMsg)
    {
        currentWeapon = index;
        yield break;
    }
}

public class LevelLoadFade : MonoBehaviour
{
    /// <summary>Fades for the given length, then reloads the current level.</summary>
    public void FadeAndLoadLevel(Color color, float fadeLength, bool fadeIn, bool reload)
    {
        StartCoroutine(Fade(fadeLength));
    }

    IEnumerator Fade(float fadeLength)
    {
        yield return new WaitForSecondsRealtime(fadeLength);
        Application.LoadLevel(Application.loadedLevel);
    }
}

public class WaterZone : MonoBehaviour
{
    public bool swimTimeState;
}

public class AI : MonoBehaviour { }
public class NPCAttack : MonoBehaviour { }
public class CharacterDamage : MonoBehaviour { }
