/*
 * Sets up the selected level and tracks its countdown. Start reads the saved level, takes that
 * level's start and end points, then runs setLevelTasks, which places the player, picks a weapon
 * and sets the clock, enemy count and objective text. Update counts the clock down, either as a
 * timer text or as the hunger bar, and starts a fade and reload when less than a second is left.
 * Enemy scripts lower LevelEnemies and show EndPoint once it reaches zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using ControlFreak2;

public class MyGamePlayManager : MonoBehaviour {

	//the current level
	private int CurrentLevel;
	public Sprite Arrow;
	public Sprite Knife;
	public TouchButtonSpriteAnimator HitBtn;

	//fps controller
	public GameObject Player;
	//transform of the start point and end point
	private Transform StartPoint;
	[HideInInspector]
	public Transform EndPoint;
	//the bulletpanel to activate or deactivate it
	public GameObject bulletsPanel;
	//the number of enemies to destroy
	public int LevelEnemies;
	//weapons to select depends on the level
	public PlayerWeapons WeaponsScript;
	//all the level here we active and deactive them corresponded to their levels
	public GameObject[] Levels;
	//the UIManager
	private MyUIManager UIM;
	// fade and loading level
	public GameObject levelLoadFadeObj;
	//objectives completing bool
	private bool canShowObjective;
	//the ok btn
	public GameObject ObjectiveOkBtn;

	// the clock activation
	public bool allowTimer = true;
	//the level clock timer
	public float Level_clockTime;
	//the timer UI text
	public Text TimerText;

	//the bar activation
	private bool allowHungerBar;
	//the hungerbar
	public Slider HungerBar;
	public Slider HealthBar;

	void Start () {
		CurrentLevel = PlayerPrefs.GetInt("LevelSelected", 7);
		print("level Num "+CurrentLevel);
		UIM = FindObjectOfType<MyUIManager>();
		// Level numbers start at 7, so level 9 uses Levels[2]; its child 0 is the start point and
		// child 1 is the end point.
		StartPoint = Levels[CurrentLevel-7].transform.GetChild (0).transform;
		EndPoint = Levels[CurrentLevel-7].transform.GetChild (1).transform;
		// This must run after StartPoint is set, because setLevelTasks moves the player onto it.
		setLevelTasks();
		EndPoint.gameObject.SetActive(false);
		Levels[CurrentLevel-7].SetActive(true);
		EndPoint.GetChild (1).gameObject.SetActive(true);
	}

	void setLevelObjective(string LevelObjectives)
	{
		StartCoroutine(writeText(UIM.ObjectiveText, LevelObjectives, .05f));
	}

	public void LevelTimer()
	{
		if(Level_clockTime>0)
		{
			Level_clockTime-= Time.deltaTime;
		}
		// The cast applies before % and /, so 89.7 seconds becomes 89 and shows as "1 : 29".
		int dispsec = (int) Level_clockTime%60;
		int dispmin = (int) Level_clockTime/60;
		TimerText.text = dispmin +" : "+dispsec;
	}

	/// <summary>
	/// This spends the same Level_clockTime as LevelTimer, so the hunger bar drains from the
	/// level's time limit.
	/// </summary>
	public void HungerTimer()
	{
		if(Level_clockTime>0)
		{
			Level_clockTime-= Time.deltaTime;
		}
		HungerBar.value = Level_clockTime;
	}

	void Update()
	{
		if(allowTimer)
		{
			LevelTimer();

			if(Level_clockTime<1f)
			{
				// The flag is cleared right after this, so the fade and reload start only once.
				GameObject temp =  (GameObject) Instantiate ( levelLoadFadeObj );
				temp.GetComponent<LevelLoadFade>().FadeAndLoadLevel ( Color.black, 2.0f , false, true );
				allowTimer = false;
			}
		}
		else if(allowHungerBar)
		{
			HungerTimer();
			
			if(Level_clockTime<1f)
			{
				GameObject temp =  (GameObject) Instantiate ( levelLoadFadeObj );
				temp.GetComponent<LevelLoadFade>().FadeAndLoadLevel ( Color.black, 2.0f , false, true );
				allowHungerBar = false;
			}
		}
	}

	/// <summary>
	/// The objective is typed one character at a time, and the OK button becomes clickable only
	/// after the last character is shown.
	/// </summary>
	IEnumerator writeText(Text obj, string text, float speed)
	{
		string gradualText = string.Empty;
		obj.text = "_";

		for (int i = 0; i < text.Length; i++)
		{
			gradualText += text[i];
			obj.text = gradualText + string.Empty;

			// MyUIManager sets Time.timeScale to 0 shortly after start, so the wait uses real
			// time, which keeps the typing going while the game is paused.
			yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(speed));

			if(i== text.Length-1)
			{
				ObjectiveOkBtn.GetComponent<UnityEngine.UI.Button>().interactable = true;
			}
		}
		obj.text = text;
	}

	public static class CoroutineUtil
	{
		public static IEnumerator WaitForRealSeconds(float time)
		{
			// Time.realtimeSinceStartup is not affected by timeScale, unlike WaitForSeconds.
			float start = Time.realtimeSinceStartup;
			while (Time.realtimeSinceStartup < start + time)
			{
				yield return null;
			}
		}
	}
	
	void setLevelTasks()
	{
		switch(CurrentLevel)
		{
		// Only level 7 uses the hunger bar instead of the timer, and it shows the arrow sprite on
		// the hit button.
		case 7:
                HungerBar.gameObject.SetActive(true);
                HealthBar.gameObject.SetActive(false);
                HitBtn.SetSprite(Arrow);
				allowTimer = false;
				allowHungerBar = true;
				Player.transform.position = StartPoint.position;
				Player.transform.rotation = StartPoint.rotation;
				StartCoroutine(WeaponsScript.SelectWeapon(8,false,false));
				Level_clockTime = 180;
				LevelEnemies = 4;
				setLevelObjective("You are going out of food, hunt Deers to get some food.");
				canShowObjective = true;
			break;
		case 8:
				Player.transform.position = StartPoint.position;
				Player.transform.rotation = StartPoint.rotation;
				StartCoroutine(WeaponsScript.SelectWeapon(3,false,false));
				Level_clockTime = 150;
				LevelEnemies = 3;
				setLevelObjective("Bears are attacking your shelter, kill them all to survive.");
				canShowObjective = true;
			break;
		case 9:
				Player.transform.position = StartPoint.position;
				Player.transform.rotation = StartPoint.rotation;
                // Level 9 changes to the knife sprite and hides the bullets panel.
                HitBtn.SetSprite(Knife);
                StartCoroutine(WeaponsScript.SelectWeapon(1,false,false));
				bulletsPanel.SetActive(false);
				Level_clockTime = 90;
				LevelEnemies = 1;
				setLevelObjective("You need to cross the river in order to get to the Extraction Point. Beware of the Crocodiles");
				canShowObjective = true;
			break;
		case 10:
				Player.transform.position = StartPoint.position;
				Player.transform.rotation = StartPoint.rotation;
				StartCoroutine(WeaponsScript.SelectWeapon(3,false,false));
				Level_clockTime = 100;
				LevelEnemies = 2;
				setLevelObjective("be careful! wild lions on the way, survive and kill.");
				canShowObjective = true;
			break;
		default:
			break;
		}

		if(canShowObjective)
		{
			UIM.ObjectivePanel.SetActive(true);
		}
		// Levels other than 7 keep whatever allowTimer was set to, which defaults to true.
		if(allowTimer)
		{
			TimerText.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			HungerBar.gameObject.SetActive(true);
		}
	}
}
