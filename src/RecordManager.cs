/*
 * Builds a records screen with two tabs. One holds four statistic rows; the other holds trophy
 * rows that are lit or dimmed against saved-data thresholds. Each row is cloned from a template,
 * stacked downward, and the matching drag collider is stretched to cover the list. SwitchTab shows
 * one window and its tab filter state, and Update keeps the play-time row current.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RecordManager : MonoBehaviour {
  /// <summary>
  /// Scratch vector shared by the layout methods. Transform positions and scales come out as struct
  /// copies and must be written back whole.
  /// </summary>
  private Vector3        tempVec;
  public  Camera         draggableCamera;
  public  GameObject     recordTabFilter;
  public  GameObject     trophyTabFilter;
  public  GameObject     recordWindow;
  public  GameObject     trophyWindow;
  /// <summary>
  /// True while the record tab is shown. It starts false, so the first SwitchTab("Record") passes
  /// the guard.
  /// </summary>
  private bool           recordWindowFlag;
  /// <summary>
  /// Template row. It is active only while being cloned and hidden afterwards. Its local y is the
  /// top row's y, and its scale y also sets how much each row adds to both colliders.
  /// </summary>
  public  RecordIndex    recordIndexOriginal;
  private List<RecordIndex>
                         recordIndexList = new List<RecordIndex>();
  /// <summary>
  /// Vertical spacing between stacked record rows.
  /// </summary>
  public  float          recordIndexHeight;
  public  TrophyIndex    trophyIndexOriginal;
  private List<TrophyIndex>
                         trophyIndexList = new List<TrophyIndex>();
  public  float          trophyIndexHeight;
  public  UIDragCamera   cameraDragCollider_record;
  public  UIDragCamera   cameraDragCollider_trophy;
  /// <summary>
  /// Base collider height, read from the record collider only and used as the starting height for
  /// both lists.
  /// </summary>
  private float          cameraDragColliderDefHeight;

  /// <summary>
  /// Order matters: the collider's default height must be read before either list resizes it.
  /// </summary>
  void Start() {
    InitCameraDragCollider();
    InitTab();
    // InitRecord must run here before the first Update, because UpdateRecord writes to row 0 of
    // this list.
    InitRecord();
    InitTrophy();
  }

  void Update() {
    UpdateRecord();
  }

  /// <summary>
  /// タブ情報を初期化
  /// </summary>
  void InitTab() {
    SwitchTab("Record");
  }

  /// <summary>
  /// タブを切り替える
  /// </summary>
  /// <param name="tabName">タブの名前</param>
  void SwitchTab(string tabName) {
    // The camera goes back to the top before the guard, so asking for the tab already shown still
    // resets the scroll.
    draggableCamera.transform.localPosition = Vector3.zero;

    // An unknown tab name leaves the flag as it is but still re-applies the activation states
    // below.
    switch (tabName) {
      case "Record":
        if (recordWindowFlag)  return;
        recordWindowFlag = true;
        break;

      case "Trophy":
        if (recordWindowFlag == false)  return;
        recordWindowFlag = false;
        break;
    }

    // The tab filter of the shown window is turned off and the other tab's filter is turned on.
    if (recordWindowFlag) {
      if (recordTabFilter.activeSelf)  recordTabFilter.SetActive(false);
      if (trophyTabFilter.activeSelf == false)  trophyTabFilter.SetActive(true);

    } else {
      if (recordTabFilter.activeSelf == false)  recordTabFilter.SetActive(true);
      if (trophyTabFilter.activeSelf)  trophyTabFilter.SetActive(false);
    }

    if (recordWindowFlag == false) {
      if (recordWindow.activeSelf)  recordWindow.SetActive(false);
      if (trophyWindow.activeSelf == false)  trophyWindow.SetActive(true);

    } else {
      if (recordWindow.activeSelf == false)  recordWindow.SetActive(true);
      if (trophyWindow.activeSelf)  trophyWindow.SetActive(false);
    }
  }

  /// <summary>
  /// 記録情報を初期化
  /// </summary>
  void InitRecord() {
    // The template is activated first so the clones are created active. It is hidden again once
    // cloning is done.
    if (recordIndexOriginal.gameObject.activeSelf == false)  recordIndexOriginal.gameObject.SetActive(true);

    // Play time is in seconds, cut to an int. TimeSpan prints 3725 as 01:02:05, and a day or more
    // as d.hh:mm:ss.
    AddRecordIndex("Play time", new TimeSpan(0, 0, (int)SaveData.instance.data.playTime).ToString());
    AddRecordIndex("Logins", SaveData.instance.data.loginTotal.ToString());
    AddRecordIndex("Clear stage", SaveData.instance.data.stageStars.Count.ToString());
    AddRecordIndex("Endless score", SaveData.instance.data.endressScore.ToString());

    if (recordIndexOriginal.gameObject.activeSelf)  recordIndexOriginal.gameObject.SetActive(false);

    // Example: with the template at y 0 and recordIndexHeight 40, the four rows land at 0, −40,
    // −80 and −120.
    for (int i = 0; i < recordIndexList.Count; i++) {
      tempVec = recordIndexList[i].transform.localPosition;
      tempVec.y = recordIndexOriginal.transform.localPosition.y - (recordIndexHeight * i);
      recordIndexList[i].transform.localPosition = tempVec;
    }

    // Four rows are counted here, so the record collider grows by four times the template's scale
    // y.
    UpdateCameraDragColliderHeight(recordIndexList.Count, true);
  }

  /// <summary>
  /// 記録情報を更新
  /// </summary>
  void UpdateRecord() {
    // Row 0 is play time only because it is the first AddRecordIndex call. Reordering those calls
    // would overwrite another row. The value comes from MainManager's running total, not from the
    // saved value.
    recordIndexList[0].valueText.text = new TimeSpan(0, 0, (int)MainManager.instance.playTimeTotal).ToString();
  }

  /// <summary>
  /// 記録項目を追加
  /// </summary>
  /// <param name="titleText">タイトル名</param>
  /// <param name="valueText">値</param>
  void AddRecordIndex(string titleText, string valueText) {
    // Setting transform.parent keeps the world transform, so local position and scale are copied
    // from the template afterwards to match it.
    RecordIndex recordIndex = (Instantiate(recordIndexOriginal.gameObject) as GameObject).GetComponent<RecordIndex>();
    recordIndex.transform.parent = recordIndexOriginal.transform.parent;
    recordIndex.transform.localPosition = recordIndexOriginal.transform.localPosition;
    recordIndex.transform.localScale = recordIndexOriginal.transform.localScale;
    recordIndex.titleText.text = titleText;
    recordIndex.valueText.text = valueText;

    recordIndexList.Add(recordIndex);
  }

  /// <summary>
  /// 勲章一覧初期化
  /// </summary>
  void InitTrophy() {
    if (trophyIndexOriginal.gameObject.activeSelf == false)  trophyIndexOriginal.gameObject.SetActive(true);

    // Thresholds are in seconds at 3600 per hour, e.g. 300 hours is 1,080,000. Each of the three
    // groups adds 15 rows, 45 in all.
    AddTrophyIndex("1 hour play", SaveData.instance.data.playTime >= 3600);
    AddTrophyIndex("3 hour play", SaveData.instance.data.playTime >= 3600 * 3);
    AddTrophyIndex("5 hour play", SaveData.instance.data.playTime >= 3600 * 5);
    AddTrophyIndex("7 hour play", SaveData.instance.data.playTime >= 3600 * 7);
    AddTrophyIndex("10 hour play", SaveData.instance.data.playTime >= 3600 * 10);
    AddTrophyIndex("15 hour play", SaveData.instance.data.playTime >= 3600 * 15);
    AddTrophyIndex("20 hour play", SaveData.instance.data.playTime >= 3600 * 20);
    AddTrophyIndex("30 hour play", SaveData.instance.data.playTime >= 3600 * 30);
    AddTrophyIndex("40 hour play", SaveData.instance.data.playTime >= 3600 * 40);
    AddTrophyIndex("50 hour play", SaveData.instance.data.playTime >= 3600 * 50);
    AddTrophyIndex("60 hour play", SaveData.instance.data.playTime >= 3600 * 60);
    AddTrophyIndex("75 hour play", SaveData.instance.data.playTime >= 3600 * 75);
    AddTrophyIndex("100 hour play", SaveData.instance.data.playTime >= 3600 * 100);
    AddTrophyIndex("150 hour play", SaveData.instance.data.playTime >= 3600 * 150);
    AddTrophyIndex("300 hour play", SaveData.instance.data.playTime >= 3600 * 300);

    // Trophy rows for login count, compared against the saved total.
    AddTrophyIndex("3 logins", SaveData.instance.data.loginTotal >= 3);
    AddTrophyIndex("5 logins", SaveData.instance.data.loginTotal >= 5);
    AddTrophyIndex("10 logins", SaveData.instance.data.loginTotal >= 10);
    AddTrophyIndex("20 logins", SaveData.instance.data.loginTotal >= 20);
    AddTrophyIndex("30 logins", SaveData.instance.data.loginTotal >= 30);
    AddTrophyIndex("50 logins", SaveData.instance.data.loginTotal >= 50);
    AddTrophyIndex("100 logins", SaveData.instance.data.loginTotal >= 100);
    AddTrophyIndex("150 logins", SaveData.instance.data.loginTotal >= 150);
    AddTrophyIndex("200 logins", SaveData.instance.data.loginTotal >= 200);
    AddTrophyIndex("300 logins", SaveData.instance.data.loginTotal >= 300);
    AddTrophyIndex("400 logins", SaveData.instance.data.loginTotal >= 400);
    AddTrophyIndex("500 logins", SaveData.instance.data.loginTotal >= 500);
    AddTrophyIndex("600 logins", SaveData.instance.data.loginTotal >= 600);
    AddTrophyIndex("750 logins", SaveData.instance.data.loginTotal >= 750);
    AddTrophyIndex("1000 logins", SaveData.instance.data.loginTotal >= 1000);

    // Trophy rows for the number of entries in stageStars, the same count the Clear stage record
    // row shows.
    AddTrophyIndex("3 stage clear", SaveData.instance.data.stageStars.Count >= 3);
    AddTrophyIndex("5 stage clear", SaveData.instance.data.stageStars.Count >= 5);
    AddTrophyIndex("10 stage clear", SaveData.instance.data.stageStars.Count >= 10);
    AddTrophyIndex("15 stage clear", SaveData.instance.data.stageStars.Count >= 15);
    AddTrophyIndex("20 stage clear", SaveData.instance.data.stageStars.Count >= 20);
    AddTrophyIndex("30 stage clear", SaveData.instance.data.stageStars.Count >= 30);
    AddTrophyIndex("40 stage clear", SaveData.instance.data.stageStars.Count >= 40);
    AddTrophyIndex("50 stage clear", SaveData.instance.data.stageStars.Count >= 50);
    AddTrophyIndex("60 stage clear", SaveData.instance.data.stageStars.Count >= 60);
    AddTrophyIndex("70 stage clear", SaveData.instance.data.stageStars.Count >= 70);
    AddTrophyIndex("80 stage clear", SaveData.instance.data.stageStars.Count >= 80);
    AddTrophyIndex("100 stage clear", SaveData.instance.data.stageStars.Count >= 100);
    AddTrophyIndex("110 stage clear", SaveData.instance.data.stageStars.Count >= 110);
    AddTrophyIndex("120 stage clear", SaveData.instance.data.stageStars.Count >= 120);
    AddTrophyIndex("150 stage clear", SaveData.instance.data.stageStars.Count >= 150);

    if (trophyIndexOriginal.gameObject.activeSelf)  trophyIndexOriginal.gameObject.SetActive(false);

    // リストを縦に並べていく
    for (int i = 0; i < trophyIndexList.Count; i++) {
      tempVec = trophyIndexList[i].transform.localPosition;
      tempVec.y = trophyIndexOriginal.transform.localPosition.y - (trophyIndexHeight * i);
      trophyIndexList[i].transform.localPosition = tempVec;
    }

    // With 45 trophies, a base height of 100 and a template scale y of 40, the trophy collider
    // becomes 100 + 45·40 = 1900.
    UpdateCameraDragColliderHeight(trophyIndexList.Count, false);
  }

  /// <summary>
  /// 勲章を追加
  /// </summary>
  /// <param name="titleText">タイトル名</param>
  /// <param name="trophyFlag">獲得しているかどうか</param>
  void AddTrophyIndex(string titleText, bool trophyFlag) {
    // Cloned the same way as record rows: reparented first, then local position and scale copied
    // from the template.
    TrophyIndex trophyIndex = (Instantiate(trophyIndexOriginal.gameObject) as GameObject).GetComponent<TrophyIndex>();
    trophyIndex.transform.parent = trophyIndexOriginal.transform.parent;
    trophyIndex.transform.localPosition = trophyIndexOriginal.transform.localPosition;
    trophyIndex.transform.localScale = trophyIndexOriginal.transform.localScale;
    trophyIndex.titleText.text = titleText;
    // Unearned trophies are drawn at 30% alpha; earned ones are fully opaque.
    trophyIndex.trophy.color = (trophyFlag) ? Color.white : new Color(1.0f, 1.0f, 1.0f, 0.3f);

    trophyIndexList.Add(trophyIndex);
  }

  /// <summary>
  /// カメラドラッグコライダーの初期化
  /// </summary>
  void InitCameraDragCollider() {
    // Must run before either list is built, because both lists later change collider scales.
    cameraDragColliderDefHeight = cameraDragCollider_record.transform.localScale.y;
  }

  /// <summary>
  /// カメラドラッグコライダーの縦幅を調整する
  /// </summary>
  /// <param name="indexCount">追加したリスト項目数</param>
  /// <param name="recordFlag">記録リストかどうか</param>
  void UpdateCameraDragColliderHeight(int indexCount, bool recordFlag) {
    // recordFlag only chooses which collider is resized. Both branches add the record template's
    // scale y once per row.
    if (recordFlag) {
      tempVec = cameraDragCollider_record.transform.localScale;
      tempVec.y = cameraDragColliderDefHeight + (indexCount * recordIndexOriginal.transform.localScale.y);
      cameraDragCollider_record.transform.localScale = tempVec;

    } else {
      tempVec = cameraDragCollider_trophy.transform.localScale;
      tempVec.y = cameraDragColliderDefHeight + (indexCount * recordIndexOriginal.transform.localScale.y);
      cameraDragCollider_trophy.transform.localScale = tempVec;
    }
  }
}
