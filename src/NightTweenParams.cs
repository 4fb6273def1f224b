using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Settings of a NightTween, built with chained calls:
/// NightTweenParams.New.Delay(0.2f).Ease(NightTween.EaseType.BackEaseOut).Property(NTPropType.transformLocalScale, Vector3.one)
/// </summary>
public class NightTweenParams
{

	public delegate void TweenCallback();

	internal float delay;
	internal NightTween.EaseType ease = NightTween.EaseType.Linear;
	internal TweenCallback onFinish;
	internal List<NTPropType> propTypes = new List<NTPropType>();
	internal List<object> propValues = new List<object>();

	/// <summary>
	/// A fresh set of params (Linear, no delay, no properties).
	/// </summary>
	public static NightTweenParams New
	{
		get { return new NightTweenParams(); }
	}

	/// <summary>
	/// Seconds to wait before the tween starts. The start values are read when the wait is over.
	/// </summary>
	public NightTweenParams Delay(float seconds)
	{
		delay = seconds;
		return this;
	}

	/// <summary>
	/// Animates a property to endValue: a Vector3 for the transform properties, a Vector2 for the
	/// RectTransform ones, a Color for the sprite color and a float for the alpha. Setting the same
	/// property again replaces its end value.
	/// </summary>
	public NightTweenParams Property(NTPropType type, object endValue)
	{
		int index = propTypes.IndexOf(type);
		if (index >= 0)
		{
			propValues[index] = endValue;
		}
		else
		{
			propTypes.Add(type);
			propValues.Add(endValue);
		}
		return this;
	}

	public NightTweenParams Ease(NightTween.EaseType easeType)
	{
		ease = easeType;
		return this;
	}

	/// <summary>
	/// Called once when the tween reaches its end values (not when it is destroyed before).
	/// </summary>
	public NightTweenParams OnFinish(TweenCallback callback)
	{
		onFinish = callback;
		return this;
	}
}

/// <summary>
/// The properties a NightTween can animate on its target GameObject.
/// </summary>
public enum NTPropType
{
	/// <summary>transform.localScale (Vector3)</summary>
	transformLocalScale,
	/// <summary>transform.eulerAngles (Vector3, each angle takes the shortest way round)</summary>
	transformEulerAngles,
	/// <summary>transform.localPosition (Vector3)</summary>
	transformLocalPosition,
	/// <summary>SpriteRenderer.color (Color)</summary>
	spriteRendererColor,
	/// <summary>RectTransform.anchoredPosition (Vector2)</summary>
	rectTransformAnchoredPosition,
	/// <summary>RectTransform.sizeDelta (Vector2)</summary>
	rectTransformSizeDelta,
	/// <summary>CanvasGroup.alpha (float)</summary>
	canvasGroupAlpha
}
