/*
 * ThrowCan plays the animation trigger named animName and, 0.6 seconds later, releases
 * actionObject. The object is unparented, given a solid collider and a gravity-driven body, and
 * pushed along the player's forward direction by an impulse of size force. The affected object's
 * FightingScript is then aimed at the thrown object, and the action button is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class PlayerActions : MonoBehaviour
{
    public GameObject actionObject;
    public GameObject affectiveObject;
    public GameObject btnAction;
    public float force = 20f;
    Animator anim;
    public string animName = string.Empty;
    void Start()
    {
        anim = GetComponent<Animator>();
    }
    public void ThrowCan()
    {
        anim.SetTrigger(animName);
        StartCoroutine(WaitBeforeTrigger());
    }

    IEnumerator WaitBeforeTrigger()
    {
        // The delay lets the throw animation reach its release pose before the object leaves the
        // hand.
        yield return new WaitForSeconds(0.6f);
        Throw();
    }

    void Throw()
    {
        actionObject.transform.parent = null;
        actionObject.GetComponent<BoxCollider>().enabled = true;
        actionObject.GetComponent<BoxCollider>().isTrigger = false;
        actionObject.GetComponent<Rigidbody>().isKinematic = false;
        actionObject.GetComponent<Rigidbody>().useGravity = true;
        actionObject.GetComponent<Rigidbody>().AddForce(transform.forward * force, ForceMode.Impulse);

        affectiveObject.GetComponent<FightingScript>().otherTarget = actionObject.transform;
        affectiveObject.GetComponent<FightingScript>().canReachToOtherTarget = true;
        btnAction.SetActive(false);

    }
}
