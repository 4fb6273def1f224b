using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Animates properties of a GameObject. Create makes a new "NightTween" GameObject that runs the
/// tween: after the delay it reads the current values, eases them to the end values over the
/// given seconds, sets the exact end values, calls OnFinish and destroys itself.
/// Destroying the returned GameObject cancels the tween. If the target is destroyed first, the
/// tween destroys itself without calling OnFinish.
/// </summary>
public class NightTween : MonoBehaviour
{

	public enum EaseType
	{
		Linear,
		QuadEaseOut,
		CubicEaseOut,
		CubicEaseInOut,
		SineEaseIn,
		SineEaseOut,
		SineEaseInOut,
		ExpoEaseOut,
		ElasticEaseIn,
		ElasticEaseOut,
		ElasticEaseInOut,
		BackEaseIn,
		BackEaseOut
	}

	GameObject _target;
	float _duration;
	float _delay;
	EaseType _ease;
	NightTweenParams.TweenCallback _onFinish;
	List<NTPropType> _types = new List<NTPropType>();
	List<object> _ends = new List<object>();
	List<object> _starts = new List<object>();
	List<object> _lerpEnds = new List<object>();

	float _elapsed;
	bool _started;
	bool _finished;

	Transform _transform;
	SpriteRenderer _spriteRenderer;
	RectTransform _rectTransform;
	CanvasGroup _canvasGroup;

	/// <summary>
	/// Starts a tween of target lasting seconds (plus the params' delay) and returns the GameObject
	/// running it.
	/// </summary>
	public static GameObject Create(GameObject target, float seconds, NightTweenParams p)
	{
		GameObject tweenObj = new GameObject("NightTween");
		NightTween tween = tweenObj.AddComponent<NightTween>();
		tween.setup(target, seconds, p == null ? new NightTweenParams() : p);
		return tweenObj;
	}

	void setup(GameObject target, float seconds, NightTweenParams p)
	{
		_target = target;
		_duration = seconds;
		_delay = p.delay;
		_ease = p.ease;
		_onFinish = p.onFinish;
		// Copied, so changing the params after Create does not change this tween.
		_types.AddRange(p.propTypes);
		_ends.AddRange(p.propValues);
	}

	void Update()
	{
		if (_finished)
		{
			return;
		}

		if (_target == null)
		{
			_finished = true;
			Destroy(gameObject);
			return;
		}

		_elapsed += Time.deltaTime;
		if (_elapsed < _delay)
		{
			return;
		}

		if (!_started)
		{
			readStartValues();
			_started = true;
		}

		float t = _duration > 0f ? (_elapsed - _delay) / _duration : 1f;
		if (t >= 1f)
		{
			finish();
			return;
		}

		float e = getEase(_ease, t);
		for (int i = 0; i < _types.Count; i++)
		{
			writeValue(_types[i], interpolate(_types[i], _starts[i], _lerpEnds[i], e));
		}
	}

	void finish()
	{
		_finished = true;
		try
		{
			for (int i = 0; i < _types.Count; i++)
			{
				writeValue(_types[i], _ends[i]);
			}
			if (_onFinish != null)
			{
				_onFinish();
			}
		}
		finally
		{
			Destroy(gameObject);
		}
	}

	void readStartValues()
	{
		_transform = _target.transform;
		_spriteRenderer = _target.GetComponent<SpriteRenderer>();
		_rectTransform = _target.GetComponent<RectTransform>();
		_canvasGroup = _target.GetComponent<CanvasGroup>();

		_starts.Clear();
		_lerpEnds.Clear();
		for (int i = 0; i < _types.Count; i++)
		{
			object start = readValue(_types[i]);
			// A missing component has nothing to animate: start = end, and nothing is written.
			if (start == null)
				start = _ends[i];
			_starts.Add(start);
			if (_types[i] == NTPropType.transformEulerAngles)
				_lerpEnds.Add(shortestAngles((Vector3)start, (Vector3)_ends[i]));
			else
				_lerpEnds.Add(_ends[i]);
		}
	}

	object readValue(NTPropType type)
	{
		switch (type)
		{
		case NTPropType.transformLocalScale:
			return _transform.localScale;
		case NTPropType.transformEulerAngles:
			return _transform.eulerAngles;
		case NTPropType.transformLocalPosition:
			return _transform.localPosition;
		case NTPropType.spriteRendererColor:
			if (_spriteRenderer != null)
				return _spriteRenderer.color;
			break;
		case NTPropType.rectTransformAnchoredPosition:
			if (_rectTransform != null)
				return _rectTransform.anchoredPosition;
			break;
		case NTPropType.rectTransformSizeDelta:
			if (_rectTransform != null)
				return _rectTransform.sizeDelta;
			break;
		case NTPropType.canvasGroupAlpha:
			if (_canvasGroup != null)
				return _canvasGroup.alpha;
			break;
		}
		return null;
	}

