/*
 * Runs endless mode on top of GameManager, restoring the stored endless score at start and writing
 * it back every frame. When the result window opens it saves the score and stops blocks, and
 * closing it resumes them.
 */
using UnityEngine;
public class EndlessModeManager : GameManager {
	// Use this for initialization
    void Awake() {
        StageData.stageNumber = -1;
    }

    void Start() {
        Init();
        score.currentValue = SaveData.instance.data.endressScore;
    }
    // Update is called once per frame
    void Update() {
        base.Update();
        SaveData.instance.data.endressScore = score.currentValue;
    }
    void OpenResult() {
        SaveData.instance.ScoreSave(score.currentValue);
        resultWindow.Open();
        blockManager.stopFlag = true;
    }
    void CloseResult() {
        resultWindow.InitOpenAnimation();
        blockManager.stopFlag = false;
    }
}
