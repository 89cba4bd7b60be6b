using UnityEngine;

public class Score : MonoBehaviour
{
	public UILabel numberLabel;

	public int currentValue;

	private float displayValue;

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		// Eases halfway to the target each frame, for example 0 → 50 → 75 toward 100, and snaps
		// once within 1.
		displayValue += (currentValue - displayValue) * 0.5f;
		// Only works counting upward; when the value decreases this check is true at once and it
		// snaps.
		if (currentValue - 1 <= displayValue)
		{
			displayValue = currentValue;
		}
		numberLabel.text = ((int)(displayValue)).ToString();
	}
}
