// Stand-in for the iTween tweening library: MoveTo/MoveFrom, ScaleTo/ScaleFrom, RotateTo, Hash and
// Stop. Each tween is an iTween component on its target while it runs (so GetComponent<iTween>()
// detects it), advances on Time.deltaTime, then removes itself and sends its `oncomplete` message.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine,
		easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc,
		linear, spring, bounce,
		easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic,
		punch,
	}

	// iTween's defaults.
	const float DefaultTime = 1f;
	const EaseType DefaultEase = EaseType.easeOutExpo;

	string type;        // "move", "scale" or "rotate"
	Hashtable args;     // cleaned arguments: lower-case keys, numbers as float
	bool isLocal;
	float time;
	float delayLeft;
	EaseType easeType;
	bool running;
	bool disposed;
	float runningTime;
	float percentage;
	Vector3 startValue;
	Vector3 endValue;

	public static Hashtable Hash(params object[] args)
	{
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length - 1; i += 2)
		{
			table.Add(args[i], args[i + 1]);
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, CleanArgs(args), "move");
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, CleanArgs(args), "scale");
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, CleanArgs(args), "rotate");
	}

	/// <summary>Jumps to the given position at once and tweens back to the current one.</summary>
	public static void MoveFrom(GameObject target, Hashtable args)
	{
		args = CleanArgs(args);
		bool local = GetBool(args, "islocal", false);
		Vector3 current = local ? target.transform.localPosition : target.transform.position;
		Vector3 from = TargetVector(args, "position", current);
		if (local)
		{
			target.transform.localPosition = from;
		}
		else
		{
			target.transform.position = from;
		}
		SetDestination(args, "position", current);
		Launch(target, args, "move");
	}

	/// <summary>Jumps to the given scale at once and tweens back to the current one.</summary>
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		args = CleanArgs(args);
		Vector3 current = target.transform.localScale;
		target.transform.localScale = TargetVector(args, "scale", current);
		SetDestination(args, "scale", current);
		Launch(target, args, "scale");
	}

	/// <summary>Ends every tween running on target; their oncomplete is not sent.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.Dispose();
		}
	}

	static void Launch(GameObject target, Hashtable args, string type)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.args = args;
		tween.isLocal = GetBool(args, "islocal", false);
		tween.time = GetFloat(args, "time", DefaultTime);
		tween.delayLeft = GetFloat(args, "delay", 0f);
		tween.easeType = DefaultEase;
		if (args.Contains("easetype"))
		{
			object ease = args["easetype"];
			tween.easeType = ease is string ? (EaseType)Enum.Parse(typeof(EaseType), (string)ease, true) : (EaseType)ease;
		}
	}

	// Lower-cases the keys and turns int/double (and other numbers) into float, as iTween does.
	static Hashtable CleanArgs(Hashtable args)
	{
		Hashtable clean = new Hashtable(args.Count);
		foreach (DictionaryEntry entry in args)
		{
			object value = entry.Value;
			if (value is int || value is double || value is long || value is short || value is byte || value is decimal)
			{
				value = Convert.ToSingle(value);
			}
			clean[entry.Key.ToString().ToLowerInvariant()] = value;
		}
		return clean;
	}

	static float GetFloat(Hashtable args, string key, float fallback)
	{
		return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	static bool GetBool(Hashtable args, string key, bool fallback)
	{
		return args.Contains(key) ? Convert.ToBoolean(args[key]) : fallback;
	}

	// The full vector under `key` if given, else `current` with the x/y/z given replacing their axes.
	static Vector3 TargetVector(Hashtable args, string key, Vector3 current)
	{
		if (args.Contains(key) && args[key] is Vector3)
		{
			return (Vector3)args[key];
		}
		Vector3 v = current;
		v.x = GetFloat(args, "x", v.x);
		v.y = GetFloat(args, "y", v.y);
		v.z = GetFloat(args, "z", v.z);
		return v;
	}

	// A From tween becomes a To tween back to the current value (the full vector wins over x/y/z).
	static void SetDestination(Hashtable args, string key, Vector3 value)
	{
		args[key] = value;
	}

	void Update()
	{
		if (disposed)
		{
			return;
		}
		if (args == null)
		{
			// A copy made by Instantiate carries no tween.
			Dispose();
			return;
		}
		if (!running)
		{
			if (delayLeft > 0f)
			{
				delayLeft -= Time.deltaTime;
				if (delayLeft > 0f)
				{
					return;
				}
			}
			TweenStart();
			if (disposed)
			{
				return;
			}
		}
		if (percentage < 1f)
		{
			Apply();
			runningTime += Time.deltaTime;
			percentage = time > 0f ? runningTime / time : 1f;
		}
		else
		{
			TweenComplete();
		}
	}

	// Start values are taken when the tween starts (after its delay), as iTween does.
	void TweenStart()
	{
		running = true;
		Transform t = transform;
		switch (type)
		{
		case "move":
			startValue = isLocal ? t.localPosition : t.position;
			endValue = TargetVector(args, "position", startValue);
			break;
		case "scale":
			startValue = t.localScale;
			endValue = TargetVector(args, "scale", startValue);
			break;
		default:
			startValue = isLocal ? t.localEulerAngles : t.eulerAngles;
			endValue = TargetVector(args, "rotation", startValue);
			// Rotation takes the short way round (so 720 from 0 is one full turn).
			endValue = new Vector3(Clerp(startValue.x, endValue.x), Clerp(startValue.y, endValue.y), Clerp(startValue.z, endValue.z));
			break;
		}
		ConflictCheck();
	}

	// A new tween of the same kind replaces a running one, unless both have exactly the same
	// arguments; then the new one is dropped (iTween's rule for tweens started repeatedly).
	void ConflictCheck()
	{
		foreach (iTween other in GetComponents<iTween>())
		{
			if (other == this || other.disposed || !other.running || other.type != type)
			{
				continue;
			}
			if (SameArgs(other.args, args))
			{
				Dispose();
			}
			else
			{
				other.Dispose();
			}
			return;
		}
	}

	static bool SameArgs(Hashtable a, Hashtable b)
	{
		if (a.Count != b.Count)
		{
			return false;
		}
		foreach (DictionaryEntry entry in b)
		{
			if (!a.Contains(entry.Key) || !Equals(a[entry.Key], entry.Value))
			{
				return false;
			}
		}
		return true;
	}

	static float Clerp(float start, float end)
	{
		if (end - start < -180f)
		{
			return start + (360f - start) + end;
		}
		if (end - start > 180f)
		{
			return start - ((360f - end) + start);
		}
		return end;
	}

	void Apply()
	{
		float e = Ease(easeType, percentage);
		Vector3 v = startValue + (endValue - startValue) * e;
		if (percentage >= 1f)
		{
			v = endValue;
		}
		Transform t = transform;
		switch (type)
		{
		case "move":
			if (isLocal)
			{
				t.localPosition = v;
			}
			else
			{
				t.position = v;
			}
			break;
		case "scale":
			t.localScale = v;
			break;
		default:
			if (isLocal)
			{
				t.localEulerAngles = v;
			}
			else
			{
				t.eulerAngles = v;
			}
			break;
		}
	}

	void TweenComplete()
	{
		running = false;
		percentage = 1f;
		Apply();
		GameObject self = gameObject;
		Dispose();
		if (args["oncomplete"] is string method)
		{
			GameObject receiver = args.Contains("oncompletetarget") ? args["oncompletetarget"] as GameObject : self;
			if (receiver != null)
			{
				receiver.SendMessage(method, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void Dispose()
	{
		if (disposed)
		{
			return;
		}
		disposed = true;
		running = false;
		Destroy(this);
	}

	// Eased progress for t in 0..1 (Penner's curves, as iTween uses). Curves the game does not use
	// fall back to linear, except easeOutExpo, iTween's default.
	static float Ease(EaseType ease, float t)
	{
		const float s = 1.70158f;
		switch (ease)
		{
		case EaseType.easeInOutCubic:
			t *= 2f;
			if (t < 1f)
			{
				return 0.5f * t * t * t;
			}
			t -= 2f;
			return 0.5f * (t * t * t + 2f);
		case EaseType.easeInBack:
			return t * t * ((s + 1f) * t - s);
		case EaseType.easeOutBack:
			t -= 1f;
			return t * t * ((s + 1f) * t + s) + 1f;
		case EaseType.easeInOutBack:
		{
			float s2 = s * 1.525f;
			t *= 2f;
			if (t < 1f)
			{
				return 0.5f * (t * t * ((s2 + 1f) * t - s2));
			}
			t -= 2f;
			return 0.5f * (t * t * ((s2 + 1f) * t + s2) + 2f);
		}
		case EaseType.easeOutBounce:
			if (t < 1f / 2.75f)
			{
				return 7.5625f * t * t;
			}
			if (t < 2f / 2.75f)
			{
				t -= 1.5f / 2.75f;
				return 7.5625f * t * t + 0.75f;
			}
			if (t < 2.5f / 2.75f)
			{
				t -= 2.25f / 2.75f;
				return 7.5625f * t * t + 0.9375f;
			}
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		case EaseType.easeOutExpo:
			return 1f - (float)Math.Pow(2.0, -10.0 * t);
		default:
			return t;
		}
	}
}
