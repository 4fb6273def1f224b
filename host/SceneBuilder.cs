using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene in code, as the scene file holds it: objects, components, fields and
/// the buttons wired (persistent calls) to the scripts' public methods. UI positions and sizes are
/// canvas units (pixels from the screen centre); the canvas is scaled to world units.
/// </summary>
public static partial class Scene
{
    public static GameObject canvas, prefabs;
    public static GameController gc;
    public static SimplePopup popRate, popPrize, popOldBuyReward, popDaily, popShop, popError;
    public static PopupBuy popupBuy;
    public static PopupMixLock popupMixLock;
    public static OpenPacks openPacks;
    public static ParentGate parentGate;
    public static GameObject loading, home, options, gameMode, gameEasy, gameHard, gameMulti;
    public static MenuTTS menuTTS;
    public static readonly string[] packNames = { "pack01", "pack02", "pack03", "pack04", "pack05", "pack06" };
    public static readonly string[] packIds = { "objects", "food", "animals", "fun", "countries", "science" };
    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    /// <summary>Placeholder art: one blank sprite per name.</summary>
    public static Sprite Sprite(string name)
    {
        Sprite s;
        if (!sprites.TryGetValue(name, out s) || s == null) sprites[name] = s = new Sprite(name);
        return s;
    }

    public static List<Sprite> Sprites(string prefix, int count)
    {
        List<Sprite> list = new List<Sprite>();
        for (int i = 0; i < count; i++) list.Add(Sprite(prefix + i));
        return list;
    }

    /// <summary>A UI object under parent, at x,y with size w,h.</summary>
    public static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0, float w = 100, float h = 100, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        RectTransform rt = (RectTransform)go.transform;
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(w, h);
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>A text; with a key, a LocalizedText label that shows the key's word.</summary>
    public static Text Label(string name, GameObject parent, string text, float x = 0, float y = 0, bool localized = false)
    {
        GameObject go = Obj(name, parent, x, y, 400, 80);
        Text t = go.AddComponent<Text>();
        t.text = text;
        if (localized) go.AddComponent<LocalizedText>();
        return t;
    }

    public static Image Img(string name, GameObject parent, string sprite, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        Image img = Obj(name, parent, x, y, w, h).AddComponent<Image>();
        img.sprite = sprite != null ? Sprite(sprite) : null;
        return img;
    }

    /// <summary>A SimpleButton (or subclass) whose click calls target.method (with arg, if given),
    /// with a localized label child when a key is given.</summary>
    public static T Button<T>(string name, GameObject parent, float x, float y, Object target, string method, string labelKey = null, object arg = null, bool hasArg = false) where T : SimpleButton
    {
        GameObject go = Obj(name, parent, x, y, 300, 120);
        go.AddComponent<Image>().sprite = Sprite("btn_" + name);
        T b = go.AddComponent<T>();
        if (target != null)
        {
            if (hasArg || arg != null) b.onClick.AddPersistentCall(target, method, arg);
            else b.onClick.AddPersistentCall(target, method);
        }
        if (labelKey != null) Label("Label", go, labelKey, 0, 0, true);
        return b;
    }

    public static SimpleButton Button(string name, GameObject parent, float x, float y, Object target, string method, string labelKey = null)
    {
        return Button<SimpleButton>(name, parent, x, y, target, method, labelKey);
    }

    /// <summary>A Unity Toggle with its check mark as its graphic.</summary>
    public static Toggle Toggle(string name, GameObject parent, float x, float y, bool isOn)
    {
        GameObject go = Obj(name, parent, x, y, 80, 80);
        go.AddComponent<Image>().sprite = Sprite("toggle_bg");
        Toggle t = go.AddComponent<Toggle>();
        t.graphic = Img("Checkmark", go, "toggle_check").gameObject;
        t.graphic.SetActive(isOn);
        t.isOn = isOn;
        return t;
    }

    /// <summary>A full-screen object under the canvas, inactive unless said otherwise.</summary>
    public static GameObject Screen(string name, bool active = false)
    {
        return Obj(name, canvas, 0, 0, 1080, 1920, active);
    }
}
