/*
 * Fires a named trigger on the Animator attached to this object.
 */
using UnityEngine;

public class ChangeAnimationState : MonoBehaviour {
	public void ChangeTrigger(string triggerName)
	{
		GetComponent<Animator>().SetTrigger(triggerName);
	}
}
