/*
 * Counts clicks on an object and either changes scene or forwards the click as a message carrying
 * this component. It also latches a flag that GetClick reads and clears.
 */
using UnityEngine;

public class TouchUtility : MonoBehaviour {
	[System.Serializable]
	public class SendGameObject{
		public GameObject gameObject;
		public string methodName = "OnClick";

		public SendGameObject(GameObject gameObject, string methodName){
			this.gameObject = gameObject;
			this.methodName = methodName;
		}
	}
	public int index;
	public string name;
	public SendGameObject[] sendGameObject = new SendGameObject[]{new SendGameObject(null, "OnClick")};
	/// <summary>
	/// -1 means unlimited. A positive value counts down per click, so 2 allows two clicks before 0
	/// ignores the rest.
	/// </summary>
	public int limit = -1;
	public SceneManager.Scene scene;
	
	private bool isClick;
	
	public bool GetClick(){
		bool clicked = isClick;
		isClick = false;
		return clicked;
	}
	
	void OnClick(){
		if(limit == 0){
			return;
		}
		if(limit > 0){
			limit--;
		}
		isClick = true;	
		// A set scene wins: the scene changes and no messages are sent.
		if(scene != 0){
			Global.scene.SceneChange(scene);
			return;
		}
		if(sendGameObject != null){
			for(int i = 0; i < sendGameObject.Length; i++){
				if(sendGameObject[i] != null && sendGameObject[i].gameObject && !string.IsNullOrEmpty(sendGameObject[i].methodName)){
					sendGameObject[i].gameObject.SendMessage(sendGameObject[i].methodName, this, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	void Awake(){
		isClick = false;
		if(string.IsNullOrEmpty(name)){
			name = gameObject.name;
		}
	}
}
