/*
 * Shows the weapon's loaded rounds and its ammo divided by bulletsPerClip as "x / y". Update picks
 * up the first WeaponBehavior found once one exists.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class RemainingBulletsText : MonoBehaviour {
	WeaponBehavior wb;
	private Text myText;
	
	void Start () {
		myText = GetComponent<Text>();
	}

	IEnumerator wait()
	{
		yield return new WaitForSeconds(0.2f);
		wb = GameObject.FindGameObjectWithTag("gun").GetComponent<WeaponBehavior>();
	}

	void Update () {
		
		if(wb)
		{
			myText.text = wb.bulletsLeft + " / " + (wb.ammo/wb.bulletsPerClip);
		}
		else if(!wb && FindObjectOfType<WeaponBehavior>())
		{
			wb = FindObjectOfType<WeaponBehavior>();
		}
	}
}
