/*
 * A pointer-driven button that scales up on press and back down on release or exit, plays a click
 * or back sound, and invokes onClick. _isPressed tracks the press so that a release counts only if
 * it follows a press on this object. tweenObj holds the running scale tween so that a new tween
 * replaces it. Subclasses can override the pointer handlers, onCallMethod and onCallEnable.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SimpleButton : MonoBehaviour, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public bool soundBack = false;
    public UnityEvent onClick;

    /// <summary>
    /// Destroyed before each new tween so that two tweens never drive the scale at once.
    /// </summary>
    protected GameObject tweenObj;
    protected bool _isPressed = false;

    public bool _Interectable {
        get
        {
            return interactable;
        }
        set
        {
            interactable = value;
        }
    }

    public bool interactable = true;
    public bool useSound = true;
    public bool useTween = true;
    public bool setScaleOnEnable = true;

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        // A non-interactable button ignores presses and releases, but OnPointerExit still resets a
        // press.
        if (!interactable) return;

        _isPressed = true;

        if(useTween)
        {
            if (tweenObj != null) Destroy(tweenObj);
            NightTweenParams param = new NightTweenParams();
            param.Property(NTPropType.transformLocalScale, new Vector3(1.1f, 1.1f, 1.1f));
            param.Ease(NightTween.EaseType.ElasticEaseOut);
            tweenObj = NightTween.Create(gameObject, 0.5f, param);
        }
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        if (!interactable) return;

        if (_isPressed)
        {
            if (useTween)
            {
                // Snapping to 1.1 first gives the shrink-back a fixed start even if the grow tween
                // was cut short.
                transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
                if (tweenObj != null) Destroy(tweenObj);
                NightTweenParams param = new NightTweenParams();
                param.Property(NTPropType.transformLocalScale, Vector3.one);
                param.Ease(NightTween.EaseType.CubicEaseOut);
                tweenObj = NightTween.Create(gameObject, 0.25f, param);
            }

            if (useSound)
            {
                if(!soundBack)
                    SoundManager.PlaySound("FS_Botao_Clique");
                else
                    SoundManager.PlaySound("FS_Botao_Voltar");
            }

            // onClick runs only if the left mouse button was released in this frame, even though
            // the sound has already played.
            if (Input.GetMouseButtonUp(0))
            {
                onCallMethod();
            }
        }

        _isPressed = false;
    }

    protected virtual void onCallMethod()
    {
        onClick.Invoke();
    }

    void OnEnable()
    {
        // Resets the scale, so a button disabled mid-tween does not reappear enlarged.
        if (setScaleOnEnable)
            transform.localScale = Vector3.one;

        onCallEnable();
    }

    protected virtual void onCallEnable()
    {

    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        // Leaving the button cancels the press, so a later pointer-up neither clicks nor plays a
        // sound.
        if (_isPressed)
        {
            _isPressed = false;
            if (useTween)
            {
                transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
                if (tweenObj != null) Destroy(tweenObj);
                NightTweenParams param = new NightTweenParams();
                param.Property(NTPropType.transformLocalScale, Vector3.one);
                param.Ease(NightTween.EaseType.CubicEaseOut);
                tweenObj = NightTween.Create(gameObject, 0.25f, param);
            }
        }
    }

    public virtual void turnOnInterectable()
    {
        interactable = true;
    }

    public virtual void turnOffInterectable()
    {
        interactable = false;
    }
}
