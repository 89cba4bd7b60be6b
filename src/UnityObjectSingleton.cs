using UnityEngine;

/// <summary>
/// Holds the last object that ran Awake; each new one replaces the previous reference.
/// </summary>
public class UnityObjectSingleton : MonoBehaviour {
	private static Object instance;
	/// <summary>
	/// Gets the instance.
	/// </summary>
	public static Object GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
	}
}
