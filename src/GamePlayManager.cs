/*
 * Runs the flow of a level. Awake sets the shared HealthScript.EnemyCount from the scene name. It
 * then types out the objective, either at once or after the cut scene ends, and the cut-scene path
 * freezes Time.timeScale. Typing waits in real time through CoroutineUtil, so it keeps going while
 * the game is paused. Update hides the cursor and, when allowed, counts down a clock that shows
 * the fail screen once it drops below one second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class GamePlayManager : MonoBehaviour
{
    GameObject StartPoint;
    GameObject EndPoint;
    public GameObject OkBtn;

    public string ObjectiveTexts;
    public Text Objective;
    UIManager UIM;

    public GameObject CutSceneParent;
    public bool isCutSceneOnStart = false;

    public GameObject[] ObjectsToEnable;

    [Header("For Cut Scene")]
    public float waitTime = 5;


    [Space(10)]
    //for clock
    public Text timerText;
    public float Level_clockTime;
    public bool allowTimer;



    void Awake()
    {
        AssignLevelEnemies();
        UIM = FindObjectOfType<UIManager>();
        if (isCutSceneOnStart)
        {
            StartCoroutine(waitForCutScene());
        }
        else
        {
            StartCoroutine(writeText(Objective, ObjectiveTexts, 0.035f));
        }
    }

    void AssignLevelEnemies()
    {
        // An unlisted scene leaves EnemyCount at whatever static value it already held.
        switch (Application.loadedLevelName)
        {
            case "Level1":
                HealthScript.EnemyCount = 3;
                break;
            case "Level2":
                HealthScript.EnemyCount = 1;
                break;
            case "Level3":
                HealthScript.EnemyCount = 5;
                break;
            case "Level4":
                HealthScript.EnemyCount = 7;
                break;
            case "Level5":
                HealthScript.EnemyCount = 12;
                break;
            default:
                break;
        }
    }

    IEnumerator waitForCutScene()
    {
        yield return new WaitForSeconds(waitTime);
        foreach (GameObject g in ObjectsToEnable)
        {
            g.SetActive(true);
        }
        CutSceneParent.SetActive(false);
        StartCoroutine(writeText(Objective, ObjectiveTexts, 0.035f));
        // Freezes gameplay while the objective is typed; writeText keeps running because it waits
        // on real seconds.
        Time.timeScale = 0;
    }
    IEnumerator writeText(Text obj , string text , float speed) {
        string gradualText= string.Empty ;
        obj.text = "_";
        // Shows one more character every speed seconds; a 40-character objective at 0.035 takes
        // about 1.4 s.
        for ( int i = 0; i <= text.Length - 1 ; i ++  ) {
            gradualText       += text[i];
            obj.text           = gradualText + string.Empty ;
            yield return StartCoroutine( CoroutineUtil.WaitForRealSeconds( speed ) );
            // After the last character the OK button appears and the AudioSource on the text
            // object is stopped.
            if ( i == text.Length - 1 ) {
                OkBtn.SetActive(true);
                obj.GetComponent<AudioSource>().Stop();
            }
        }
        obj.text = text;
    }


    // Use this for initialization
    void Start()
    {
        StartPoint = GameObject.Find("StartPoint");

    }

    // Update is called once per frame
    void Update()
    {
        Cursor.visible = false;

        if (allowTimer)
        {
            LevelTimer();

            // Clearing allowTimer afterwards makes sure the fail coroutine starts only once.
            if (Level_clockTime < 1)
            {

                StartCoroutine(UIM.ShowLevelFail());
                allowTimer = false;
            }
        }

    }

    public void LevelTimer()
    {
        // The clock is only decremented while positive.
        if (Level_clockTime > 0)
        {
            Level_clockTime -= Time.deltaTime;
        }

        // The cast binds before % and /, so 125.7 becomes 125 and is shown as 02:05.
        int myseconds = (int)Level_clockTime % 60;
        int minutes = (int)Level_clockTime / 60;

        timerText.text = minutes.ToString("00") + ":" + myseconds.ToString("00");
    }

    //Creating my own custom yield return since Time.timeScale effects the normal yield return timings
    public static class CoroutineUtil
    {
        /// <summary>
        /// Yields a frame at a time until the real-time clock passes start + time; with time at 0
        /// or less it finishes without yielding.
        /// </summary>
        public static IEnumerator WaitForRealSeconds(float time)
        {
            float start = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < start + time)
            {
                yield return null;
            }
        }
    }
}
