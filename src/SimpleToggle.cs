/*
 * A SimpleButton that flips an on/off flag on release instead of playing a sound, then invokes
 * onClick so listeners see the new state. Setting isOn shows onState or offState to match.
 */
#region

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

#endregion

public class SimpleToggle : SimpleButton
{
    #region Public Properties

    /// <summary>
    ///   Os GameObjects do FEEDBACK VISUAL do estado ON e OFF
    /// </summary>
    public GameObject onState;

    public GameObject offState;

    /// <summary>
    ///   Flag dos estados. Ultilizado para ligar e desligar.
    /// </summary>
    public bool myState = true;

    #endregion



    #region IEventSystemHandler implementation

    private void Awake() { }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (!interactable) return;
        if (_isPressed)
        {
            if (useTween)
            {

                transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
                if (tweenObj != null) Destroy(tweenObj);
                NightTweenParams param = new NightTweenParams();
                param.Property(NTPropType.transformLocalScale, Vector3.one);
                param.Ease(NightTween.EaseType.CubicEaseOut);
                tweenObj = NightTween.Create(gameObject, 0.25f, param);
            }

            // The flip comes before onClick, and unlike the base button, no mouse-button check
            // gates it.
            OnValueChange();
            onClick.Invoke();
        }

        _isPressed = false;
    }

    #endregion

    #region Public Methods

    public void OnValueChange()
    {
        isOn = !isOn;
    }

    #endregion

    /// <summary>
    ///   ativa os gameObjects visuais
    /// </summary>
    public void SetState()
    {
        // Either visual object may be left unset, in which case it is skipped.
        if (onState != null)
            onState.SetActive(isOn);
        if (offState != null)
            offState.SetActive(!isOn);
    }

    /// <summary>
    /// Assigning myState directly skips SetState, so the visuals only follow changes made through
    /// isOn.
    /// </summary>
    public bool isOn
    {
        get { return myState; }
        set
        {
            myState = value;
            SetState();
        }
    }
}
