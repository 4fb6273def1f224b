using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class LocalizedTextDebug : LocalizedText
{
    private static LocalizedTextDebug instance = null;

    public float spacingMult;

    /// <summary>
    /// Units per second; each move is scaled by frame time.
    /// </summary>
    float moveSpeed = 100f;

    /// <summary>
    /// Each construction overwrites instance, so only the last-constructed label handles P and O;
    /// once that one is gone (or was never a live label), the next label to update takes over.
    /// </summary>
    public LocalizedTextDebug()
    {
        instance = this;
    }

    void Update()
    {
        if (instance == null)
        {
            instance = this;
        }
        // Only one label reads the language keys, so a single press changes the language once
        // rather than once per label.
        if (instance == this)
        {
            if (Input.GetKeyDown(KeyCode.P))
            {
                LanguageManager.SetLanguage(LanguageManager.currentLanguageIndex + 1);
            }
            if (Input.GetKeyDown(KeyCode.O))
            {
                LanguageManager.SetLanguage(LanguageManager.currentLanguageIndex - 1);
            }
        }

        if (Input.GetKey(KeyCode.UpArrow))
        {
            gameObject.GetComponent<RectTransform>().anchoredPosition += Vector2.up * Time.deltaTime * moveSpeed;
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            gameObject.GetComponent<RectTransform>().anchoredPosition += Vector2.down * Time.deltaTime * moveSpeed;
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            gameObject.GetComponent<RectTransform>().anchoredPosition += Vector2.left * Time.deltaTime * moveSpeed;
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            gameObject.GetComponent<RectTransform>().anchoredPosition += Vector2.right * Time.deltaTime * moveSpeed;
        }
        // With spacingMult 0.5 this moves 50 units per second; a negative value reverses U and I.
        if (Input.GetKey(KeyCode.U))
        {
            gameObject.GetComponent<RectTransform>().anchoredPosition += Vector2.left * Time.deltaTime * moveSpeed * spacingMult;
        }
        if (Input.GetKey(KeyCode.I))
        {
            gameObject.GetComponent<RectTransform>().anchoredPosition += Vector2.right * Time.deltaTime * moveSpeed * spacingMult;
        }

    }
}
