/*
 * Holds pack images and a sprite, and OnShow reads the home tutorial flag and returns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialHome : MonoBehaviour
{
    public List<Image> packs;
    public Sprite _img;

    public void OnShow()
    {
        if (PlayerPrefs.GetInt("tutorialHomeState", 0) == 1)
        {            
            return;
        }
    }
}
