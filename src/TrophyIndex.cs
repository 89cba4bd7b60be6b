/*
 * Holds the title label and trophy sprite that RecordManager fills in for each trophy row.
 */
using UnityEngine;

public class TrophyIndex : MonoBehaviour {
  public  UILabel titleText;
  public  UISprite trophy;

  void Start() {
  }

  void Update() {
  }
}
