/*
 * Drives the in-game menus of a level scene: pause, resume, restart, next, home, and the
 * objective, success and fail panels. Each button handler plays the tap sound when the "Sound"
 * preference is 1, sets Time.timeScale, toggles panels, and may load a scene or show a ConsoliAds
 * interstitial. ShowLevelSuccess and ShowLevelFail are coroutines started from other code; they
 * stop the GamePlayManager timer, wait, and then show their panel.
 */
using UnityEngine;
using System.Collections;

public class UIManager : MonoBehaviour
{
    private AudioSource btnTap;

    public GameObject RedScreen, GameplayUI, PausePanel, LevelSuccessPanel, LevelFailPanel, MiniMap, loading, prisonerCounterText;

    /// <summary>
    /// Set to true in Start and cleared by the first success or fail panel, so at most one of
    /// interstitials 4 and 5 is shown per scene load.
    /// </summary>
    private bool canShowAd;

    public float RequiredTimeScale = 1, waitForLevelEnd = 2;


    // Use this for initialization
    void Start()
    {       
        canShowAd = true;
        Time.timeScale = RequiredTimeScale;


        btnTap = GameObject.Find("BtnTap").GetComponent<AudioSource>();

        if (MiniMap)
        {
            StartCoroutine(DisableMap());
        }
    }

    IEnumerator DisableMap()
    {
        // The map starts active and is hidden a moment later; ObjectiveOkBtnPressed turns it back
        // on.
        yield return new WaitForSeconds(0.05f);
        MiniMap.SetActive(false);
    }

    public void ObjectiveOkBtnPressed(GameObject sender)
    {
        // GetInt defaults to 0, so the tap sound plays only after "Sound" has been saved as 1.
        if (PlayerPrefs.GetInt("Sound") == 1) btnTap.Play();


        Time.timeScale = 1;

        sender.transform.parent.GetComponent<TweenColor>().PlayReverse();

        StartCoroutine(wait(sender));

        if (MiniMap) MiniMap.SetActive(true);

    }

    IEnumerator wait(GameObject sender)
    {

        // Every child of the objective panel is hidden at once; the panel itself is deactivated
        // one second later, after GameplayUI returns.
        for (int i = 0; i < sender.transform.parent.childCount; i++)
        {
            sender.transform.parent.GetChild(i).gameObject.SetActive(false);
        }

        yield return new WaitForSeconds(1);
        GameplayUI.SetActive(true);

        sender.transform.parent.gameObject.SetActive(false);
    }

    public void PauseBtnPressed()
    {
        if (PlayerPrefs.GetInt("Sound") == 1) btnTap.Play();


        // A time scale of 0 freezes physics and scaled timers until ResumeBtnPressed restores it
        // to 1.
        Time.timeScale = 0;

        PauseBtnsAnimation("Pause");

        GameplayUI.SetActive(false);

        ConsoliAds.Instance.ShowInterstitial(3);
    }

    void PauseBtnsAnimation(string Param)
    {
        if (Param == "Pause")
        {
            PausePanel.SetActive(true);
        }
        else
        {
            PausePanel.SetActive(false);
        }
    }

    public void ResumeBtnPressed()
    {
        if (PlayerPrefs.GetInt("Sound") == 1) btnTap.Play();


        Time.timeScale = 1;

        PauseBtnsAnimation("Reverse");
        GameplayUI.SetActive(true);
    }

    public void RestartBtnPressed()
    {

        if (PlayerPrefs.GetInt("Sound") == 1) btnTap.Play();


        // Time.timeScale is global and persists across scene loads, so it is reset to 1 before the
        // reload.
        Time.timeScale = 1;

        loading.SetActive(true);

        Application.LoadLevel(Application.loadedLevel);
    }

    public void NextBtnPressed()
    {
        ConsoliAds.Instance.ShowInterstitial(1);


        if (PlayerPrefs.GetInt("Sound") == 1) btnTap.Play();


        Time.timeScale = 1;
        MainMenu.backFromGame = true;
        loading.SetActive(true);

        Application.LoadLevel(0);
    }

    public void HomeBtnPressed()
    {

        if (PlayerPrefs.GetInt("Sound") == 1) btnTap.Play();


        Time.timeScale = 1;
        loading.SetActive(true);
        Application.LoadLevel(0);
    }



    public IEnumerator ShowLevelSuccess()
    {
        FindObjectOfType<GamePlayManager>().allowTimer = false;

        GameplayUI.SetActive(false);

        yield return new WaitForSeconds(waitForLevelEnd);

        // For example, LevelSelected 3 and UnLockedLevels 3 give 4 > 3, so level 4 is unlocked;
        // with UnLockedLevels 5, nothing changes.
        if (PlayerPrefs.GetInt("LevelSelected", 1) + 1 > PlayerPrefs.GetInt("UnLockedLevels", 1))
        {
            PlayerPrefs.SetInt("UnLockedLevels", (PlayerPrefs.GetInt("LevelSelected", 1) + 1));
        }

        LevelSuccessPanel.SetActive(true);
        if (canShowAd)
        {
            canShowAd = false;
            ConsoliAds.Instance.ShowInterstitial(4);
        }
    }

    public IEnumerator ShowLevelFail()
    {
        FindObjectOfType<GamePlayManager>().allowTimer = false;

        GameplayUI.SetActive(false);

        yield return new WaitForSeconds(waitForLevelEnd);


        LevelFailPanel.SetActive(true);
        if (canShowAd)
        {
            canShowAd = false;
            ConsoliAds.Instance.ShowInterstitial(5);
        }


    }

}
