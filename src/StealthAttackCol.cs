/*
 * A trigger zone placed under an enemy. While a crouching player stays inside and the parent's
 * animator is not in a Shoot-tagged state, it passes the enemy and this zone to the player's
 * controller and shows AttackBtn. A player standing upright inside alerts every enemy and turns
 * off the zone. Leaving the zone hides the button.
 */
using UnityEngine;

public class StealthAttackCol : MonoBehaviour {

    public GameObject AttackBtn;
   

    public void EnableAI()
    {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject e in enemies)
        {
            e.GetComponent<EnemyAiScript>().canFollow = true;
            e.GetComponent<EnemyAiScript>().canRoam = false;
            e.transform.FindChild("Canvas").gameObject.SetActive(true);
        }
    }

    void OnTriggerStay(Collider col)
    {
        if (col.tag == "Player")
        {
            // The player's animator must have a Crouch bool; standing upright inside the zone
            // counts as being spotted.
            if (col.GetComponent<Animator>().GetBool("Crouch"))
            {
                if (!transform.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsTag("Shoot"))
                {
                    
                    Invector.CharacterController.vTopDownController pl = FindObjectOfType<Invector.CharacterController.vTopDownController>();
                    // The root object of the hierarchy is passed as the enemy, and this zone's
                    // transform becomes the takedown position.
                    pl.Enemy = transform.root.gameObject;
                    pl.RefPos = this.gameObject.transform;
                    AttackBtn.SetActive(true);
                }

            }
            else
            {
                // Every enemy starts chasing and the zone turns itself off, so being spotted once
                // ends any chance of a stealth attack here.
                EnableAI();
                gameObject.SetActive(false);
                AttackBtn.SetActive(false);
            }

         
        }
    }
    void OnTriggerExit(Collider col)
    {
        if (col.tag == "Player")
        {

            AttackBtn.SetActive(false);

        }
    }



    
}
