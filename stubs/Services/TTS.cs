// Stand-in for the EasyTTS text-to-speech plugin (EasyTTSUtil): one made-up speech engine that prints what it would say, in which language.
using UnityEngine;

public static class EasyTTSUtil
{
    public const string EngineName = "Stand-in Speech";
    public const string EnginePkg = "com.example.tts";

    public static string language;
    public static string currentEnginePkg;

    public static void Initialize(string lang)
    {
        Initialize(lang, null);
    }

    public static void Initialize(string lang, string engine)
    {
        if (engine != null && engine != EnginePkg)
        {
            Debug.Log("[TTS] no engine " + engine + " on this device, using " + EnginePkg);
        }
        language = lang;
        currentEnginePkg = EnginePkg;
        Debug.Log("[TTS] init " + language + ", engine: " + currentEnginePkg);
    }

    public static void SpeechAdd(string text, float volume, float rate, float pitch)
    {
        if (currentEnginePkg == null)
        {
            Debug.Log("[TTS] not initialized, not spoken: " + text);
            return;
        }
        Debug.Log("[TTS] (" + language + ", engine: " + currentEnginePkg + ") say: " + text);
    }

    public static void StopSpeech()
    {
        Debug.Log("[TTS] stop");
    }

    public static string GetDefaultEngineName()
    {
        return EngineName;
    }

    public static string[] GetEngineNameArray()
    {
        return new string[] { EngineName };
    }

    public static string[] GetEnginePkgArray()
    {
        return new string[] { EnginePkg };
    }
}
