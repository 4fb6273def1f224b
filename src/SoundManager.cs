using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static registry mapping clip names to clips, plus the list of live sounds that Update drives.
/// </summary>
[RequireComponent(typeof(AudioListener))]
public class SoundManager : MonoBehaviour {

	private static Dictionary<AudioClip, int> clipsUseCount = new Dictionary<AudioClip, int>();
	private static Dictionary<string, AudioClip> clipsNames = new Dictionary<string, AudioClip>();

	private static List<AudioClip> clips = new List<AudioClip>();
	public static List<Sound> sounds = new List<Sound>();
	public AudioClip[] defaultClips = new AudioClip[0];

	public static SoundManager instance{ get; private set; }
	public static GameObject instanceGameObject{ get; private set; }

	/// <summary>
	/// Overload with no loop or interrupt settings.
	/// </summary>
	public static Sound PlaySound(string soundName, bool play = true, float volume = 1, int unique = -1, System.Action<Sound> callback = null)
	{
		return PlaySound(soundName, play, false, volume, unique, false, callback);
	}

	/// <summary>
	/// Plays a sound.
	/// </summary>
	/// <param name="soundName">Sound name to be played</param>
	/// <param name="play">if set to <c>true</c> the sound is played. If not, it's ready to be played later but not playing.</param>
	/// <param name="loop">if set to <c>true</c> the sound will loop forever.</param>
	/// <param name="volume">The volume of the sound being played. This number must be between 0 and 1</param>
	/// <param name="unique">If you don't want to make this sound multiple times at the same moment. If that happens, only one of this sound will be played and all the other ones are discarded. Just use a number (like, 1331) so that they are all counted as reference to the same. If you leave it -1, sounds will behave normally, all playing at the same time. </param>
	/// <param name="callback">When the sound end playing, this method is called.</param>
	public static Sound PlaySound(string soundName, bool play, bool loop, float volume = 1, int unique = -1, bool interrupts = false, System.Action<Sound> callback = null)
	{
		// Creates the persistent container on first use, so PlaySound works with no manager in the
		// scene.
		Init();

		//Check if requested sound is random
		if (soundName.Contains("["))
		{//if is random
			// Random picks: "Hit[1;2;3]" becomes "Hit" plus one trimmed option, such as "Hit2".
			string[] splits = soundName.Split('[');
			soundName = string.Empty;
			for (int i = 0; i < splits.Length; i++)
			{
				if (splits[i].Contains("]"))
				{
					string[] bracketParts = splits[i].Split(']');
					string[] options = bracketParts[0].Split(';');
					soundName += options[Random.Range(0, options.Length)].Trim(' ');
					if (bracketParts.Length == 2)
					{
						soundName += bracketParts[1];
					}
				}
				else
				{
					soundName += splits[i];
				}
			}
		}

		//Check if sound exists
		if (!clipsNames.ContainsKey(soundName))
		{
			// Unknown or null clips log a warning and return null, so callers must check the
			// result.
			Debug.LogWarning("Missing sound \"" + soundName + "\".");
			return null;
		}

		AudioClip clip = clipsNames[soundName];
		if (clip == null)
		{
			Debug.LogWarning("Missing sound \"" + soundName + "\".");
			return null;
		}


		if (unique != -1)
		{//this sound is unique on it's name
			// A request whose id is already in Sound.uniques is dropped with null.
			if (Sound.uniques.Contains(unique))
			{
				return null;
			}
			else
			{
				Sound.uniques.Add(unique);
			}
		}

		//Plays a sound
		Sound sPlay = new Sound(clip);

		// Added once to the list that Update advances.
		if (!sounds.Contains(sPlay))
		{
			sounds.Add(sPlay);
		}

		if (sPlay.source == null)
		{
			// Each sound gets its own AudioSource on the container object.
			AudioSource s = instanceGameObject.AddComponent<AudioSource>();
			s.clip = sPlay.clip;
			sPlay.source = s;
		}
		sPlay.unique = unique;
		sPlay.loop = loop;
		sPlay.interrupts = interrupts;
		sPlay.callback = callback;
		sPlay.playing = play;
		sPlay.volume = volume;

		return sPlay;
	}

	public static void StopSound(string soundName, int uniqueId = -1)
	{
		int count = sounds.Count;
		for (int i = 0; i < count; i++)
		{
			if (sounds[i].name == soundName)
			{
				// An id of -1 matches every sound with this name.
				if ((uniqueId == -1) || (sounds[i].unique == uniqueId))
				{
					sounds[i].Finish();
				}
			}
		}
	}

	public static void SetVolume(string soundName, float volume, int uniqueId = -1)
	{
		int count = sounds.Count;
		for (int i = 0; i < count; i++)
		{
			if (sounds[i].name == soundName)
			{
				if ((uniqueId == -1) || (sounds[i].unique == uniqueId))
				{
					sounds[i].volume = volume;
				}
			}
		}
	}

	/// <summary>
	/// Clips are reference-counted. Each name maps to the first clip registered under it.
	/// </summary>
	public static void RegisterClip(AudioClip clip)
	{
		if (clips.Contains(clip))
		{
			clipsUseCount[clip]++;
		}
		else
		{
			clips.Add(clip);
			clipsUseCount.Add(clip, 1);
		}
		if (!clipsNames.ContainsKey(clip.name))
		{
			clipsNames.Add(clip.name, clip);
		}
	}

	public static void UnregisterClip(AudioClip clip)
	{
		if (clips.Contains(clip))
		{
			clipsUseCount[clip]--;
			if (clipsUseCount[clip] <= 0)
			{
				clips.Remove(clip);
				clipsUseCount.Remove(clip);
				if (clipsNames.ContainsKey(clip.name))
				{
					clipsNames.Remove(clip.name);
				}
			}
		}
	}

	void Awake()
	{
		// Only the first manager becomes the instance and persists across scenes. Every copy still
		// registers its defaultClips, which raises their counts.
		if (instance == null)
		{
			instanceGameObject = gameObject;
			instance = this;
			if (instanceGameObject.GetComponent<AudioListener>() == null)
			{
				instanceGameObject.AddComponent<AudioListener>();
			}
			DontDestroyOnLoad(instanceGameObject);
		}
		for (int i = 0; i < defaultClips.Length; i++)
		{
			if (defaultClips[i] != null)
				RegisterClip(defaultClips[i]);
		}
	}

	public static void Init()
	{
		if (instance == null)
		{
			instanceGameObject = new GameObject("SoundContainer");
			instance = instanceGameObject.AddComponent<SoundManager>();
			instanceGameObject.AddComponent<AudioListener>();
			DontDestroyOnLoad(instanceGameObject);
		}
	}

	void Update()
	{
		int count = sounds.Count;
		// The index steps back after each removal so the next entry is not skipped. Update
		// returning false means the sound is done.
		for (int i = 0; i < count; i++)
		{
			if (sounds[i] == null)
			{
				sounds.RemoveAt(i);
				count--;
				i--;
			}
			else if (!sounds[i].Update())
			{
				sounds.RemoveAt(i);
				count--;
				i--;
			}
 
		}
	}
}
