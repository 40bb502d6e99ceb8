using UnityEngine;
using System.Collections;

public class HitCheck : MonoBehaviour {

    public Animator ParentObj; // find the Animator component in parent or enemy so we know which animation is being played.
    public float Damageintesity = 20; // the amount of damage we give
    void OnTriggerEnter(Collider col)
    {
        if (ParentObj )
        {
            if (col.tag == "Player")
            {
                // Contact hurts only while the owner is in an Attack1 or Attack2 tagged state.
                if (ParentObj.GetCurrentAnimatorStateInfo(0).IsTag("Attack1") || ParentObj.GetCurrentAnimatorStateInfo(0).IsTag("Attack2"))
                {
                    StartCoroutine(waitToReactiveAttack());
                    col.SendMessage("ApplyDamage", Damageintesity, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

    }

    IEnumerator waitToReactiveAttack()
    {
        // The collider stays off for half the owner's current state length, so one swing lands
        // once. A 1.2 second state gives 0.6 seconds.
        GetComponent<Collider>().enabled = false;

		if (ParentObj)
		{
			yield return new WaitForSeconds (ParentObj.GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).length / 2);
		} 
		else 
		{
			yield return new WaitForSeconds(0.5f);
		}
        GetComponent<Collider>().enabled = true;

    }
}
