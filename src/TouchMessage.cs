/*
 * On click, sends a named message with a string parameter to each listed object, optionally loads
 * a scene, and plays the shared touch sound.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchMessage : MonoBehaviour {

	[System.Serializable]
	public class SendObject {
		public GameObject sendObject;
		public string methodName;
		public string stringParam;
	}

	public bool sendObjectActivate = true;
	public string nextSceneName;
	public bool nextSceneSame;
	public List<SendObject> sendObjects;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnClick() {
		for(int i = 0; i < sendObjects.Count; i++) {
			if(sendObjects[i].sendObject != null) {
				// When sendObjectActivate is set, inactive targets are switched on first, since
				// Unity does not deliver SendMessage to inactive objects.
				if(sendObjectActivate && sendObjects[i].sendObject.activeSelf == false) {
					sendObjects[i].sendObject.SetActive(true);
				}
				sendObjects[i].sendObject.SendMessage(sendObjects[i].methodName,sendObjects[i].stringParam,SendMessageOptions.DontRequireReceiver);
			}
		}
		// Reloading the current scene takes precedence over nextSceneName.
		if(nextSceneSame) {
			SceneManager2.instance.Load(Application.loadedLevelName);
		} else if(!string.IsNullOrEmpty(nextSceneName)) {
			SceneManager2.instance.Load(nextSceneName);	
		}

		//SE鳴ってなかったら再生.
		if(SaveData.instance.data.muteFlag == false
		   && MainManager.instance.touchSound.isPlaying == false) {
			MainManager.instance.touchSound.Play();
		}
	}
}
