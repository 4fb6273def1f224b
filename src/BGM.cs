/*
 * Crossfades three background tracks (home, game and end), each on its own AudioSource. SetState
 * picks the track to hear by setting a target volume per track and starting any idle source that
 * has a clip. Update then moves each playing source's volume toward its target every frame and
 * stops a source once it reaches zero. A separate mute multiplier eases between 1 and 0 and scales
 * all three volumes.
 */
using UnityEngine;

public class BGM : MonoBehaviourExtended
{

    public enum State
    {
        Off,
        Home,
        Game,
        End,
    }

    /// <summary>
    /// Set in Awake to the most recently awoken BGM. Other code reaches the music through it.
    /// </summary>
    public static BGM instance;

    /// <summary>
    /// Se esta game é mute
    /// </summary>
    /// <param name="muted">If set to <c>true</c> the music is muted.</param>
    public void SetMuteState(bool muted)
    {
        // Only the target changes here. Update eases currentMuteMult toward it at 2 per second, so
        // muting fades out over half a second.
        muteMult = muted ? 0 : 1;

        PlayerPrefs.SetFloat("muteMult", muteMult);

        GameController.IS_MUTE = muted;
    }

    /// <summary>
    /// get if is mute
    /// </summary>
    public bool getMuteState
    {
        get
        {
            // Reports muted as soon as the fade-out begins, and stays muted until the fade-in has
            // fully reached 1.
            return currentMuteMult == 1 ? false : true;
        }
    }

    public AudioSource homeSource;
    public AudioSource gameSource;
    public AudioSource endSource;

    public AudioClip homeBgm;
    public AudioClip gameBgm;
    public AudioClip endBgm;

    private float targetHome;
    private float targetGame;
    private float targetEnd;

    private float currentHomeVolume;
    private float currentGameVolume;
    private float currentEndVolume;

    /// <summary>
    /// Volume given to the selected track. transitionTime is the number of seconds a full 0-to-1
    /// fade takes.
    /// </summary>
    [Range(0, 1)]
    public float volume = 0.7f;
    public float transitionTime = 0.8f;
    private float muteMult = 1;
    private float currentMuteMult = 1;


    public void SetState(State state)
    {
        if (state == State.Home)
        {
            targetHome = volume;
            targetGame = 0;
            targetEnd = 0;
        }
        else if (state == State.Game)
        {
            targetHome = 0;
            targetGame = volume;
            targetEnd = 0;
        }
        else if (state == State.End)
        {
            targetHome = 0;
            targetGame = 0;
            targetEnd = volume;
        }
        else
        {
            targetHome = 0;
            targetGame = 0;
            targetEnd = 0;
        }


        // Idle sources are started even when their target is zero, because Update only handles
        // playing sources. A source with target zero is stopped again in Update once its volume is
        // zero.
        if (!homeSource.isPlaying && homeSource.clip != null)
        {
            homeSource.Play();
        }

        if (!gameSource.isPlaying && gameSource.clip != null)
        {
            gameSource.Play();
        }

        if (!endSource.isPlaying && endSource.clip != null)
        {
            endSource.Play();
        }
    }

    protected void Awake()
    {
        instance = this;


        muteMult = 1;
        currentMuteMult = muteMult;

        // Clips must be assigned before SetState, which only starts sources that have a clip.
        homeSource.clip = homeBgm;
        gameSource.clip = gameBgm;
        endSource.clip = endBgm;

        homeSource.volume = 0;
        gameSource.volume = 0;
        endSource.volume = 0;
        currentHomeVolume = 0;
        currentGameVolume = 0;
        currentEndVolume = 0;

        SetState(State.Home);
    }

    private void Update()
    {
        if (currentMuteMult != muteMult)
        {
            currentMuteMult = Mathf.MoveTowards(currentMuteMult, muteMult, Time.deltaTime * 2);
        }

        float currentVolume;

        if (homeSource.isPlaying)
        {
            currentVolume = currentHomeVolume;

            if (currentVolume != targetHome)
            {
                // The rate is 1/transitionTime per second. With volume 0.7 and transitionTime 0.8,
                // fading in takes 0.7 × 0.8 = 0.56 s.
                currentVolume = Mathf.MoveTowards(currentVolume, targetHome, Time.deltaTime / transitionTime);
                currentHomeVolume = currentVolume;
            }

            // Update skips a stopped source until SetState starts it again.
            if (currentVolume == 0)
            {
                homeSource.Stop();
            }

            // The stored fade volume excludes mute, so unmuting restores the same level.
            homeSource.volume = currentHomeVolume * currentMuteMult;
        }


        if (gameSource.isPlaying)
        {
            currentVolume = currentGameVolume;

            if (currentVolume != targetGame)
            {
                currentVolume = Mathf.MoveTowards(currentVolume, targetGame, Time.deltaTime / transitionTime);
                currentGameVolume = currentVolume;
            }

            if (currentVolume == 0)
            {
                gameSource.Stop();
            }

            gameSource.volume = currentGameVolume * currentMuteMult;
        }


        if (endSource.isPlaying)
        {
            currentVolume = currentEndVolume;

            if (currentVolume != targetEnd)
            {
                currentVolume = Mathf.MoveTowards(currentVolume, targetEnd, Time.deltaTime / transitionTime);
                currentEndVolume = currentVolume;
            }

            if (currentVolume == 0)
            {
                endSource.Stop();
            }

            endSource.volume = currentEndVolume * currentMuteMult;
        }
    }

}