	void writeValue(NTPropType type, object value)
	{
		switch (type)
		{
		case NTPropType.transformLocalScale:
			_transform.localScale = (Vector3)value;
			break;
		case NTPropType.transformEulerAngles:
			_transform.eulerAngles = (Vector3)value;
			break;
		case NTPropType.transformLocalPosition:
			_transform.localPosition = (Vector3)value;
			break;
		case NTPropType.spriteRendererColor:
			if (_spriteRenderer != null)
				_spriteRenderer.color = (Color)value;
			break;
		case NTPropType.rectTransformAnchoredPosition:
			if (_rectTransform != null)
				_rectTransform.anchoredPosition = (Vector2)value;
			break;
		case NTPropType.rectTransformSizeDelta:
			if (_rectTransform != null)
				_rectTransform.sizeDelta = (Vector2)value;
			break;
		case NTPropType.canvasGroupAlpha:
			if (_canvasGroup != null)
				_canvasGroup.alpha = (float)value;
			break;
		}
	}

	/// <summary>
	/// Unclamped interpolation, so Back and Elastic eases can overshoot.
	/// </summary>
	static object interpolate(NTPropType type, object start, object end, float e)
	{
		switch (type)
		{
		case NTPropType.transformLocalScale:
		case NTPropType.transformEulerAngles:
		case NTPropType.transformLocalPosition:
		{
			Vector3 a = (Vector3)start;
			Vector3 b = (Vector3)end;
			return new Vector3(lerp(a.x, b.x, e), lerp(a.y, b.y, e), lerp(a.z, b.z, e));
		}
		case NTPropType.rectTransformAnchoredPosition:
		case NTPropType.rectTransformSizeDelta:
		{
			Vector2 a = (Vector2)start;
			Vector2 b = (Vector2)end;
			return new Vector2(lerp(a.x, b.x, e), lerp(a.y, b.y, e));
		}
		case NTPropType.spriteRendererColor:
		{
			Color a = (Color)start;
			Color b = (Color)end;
			return new Color(lerp(a.r, b.r, e), lerp(a.g, b.g, e), lerp(a.b, b.b, e), lerp(a.a, b.a, e));
		}
		default:
			return lerp((float)start, (float)end, e);
		}
	}

	static float lerp(float a, float b, float e)
	{
		return a + (b - a) * e;
	}

	/// <summary>
	/// The end angles moved by whole turns so that each one is at most 180 degrees from the start
	/// (going from 355 to 5 turns 10 degrees, not 350). Only used while easing: the exact end
	/// values are written when the tween finishes.
	/// </summary>
	static Vector3 shortestAngles(Vector3 start, Vector3 end)
	{
		return new Vector3(start.x + deltaAngle(start.x, end.x), start.y + deltaAngle(start.y, end.y), start.z + deltaAngle(start.z, end.z));
	}

	static float deltaAngle(float from, float to)
	{
		float d = (to - from) % 360f;
		if (d > 180f)
			d -= 360f;
		else if (d < -180f)
			d += 360f;
		return d;
	}

	/// <summary>
	/// The eased progress for t between 0 and 1 (0 at the start, 1 at the end; Back and Elastic
	/// go past those on the way).
	/// </summary>
	static float getEase(EaseType type, float t)
	{
		float pi = Mathf.PI;
		const float BACK = 1.70158f;

		switch (type)
		{
		case EaseType.QuadEaseOut:
			return -t * (t - 2f);
		case EaseType.CubicEaseOut:
			t -= 1f;
			return t * t * t + 1f;
		case EaseType.CubicEaseInOut:
			t *= 2f;
			if (t < 1f)
				return 0.5f * t * t * t;
			t -= 2f;
			return 0.5f * (t * t * t + 2f);

		case EaseType.SineEaseIn:
			return 1f - Mathf.Cos(t * pi / 2f);
		case EaseType.SineEaseOut:
			return Mathf.Sin(t * pi / 2f);
		case EaseType.SineEaseInOut:
			return -0.5f * (Mathf.Cos(pi * t) - 1f);

		case EaseType.ExpoEaseOut:
			return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		case EaseType.ElasticEaseIn:
		{
			if (t <= 0f)
				return 0f;
			if (t >= 1f)
				return 1f;
			const float period = 0.3f;
			const float s = period / 4f;
			t -= 1f;
			return -(Mathf.Pow(2f, 10f * t) * Mathf.Sin((t - s) * (2f * pi) / period));
		}
		case EaseType.ElasticEaseOut:
		{
			if (t <= 0f)
				return 0f;
			if (t >= 1f)
				return 1f;
			const float period = 0.3f;
			const float s = period / 4f;
			return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - s) * (2f * pi) / period) + 1f;
		}
		case EaseType.ElasticEaseInOut:
		{
			if (t <= 0f)
				return 0f;
			if (t >= 1f)
				return 1f;
			const float period = 0.3f * 1.5f;
			const float s = period / 4f;
			t = t * 2f - 1f;
			if (t < 0f)
				return -0.5f * (Mathf.Pow(2f, 10f * t) * Mathf.Sin((t - s) * (2f * pi) / period));
			return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - s) * (2f * pi) / period) * 0.5f + 1f;
		}

		case EaseType.BackEaseIn:
			return t * t * ((BACK + 1f) * t - BACK);
		case EaseType.BackEaseOut:
			t -= 1f;
			return t * t * ((BACK + 1f) * t + BACK) + 1f;
		default:
			return t;
		}
	}
}
