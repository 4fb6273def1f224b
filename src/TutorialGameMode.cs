/*
 * Shows the game mode tutorial once, hiding it first and recording a PlayerPrefs flag that blocks
 * later showings.
 */
using UnityEngine;

public class TutorialGameMode : MonoBehaviour
{
    public void OnShow()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }

        if (PlayerPrefs.GetInt("tutorialGameModeState", 0) == 1)
        {
            return;
        }

        gameObject.SetActive(true);

        PlayerPrefs.SetInt("tutorialGameModeState", 1);
    }
}
