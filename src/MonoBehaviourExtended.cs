/*
 * Turns a comma-separated sound command string into SoundManager calls: CreateSound plays,
 * StopSound stops and SetVolume changes volume. The text before the first comma is the sound name.
 * The rest may carry the flags ",loop" and ",int" and the options ",unique(id)" and ",volume(v)"
 * or ",volume(min~max)". A string without a comma is passed on as a bare name. All three methods
 * share the same space handling and unique-id parsing, so StopSound and SetVolume given the same
 * "unique(...)" text reach the id CreateSound used.
 */
using System.Globalization;
using UnityEngine;

public class MonoBehaviourExtended : MonoBehaviour
{

    /// <summary>
    /// Used by index below: 0 sets loop, 1 is passed as interrupts, 2 opens the unique id and 3
    /// opens the volume. They are found with Contains or IndexOf, so ",looping" also sets loop.
    /// </summary>
    private string[] specialSoundParams = new string[]
    {
		",loop",
		",int",
		",unique(",
		",volume("
	};

    public Sound CreateSound(string parameters)
    {
        int commaIndex = parameters.IndexOf(',');
        if (commaIndex >= 0)
        {
            // Spaces beside commas are removed before the name is cut, so "Shot , loop" gives the
            // name "Shot". Spaces inside the name are kept, because the later removal of all
            // spaces only affects the flag text. Since a comma ends the name, bracketed random
            // options must be separated by ';', as SoundManager splits them.
            while (parameters.Contains(", "))
                parameters = parameters.Replace(", ", ",");

            while (parameters.Contains(" ,"))
                parameters = parameters.Replace(" ,", ",");

            string soundName = parameters.Substring(0, parameters.IndexOf(','));
            parameters = parameters.Replace(" ", string.Empty);
            bool loop = parameters.Contains(specialSoundParams[0]);
            bool interrupts = parameters.Contains(specialSoundParams[1]);
            int unique = -1;

            // The index must be above zero, so the option is found only after a name. "unique(a)"
            // hashes "a" and "unique()" hashes the sound name. Without a closing bracket the id
            // stays -1, which SoundManager treats as not unique.
            int index = parameters.IndexOf(specialSoundParams[2]);
            if (index > 0)
            {
                index += specialSoundParams[2].Length;
                string uid = parameters.Substring(index);
                index = uid.IndexOf(")");
                if (index > 0)
                {
                    uid = uid.Substring(0, index);
                    unique = Mathf.Abs(uid.GetHashCode());
                }
                else if (index == 0)
                {
                    unique = Mathf.Abs(soundName.GetHashCode());
                }
            }

            // Volume stays 1 when the option is absent, empty, unparseable or has no closing
            // bracket. Numbers are read with the invariant culture, so the decimal mark is a dot.
            // "volume(0.2~0.6)" picks a random value in that range; if either side fails to parse,
            // the volume is 1.
            float volume = 1;
            index = parameters.IndexOf(specialSoundParams[3]);
            if (index > 0)
            {
                index += specialSoundParams[3].Length;
                string volumeText = parameters.Substring(index);
                index = volumeText.IndexOf(")");
                if (index > 0)
                {
                    volumeText = volumeText.Substring(0, index);
                    if (!volumeText.Contains("~"))
                    {
                        if (!float.TryParse(volumeText, NumberStyles.Float, CultureInfo.InvariantCulture, out volume))
                        {
                            volume = 1;
                        }
                    }
                    else
                    {
                        float min = 0, max = 0;
                        if (float.TryParse(volumeText.Split('~')[0], NumberStyles.Float, CultureInfo.InvariantCulture, out min) && float.TryParse(volumeText.Split('~')[1], NumberStyles.Float, CultureInfo.InvariantCulture, out max))
                        {
                            volume = Random.Range(min, max);
                        }
                        else
                        {
                            volume = 1;
                        }
                    }
                    // Clamping turns "volume(1.5)" into 1 and negative values into 0.
                    volume = Mathf.Clamp01(volume);
                }
            }

            // SoundManager returns null for an unknown name or when the unique id is already in
            // use, so callers must handle a null Sound.
            return SoundManager.PlaySound(soundName, true, loop, volume, unique, interrupts);
        }
        else
        {
            // A bare name plays at volume 1, without loop, interrupt or unique id.
            return SoundManager.PlaySound(parameters);
        }
    }

