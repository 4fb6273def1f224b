/*
 * Shows the buy tutorial only the first time, hiding it first and storing a PlayerPrefs flag that
 * keeps it hidden on later calls.
 */
using UnityEngine;

public class TutorialBuy : MonoBehaviour
{
    public void OnShow()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }

        if (PlayerPrefs.GetInt("tutorialBuyState", 0) == 1)
        {
            return;
        }

        gameObject.SetActive(true);

        PlayerPrefs.SetInt("tutorialBuyState", 1);
    }
}
