using UnityEngine;

/// <summary>
/// The menu scene's script; the game only tells it that the player comes back from a level.
/// </summary>
public class MainMenu : MonoBehaviour
{
    public static bool backFromGame;
}
