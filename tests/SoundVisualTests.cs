using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Sound and music, visual components, spreadsheet text.</summary>
public class SoundVisualTests : GameTest
{
    const string Scroll = "Canvas/Home/PackScroll", Pack1 = Scroll + "/Content/Page1/pack01";

    public SoundVisualTests() { GameController.IS_MUTE = false; }

    static void Near(float expected, float actual) { Assert.InRange(actual, expected - 0.01f, expected + 0.01f); }

    static void SkipTutorials() { PlayerPrefs.SetInt("tutorialGameState", 1); }

    static int Plays(string name) { return Engine.log.FindAll(l => l.StartsWith("[Audio] play " + name)).Count; }

    /// <summary>Touches a doodle of the word the text at the path asks for.</summary>
    static void TouchWord(string path)
    {
        string word = Text(path).Substring(Text(path).IndexOf("x ") + 2);
        int lang = GameController.instance.Global.gameLanguage;
        foreach (DoodleObject d in Find("Doodles Container").GetComponentsInChildren<DoodleObject>())
            if (d._myCategory.localized_name[lang].ToUpper().Replace("*", "").Replace(".", "") == word)
            {
                Vector3 p = Camera.main.WorldToScreenPoint(d.transform.position);
                Engine.Touch(p.x, p.y);
                return;
            }
        Assert.Fail("no doodle for " + word);
    }

    [Fact]
    public void SoundsAndMusicFollowARound()
    {
        Launch(SkipTutorials, 6);
        BGM bgm = Get<BGM>("BGM");
        Assert.True(Logged("[Audio] play BGM_Home (loop)"));
        Near(0.7f, bgm.homeSource.volume);
        Assert.False(bgm.gameSource.isPlaying);
        Tap(Pack1);
        Assert.Equal(1, Plays("FS_Botao_Clique"));
        Wait(1);
        Tap("Canvas/GameMode/btnEasy");
        Wait(1);
        Near(0.7f, bgm.gameSource.volume);
        Assert.False(bgm.homeSource.isPlaying);
        TouchWord("Canvas/GameEasy/ObjToFind");
        Assert.True(Logged("[Audio] play FS_Acerto_"));
        Assert.True(Logged("[Audio] play FS_Pontos_Contagem_Durante_Jogo_Loop"));
        Wait(70);
        Assert.True(Find("Canvas/EndGameSingle").activeSelf);
        // The alert is asked for every frame of the last 5 s, but its unique id plays it once at a time.
        Assert.InRange(Plays("FS_Cronometro_Alerta"), 4, 6);
        Assert.True(Plays("FS_Relogio") == 1 && Plays("FS_Comemoracao_Simples") == 1 && Plays("FS_Moedas_Ganhas_Loop") == 1);
        Near(0.7f, bgm.homeSource.volume);
        Assert.False(bgm.gameSource.isPlaying);
    }

    [Fact]
    public void UniqueIdsAreFreedWhenTheirSoundEndsAndLoopsRunUntilStopped()
    {
        Launch();
        int ended = 0;
        SoundManager.PlaySound("FS_Erro_1", true, 1, 42, s => ended++);
        Assert.Null(SoundManager.PlaySound("FS_Erro_2", true, 1, 42));
        Wait(1.1f);
        Assert.Equal(1, ended);
        Sound b = SoundManager.PlaySound("FS_Erro_2", true, 1, 42);
        SoundManager.StopSound("FS_Erro_2", 7);
        Assert.NotNull(b.source);
        SoundManager.StopSound("FS_Erro_2");
        Assert.Null(b.source);
        Assert.NotNull(SoundManager.PlaySound("FS_Erro_3", true, 1, 42));
        Sound loop = SoundManager.PlaySound("FS_Moedas_Ganhas_Loop", true, true);
        Wait(5);
        Assert.True(loop.source.isPlaying);
        SoundManager.StopSound("FS_Moedas_Ganhas_Loop");
        Wait(0.1f);
        Assert.DoesNotContain(loop, SoundManager.sounds);
        Assert.Null(SoundManager.PlaySound("FS_Nothing"));
        Assert.True(Logged("Missing sound \"FS_Nothing\""));
    }

