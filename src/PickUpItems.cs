/*
 * The interact button's handler: InteractScript fills in objectToPick and its related fields, and
 * Pick acts on that object by tag, then hides the button a second later. A key is hidden, marks
 * the assigned door as keyed and activates objectToActive. A door starts rotating and is flagged
 * opened. An alarm is switched on, and a switch turns the ambient light black.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PickUpItems : MonoBehaviour
{
    public GameObject objectToPick;
    public GameObject door;
    public GameObject objectToGetOut;
    public GameObject objectToActive;
    public AudioClip[] soundClips;
    private AudioSource myAudio;

    void Start()
    {
        myAudio = GetComponent<AudioSource>();
    }
    public void Pick()
    {
        // With nothing assigned, Pick returns before the wait, so the button stays visible.
        if (!objectToPick) return;
        // Tags match case-sensitively; any other tag does nothing but still hides the button.
        switch (objectToPick.tag)
        {
            case "Key":
                objectToPick.SetActive(false);
                if (door)
                {
                    door.GetComponent<InteractScript>().isKey = true;
                }
                if (objectToActive)
                {
                    objectToActive.SetActive(true);
                }
                break;
            case "Door":
                print("aya");
                objectToPick.GetComponent<RotateObject>().canRotate = true;
                objectToPick.GetComponent<InteractScript>().isDoorOpened = true;
                break;

            case "Alarm":
                objectToPick.GetComponent<AlarmSystem>().ToggleAlarm(true);
                break;
            case "switch":
                RenderSettings.ambientLight = Color.black;
                break;
        }
        StartCoroutine(Wait());
    }

    private void GetOutObjectMethod<T>() where T: MonoBehaviour
    {
        var _type = objectToGetOut.GetComponent<T>();
        _type.enabled = true;
    }

    void SetAudio(AudioClip clip)
    {
        myAudio.clip = clip;
        if (!myAudio.isPlaying)
            myAudio.Play();
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(1f);
        gameObject.SetActive(false);
    }
}
