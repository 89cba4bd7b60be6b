/*
 * Each frame, sets the UIRoot's fixed height so that a manualWidth × manualHeight reference area
 * always fits the screen. ExecuteInEditMode makes this run in the editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class NGUIUtilScalableUIRoot : MonoBehaviour
{
    // 基準になる画素数
    public int manualWidth = 480;
    public int manualHeight = 800;

    // UIRootクラス
    private UIRoot uiRoot_;

    void Awake()
    {
        // UIRootのアタッチされたGameObjectにアタッチしてね
        uiRoot_ = GetComponent<UIRoot>();
    }

    void Update()
    {
        if (!uiRoot_ || (manualWidth <= 0) || (manualHeight <= 0))
        {
            return;
        }

        // 基準になるサイズから、UIRootにセットする高さを求める
        var height = (float)manualHeight;
        // Example: reference 480×800 on a 1080×2160 screen gives (2160·480)/(1080·800) = 1.2, so
        // the height becomes 960. A screen wider than the reference gives a ratio ≤ 1 and keeps
        // 800.
        var screenWHRatio = (float)(Screen.height * manualWidth) / (Screen.width * manualHeight);
        if (screenWHRatio > 1.0f)
        {
            height *= screenWHRatio;
        }

        // UIRootのサイズを上書き
        if (uiRoot_.automatic)
        {
            // Automatic mode is turned off so that the manualHeight written below actually takes
            // effect.
            uiRoot_.automatic = false;
        }
        if (uiRoot_.manualHeight != height)
        {
            // 表示がぼやけないように入力が保証されているfloatの値を丸めてintに変換
            uiRoot_.manualHeight = (int)System.Math.Round(height, System.MidpointRounding.AwayFromZero);
        }
        // The minimum and maximum are widened so they can never clamp the computed height.
        if (uiRoot_.minimumHeight > 1)
        {
            uiRoot_.minimumHeight = 1;
        }
        if (uiRoot_.maximumHeight < int.MaxValue)
        {
            uiRoot_.maximumHeight = int.MaxValue;
        }
    }
}
