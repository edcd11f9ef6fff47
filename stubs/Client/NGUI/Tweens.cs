// Stand-in for NGUI's tweens: UITweener and TweenAlpha/TweenPosition/TweenRotation/TweenScale.
// A tween moves its factor over `duration` seconds of simulated time (unscaled when ignoreTimeScale)
// after `delay`, linearly, and applies the interpolated value to its object every frame (through its
// animationCurve when it has one).
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	public AnimationCurve animationCurve;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float factor;
	float direction = 1f;
	bool started;
	float waiting;

	public float tweenFactor
	{
		get { return factor; }
		set { factor = Mathf.Clamp01(value); }
	}

	protected abstract void Sample(float f);

	void Apply() { Sample(animationCurve != null ? animationCurve.Evaluate(factor) : factor); }

	protected void Start() { Apply(); }

	protected void Update()
	{
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!started)
		{
			started = true;
			waiting = delay;
		}
		if (waiting > 0f)
		{
			waiting -= dt;
			if (waiting > 0f) return;
			dt = -waiting;
			waiting = 0f;
		}
		factor += direction * (duration > 0f ? dt / duration : 1000f);
		if (style == Style.Loop)
		{
			factor -= Mathf.Floor(factor);
		}
		else if (style == Style.PingPong && (factor > 1f || factor < 0f))
		{
			factor = factor > 1f ? 2f - factor : -factor;
			factor = Mathf.Clamp01(factor);
			direction = -direction;
		}
		else if (style == Style.Once && (duration <= 0f || factor > 1f || factor < 0f))
		{
			factor = Mathf.Clamp01(factor);
			Apply();
			enabled = false;
			EventDelegate.Execute(onFinished);
			return;
		}
		Apply();
	}

	void Play(bool forward)
	{
		direction = forward ? 1f : -1f;
		if (!enabled)
		{
			started = false;
			enabled = true;
		}
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	// Plays back from where it is if it has moved forward, else forward.
	public void Toggle()
	{
		direction = factor > 0f ? -direction : 1f;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		started = false;
		factor = direction < 0f ? 1f : 0f;
		Apply();
	}

	public void AddOnFinished(EventDelegate.Callback callback) { EventDelegate.Add(onFinished, callback); }

	public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }

	public void RemoveOnFinished(EventDelegate del) { onFinished.Remove(del); }

	public void SetOnFinished(EventDelegate.Callback callback) { EventDelegate.Set(onFinished, new EventDelegate(callback)); }

	// The tween of type T on go (added if missing), set to play once over duration from the start.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tw = go.GetComponent<T>();
		if (tw == null) tw = go.AddComponent<T>();
		tw.started = false;
		tw.duration = duration;
		tw.factor = 0f;
		tw.direction = 1f;
		tw.style = Style.Once;
		tw.enabled = true;
		return tw;
	}
}

// Fades the UIWidget or UIPanel on its object, else the first one below it (without any, it only keeps the value).
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float ownAlpha = 1f;

	float Alpha
	{
		get
		{
			UIRect r = Target();
			return r != null ? r.alpha : ownAlpha;
		}
		set
		{
			UIRect r = Target();
			if (r != null) r.alpha = value;
			else ownAlpha = value;
		}
	}

	UIRect Target()
	{
		UIRect r = GetComponent<UIRect>();
		return r != null ? r : GetComponentInChildren<UIRect>();
	}

	protected override void Sample(float f) { Alpha = Mathf.Lerp(from, to, f); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tw = Begin<TweenAlpha>(go, duration);
		tw.from = tw.Alpha;
		tw.to = alpha;
		if (duration <= 0f)
		{
			tw.Sample(1f);
			tw.enabled = false;
		}
		return tw;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float f) { transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, f)); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float f) { transform.localScale = Vector3.Lerp(from, to, f); }
}
