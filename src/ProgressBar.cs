using UnityEngine;

public class ProgressBar : MonoBehaviour {
	public const float SPEED = -1f;
	private bool spinning = false;

	void Awake() {
	}

	// Use this for initialization
	void Start () {
		spinning = true;
	}

	// Update is called once per frame
	void Update () {
		if(spinning) {
			// SPEED -1 spins one full turn per second clockwise, about 6 degrees per frame at 60
			// fps.
			gameObject.transform.eulerAngles = new Vector3(0f,0f,gameObject.transform.eulerAngles.z + (Time.deltaTime * 360 * SPEED));
		}
	}

	void OnEnable() {
	}

	/// <summary>
	/// 進行を停止する.
	/// </summary>
	public void Stop() {
		spinning = false;
	}

	/// <summary>
	/// 進行を再開する.
	/// </summary>
	public void ReStart() {
		spinning = true;
	}

	/// <summary>
	/// 進行を初期化して開始する.
	/// </summary>
	public void InitStart() {
		spinning = true;
	}

	/// <summary>
	/// 進行を終了する(最後まで走らせる).
	/// </summary>
	public void Finish() {
		// Only stops the spin; no end state is run.
		spinning = false;
	}

}
