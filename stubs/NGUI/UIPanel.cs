// Stand-in for NGUI 2.x's UIPanel, UIRoot, UIInput, SpringPanel, the drag components
// (UIDragCamera, UIDraggableCamera, UIDragPanelContents) and NGUITools.Broadcast.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Groups widgets; holds the panel's alpha (0..1, as in NGUI) and its clip rectangle
/// (x, y = centre, z, w = size, in the panel's local pixels).
/// </summary>
public class UIPanel : MonoBehaviour
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 0f, 0f);

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}

	public Vector4 clipRange
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}
}

/// <summary>
/// The UI root's sizing settings. The root is not rescaled here: the engine's camera already maps
/// one world unit to one screen pixel.
/// </summary>
public class UIRoot : MonoBehaviour
{
	public bool automatic = true;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
}

/// <summary>
/// A text input field. The text is mirrored into its label, when one is set, so it shows on screen.
/// </summary>
public class UIInput : MonoBehaviour
{
	public UILabel label;
	[SerializeField] string mText = "";

	public virtual string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (label != null)
			{
				label.text = mText;
			}
		}
	}
}

/// <summary>
/// Springs a panel's localPosition toward target (frame-rate independent, like NGUI's SpringLerp, and on
/// unscaled time as in NGUI), shifting its clip range by the same amount; disables itself on arrival.
/// </summary>
public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	float mThreshold;

	void OnEnable()
	{
		mThreshold = 0f;
	}

	void Update()
	{
		Transform t = transform;
		Vector3 before = t.localPosition;
		if (mThreshold == 0f)
		{
			mThreshold = (target - before).magnitude * 0.005f;
		}
		// NGUI's SpringLerp: a lerp by 0.001 * strength for every elapsed millisecond (at most 1 s).
		double ms = System.Math.Round(System.Math.Min(Time.unscaledDeltaTime, 1f) * 1000.0);
		float factor = 1f - (float)System.Math.Pow(1.0 - System.Math.Min(0.001 * strength, 1.0), ms);
		Vector3 after = before + (target - before) * factor;
		bool arrived = (after - target).magnitude <= mThreshold;
		if (arrived)
		{
			after = target;
		}
		t.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector4 cr = panel.clipRange;
			cr.x -= after.x - before.x;
			cr.y -= after.y - before.y;
			panel.clipRange = cr;
		}
		if (arrived)
		{
			enabled = false;
		}
	}
}

/// <summary>The collider area that drags a UIDraggableCamera (dragging itself is not simulated).</summary>
public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;
}

/// <summary>A camera moved by dragging (dragging itself is not simulated).</summary>
public class UIDraggableCamera : MonoBehaviour
{
}

/// <summary>The collider area that drags a draggable panel (dragging itself is not simulated).</summary>
public class UIDragPanelContents : MonoBehaviour
{
}

public static class NGUITools
{
	/// <summary>
	/// Sends funcName to every active GameObject of the scene; objects without a receiver are skipped.
	/// </summary>
	public static void Broadcast(string funcName)
	{
		List<GameObject> objects = new List<GameObject>(EngineHost.SceneObjects);
		for (int i = 0; i < objects.Count; i++)
		{
			GameObject go = objects[i];
			if (go != null && go.activeInHierarchy)
			{
				go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
