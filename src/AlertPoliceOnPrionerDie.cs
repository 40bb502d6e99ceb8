using UnityEngine;

/// <summary>
/// On a prisoner in level 4: his death makes the listed police attack the player.
/// </summary>
public class AlertPoliceOnPrionerDie : MonoBehaviour
{
    public FightingScript[] police;

    public void AlertPolice()
    {
        foreach (FightingScript p in police)
        {
            p.startAttack = true;
        }
    }
}
