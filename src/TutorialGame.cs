/*
 * Shows the game tutorial only once and returns true only on the call that shows it, using a
 * PlayerPrefs flag.
 */
using UnityEngine;

public class TutorialGame : MonoBehaviour
{
    public bool OnShow()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }

        if (PlayerPrefs.GetInt("tutorialGameState", 0) == 1)
        {
            return false;
        }

        gameObject.SetActive(true);

        PlayerPrefs.SetInt("tutorialGameState", 1);

        return true;
    }
}
