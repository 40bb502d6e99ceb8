/*
 * Runs a fill-the-bar struggle: Increase adds to the slider while Update drains it by 0.3 per
 * frame. Once the bar reaches 22, Released plays the player's taunt, enables the villain's agent
 * and collider and shows gameUI. A second later it clears the grabbed flag and hides the bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class IncreaseBar : MonoBehaviour
{
    public Slider sliderBar;
    public GameObject player;
    public GameObject villain;
    public GameObject gameUI;
    private bool stop;

    public void Increase(float val)
    {
        // The check runs before val is added, so the release fires on the call after the bar
        // reaches 22; stop keeps it from firing again and freezes the drain.
        if (sliderBar.value >= 22f && !stop)
        {
            Released();
        }


        sliderBar.value += val;
    }

    // Update is called once per frame
    void Update()
    {
        if (sliderBar.value > 0 && !stop)
        {
            sliderBar.value -= 0.3f;
        }
    }

    void Released()
    {
        stop = true;
        print("han");
        player.GetComponent<Animator>().SetTrigger("taunt");
        StartCoroutine(WaitForTauntAction(1f));
        villain.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        villain.GetComponent<SphereCollider>().enabled = true;

        gameUI.SetActive(true);
    }

    IEnumerator WaitForTauntAction(float time)
    {
        yield return new WaitForSeconds(time);
        player.GetComponent<Animator>().SetBool("grabbed", false);

        GameObject.FindGameObjectWithTag("MainCamera").GetComponent<SmoothFollow>().angle = 0f;
        gameObject.SetActive(false);
        sliderBar.transform.parent.gameObject.SetActive(false);
    }
}
