/*
 * Opens and closes a UI window with an optional iTween scale or slide animation, toggles a
 * background filter, and runs callback lists when an animation ends. Open and Close only set
 * openFlag. Its setter records the requested state, shows the window and filter, and starts a
 * tween whose oncomplete is OpenTweenComplete or CloseTweenComplete. Those handlers restore the
 * scale and position saved just before the tween, and the close handler also hides the window and
 * filter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MessageWindow : MonoBehaviour {

	public enum TweenType {
		None,
		Scale,
		Slide_Right,
		Slide_Up,
		Slide_Left,
		Slide_Down,
	}

	public GameObject window;
	public UILabel textMesh;

	[SerializeField]
	private GameObject fillter;

	public GameObject endMyFillter;
	public TweenType openTweenType;
	public TweenType closeTweenType;

	public List<CallMethod> openFinishMethodList;
	public List<CallMethod> closeFinishMethodList;

	private Vector3 defaultScale;
	private Vector3 defaultPosition;
	private bool openFlagValue;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public string text {
		get {
			return textMesh.text;
		}
		set {
			// Each assignment resets the label's line limit to 10 before changing the text.
			textMesh.maxLineCount = 10;
			textMesh.text = value;
		}
	}

	public bool fillterFlag {
		get {
			return fillter.gameObject.activeSelf;
		}
		set {
			// The setter does nothing when there is no filter, and calls SetActive only when the
			// state actually changes.
			if(fillter == null) {
				return;
			}
			if(fillter.gameObject.activeSelf != value) {
				fillter.gameObject.SetActive(value);
			}
		}
	}

	public bool openFlag {
		get {
			// With no window assigned, this object itself is the window, and the stored flag is
			// first seeded from whether it is active.
			if(window == null) {
				window = gameObject;
				openFlagValue = window.activeSelf;
			}
			return openFlagValue;
		}
		set {
			if(window == null) {
				window = gameObject;
			}

			// The request is stored before any early return, so a running open tween can see a
			// later close request.
			openFlagValue = value;
			// Nothing happens when the window's active state already matches the request, e.g.
			// Close on an inactive window.
			if(window.activeSelf == value) {
				return;
			}
			// The window must be active before a tween can animate it, so opening shows the window
			// and the filter first.
			if(value) {
				if(!window.activeSelf) {
					window.SetActive(true);
				}
				fillterFlag = true;
			}
			// endMyFillter stays active only while a transition runs; both completion handlers
			// hide it again.
			if(endMyFillter != null) {
				endMyFillter.gameObject.SetActive(true);
			}

			// While a tween is still running no new one starts; the open tween's completion closes
			// the window when a close was requested meanwhile.
			if(window.GetComponent<iTween>() != null) {
				return;
			}
			
			Hashtable param = new Hashtable();
			// The resting scale and position are saved here because the completion handlers write
			// them back after the tween has moved the window.
			defaultScale = window.transform.localScale;
			defaultPosition = window.transform.localPosition;
			if(value) {
				switch(openTweenType) {
				case TweenType.Scale:
					// ScaleFrom grows the window from 0.1 of its size to its current scale over
					// 0.5 s, overshooting slightly with easeOutBack.
					param.Add("scale",new Vector3(0.1f,0.1f,0.1f));
					param.Add("islocal",true);
					param.Add("easetype",iTween.EaseType.easeOutBack);
					param.Add("time",0.5f);
					param.Add("oncompletetarget",gameObject);
					param.Add("oncomplete","OpenTweenComplete");
					iTween.ScaleFrom(window,param);
					break;
				case TweenType.Slide_Right:
					// MoveFrom slides the window in from 480 local units to the right; the
					// vertical slides use 800 units.
					param.Add("x",defaultPosition.x + 480);
					param.Add("islocal",true);
					param.Add("easetype",iTween.EaseType.easeOutBack);
					param.Add("time",0.5f);
					param.Add("oncompletetarget",gameObject);
					param.Add("oncomplete","OpenTweenComplete");
					iTween.MoveFrom(window,param);
					break;
				case TweenType.Slide_Left:
					param.Add("x",defaultPosition.x - 480);
					param.Add("islocal",true);
					param.Add("easetype",iTween.EaseType.easeOutBack);
					param.Add("time",0.5f);
					param.Add("oncompletetarget",gameObject);
					param.Add("oncomplete","OpenTweenComplete");
					iTween.MoveFrom(window,param);
					break;
				case TweenType.Slide_Up:
					param.Add("y",defaultPosition.y + 800);
					param.Add("islocal",true);
					param.Add("easetype",iTween.EaseType.easeOutBack);
					param.Add("time",0.5f);
					param.Add("oncompletetarget",gameObject);
					param.Add("oncomplete","OpenTweenComplete");
					iTween.MoveFrom(window,param);
					break;
				case TweenType.Slide_Down:
					param.Add("y",defaultPosition.y - 800);
					param.Add("islocal",true);
					param.Add("easetype",iTween.EaseType.easeOutBack);
					param.Add("time",0.5f);
					param.Add("oncompletetarget",gameObject);
					param.Add("oncomplete","OpenTweenComplete");
					iTween.MoveFrom(window,param);
					break;
				// TweenType.None, or any other value, skips the animation and completes at once.
				default:
					OpenTweenComplete();
					break;
				}
			} else {
				switch(closeTweenType) {
				case TweenType.Scale:
					// Closing uses the same offsets in reverse with To tweens and easeInBack;
					// CloseTweenComplete then snaps the transform back for the next opening.
					param.Add("scale",new Vector3(0.1f,0.1f,0.1f));
					param.Add("islocal",true);
					param.Add("easetype",iTween.EaseType.easeInBack);
					param.Add("time",0.5f);
					param.Add("oncompletetarget",gameObject);
					param.Add("oncomplete","CloseTweenComplete");
					iTween.ScaleTo(window,param);
					break;
				case TweenType.Slide_Right:
					param.Add("x",defaultPosition.x + 480);
					param.Add("islocal",true);
					param.Add("easetype",iTween.EaseType.easeInBack);
					param.Add("time",0.5f);
					param.Add("oncompletetarget",gameObject);
					param.Add("oncomplete","CloseTweenComplete");
					iTween.MoveTo(window,param);
					break;
				case TweenType.Slide_Left:
					param.Add("x",defaultPosition.x - 480);
					param.Add("islocal",true);
					param.Add("easetype",iTween.EaseType.easeInBack);
					param.Add("time",0.5f);
					param.Add("oncompletetarget",gameObject);
					param.Add("oncomplete","CloseTweenComplete");
					iTween.MoveTo(window,param);
					break;
				case TweenType.Slide_Up:
					param.Add("y",defaultPosition.y + 800);
					param.Add("islocal",true);
					param.Add("easetype",iTween.EaseType.easeInBack);
					param.Add("time",0.5f);
					param.Add("oncompletetarget",gameObject);
					param.Add("oncomplete","CloseTweenComplete");
					iTween.MoveTo(window,param);
					break;
				case TweenType.Slide_Down:
					param.Add("y",defaultPosition.y - 800);
					param.Add("islocal",true);
					param.Add("easetype",iTween.EaseType.easeInBack);
					param.Add("time",0.5f);
					param.Add("oncompletetarget",gameObject);
					param.Add("oncomplete","CloseTweenComplete");
					iTween.MoveTo(window,param);
					break;
				default:
					CloseTweenComplete();
					break;
				}
			}
		}
	}

	void OpenTweenComplete() {
		window.transform.localScale = defaultScale;
		window.transform.localPosition = defaultPosition;
		if(endMyFillter != null) {
			endMyFillter.SetActive(false);
		}
		// A close requested while the open tween ran ends it closed.
		if(!openFlagValue) {
			CloseTweenComplete();
			return;
		}

		//終わったら実行.
		for(int i = 0; i < openFinishMethodList.Count; i++) {
			if(openFinishMethodList[i] == null) {
				continue;
			}
			openFinishMethodList[i].Send();
		}
	}

	void CloseTweenComplete() {
		window.transform.localScale = defaultScale;
		window.transform.localPosition = defaultPosition;
		// After the transform reset, the window is hidden and the filter turned off before the
		// close callbacks run.
		if(window.activeSelf) {
			window.SetActive(false);
		}
		fillterFlag = false;

		if(endMyFillter != null) {
			endMyFillter.SetActive(false);
		}

		//終わったら実行.
		for(int i = 0; i < closeFinishMethodList.Count; i++) {
			if(closeFinishMethodList[i] == null) {
				continue;
			}
			closeFinishMethodList[i].Send();
		}
	}
	
	public void Open() {
		openFlag = true;
	}

	public void Close() {
		openFlag = false;
	}
}
