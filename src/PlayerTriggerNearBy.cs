/*
 * Lives on a child trigger of an enemy and reacts when the player enters it. With canPoint off,
 * the parent FightingScript attacks at once; otherwise the enemy points for six seconds first.
 * Leaving before then cancels the wait and restores the idle pose.
 */
using UnityEngine;
using System.Collections;

public class PlayerTriggerNearBy : MonoBehaviour {

	FightingScript eController;
	IEnumerator myCoroutine;
	public bool canPoint = true;
	void Start () {
		eController = transform.parent.GetComponent<FightingScript>();

	}

	void OnTriggerEnter (Collider other)
	{
		if (other.CompareTag("Player") && eController.startAttack == false) {
			print("agya");

			if (!canPoint)
			{
				eController.startAttack = true;
			}
			else
			{
				StartPointing();
			}
		}
	}

	void StartPointing()
	{
		eController.GetComponent<Animator>().SetBool(eController.animName, false);
		eController.GetComponent<Animator>().SetBool("point_out", true);
		// Kept so OnTriggerExit can stop this coroutine.
		myCoroutine = WaitBeforeAttack();
		StartCoroutine(myCoroutine);
	}

	IEnumerator WaitBeforeAttack()
	{
		yield return new WaitForSeconds(6);
		eController.GetComponent<Animator>().SetBool("point_out", false);
		eController.startAttack = true;
	}

	void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Player") && eController.startAttack == false && canPoint) {
			if (myCoroutine != null)
			{
				StopCoroutine(myCoroutine);
			}
			eController.GetComponent<Animator>().SetBool("point_out", false);
			eController.GetComponent<Animator>().SetBool(eController.animName, true);
		}

	}

}
