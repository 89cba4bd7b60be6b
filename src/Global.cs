using UnityEngine;

/// <summary>
/// Static values shared across scenes; the fields are empty until some other code assigns them.
/// </summary>
public class Global : MonoBehaviour {
    public static MonoBehaviour mono;
    public static SceneManager scene;
    public static string deviceId;
    public static string country;
}
