/*
 * Fades a sprite's colour back and forth between its starting colour and aimColor along a cosine
 * wave. InitColor picks the target sprite and stores its colour, and each frame UpdateColor blends
 * the two colours and writes the result through the chosen setter.
 */
using UnityEngine;
using System;

public class BreathMoveColor : MonoBehaviour {
  public  Color  aimColor;

  public  tk2dSprite tk2dSpriteTarget;
  public  UISprite uiSpriteTarget;
  
  private Action<Color>   updateSprite;

  private float           animationCurve;
  private Color           defaultColor;
  public float speed;
  
	void Start () {
	  InitColor();
  }

  void Update() {
    UpdateColor();
  }

  /// <summary>
  /// 色の初期化
  /// </summary>
  void InitColor() {
    // A tk2dSprite target is chosen before a UISprite when both are set.
    if (tk2dSpriteTarget != null) {
      updateSprite = UpdateTk2dSprite;
      defaultColor = tk2dSpriteTarget.color;

    } else if (uiSpriteTarget != null) {
      updateSprite = UpdateUISprite;
      defaultColor = uiSpriteTarget.color;
    }
  }

  /// <summary>
  /// カラーの更新
  /// </summary>
  void UpdateColor() {
    // speed is in full cycles per second. For example, speed 0.5 adds π radians per second, giving
    // one round trip every 2 s.
    animationCurve += Time.deltaTime * Mathf.PI * 2 * speed;

    // 314.15927 is 100π, which is 50 whole cycles, so subtracting it leaves the cosine unchanged
    // while keeping the float small.
    if (314.15927f < animationCurve) {
      animationCurve -= 314.15927f;
    }
    
    float cos = Mathf.Cos(animationCurve);
    
    // COS (−1〜1) を内部計算用の値(0〜1)に変換
    float stepA = 0.5f + (cos * 0.5f);
    // The phase starts at 0, so cos = 1 shows the default colour first. At cos = −1 the weights
    // are stepA 0 and stepB 1, giving pure aimColor.
    float stepB = 0.5f - (cos * 0.5f);
    
    // 反映
    Color newColor = (defaultColor * stepA) + (aimColor * stepB);
    
    updateSprite(newColor);
  }

  /// <summary>
  /// tk2dを更新
  /// </summary>
  /// <param name="color">色</param>
  void UpdateTk2dSprite(Color color) {
    tk2dSpriteTarget.color = color;
  }

  /// <summary>
  /// uispriteを更新
  /// </summary>
  /// <param name="color">色</param>
  void UpdateUISprite(Color color) {
    uiSpriteTarget.color = color;
  }
}
