using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules of the game's classes written beside their callers.</summary>
public class ClassRulesTests : GameTest
{
    [Fact]
    public void LanguageManagerLooksUpWordsGivesAMissingKeyBackAndWrapsRound()
    {
        LanguageManager.Init();
        int was = LanguageManager.currentLanguageIndex, calls = 0;
        Action count = () => calls++;
        try
        {
            Assert.True(LanguageManager.GetWord(4, "txt_easy") == "Leicht" && LanguageManager.GetWord("de", "txt_easy") == "Leicht");
            Assert.True(LanguageManager.GetWord("txt_none") == "txt_none" && LanguageManager.GetWord(9, "txt_easy") == "txt_easy");
            LanguageManager.SetLanguage(-1);
            Assert.Equal("it", LanguageManager.currentLanguage);
            LanguageManager.RegisterLangChangeEvent(count);     // a language is set: runs at once
            LanguageManager.SetLanguage(6);
            Assert.Equal("Fácil", LanguageManager.GetWord("txt_easy"));
            LanguageManager.UnregisterLangChangeEvent(count);
            LanguageManager.SetLanguage(1);
            Assert.Equal(2, calls);
        }
        finally { LanguageManager.UnregisterLangChangeEvent(count); LanguageManager.SetLanguage(was); }
    }

    [Fact]
    public void ScoreManagerAddsAtOnceAndCountsTheTextUpToTheEnd()
    {
        Launch();
        Text a = Get<Text>("Canvas/Version_Text"), b = Get<Text>("Canvas/DebugLabel");
        ScoreManager.currScore = 100;
        GameController.instance.StartCoroutine(ScoreManager.onAddNumericScore(a, 1f, 50));
        GameController.instance.StartCoroutine(ScoreManager.onAddNumericScore(30, 5, b, 1f));
        Assert.Equal(150, ScoreManager.currScore);
        Wait(0.5f);
        int half = int.Parse(a.text);
        Assert.True(half > 100 && half < 150 && a.text.Length == 4);
        Wait(0.6f);
        Assert.True(a.text == "0150" && b.text == "0035");
        GameController.instance.StartCoroutine(ScoreManager.onRandomNumericScore(1, 9, 42, b, 0.5f));
        Wait(0.6f);
        Assert.True(b.text == "0042" && ScoreManager.currScore == 150);
    }

    [Fact]
    public void TweenEndsOnItsValuesAfterTheDelayAndDestroyingItCancels()
    {
        Launch();
        GameObject a = new GameObject("A"), b = new GameObject("B");
        bool finishedA = false, finishedB = false;
        NightTween.Create(a, 0.5f, NightTweenParams.New.Delay(0.5f).Ease(NightTween.EaseType.BackEaseOut)
            .Property(NTPropType.transformLocalScale, new Vector3(2, 2, 2)).Property(NTPropType.transformLocalPosition, new Vector3(1, 2, 3))
            .OnFinish(() => finishedA = true));
        GameObject tween = NightTween.Create(b, 1f, NightTweenParams.New.Property(NTPropType.transformLocalPosition, new Vector3(10, 0, 0)).OnFinish(() => finishedB = true));
        Wait(0.4f);
        Assert.Equal(Vector3.one, a.transform.localScale);      // still in its delay
        Assert.Equal(4f, b.transform.localPosition.x, 3);      // linear: 0.4 of the way
        UnityEngine.Object.Destroy(tween);                      // gone at the end of the frame
        Engine.Frame();
        float x = b.transform.localPosition.x;
        Wait(0.7f);
        Assert.True(finishedA && a.transform.localScale == new Vector3(2, 2, 2) && a.transform.localPosition == new Vector3(1, 2, 3));
        Assert.True(!finishedB && b.transform.localPosition.x == x && x < 5);
    }

    [Fact]
    public void CoinTotalsRoundTripEncryptedAndATamperedOneGivesZero()
    {
        foreach (int n in new[] { 0, 1, 250, -7, int.MaxValue })
            Assert.Equal(n, GameController.OnDecrypt(GameController.OnEncrypt(n)));
        Assert.Equal(unchecked((int)0xe40c292cu), UtilsEldabex.SafeHashCode(new byte[] { (byte)'a' })); // the same in every run
        byte[] bytes = Convert.FromBase64String(GameController.OnEncrypt(250));
        bytes[0] ^= 1;
        Assert.Equal(0, GameController.OnDecrypt(Convert.ToBase64String(bytes)));
        Assert.True(GameController.OnDecrypt("not base64!") == 0 && GameController.OnDecrypt("") == 0);
    }
}
