using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public static partial class Scene
{
    static readonly string[] soundNames = {
        "FS_Acerto_1", "FS_Acerto_2", "FS_Acerto_3", "FS_Acerto_1_var1", "FS_Acerto_1_var2", "FS_Acerto_2_var1", "FS_Acerto_2_var2",
        "FS_Acerto_3_var1", "FS_Acerto_3_var2", "FS_Botao_Clique", "FS_Botao_Voltar", "FS_Comemoracao_PvP", "FS_Comemoracao_Simples",
        "FS_Cronometro_Alerta", "FS_Dica_1", "FS_Erro_1", "FS_Erro_2", "FS_Erro_3", "FS_Moedas_Ganhas_Loop",
        "FS_Pontos_Contagem_Durante_Jogo_Loop", "FS_Pontuacao_Total_Loop", "FS_Relogio", "FS_Usar Dinheiro", "FS_Vinheta_Comemoracao" };

    /// <summary>Builds the whole scene; Engine.Load then wakes it.</summary>
    public static void Build()
    {
        gc = new GameObject("GameController").AddComponent<GameController>(); // wakes first: the language for the loading logo
        GameObject cam = new GameObject("Main Camera");
        cam.transform.position = new Vector3(0, 0, -10);
        Camera.main = cam.AddComponent<Camera>();
        Camera.main.orthographicSize = 9.6f;
        GameObject background = new GameObject("Background");
        background.AddComponent<BackgroundColor>().material = new Material("Gradient");

        GameObject events = new GameObject("EventSystem");
        events.AddComponent<EventSystem>();
        events.AddComponent<DragThresholdUtil>();
        new GameObject("AndroidBackButton").AddComponent<AndroidBackButton>();

        GameObject sound = new GameObject("SoundManager");
        sound.AddComponent<AudioListener>();
        List<AudioClip> clips = new List<AudioClip>();
        foreach (string n in soundNames) clips.Add(new AudioClip(n, n.EndsWith("Loop") ? 2f : 1f));
        sound.AddComponent<SoundManager>().defaultClips = clips.ToArray();

        GameObject music = new GameObject("BGM");
        BGM bgm = music.AddComponent<BGM>();
        bgm.homeSource = new GameObject("Home").AddComponent<AudioSource>();
        bgm.gameSource = new GameObject("Game").AddComponent<AudioSource>();
        bgm.endSource = new GameObject("End").AddComponent<AudioSource>();
        foreach (AudioSource s in new[] { bgm.homeSource, bgm.gameSource, bgm.endSource }) { s.loop = true; s.transform.SetParent(music.transform); }
        bgm.homeBgm = new AudioClip("BGM_Home", 60);
        bgm.gameBgm = new AudioClip("BGM_Game", 60);
        bgm.endBgm = new AudioClip("BGM_End", 60);

        new GameObject("InAppHandler").AddComponent<InAppHandler>();
        new GameObject("PushController").AddComponent<PushController>();

        HomePacks homePacks = new GameObject("HomePacks").AddComponent<HomePacks>();
        for (int i = 0; i < packNames.Length; i++)
            homePacks._HomePackOrder.Add(new PacksOrder { name = packIds[i], packName = packNames[i], packImage = Sprite("icon_" + packNames[i]), packImageStore = Sprite("store_" + packNames[i]) });

        canvas = new GameObject("Canvas");
        canvas.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1080, 1920);
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        BuildPacks();

        loading = Screen("Loading", true);
        LoadingScreen loadingScreen = loading.AddComponent<LoadingScreen>();
        loadingScreen._myLogo = Img("Logo", loading, null, 0, 300, 600, 600);
        loadingScreen._logoImages = Sprites("logo_", 6);
        Label("Text", loading, "txt_loading", 0, -300, true);

        BuildPopups();
        BuildHome();
        BuildOptions();
        BuildGameMode();
        BuildGames();
        RaisePopups();

        Label("Version_Text", canvas, "", 400, -920);
        Label("DebugLabel", canvas, "txt_language_names", -400, -920).gameObject.AddComponent<LocalizedTextDebug>();
        BuildTransition();

        gc.Global.StartCoins = 100;
        gc.Global.CoinsMultiplier = 0.1f;
        gc.Global.coinsToEarnRate = 200;
        gc.loadingScreen = loading; gc.homeScreen = home; gc.optionScreen = options; gc.gameMode = gameMode;
        gc.gameSingleEasy = gameEasy; gc.gameSingleHard = gameHard; gc.gameMultiplayer = gameMulti;
        gc._popRate = popRate; gc._popPrizePush = popPrize; gc._popOldBuyReward = popOldBuyReward;
        gc._popupDailyReward = popDaily; gc._popupShop = popShop; gc._popupError = popError;
        gc.pGate = parentGate;
        gc.MenuTTS = menuTTS.gameObject;
    }

    /// <summary>The pack prefabs pack01..pack06, from the pack-contents table, for Resources.Load.</summary>
    static void BuildPacks()
    {
        Dictionary<string, PackBundle> bundles = new Dictionary<string, PackBundle>();
        List<List<string>> rows = SpreadsheetReader.Read(Resources.Load<TextAsset>("packs").text, '\t');
        for (int r = 1; r < rows.Count; r++)
        {
            if (rows[r].Count < 7) continue;
            string pack = rows[r][0];
            if (!bundles.ContainsKey(pack))
            {
                GameObject go = new GameObject(pack);
                go.transform.SetParent(prefabs.transform);
                bundles[pack] = go.AddComponent<PackBundle>();
                Engine.RegisterResource(pack + "/" + pack, go);
            }
            bundles[pack]._assets.Add(new AssetCategory { localized_name = rows[r].GetRange(1, 6), img = Sprite(rows[r][1].TrimEnd('*')) });
        }
    }

    /// <summary>The circle transition between screens, closed until something animates it.</summary>
    static void BuildTransition()
    {
        GameObject go = Obj("BatTransition", canvas, 0, 0, 1080, 1920);
        BatTransition bat = go.AddComponent<BatTransition>();
        bat.canvas = (RectTransform)canvas.transform;
        bat.colorImage = Img("Color", go, null, 0, 0, 1080, 1920);
        bat.colorImage.gameObject.SetActive(false);
        bat.batMaterial = new Material("Bat");
        bat.position = (RectTransform)Obj("Position", go).transform;
        bat.curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        bat.softness = 0.1f;
        bat.animationSpeed = 2;
    }
}
