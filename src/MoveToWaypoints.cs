/*
 * Walks a looping route of waypoints. Every frame it turns to face the current waypoint; the
 * script rotates the object and sets no position itself. When a Player-tagged collider enters its
 * trigger it switches the animator to idle, and it switches back to walking when the player
 * leaves. Touching a waypoint's collider moves on to the next one, with a 3-second lockout.
 */
using UnityEngine;
using System.Collections;

public class MoveToWaypoints : MonoBehaviour
{
    public Transform[] Waypoints;

    Transform followTarget;
    int currentPoint;
    Animator Anim;
    bool isDone;
    void Start()
    {
        isDone = false;
        Anim = GetComponent<Animator>();
        currentPoint = 0;
        if (Waypoints.Length > 0)
        {
            followTarget = Waypoints[currentPoint];
        }
    }
    void Update()
    {
        if (followTarget)
        {
            transform.gameObject.transform.LookAt(followTarget);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // Player contact is handled first and returns, so the player is never treated as a
        // waypoint.
        if (col.tag == "Player")
        {
            Anim.SetBool("ToWalk", false);
            Anim.SetBool("ToIdle", true);
            return;
        }


        if (!isDone)
        {
            print("Neah");
            for (int i = 0; i < Waypoints.Length; i++)
            {
                Collider waypoint = Waypoints[i].GetComponent<Collider>();
                if (waypoint == col)
                {
                    print("Yeah");
                    isDone = true;
                    StartCoroutine(waitToReactive(col, 3));
                    // With 4 waypoints, reaching index 3 sends the walker back to index 0.
                    if (i == Waypoints.Length - 1)
                    {
                        currentPoint = 0;
                    }
                    else
                    {
                        currentPoint = i + 1;
                    }
                    followTarget = Waypoints[currentPoint];
                }
            }
        }

    }
    void OnTriggerExit(Collider col)
    {
        if (col.tag == "Player")
        {
            Anim.SetBool("ToWalk", true);
            Anim.SetBool("ToIdle", false);
        }
    }
    /// <summary>
    /// Clears isDone after time seconds so the next waypoint can register.
    /// </summary>
    IEnumerator waitToReactive(Collider c, float time)
    {
        yield return new WaitForSeconds(time);
        isDone = false;
    }
}
