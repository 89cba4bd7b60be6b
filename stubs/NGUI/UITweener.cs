// Stand-in for NGUI 2.x's UITweener and its TweenScale, TweenPosition, TweenAlpha and TweenColor:
// while enabled, a tweener moves its factor from 0 to 1 over `duration` seconds and applies
// from→to (linear curve); at the end it disables itself.
// As in NGUI 2.x, tweens ignore Time.timeScale by default (ignoreTimeScale), so slow motion does
// not slow UI pop-ups.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public bool ignoreTimeScale = true;

	// NGUI 2.x's legacy finish callback, wired in scenes: callWhenFinished is sent to eventReceiver.
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mDuration;
	float mAmountPerDelta = 1000f;
	float mFactor;

	// Factor change per second; a duration of 0 finishes on the next update.
	float amountPerDelta
	{
		get
		{
			if (mDuration != duration)
			{
				mDuration = duration;
				mAmountPerDelta = System.Math.Abs(duration > 0f ? 1f / duration : 1000f) * (mAmountPerDelta < 0f ? -1f : 1f);
			}
			return mAmountPerDelta;
		}
	}

	void Update()
	{
		mFactor += amountPerDelta * (ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
		if (mFactor > 1f || mFactor < 0f)
		{
			mFactor = mFactor > 1f ? 1f : 0f;
			OnUpdate(mFactor, true);
			if ((mFactor == 1f && mAmountPerDelta > 0f) || (mFactor == 0f && mAmountPerDelta < 0f))
			{
				enabled = false;
			}
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			OnUpdate(mFactor, false);
		}
	}

	/// <summary>Runs the tween forward (toward `to`) or in reverse, from the current factor.</summary>
	public void Play(bool forward)
	{
		mAmountPerDelta = System.Math.Abs(amountPerDelta);
		if (!forward)
		{
			mAmountPerDelta = -mAmountPerDelta;
		}
		enabled = true;
	}

	/// <summary>Puts the tween back to its start (`from`, or `to` when playing in reverse) and applies it.</summary>
	public void Reset()
	{
		mFactor = mAmountPerDelta < 0f ? 1f : 0f;
		OnUpdate(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	protected static float Lerp(float from, float to, float t)
	{
		return from + (to - from) * t;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = from * (1f - factor) + to * factor;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}
}

/// <summary>Fades the UIPanel on this object, or else the first UIWidget on it or its children.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		float a = Lerp(from, to, factor);
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.alpha = a;
			return;
		}
		UIWidget widget = GetComponentInChildren<UIWidget>();
		if (widget != null)
		{
			widget.alpha = a;
		}
	}
}

/// <summary>Tints the first UIWidget on this object or its children.</summary>
public class TweenColor : UITweener
{
	public Color from = new Color(1f, 1f, 1f, 1f);
	public Color to = new Color(1f, 1f, 1f, 1f);

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIWidget widget = GetComponentInChildren<UIWidget>();
		if (widget != null)
		{
			widget.color = new Color(Lerp(from.r, to.r, factor), Lerp(from.g, to.g, factor), Lerp(from.b, to.b, factor), Lerp(from.a, to.a, factor));
		}
	}
}
