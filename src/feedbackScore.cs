/*
 * Fades a CanvasGroup in when onShow is called, and back out once 1.5 seconds have passed since
 * the latest call. Each fade is a half-second NightTween.
 */
using UnityEngine;

public class feedbackScore : MonoBehaviour {
    
    private CanvasGroup cGroup;
    private bool isShowing;
    private float finalTime;
    private float timerShowing = 1.5f;

    public int setAlpha { set { cGroup.alpha = value; } }

    void Awake(){
        cGroup = GetComponent<CanvasGroup>();
    }

	// Update is called once per frame
	void Update () {
        if (isShowing){
            if(Time.time > finalTime) {
                onHide();
            }
        }
	}

    public void onShow() {
        finalTime = Time.time + timerShowing;
        // A repeat call while the group is fully visible only moves finalTime later, so a run of
        // quick scores keeps it up without starting a new fade.
        if(cGroup.alpha < 1) {
            NightTweenParams _params = new NightTweenParams();
            _params.Property(NTPropType.canvasGroupAlpha, 1f);
            NightTween.Create(gameObject, 0.5f, _params);
            isShowing = true;
        }
    }

    public void onHide() {
        NightTweenParams _params = new NightTweenParams();
        _params.Property(NTPropType.canvasGroupAlpha, 0f);
        NightTween.Create(gameObject, 0.5f, _params);
        isShowing = false;
    }
}
