/*
 * Opens and closes a panel by tweening its local y scale with iTween, between near zero and 1.
 * openFlag guards Open and Close, so a repeated call is ignored. Each tween names a completion
 * method on this object. That method shows or hides the tweenInvisibleObjects and then sends the
 * configured message names to each SendGameObject target. Init must run first, and Awake calls it,
 * so the window starts collapsed and closed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Window : MonoBehaviour {
    public float openCloseTime; //開く、閉じるにかかる時間
    public List<GameObject> tweenInvisibleObjects;  //tweenの間だけ表示するオブジェクト
    public List<SendGameObject> sendGameObjects;    //Windowが開いた、閉じた時作動する
    private bool openFlag;  //true:Windowが開かれている

    void Awake() {
        Init();
    }

    void Start() {
    }

    void Update() {
    }

    public void Init() {
        // Init is public, so it may be called on an inactive window; it activates the window
        // before collapsing it.
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }

        transform.localScale = new Vector3(1, 0.00001f, 1);
        openFlag = false;

        //特定のオブジェクトを非表示
        for (int i = 0; i < tweenInvisibleObjects.Count; ++i) {
            tweenInvisibleObjects[i].gameObject.SetActive(false);
        }
    }

    public void Open() {
        if (openFlag == true) return;
        openFlag = true;
        transform.localScale = new Vector3(1, 0.00001f, 1);

        Hashtable hash = new Hashtable();
        hash.Add("y", 1f);
        hash.Add("time", openCloseTime);
        hash.Add("islocal", true);
        hash.Add("easetype", iTween.EaseType.linear);
        // iTween invokes OpenTweenFinish by name on the oncompletetarget object, which is why a
        // private method works here.
        hash.Add("oncomplete", "OpenTweenFinish");
        hash.Add("oncompletetarget", gameObject);
        iTween.ScaleTo(gameObject, hash);
    }

    private void OpenTweenFinish() {
        for (int i = 0; i < tweenInvisibleObjects.Count; ++i) {
            tweenInvisibleObjects[i].gameObject.SetActive(true);
        }

        for (int i = 0; i < sendGameObjects.Count; ++i) {
            // Targets with an empty method name are skipped, so one entry can react to only the
            // open or only the close.
            if (!string.IsNullOrEmpty(sendGameObjects[i].openCompleteSendMethod)) {
                sendGameObjects[i].gameObject.SendMessage(sendGameObjects[i].openCompleteSendMethod);
            }
        }
    }

    public void Close() {
        if (openFlag == false) return;
        openFlag = false;

        Hashtable hash = new Hashtable();
        hash.Add("y", 0.00001f);
        hash.Add("time", openCloseTime);
        hash.Add("islocal", true);
        hash.Add("easetype", iTween.EaseType.linear);
        hash.Add("oncomplete", "CloseTweenFinish");
        hash.Add("oncompletetarget", gameObject);
        iTween.ScaleTo(gameObject, hash);

        //特定のオブジェクトを非表示
        for (int i = 0; i < tweenInvisibleObjects.Count; ++i) {
            tweenInvisibleObjects[i].gameObject.SetActive(false);
        }
    }

    private void CloseTweenFinish() {
        //特定のオブジェクトを非表示
        for (int i = 0; i < tweenInvisibleObjects.Count; ++i) {
            tweenInvisibleObjects[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < sendGameObjects.Count; ++i) {
            if (!string.IsNullOrEmpty(sendGameObjects[i].closeCompleteSendMethod)) {
                sendGameObjects[i].gameObject.SendMessage(sendGameObjects[i].closeCompleteSendMethod);
            }
        }
    }

    [System.Serializable]
    public class SendGameObject {
        public GameObject gameObject;
        public string openCompleteSendMethod;
        public string closeCompleteSendMethod;
    }
}
