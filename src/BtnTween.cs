/*
 * Scales a button up from zero to one when it is enabled, and back down to zero through onHide,
 * using NightTween with the set eases and _duration. At the start of each tween, the SimpleButton
 * on the same object, if there is one, is made non-interactable. When a scale-in finishes it
 * becomes interactable again, if setInterectable is set, and _onComplete fires.
 */
using UnityEngine;
using UnityEngine.Events;

public class BtnTween : MonoBehaviour {
    public NightTween.EaseType _easingIn;
    public NightTween.EaseType _easingOut;
    public float _duration;
    public float _delay;
    public float _randomTime = 0.5f;
    public bool _randomizeDelay;
    public UnityEvent _onComplete;
    public bool setInterectable = true;
    
    private SimpleButton _mybtn;
    
    void OnEnable(){
        if (_mybtn == null)
            _mybtn = GetComponent<SimpleButton>();
        // With _randomizeDelay set, objects enabled on an even frame count use _delay, while those
        // enabled on an odd frame draw a delay between 0 and _randomTime, so with 0.5 they wait at
        // most half a second.
        if (_randomizeDelay) {
            if (Time.frameCount % 2 == 0) {
                onTweenIn(_delay);
            } else {
                onTweenIn(Random.Range(0, _randomTime));
            }
        } else {
            onTweenIn(_delay);
        }
    }
    
    void onTweenIn(float p_delay){
        if (_mybtn != null){
            _mybtn.interactable = false;
        }
        transform.localScale = Vector3.zero;
        NightTweenParams _params = new NightTweenParams();
        _params.Delay(p_delay);
        _params.Property(NTPropType.transformLocalScale, Vector3.one);
        _params.Ease(_easingIn);
        _params.OnFinish(completeTween);
        NightTween.Create(gameObject, _duration, _params);
    }

    /// <summary>
    /// The scale-out finishes in completeHide, which does nothing, so the button stays at zero
    /// scale and non-interactable until onShow or a new enable.
    /// </summary>
    void onTweenOut(float p_delay){
        if (_mybtn != null){
            _mybtn.interactable = false;
        }
        
        transform.localScale = Vector3.one;
        NightTweenParams _params = new NightTweenParams();
        _params.Delay(p_delay);
        _params.Property(NTPropType.transformLocalScale, Vector3.zero);
        _params.Ease(_easingOut);
        _params.OnFinish(completeHide);
        NightTween.Create(gameObject, _duration, _params);
    }

    void completeTween(){
        if (_mybtn != null && setInterectable){
            _mybtn.interactable = true;
        }
        if (_onComplete != null)
            _onComplete.Invoke();
    }

    void completeHide(){

    }

    public void onShow(float p_delay = 0f){
        onTweenIn(p_delay);
    }

    public void onHide(float p_delay = 0f){
        onTweenOut(p_delay);
    }

    void OnDisable(){
        transform.localScale = Vector3.zero;
    }
}