    /// <summary>
    /// Stops every sound with this name, or, when "unique(...)" is given, only the one whose id
    /// matches. The id must come from the same text used when the sound was created.
    /// </summary>
    public void StopSound(string parameters)
    {
        int commaIndex = parameters.IndexOf(',');
        if (commaIndex >= 0)
        {
            while (parameters.Contains(", "))
                parameters = parameters.Replace(", ", ",");

            while (parameters.Contains(" ,"))
                parameters = parameters.Replace(" ,", ",");

            string soundName = parameters.Substring(0, parameters.IndexOf(','));
            parameters = parameters.Replace(" ", string.Empty);

            int unique = -1;

            int index = parameters.IndexOf(specialSoundParams[2]);
            if (index > 0)
            {
                index += specialSoundParams[2].Length;
                string uid = parameters.Substring(index);
                index = uid.IndexOf(")");
                if (index > 0)
                {
                    uid = uid.Substring(0, index);
                    unique = Mathf.Abs(uid.GetHashCode());
                }
                else if (index == 0)
                {
                    unique = Mathf.Abs(soundName.GetHashCode());
                }
            }

            // Without a unique option the id stays -1, which SoundManager matches against every
            // sound of that name.
            SoundManager.StopSound(soundName, unique);
        }
        else
        {
            SoundManager.StopSound(parameters);
        }
    }

    /// <summary>
    /// Applies the parsed volume to every sound with this name, or only to the one matching the
    /// unique id. A string with no comma changes nothing, and one without a volume option sets
    /// volume 1.
    /// </summary>
    public void SetVolume(string parameters)
    {
        int commaIndex = parameters.IndexOf(',');
        if (commaIndex >= 0)
        {
            while (parameters.Contains(", "))
                parameters = parameters.Replace(", ", ",");

            while (parameters.Contains(" ,"))
                parameters = parameters.Replace(" ,", ",");

            string soundName = parameters.Substring(0, parameters.IndexOf(','));
            parameters = parameters.Replace(" ", string.Empty);

            int unique = -1;

            int index = parameters.IndexOf(specialSoundParams[2]);
            if (index > 0)
            {
                index += specialSoundParams[2].Length;
                string uid = parameters.Substring(index);
                index = uid.IndexOf(")");
                if (index > 0)
                {
                    uid = uid.Substring(0, index);
                    unique = Mathf.Abs(uid.GetHashCode());
                }
                else if (index == 0)
                {
                    unique = Mathf.Abs(soundName.GetHashCode());
                }
            }

            float volume = 1;
            index = parameters.IndexOf(specialSoundParams[3]);
            if (index > 0)
            {
                index += specialSoundParams[3].Length;
                string volumeText = parameters.Substring(index);
                index = volumeText.IndexOf(")");
                if (index > 0)
                {
                    volumeText = volumeText.Substring(0, index);
                    if (!volumeText.Contains("~"))
                    {
                        if (!float.TryParse(volumeText, NumberStyles.Float, CultureInfo.InvariantCulture, out volume))
                        {
                            volume = 1;
                        }
                    }
                    else
                    {
                        float min = 0, max = 0;
                        if (float.TryParse(volumeText.Split('~')[0], NumberStyles.Float, CultureInfo.InvariantCulture, out min) && float.TryParse(volumeText.Split('~')[1], NumberStyles.Float, CultureInfo.InvariantCulture, out max))
                        {
                            // Each call with a range draws a new random volume.
                            volume = Random.Range(min, max);
                        }
                        else
                        {
                            volume = 1;
                        }
                    }
                    volume = Mathf.Clamp01(volume);
                }
            }

            SoundManager.SetVolume(soundName, volume, unique);
        }
    }

}
