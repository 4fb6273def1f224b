/*
 * Keeps the coin balance in a static field, loaded once by Init from the encrypted totalCoins
 * preference or the start amount, and saved encrypted after every change. Spending raises the text
 * and game events while earning raises only the text event, and animateNumber counts a label
 * toward the balance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinController : MonoBehaviour
{
    public static int MY_COINS = 0;

    private static UnityEngine.Events.UnityEvent coinTextEvent = new UnityEngine.Events.UnityEvent();
    private static UnityEngine.Events.UnityEvent coinGameEvent = new UnityEngine.Events.UnityEvent();

    // Use this for initialization
    public static void Init()
    {
        MY_COINS = AppPrefs.HasKey("totalCoins") ? GameController.OnDecrypt(AppPrefs.GetString("totalCoins", string.Empty)) : GameController.instance.Global.StartCoins;
    }

    public static void RemoveCoins(int qtt)
    {
        MY_COINS -= qtt;

        // Spending more than is held leaves the balance at 0 rather than negative.
        if (MY_COINS <= 0)
        {
            MY_COINS = 0;
        }

        AppPrefs.SetString("totalCoins", GameController.OnEncrypt(MY_COINS));
        AppPrefs.Save();
        coinTextEvent.Invoke();
        coinGameEvent.Invoke();
    }

    public static void AddCoins(int qtt)
    {

        MY_COINS += qtt;

        AppPrefs.SetString("totalCoins", GameController.OnEncrypt(MY_COINS));
        AppPrefs.Save();

            // Reported on every addition that leaves the total at 99999 or more, not just the
            // first.
            if(MY_COINS >= 99999)
        {
            GameCenterController.onReportAchievement("YOUR_ACHIEVEMENT_ID");
        }

        coinTextEvent.Invoke();

    }

    public static bool hasEnoughCoins(int valueToCompare)
    {
        if (MY_COINS >= valueToCompare)
        {
            return true;
        }
        
        return false;
    }

    public static void registerTextEvent (UnityEngine.Events.UnityAction newEvent){
        coinTextEvent.AddListener(newEvent);
    }

    public static void unregisterTextEvent (UnityEngine.Events.UnityAction oldEvent){
        coinTextEvent.RemoveListener(oldEvent);
    }

    public static void registerGameEvent(UnityEngine.Events.UnityAction newEvent)
    {
        coinGameEvent.AddListener(newEvent);
    }

    public static void unregisterGameEvent(UnityEngine.Events.UnityAction oldEvent)
    {
        coinGameEvent.RemoveListener(oldEvent);
    }

    public static IEnumerator animateNumber(UnityEngine.UI.Text target, float duration)
    {
        // The label must hold a plain integer; int.Parse throws FormatException otherwise.
        int current = int.Parse(target.text);
        int start = current;
        for (float timer = 0; timer < duration; timer += Time.deltaTime)
        {
            float progress = timer / duration;
            // With text 100, a balance of 300 and duration 1, the label reads 200 halfway; a
            // duration of 0 skips the loop and jumps to the balance.
            current = (int)Mathf.Lerp(start, MY_COINS, progress);
           target.text = "" + current;
            yield return null;
        }
        current = MY_COINS;
       target.text = "" + current;
    }

}
