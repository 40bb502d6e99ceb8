using UnityEngine;

/// <summary>
/// The alarm on the object tagged "Alarm": when set off it rings and the listed guards leave their
/// post to go to it.
/// </summary>
public class AlarmSystem : MonoBehaviour
{
    public FightingScript[] guards;

    public void ToggleAlarm(bool on)
    {
        AudioSource siren = GetComponent<AudioSource>();
        if (on)
        {
            siren.Play();
            foreach (FightingScript guard in guards)
            {
                guard.otherTarget = transform;
                guard.canReachToOtherTarget = true;
            }
        }
        else
        {
            siren.Stop();
        }
    }
}
