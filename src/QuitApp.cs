/*
 * Keeps a single persistent instance that opens an exit popup when Escape is released twice within
 * 0.3 seconds, pausing time and requesting an interstitial ad.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitApp : MonoBehaviour {
	private static QuitApp instance;
	private uint exitCount;
	public GameObject ExitPopup;

	[SerializeField]
	private int AdIndex = 1;
	void Start () {
		// Any duplicate created on a later scene load destroys itself.
		if( !instance)
		{
			instance = this;
			DontDestroyOnLoad( this);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyUp(KeyCode.Escape)) {
			
			exitCount++;
			
			// Only the first press starts the 0.3 second reset window, and later presses don't
			// extend it.
			if(!IsInvoking("disableDoubleClick")){
				
				Invoke("disableDoubleClick",.3f);
				
			}	
		}
		// ShowQuitPanel sets the count back to zero, so this fires once for each double press.
		if (exitCount == 2)
		{
			ShowQuitPanel ();this.CancelInvoke("disableDoubleClick");
            Time.timeScale = 0;
		}
	}

	/// <summary>
	/// Shows the quit panel.
	/// </summary>
	public	void ShowQuitPanel(){
		ExitPopup.SetActive(true);
		exitCount = 0;
		ConsoliAds.Instance.ShowInterstitial(AdIndex);
	}
	public	void ChangeToGamePlay(){
		Application.LoadLevel("GamePlay");
	}
	
	public	void ExitYes(){
		Application.Quit();
		
	}
	
	public	void ExitNo(){
        Time.timeScale = 1;
		ExitPopup.SetActive(false);
	}
	
	void  disableDoubleClick(){
		exitCount = 0;
	}
}