    [Fact]
    public void RandomNamesPickOneTrimmedOption()
    {
        Launch();
        HashSet<string> seen = new HashSet<string>();
        for (int i = 0; i < 40; i++) seen.Add(SoundManager.PlaySound("FS_Erro_[1; 2 ;3]").name);
        Assert.Equal(new HashSet<string> { "FS_Erro_1", "FS_Erro_2", "FS_Erro_3" }, seen);
        seen.Clear();
        for (int i = 0; i < 40; i++) seen.Add(SoundManager.PlaySound("FS_Acerto_[1;2]_var[1;2]").name);
        Assert.Equal(new HashSet<string> { "FS_Acerto_1_var1", "FS_Acerto_1_var2", "FS_Acerto_2_var1", "FS_Acerto_2_var2" }, seen);
        Assert.Null(SoundManager.PlaySound("FS_Erro_[1;4]_x"));
    }

    [Fact]
    public void TextCommandsParseNameOptionsSpacesAndBadVolumes()
    {
        Launch();
        BGM ext = Get<BGM>("BGM");
        Sound s = ext.CreateSound("FS_Usar Dinheiro , loop ,  volume( 0.5 ), int");
        Assert.Equal("FS_Usar Dinheiro", s.name);
        Assert.True(s.loop && s.interrupts);
        Assert.Equal(0.5f, s.volume);
        Assert.Equal(1f, ext.CreateSound("FS_Erro_1, volume(abc)").volume);
        Assert.Equal(1f, ext.CreateSound("FS_Erro_1, volume(1.5)").volume);
        Assert.Equal(0f, ext.CreateSound("FS_Erro_1, volume(-2)").volume);
        Assert.Equal(1f, ext.CreateSound("FS_Erro_1, volume(0.2~x)").volume);
        Assert.InRange(ext.CreateSound("FS_Erro_1, volume(0.2~0.6)").volume, 0.2f, 0.6f);
        Assert.Null(ext.CreateSound(" FS_Erro_1, loop"));
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE"); // a device whose dot groups thousands
        try { Assert.Equal(0.5f, ext.CreateSound("FS_Erro_1, volume(0.5)").volume); }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }

