using UnityEngine;

/// <summary>
/// Copies the input label into textMesh every frame, so the typed name is mirrored as it changes.
/// </summary>
public class InputName : MonoBehaviour {

	//Stringで入れていると横に長すぎて見づらいのでMeshで分離
	public UILabel textMesh;
	public UILabel uiLabel;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		UpdateInput();
	}
	
	private void UpdateInput()
	{	
		textMesh.text = uiLabel.text;
	}
	
	
}
