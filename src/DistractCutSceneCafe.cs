/*
 * Plays a cafe cut-scene in which player controls and UI are hidden, and after five seconds game
 * time freezes while the tray prisoner turns round to walk and the camera's LerpCamera is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DistractCutSceneCafe : MonoBehaviour {
	public Transform cam;
	public Transform trayPrisoner;
	public ScriptManager mgr;
    // Use this for initialization
    void Start()
    {
		mgr.TogglePlayerThings(false);
		mgr.gameUIContainer.SetActive(false);
		StartCoroutine(Wait());
	}

	IEnumerator Wait(){
		yield return new WaitForSeconds(5);
		Time.timeScale = 0;
		trayPrisoner.Rotate(new Vector3(0,180,0));
		trayPrisoner.GetComponent<Animator>().SetBool("walk",true);
		cam.GetComponent<LerpCamera>().enabled = true;
		// This wait uses real time because scaled time is frozen here.
		yield return new WaitForSecondsRealtime(30);
		Time.timeScale=1;
		mgr.gameUIContainer.SetActive (true);
		mgr.TogglePlayerThings( true);
		Destroy(gameObject);
	}
}
