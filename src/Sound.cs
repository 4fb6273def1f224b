using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One sound played by SoundManager on its own AudioSource. SoundManager.Update calls Update every
/// frame and drops the sound once it returns false.
/// </summary>
public class Sound
{

	/// <summary>
	/// Unique ids of the sounds alive now. SoundManager refuses a new sound whose id is here;
	/// Finish frees the id.
	/// </summary>
	public static List<int> uniques = new List<int>();

	public AudioClip clip;
	/// <summary>
	/// The clip's name, used by SoundManager.StopSound and SetVolume.
	/// </summary>
	public string name;
	/// <summary>
	/// Unique id, -1 for none.
	/// </summary>
	public int unique = -1;
	public bool interrupts;
	/// <summary>
	/// Called once when the sound ends or is stopped.
	/// </summary>
	public System.Action<Sound> callback;

	AudioSource _source;
	bool _loop;
	bool _playing;
	float _volume = 1f;
	bool _finished;

	public Sound(AudioClip clip)
	{
		this.clip = clip;
		name = clip != null ? clip.name : string.Empty;
	}

	/// <summary>
	/// The AudioSource playing this sound, with its clip. SoundManager sets it after the constructor,
	/// before loop, volume and playing.
	/// </summary>
	public AudioSource source
	{
		get { return _source; }
		set { _source = value; }
	}

	public bool loop
	{
		get { return _loop; }
		set
		{
			_loop = value;
			applySettings();
		}
	}

	public float volume
	{
		get { return _volume; }
		set
		{
			_volume = value;
			applySettings();
		}
	}

	/// <summary>
	/// Setting true plays the source, false pauses it. A paused sound stays alive until it is
	/// played again or finished.
	/// </summary>
	public bool playing
	{
		get { return _playing; }
		set
		{
			if (_finished)
			{
				return;
			}
			_playing = value;
			if (_source == null)
			{
				return;
			}
			if (value)
			{
				applySettings();
				if (!_source.isPlaying)
				{
					_source.Play();
				}
			}
			else
			{
				_source.Pause();
			}
		}
	}

	/// <summary>
	/// Returns false once the sound is done: Finish was called, or it was playing without loop and
	/// its source stopped by itself (then Finish runs here).
	/// </summary>
	public bool Update()
	{
		if (_finished)
		{
			return false;
		}

		if (_source == null)
		{
			// The AudioSource was destroyed from outside.
			Finish();
			return false;
		}

		applySettings();

		if (_playing && !_loop && !_source.isPlaying)
		{
			Finish();
			return false;
		}

		return true;
	}

	/// <summary>
	/// Stops the sound, frees its unique id, runs the callback once and removes its AudioSource.
	/// Calling it again does nothing.
	/// </summary>
	public void Finish()
	{
		if (_finished)
		{
			return;
		}
		_finished = true;
		_playing = false;

		AudioSource s = _source;
		_source = null;
		if (s != null)
		{
			s.Stop();
		}

		if (unique != -1)
		{
			uniques.Remove(unique);
		}

		try
		{
			if (callback != null)
			{
				System.Action<Sound> c = callback;
				callback = null;
				c(this);
			}
		}
		finally
		{
			if (s != null)
			{
				Object.Destroy(s);
			}
		}
	}

	void applySettings()
	{
		if (_source == null)
		{
			return;
		}
		_source.loop = _loop;
		_source.volume = _volume;
	}
}