        Sound a = ext.CreateSound("FS_Erro_2, unique(a)");
        Assert.Null(ext.CreateSound("FS_Erro_3,unique( a )"));
        Sound b = ext.CreateSound("FS_Erro_2, unique(b)");
        Sound n = ext.CreateSound("FS_Erro_2, unique()");
        Assert.Null(ext.CreateSound("FS_Erro_2 ,unique()"));
        ext.SetVolume("FS_Erro_2, unique(b), volume(0.25)");
        ext.SetVolume("FS_Erro_2");
        Assert.Equal(0.25f, b.volume);
        Assert.Equal(1f, a.volume);
        ext.StopSound("FS_Erro_2, unique(a)");
        Assert.Null(a.source);
        Assert.NotNull(b.source);
        Assert.NotNull(ext.CreateSound("FS_Erro_3, unique(a)"));
        ext.StopSound("FS_Erro_2");
        Assert.Null(b.source);
        Assert.Null(n.source);
    }

    [Fact]
    public void UnregisterClipKeepsTheNameUntilItsLastUse()
    {
        Launch();
        AudioClip clip = new AudioClip("Test_Twice", 1);
        SoundManager.RegisterClip(clip);
        SoundManager.RegisterClip(clip);
        SoundManager.UnregisterClip(clip);
        Assert.NotNull(SoundManager.PlaySound("Test_Twice"));
        SoundManager.UnregisterClip(clip);
        Assert.Null(SoundManager.PlaySound("Test_Twice"));
        SoundManager.RegisterClip(clip);
        Assert.NotNull(SoundManager.PlaySound("Test_Twice"));
    }

    [Fact]
    public void MusicFadesToItsTargetAndTheMuteFadesOutAndBack()
    {
        Launch(null, 6);
        BGM bgm = Get<BGM>("BGM");
        bgm.SetState(BGM.State.End);
        Wait(0.3f);
        Near(0.7f - 0.3f / 0.8f, bgm.homeSource.volume);
        Near(0.3f / 0.8f, bgm.endSource.volume);
        Wait(0.3f);
        Assert.False(bgm.homeSource.isPlaying || bgm.gameSource.isPlaying);
        Near(0.7f, bgm.endSource.volume);
        bgm.SetState(BGM.State.Off);
        Wait(1);
        Assert.False(bgm.endSource.isPlaying || bgm.homeSource.isPlaying || bgm.gameSource.isPlaying);
        bgm.SetState(BGM.State.Home);
        Wait(1);
        // The mute fades the music out in 0.5 s, still playing, and reports muted until it is back.
        Tap("Canvas/Home/btnMute");
        Assert.True(GameController.IS_MUTE);
        Wait(0.2f);
        Assert.InRange(bgm.homeSource.volume, 0.05f, 0.6f);
        Wait(0.4f);
        Assert.True(bgm.homeSource.volume == 0 && bgm.homeSource.isPlaying);
        Tap("Canvas/Home/btnMute");
        Wait(0.2f);
        Assert.True(bgm.getMuteState);
        Wait(0.4f);
        Assert.False(bgm.getMuteState);
        Near(0.7f, bgm.homeSource.volume);
    }

    static void WaitFor(string path, float seconds)
    {
        for (int i = 0; i < seconds * 30 && !Find(path).activeInHierarchy; i++) Engine.Frame();
        Assert.True(Find(path).activeInHierarchy, path + " did not show");
    }

    [Fact]
    public void VisualComponentsWorkOnTheScene()
    {
        Launch(SkipTutorials, 6);
        // The home's buttons popped in; mix mode pops them out and cancel pops them back.
        SimpleButton options = Get<SimpleButton>("Canvas/Home/btnOptions");
        Assert.True(options.interactable && options.transform.localScale.x == 1);
        Tap("Canvas/Home/btnMix");
        Wait(0.5f);
        Assert.False(options.interactable || options.transform.localScale.x != 0);
        Tap("Canvas/Home/btnMixCancel");
        Wait(0.7f);
        Assert.True(options.interactable && options.transform.localScale.x == 1);

        // The coin counter sparkles: at most five particles at a time, each fading.
        sptParticle[] sparks = Find("Canvas/Home/coins_object/CoinSparkle").GetComponentsInChildren<sptParticle>();
        Assert.InRange(sparks.Length, 1, 5);
        Assert.All(sparks, p => Assert.InRange(p.GetComponent<Image>().color.a, 0f, 1f));

        // A round: the score feedback shows on a find and hides again.
        Tap(Pack1);
        Wait(1);
        Tap("Canvas/GameMode/btnEasy");
        Wait(1);
        CanvasGroup feedback = Get<CanvasGroup>("Canvas/GameEasy/FeedbackScore");
        Assert.Equal(0f, feedback.alpha);
        TouchWord("Canvas/GameEasy/ObjToFind");
        Wait(0.6f);
        Assert.Equal(1f, feedback.alpha);
        Wait(1.6f);
        Assert.Equal(0f, feedback.alpha);

        // The end screen: coins fly from the earned coins to the total, then the burst ends.
        WaitFor("Canvas/EndGameSingle", 70);
        Wait(2.3f);
        GameObject burst = Find("Canvas/EndGameSingle/CoinFeedback");
        Assert.NotEmpty(burst.GetComponentsInChildren<sptParticleT>());
        Wait(2.5f);
        Assert.False(burst.activeSelf);
    }

    [Fact]
    public void WinnersTrophyGlowTurnsAndBreathes()
    {
        Launch(null, 6);
        Tap(Pack1);
        Wait(1);
        Tap("Canvas/GameMode/btnMulti");
        Wait(1);
        Tap("Canvas/GameMulti/Lobby/btnP1");
        Tap("Canvas/GameMulti/Lobby/btnP2");
        Wait(5);
        TouchWord("Canvas/GameMulti/ObjToFindA");
        WaitFor("Canvas/EndGameMulti/TrophyA", 80);
        Assert.False(Find("Canvas/EndGameMulti/TrophyB").activeSelf);
        Transform glow = Find("Canvas/EndGameMulti/TrophyA/Glow").transform;
        float z = glow.eulerAngles.z, min = 9, max = 0;
        for (int i = 0; i < 90; i++, Engine.Frame()) { min = Mathf.Min(min, glow.localScale.x); max = Mathf.Max(max, glow.localScale.x); }
        Near(z + 3, glow.eulerAngles.z);
        Assert.InRange(min, 0.76f, 0.81f);
        Assert.InRange(max, 0.99f, 1.04f);
    }

    [Fact]
    public void ParticleFadesInOverHalfItsLifeAndOutOverTheOther()
    {
        Launch(null, 6);
        GameObject go = new GameObject("particle");
        Image img = go.AddComponent<Image>();
        go.transform.SetParent(Find("Canvas/Home/coins_object/CoinSparkle").transform);
        go.AddComponent<sptParticle>().OnSet(1.2f);
        List<float> a = new List<float>();
        for (int i = 0; i < 40; i++) { Engine.Frame(); a.Add(img.color.a); }
        int peak = a.IndexOf(System.Linq.Enumerable.Max(a));
        Assert.True(a[peak] > 0.99f && peak >= 17 && peak <= 19);
        Near(0.5f, a[peak / 2]);
        // From full the fade-out starts just under 1, is halfway after 0.3 s and clear at 0.6 s.
        Assert.InRange(a[peak + 1], 0.9f, 0.99f);
        Near(0.5f, a[peak + 9]);
        for (int i = peak + 1; i < 38; i++) Assert.True(a[i] <= a[i - 1]);
        Assert.Equal(0f, a[39]);
    }

    [Fact]
    public void CoinBurstFliesEachCoinToTheTarget()
    {
        Launch(null, 6);
        Tap("Canvas/Home/coins_object/btnStore");
        Wait(1);
        GameObject burst = Find("Canvas/PopupShop/bg/coinFeedback");
        Transform target = burst.GetComponent<SpriteParticleTarget>().target;
        burst.SetActive(true);
        Wait(0.35f);
        sptParticleT[] coins = burst.GetComponentsInChildren<sptParticleT>();
        Assert.Equal(4, coins.Length);
        Transform first = coins[0].transform;
        float before = Vector3.Distance(first.position, target.position);
        Wait(0.3f);
        Assert.InRange(Vector3.Distance(first.position, target.position), 0.1f, before);
        Wait(0.2f);
        Assert.True(first == null);
        Wait(1.2f);
        Assert.False(burst.activeSelf);
        // With no target, each coin just disappears after half a second.
        burst.GetComponent<SpriteParticleTarget>().target = null;
        burst.SetActive(true);
        Vector3 start = burst.GetComponentInChildren<sptParticleT>().transform.position;
        Wait(0.4f);
        Assert.Equal(start, burst.GetComponentsInChildren<sptParticleT>()[0].transform.position);
        Wait(0.2f);
        Assert.Equal(5, burst.GetComponentsInChildren<sptParticleT>().Length); // six made, the first gone
    }

    static float X(string path) { return ((RectTransform)Find(path).transform).anchoredPosition.x; }

    [Fact]
    public void SwipeTurnsThePanelOnAFlickSnapsBackOnASlowDragAndDampsPastTheEnds()
    {
        Launch(null, 6);
        Tap("Canvas/Home/btnOptions");
        Wait(1);
        const string info = "Canvas/Options/InfoMask/InfoContent";
        GameObject content = Find(info);
        // A slow drag under a third of the range snaps back; a flick (over 50 px a frame) turns the panel.
        Engine.Drag(content, -200);
        Assert.InRange(X(info), -170f, -160f);
        Wait(0.6f);
        Assert.Equal(0f, X(info));
        // Past the first panel each pixel takes 1% off the pull, so the content stops short of 100.
        Engine.Drag(content, 400);
        Assert.InRange(X(info), 90f, 100f);
        Wait(0.6f);
        Engine.Drag(content, -400);
        Wait(0.6f);
        Engine.Drag(content, -400);
        Wait(0.6f);
        Engine.Drag(content, -400);
        Assert.InRange(X(info), -2100f, -2090f);
        Wait(0.6f);
        Near(-2000f, X(info));
        Assert.True(Find("Canvas/Options/InfoDot3/On").activeSelf && !Find("Canvas/Options/InfoDot1/On").activeSelf);
        // Once a panel changed, the hint no longer plays; leaving resets to the first panel.
        Animator hint = Get<Animator>("Canvas/Options/InfoMask");
        int played = hint.fired.Count;
        Wait(6);
        Assert.Equal(played, hint.fired.Count);
        Tap("Canvas/Options/btnBack");
        Wait(1);
        Tap("Canvas/Home/btnOptions");
        Assert.Equal(0f, X(info));
        Assert.True(Find("Canvas/Options/InfoDot1/On").activeSelf);
        Wait(5.1f);
        Assert.Equal(played + 1, hint.fired.Count);
        // A flick to the middle panel while still pulled past the first one: the pull there is whole.
        Engine.Drag(content, 400);
        Engine.Drag(content, -360);
        Wait(0.6f);
        Engine.Drag(content, -200);
        Assert.InRange(X(info), -1168f, -1165f);
    }

    [Fact]
    public void PagedScrollLightsThePageOfItsPositionAndDragsPastAThresholdByDpi()
    {
        try
        {
            // At 420 dpi the threshold is 26 px: a drag in steps of 20 moves 100, not enough to stop the hint.
            Launch(null, 6);
            const string content = Scroll + "/Content";
            Animator hint = Get<Animator>(Scroll);
            Engine.Drag(Find(Scroll), -120);
            Assert.Equal(-100f, X(content));
            int played = hint.fired.Count;
            Wait(5);
            Assert.Equal(played + 1, hint.fired.Count);
            // A page is 2160 / 2 - 100 = 980 wide: page 1 to the right of -980, page 2 from there on.
            Transform dots = Find(Scroll + "/PageDots").transform;
            float[] xs = { 50, -979, -980, -5000 };
            for (int i = 0; i < xs.Length; i++)
            {
                ((RectTransform)Find(content).transform).anchoredPosition = new Vector2(xs[i], 0);
                Get<ScrollviewControl>(Scroll).OnContentMoved();
                Assert.True(dots.GetChild(i < 2 ? 0 : 1).GetChild(1).gameObject.activeSelf, "x " + xs[i]);
                Assert.False(dots.GetChild(i < 2 ? 1 : 0).GetChild(1).gameObject.activeSelf, "x " + xs[i]);
            }
            // At 120 dpi it stays 10 px: the same drag moves 120 and the hint stops.
            Launch(() => Screen.dpi = 120, 6);
            Assert.Equal(10, UnityEngine.EventSystems.EventSystem.current.pixelDragThreshold);
            hint = Get<Animator>(Scroll);
            Engine.Drag(Find(Scroll), -120);
            Assert.Equal(-120f, X(content));
            played = hint.fired.Count;
            Wait(6);
            Assert.Equal(played, hint.fired.Count);
        }
        finally { Screen.dpi = 420; }
    }

    [Fact]
    public void BackgroundGradientAnimatesAndTheCircleOpensOnItsTarget()
    {
        Launch(null, 6);
        BackgroundColor bg = Get<BackgroundColor>("Background");
        Mesh mesh = Find("BackgroundColor").GetComponent<MeshFilter>().mesh;
        bg.SetColor(Color.red);
        Wait(0.5f);
        Near(0.5f, mesh.colors[0].g);
        Wait(0.6f);
        Assert.Equal(Color.red, mesh.colors[3]);
        // Blended by hue, a quarter of the way from 0.9 to 0.1 goes the short way round, past red.
        bg.hsvLerp = true;
        bg.SetColor(Color.HSVToRGB(0.9f, 1, 1), true);
        bg.SetColor(Color.HSVToRGB(0.1f, 1, 1));
        Wait(0.25f);
        float hue, s, v;
        Color.RGBToHSV(mesh.colors[0], out hue, out s, out v);
        Assert.InRange(hue, 0.9f, 1f);
        bg.hsvLerp = false;
        bg.useColorB = true;
        Engine.Frame();
        Assert.Equal(25, mesh.vertices.Length);
        bg.SetColor(new Color(0, 0, 1), new Color(0, 1, 0), true);
        // The top and bottom corners lean to each colour by the screen's squareness: (1 - 1080 / 1920) / 2.
        Near(0.21875f, mesh.colors[0].g);
        Near(0.78125f, mesh.colors[3].g);

        BatTransition bat = Get<BatTransition>("Canvas/BatTransition");
        Transform pack = Find(Scroll + "/Content/Page1/pack02").transform;
        bat.SetTarget(pack);
        Assert.Equal(pack.position, bat.position.position);
        bat.Animate(true);
        Wait(0.25f);
        Assert.InRange(bat.progress, 0.3f, 0.7f);
        Assert.Contains("Canvas/BatTransition/Color", Host.Show());
        Near(-bat.position.anchoredPosition.x / 540, bat.batMaterial.GetFloat("_OffsetX"));
        Wait(0.3f);
        Assert.Equal(1f, bat.progress);
        bat.Animate(false);
        Wait(0.6f);
        Assert.Equal(0f, bat.progress);
        Assert.DoesNotContain("Canvas/BatTransition/Color", Host.Show());
        bat.SetTarget(null);
        Assert.Equal(Vector2.zero, bat.position.anchoredPosition);
    }

    [Fact]
    public void SpreadsheetReaderReadsTheGamesTables()
    {
        Launch(null, 6);
        List<List<string>> table = SpreadsheetReader.Read(Resources.Load<TextAsset>("localization").text, '\t');
        Assert.Equal(new[] { "key", "pt", "en", "es", "fr", "de", "it" }, table[0]);
        Assert.Equal("Italiano", table.Find(r => r[0] == "txt_language_names")[6]);
        List<List<string>> packs = SpreadsheetReader.Read(Resources.Load<TextAsset>("packs").text, '\t', true);
        Assert.Equal(7, packs.Count);
        Assert.Equal("pack", packs[0][0]);
        Assert.Equal("chair", packs[2][packs[1].IndexOf("cadeira")]);
        Assert.Equal(packs[0].FindAll(p => p == "pack01").Count, Find("Prefabs/pack01").GetComponent<PackBundle>()._assets.Count);
    }

    [Fact]
    public void SpreadsheetReaderQuotesTransposeAndPadding()
    {
        List<List<string>> t = SpreadsheetReader.Read("a,\"b,c\",\"say \"\"hi\"\"\"\r\n,x\n\"two\nlines\",y,", ',');
        Assert.Equal(new[] { "a", "b,c", "say \"\"hi\"\"" }, t[0]);
        Assert.Equal(new[] { "", "x" }, t[1]);
        Assert.Equal(new[] { "two\nlines", "y" }, t[2]);
        Assert.Equal(new[] { "p", "q" }, SpreadsheetReader.Read("\"p\",\"q\"", ',')[0]);
        Assert.Empty(SpreadsheetReader.Read("", ','));
        t = SpreadsheetReader.Read("a;b\nc;d;e\nf;g;h;i", ';', true);
        Assert.Equal(new[] { "a", "c", "f" }, t[0]);
        Assert.Equal(new[] { "b", "d", "g" }, t[1]);
        Assert.Equal(new[] { "", "e", "h" }, t[2]);
        Assert.Equal(new[] { "", "", "i" }, t[3]);
    }
}
