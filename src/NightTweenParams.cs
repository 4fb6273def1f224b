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
	/// RectTransform ones (a Vector3 or Vector2 is converted between the two), a Color for the
	/// sprite color and a number for the alpha. Setting the same property again replaces its end value.
	/// </summary>
	public NightTweenParams Property(NTPropType type, object endValue)
	{
		object value = convertValue(type, endValue);
		int index = propTypes.IndexOf(type);
		if (index >= 0)
		{
			propValues[index] = value;
		}
		else
		{
			propTypes.Add(type);
			propValues.Add(value);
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

	static object convertValue(NTPropType type, object value)
	{
		switch (type)
		{
		case NTPropType.transformLocalScale:
		case NTPropType.transformEulerAngles:
		case NTPropType.transformLocalPosition:
			if (value is Vector3)
			{
				return (Vector3)value;
			}
			if (value is Vector2)
			{
				Vector2 v2 = (Vector2)value;
				return new Vector3(v2.x, v2.y, 0f);
			}
			break;
		case NTPropType.rectTransformAnchoredPosition:
		case NTPropType.rectTransformSizeDelta:
			if (value is Vector2)
			{
				return (Vector2)value;
			}
			if (value is Vector3)
			{
				Vector3 v3 = (Vector3)value;
				return new Vector2(v3.x, v3.y);
			}
			break;
		case NTPropType.spriteRendererColor:
			if (value is Color)
			{
				return (Color)value;
			}
			break;
		case NTPropType.canvasGroupAlpha:
			if (value is float || value is double || value is int || value is long || value is decimal)
			{
				return System.Convert.ToSingle(value);
			}
			break;
		}

		throw new System.ArgumentException("NightTweenParams: " + (value == null ? "null" : value.GetType().Name) + " is not a valid end value for " + type + ".");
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
