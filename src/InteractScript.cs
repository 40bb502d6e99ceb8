/*
 * A trigger volume that, while the Player is inside and the door is not yet opened, shows the
 * interact button and hands its PickUpItems the objects to act on; leaving hides the button.
 * Non-door objects pass the object to pick, plus an optional locked door and an object to
 * activate. On level 1, a locked door shows a three-second hint until isKey is set, and an
 * unlocked one also passes objectToTakeOut. Above level 1, doors skip the lock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class InteractScript : MonoBehaviour
{
    public GameObject btnInteract;
    public GameObject objectToInteract;
    public GameObject Gm;
    public GameObject lockedDoor;
    public GameObject desc;
    public GameObject objectToTakeOut;
    public GameObject objectToActive;
    public bool isDoor;
    public bool isKey;
    public bool isDoorOpened;
    public bool isDoorLocked = true;
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !isDoorOpened)
        {
            if (!isDoor && btnInteract)
            {
                btnInteract.SetActive(true);
                btnInteract.GetComponent<PickUpItems>().objectToPick = objectToInteract;
                if (lockedDoor)
                {
                    // Passing the door lets PickUpItems.Pick set isKey on it when this key is
                    // picked, which unlocks the prompt on that door.
                    btnInteract.GetComponent<PickUpItems>().door = lockedDoor;
                }

                if (objectToActive)
                {
                    btnInteract.GetComponent<PickUpItems>().objectToActive = objectToActive;
                }


                print("key");
            }
            else if (isDoor && btnInteract)
            {
                // Levels below 1 match neither branch, so a door there shows no button and no
                // hint.
                if (Gm.GetComponent<ScriptManager>().level.Equals(1))
                {
                    if (isDoorLocked)
                    {
                        // isKey only becomes true through PickUpItems.Pick, when a key whose door
                        // field points here is picked up.
                        if (isKey)
                        {
                            print("key ha");
                            btnInteract.SetActive(true);
                            btnInteract.GetComponent<PickUpItems>().objectToPick = objectToInteract;
                        }
                        else
                        {
                            StartCoroutine(SetDescription());
                        }
                    }
                    else
                    {
                        btnInteract.SetActive(true);
                        btnInteract.GetComponent<PickUpItems>().objectToPick = objectToInteract;
                        if (objectToTakeOut)
                        {
                            btnInteract.GetComponent<PickUpItems>().objectToGetOut = objectToTakeOut;
                        }
                    }
                }
                else if (Gm.GetComponent<ScriptManager>().level > 1)
                {
                    btnInteract.SetActive(true);
                    btnInteract.GetComponent<PickUpItems>().objectToPick = objectToInteract;
                }
            }

            else
            {
                btnInteract.SetActive(true);
                btnInteract.GetComponent<PickUpItems>().objectToPick = objectToInteract;
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Every branch below hides the button, whatever isDoor or isDoorOpened is.
        if (other.CompareTag("Player"))
        {
            if (!isDoor && btnInteract)
            {
                btnInteract.SetActive(false);
            }
            else if (isDoor && btnInteract)
            {
                btnInteract.SetActive(false);
            }

            else
            {
                btnInteract.SetActive(false);
            }
        }
    }

   

    /// <summary>
    /// Each blocked entry starts its own coroutine, so an earlier one can hide a hint that a later
    /// entry has just shown.
    /// </summary>
    IEnumerator SetDescription()
    {
        print("key nahe ha");
        desc.SetActive(true);
        desc.GetComponentInChildren<Text>().text = "Find a key to unlock this door.";
        yield return new WaitForSeconds(3f);
        desc.SetActive(false);
    }
}
