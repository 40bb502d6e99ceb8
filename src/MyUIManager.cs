using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class MyUIManager : MonoBehaviour {

	//Objectives Panel
	public GameObject ObjectivePanel;
	//LevelFail Panel
	public GameObject LevelFailPanel;
	//LeveLComplete Panel
	public GameObject LevelCompletePanel;
	//Pause Panel
	public GameObject PausePanel;
	//InGameUI
	public GameObject InGameUI;
	//Objectives Text
	public Text ObjectiveText;
	//MiniMap object
	public GameObject MiniMap;
	//LoadingImageObject
	public GameObject LoadingImg;

	//GamePlay Manager
	private MyGamePlayManager GPM;
	//audio sources for the game
	private AudioSource[] GamePlayAudios;
	//List of audiosoures in the gameplay
	private List<AudioSource> tempAS;

	void Start () {
		GPM = FindObjectOfType<MyGamePlayManager>();

		StartCoroutine(wait());

	}

	IEnumerator wait()
	{
		// Freezes play behind the objective panel until OkBtnClicked restores timeScale to 1.
		yield return new WaitForSeconds(0.4f);
		Time.timeScale =0;
		MiniMap.SetActive(false);
	}

	public void OkBtnClicked()
	{
		Time.timeScale=1;
		InGameUI.SetActive(true);
		MiniMap.SetActive(true);
		ObjectivePanel.SetActive(false);
	}

	//on click of pause button
	public void PauseBtnClicked()
	{
		ConsoliAds.Instance.ShowInterstitial (3);
		StopnPlayAudio(false);
			// Only pauses from normal speed, so a press during PteroAttack's slow motion stops the
			// audio but leaves the game running.
			if (Time.timeScale == 1) {
				Time.timeScale = 0;
				MiniMap.SetActive (false);
				InGameUI.SetActive (false);
				PausePanel.SetActive (true);
			}
	}

	/// <summary>
	/// Playing restarts only the sources the last stop collected, so a stop must come first because
	/// tempAS is built there.
	/// </summary>
	void StopnPlayAudio (bool Active )
	{
		if (Active) {
			for (int i = 0; i < tempAS.Count; i++) {
				tempAS [i].Play ();
			}
		} else {
			tempAS = new List<AudioSource> ();
			GamePlayAudios = FindObjectsOfType<AudioSource>();
			for (int i = 0; i < GamePlayAudios.Length; i++) {
				if (GamePlayAudios [i].isPlaying) {
					tempAS.Add (GamePlayAudios [i]);
				}
			}

			for (int i = 0; i < tempAS.Count; i++) {
				tempAS [i].Stop ();
			}
		}
	}

	//on back to main menu btn is clicked
	public void BackToMM () {
        // Time.timeScale carries over into the loaded scene, so it has to be reset to 1 or that
        // scene starts frozen.
        Application.LoadLevel(0);
		Time.timeScale = 1;

	}

	//on restart btn is clicked
	public void RestartRetry () {

        Application.LoadLevel (Application.loadedLevel);
		Time.timeScale = 1;

	}

	//when the player quits the pause menu
	public void ResumeGame()
	{
		StopnPlayAudio(true);
		Time.timeScale = 1;
		MiniMap.SetActive(true);
		InGameUI.SetActive(true);
		PausePanel.SetActive(false);


	}

	//when the player completes a level
	public IEnumerator LevelComplete()
	{
		// Raises UnLockedLevels only past its saved value, so replaying an earlier level never
		// lowers it.
		if(PlayerPrefs.GetInt("LevelSelected",1) +1 > PlayerPrefs.GetInt("UnLockedLevels",1))
		{
			PlayerPrefs.SetInt("UnLockedLevels",PlayerPrefs.GetInt("LevelSelected",1)+1);
		}

		ConsoliAds.Instance.ShowInterstitial (4);
		StopnPlayAudio (false);
		GPM.allowTimer = false;
		InGameUI.SetActive(false);
		MiniMap.SetActive(false);
		// This wait is in scaled time, so at PteroAttack's slow motion of 0.15 it lasts about 6.7
		// real seconds.
		yield return new WaitForSeconds(1);
		Time.timeScale = 0;
		LevelCompletePanel.SetActive(true);
	}

	//when the player fails a level
	public IEnumerator LevelFailed()
	{
		ConsoliAds.Instance.ShowInterstitial (5);
		StopnPlayAudio (false);

		GPM.allowTimer = false;
		InGameUI.SetActive(false);
		MiniMap.SetActive(false);
		yield return new WaitForSeconds(1);
		Time.timeScale = 0;
		LevelFailPanel.SetActive(true);
	}

	//on next level btn clicked
	public void LoadNextLevel()
	{
		Time.timeScale = 1;
		LoadingImg.SetActive (true);
		ConsoliAds.Instance.ShowInterstitial (1);
		MainMenu.backFromGame = true;
		Application.LoadLevel(0);

	}

	IEnumerator waitForAds(){
		yield return new WaitForSeconds (3);
		Application.LoadLevel(1);
	}

}
