using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the prison level's state on the GameManager object: the level being played, the task
/// points in order and the kills that show the arrow.
/// </summary>
public class ScriptManager : MonoBehaviour
{
    public int level;
    public GameObject gameUIContainer;
    // Player objects hidden during cutscenes, such as the controls and the joystick.
    public GameObject[] playerThings;
    public List<Transform> destinations = new List<Transform>();
    public int killCount;
    public int totalKillCount;

    void Awake()
    {
        level = PlayerPrefs.GetInt("LevelSelected", 1);
    }

    public void LevelComplete()
    {
        StartCoroutine(FindObjectOfType<UIManager>().ShowLevelSuccess());
    }

    public void TogglePlayerThings(bool show)
    {
        foreach (GameObject g in playerThings)
        {
            g.SetActive(show);
        }
    }
}
