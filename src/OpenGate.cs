/*
 * Lets the player open a gate from a trigger zone, with the open button shown only while the
 * player is inside. Clicking the button moves the player to this zone's position and rotation and
 * plays the unlock animation, then after 3.5 seconds it tweens the gate open and shows a hint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OpenGate : MonoBehaviour
{
    public GameObject Player;
    public GameObject PoliceMan;
    public GameObject Gate;
    public GameObject OpenGateBtn;
    public GameObject HintImage;

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player")
        {
            OpenGateBtn.SetActive(true);
        }
    }
    void OnTriggerExit(Collider col)
    {
        if (col.tag == "Player")
        {
            OpenGateBtn.SetActive(false);
        }
    }


    public void GateBtnClicked()
    {
        OpenGateBtn.SetActive(false);
        StartCoroutine(wait());
        // When the policeman's follow target is Waypoints[1], it stops roaming and starts
        // following; this is checked again after the delay.
        if (PoliceMan.GetComponent<EnemyAiScript>().followTarget == PoliceMan.GetComponent<EnemyAiScript>().Waypoints[1])
        {
            EnableAi();
        }

    }

    IEnumerator wait()
    {
        Player.transform.position = gameObject.transform.position;
        Player.transform.rotation = gameObject.transform.rotation;
        Player.GetComponent<Animator>().SetTrigger("Unlock");
        yield return new WaitForSeconds(3.5f);
        if (PoliceMan.GetComponent<EnemyAiScript>().followTarget == PoliceMan.GetComponent<EnemyAiScript>().Waypoints[1])
        {
            EnableAi();
        }
        Gate.GetComponent<TweenRotation>().PlayForward();
        HintImage.SetActive(true);
       
        // Deactivating the zone stops later trigger events from showing the button again.
        gameObject.SetActive(false);

    }
    void EnableAi()
    {
        print("Enable Ai");
        PoliceMan.GetComponent<EnemyAiScript>().canFollow = true;
        PoliceMan.GetComponent<EnemyAiScript>().canRoam = false;
    }
}
