/*
 * Shows a coin prize with a counting-up animation. The coins are credited only in OnClose, so
 * closing the popup is what pays the prize.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupPrize : SimplePopup
{
    public Text _coinsEarned;
    public Text _title;
    int prize;

    public override void OnShow(params object[] parm)
    {
        gameObject.SetActive(true);
        // Expects a boxed int amount and a title. An empty title falls back to a localized
        // thank-you key.
        prize = (int)parm[0];
        _title.text = parm[1].ToString();
        if (_title.text == string.Empty)
        {
            _title.GetComponent<LocalizedText>().SetKey("txt_prize_thank");
        }

        StopAllCoroutines();
        StartCoroutine(animateNumber(_coinsEarned, prize, 0.5f));
    }

    public override void OnClose()
    {
        CoinController.AddCoins(prize);
        gameObject.SetActive(false);
    }

    public static IEnumerator animateNumber(Text target, int total, float duration)
    {
        int current = 0;
        int start = current;
        // Counts from 0 toward total over duration seconds, one step per frame. The final write
        // sets the exact total, because the truncated lerp stops below it.
        for (float timer = 0; timer < duration; timer += Time.deltaTime)
        {
            float progress = timer / duration;
            current = (int)Mathf.Lerp(start, total, progress);
            target.text = "+ " + current.ToString();
            yield return null;
        }
        current = total;
        target.text = "+ " + current.ToString();
    }
}
