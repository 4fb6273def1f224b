/*
 * A countdown that shrinks a bar as time runs out and invokes onEndTimer when it reaches zero.
 * StartTimer resets the time and allows counting two seconds later. Pause, game over or
 * turnOffClock halt it and stop the alert, which plays during the last five seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeController : MonoBehaviour
{
    float currTime;
    float timeToEnd = 60;
    float normalizedTime;
    public Image sliderBar;
    public UnityEngine.Events.UnityEvent onEndTimer;
    bool canStart;

    public float getNormalizedTime
    {
        get
        {
            normalizedTime = currTime / timeToEnd;
            return normalizedTime;
        }
    }
    private void Start()
    {
    }

    void onAuthorizeStart()
    {
        canStart = true;
    }

    private void Update()
    {
        if ((DoodleGame.GAME_PAUSED || DoodleGame.GAME_OVER || !canStart))
        {
            SoundManager.StopSound("FS_Cronometro_Alerta", 1);
            return;
        }

        if (currTime > 0)
        {
            currTime -= Time.deltaTime;
            if (currTime <= 5)
            {
                SoundManager.PlaySound("FS_Cronometro_Alerta", true, 0.5f, 1, null);
            }
        }
        else
        {
            // Once time is up, this runs on every frame that is not paused or blocked.
            onEndTimer.Invoke();
        }

        // The bar's x scale follows currTime over timeToEnd. Example: 15 of 60 seconds gives 0.25.
        sliderBar.transform.localScale = new Vector3(getNormalizedTime, 1, 1);
    }


    public void StartTimer(int total = 0)
    {
        if (total != 0)
        {
            timeToEnd = total;
        }

        currTime = timeToEnd;
        canStart = false;
        Invoke("onAuthorizeStart", 2f);

        sliderBar.transform.localScale = Vector3.one;
    }

    public void turnOffClock()
    {
        canStart = false;
    }

    public void setNewTime(float timer)
    {
        // Adds time up to timeToEnd, and a negative value shortens the remaining time.
        currTime += timer;
        if (currTime > timeToEnd)
            currTime = timeToEnd;
    }

    private void OnDisable()
    {
        SoundManager.StopSound("FS_Cronometro_Alerta", 1);
    }
}
