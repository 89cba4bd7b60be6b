/*
 * Animates a dog sprite as a small state machine in which each ActionType indexes two parallel
 * lists. One holds a run action that SetActionType calls once on entry, and the other an update
 * action that Update calls every frame. Start chooses a per-scene hook by the loaded level name.
 * On stage select the dog glides toward the current stage icon and switches between walking and
 * neutral by distance, while in game scenes it starts hidden. The run actions reset the shared
 * animationTimer and the matching updates advance it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Dog : MonoBehaviour {
    /// <summary>
    /// Awake sets this to the most recently awakened Dog, giving other code a static handle to it.
    /// </summary>
    public static Dog instance;

    public enum ActionType {
        None,
        Neutral,
        StageSelectNeutral,
        Walk,
        ComboAction
    }

    /// <summary>
    /// Starts as Neutral without RunNeutral being called, so scenes using the default branch bob
    /// with the timer starting at zero.
    /// </summary>
    ActionType actionTypeValue = ActionType.Neutral;

    public ActionType actionType {
        set { SetActionType(value); }
        get { return actionTypeValue; }
    }

    /// <summary>
    /// The per-scene hook chosen in Start, which Update calls every frame before the action update.
    /// </summary>
    System.Action sceneUpdate;
    public UISprite sprite;
    public GameObject animationLayer;
    float animationTimer;

    GameObject currentStageIcon;
    Vector3 movePosition;

    public Camera stageIconCamera;

    void Awake() {
        instance = this;
    }

    void Start () {
	    // The lists must exist before the Init methods below call SetActionType, which indexes
	    // them.
	    InitActionType();

        switch(Application.loadedLevelName) {
            case "StageSelect000":
                InitStageSelect();
                break;
            case "Stage":
            case "Endress":
            case "Classic":
                InitGame();
                break;
            default:
                sceneUpdate = ActionDummy;
                break;
        }
    }
	
	void Update () {
        sceneUpdate();
        // The enum value is the list index, so both lists must keep the enum's declaration order.
        actionUpdateList[(int)actionTypeValue]();
    }

    List<System.Action> actionRunList = new List<System.Action>();
    List<System.Action> actionUpdateList = new List<System.Action>();

    void InitActionType() {
        actionRunList = new List<System.Action>() {
            RunNone,
            RunNeutral,
            RunStageSelectNeutral,
            RunWalk,
            RunComboAction
        };

        actionUpdateList = new List<System.Action>() {
            ActionDummy,
            UpdateNeutral,
            UpdateStageSelectNeutral,
            UpdateWalk,
            UpdateComboAction
        };
    }

    public void SetActionType(ActionType actionType) {
        actionTypeValue = actionType;

        // Undoes the fade left by ComboAction and the collapse left by None before the new run
        // action may change them again.
        sprite.alpha = 1;
        animationLayer.transform.localScale = Vector3.one;
        actionRunList[(int)actionTypeValue]();
    }

    void ActionDummy() { }

    void RunNone() {
        sprite.spriteName = "dog_1";
        // A near-zero scale hides the dog without disabling it, and the next SetActionType
        // restores a scale of one.
        animationLayer.transform.localScale = Vector3.one * 0.00001f;

    }

    void RunNeutral() {
        animationTimer = 0;
        sprite.spriteName = "dog_1";
    }
    void UpdateNeutral() {
        animationTimer += Time.deltaTime;
        // The absolute sine at three cycles per second gives six bounces a second, stretching the
        // height from 1 up to 1.05; for example, at 1/12 s the scale is 1.05.
        animationLayer.transform.localScale = new Vector3(1, 1 + 0.05f * System.Math.Abs(Mathf.Sin(animationTimer * Mathf.PI * 2 * 3)), 1);
    }

    void RunStageSelectNeutral() {
        animationTimer = 0;
        sprite.spriteName = "frame_6_9";
    }
    void UpdateStageSelectNeutral() {
        animationTimer += Time.deltaTime;
        if(animationTimer > 1) {
            animationTimer -= 1;
        }
        // One cycle per second gives two bounces a second, peaking at a timer of 0.25 and 0.75.
        animationLayer.transform.localScale = new Vector3(1, 1 + 0.05f * System.Math.Abs(Mathf.Sin(animationTimer * Mathf.PI * 2 * 1)), 1);
    }

    void RunWalk() {
        animationTimer = 0;
        sprite.spriteName = "dog_7";
    }
    void UpdateWalk() {
        // The timer runs at double speed and wraps every half second, so the two frames alternate
        // every quarter second; for example, after 0.3 s the timer is 0.6 and dog_3 shows.
        animationTimer += Time.deltaTime * 2;
        if(animationTimer > 1) {
            animationTimer -= 1;
        }

        if (animationTimer > 0.5f) {
            sprite.spriteName = "dog_3";
        } else {
            sprite.spriteName = "dog_7";
        }
    }

    void RunComboAction() {
        animationTimer = 0;
        // Successive combos step the sprite from dog_1 to dog_2, dog_4 and dog_6, and any other
        // name gets a random dog_1 to dog_7, because the integer Range excludes its maximum.
        switch(sprite.spriteName) {
            case "dog_1":
                sprite.spriteName = "dog_2";
                // Only on the first step does the dog slide in from 200 right and 200 down of its
                // local position.
                iTween.MoveFrom(this.gameObject, new Hashtable{
                    {"islocal",true},
                    {"position",gameObject.transform.localPosition+new Vector3(200,-200,0)},
                    {"time",0.7f},
                    {"easetype",iTween.EaseType.easeInOutBack}
                });
                break;
            case "dog_2":
                sprite.spriteName = "dog_4";
                break;
            case "dog_4":
                sprite.spriteName = "dog_6";
                break;
            default:
                sprite.spriteName = "dog_" + Random.Range(1, 8);
                break;
        }
        // Every combo step pops the dog from a scale of 1.1 back to its current scale.
        iTween.ScaleFrom(this.gameObject, new Hashtable {
            {"islocal",true},
            {"scale",new Vector3(1.1f,1.1f,1)},
            {"time",0.3f},
            {"easetype",iTween.EaseType.easeInOutBack}
        });
    }
    void UpdateComboAction() {
        animationTimer += Time.deltaTime;
        // After two seconds without a new combo, alpha drops by 2 per second, so the dog is gone
        // in about half a second and switches to None.
        if(animationTimer > 2) {
            sprite.alpha -= Time.deltaTime * 2;
        }
        if(sprite.alpha <= 0) {
            SetActionType(ActionType.None);
        }
    }

    void InitStageSelect() {
        sceneUpdate = UpdateStageSelect;
        SetActionType(ActionType.StageSelectNeutral);
        transform.position = stageIconCamera.transform.position;
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
    }
    void UpdateStageSelect() {
        // A stage change triggers a lookup of the icon by its three-digit name, such as 7 giving
        // "007", and the starting value of -1 forces the first lookup.
        if(currentStage!= WorldManager.GetStageNumber()) {
            currentStage = WorldManager.GetStageNumber();
            currentStageIcon = GameObject.Find(currentStage.ToString("000"));
        }
        if (currentStageIcon != null) {
            Vector3 stagePosition = currentStageIcon.transform.position + new Vector3(0.15f,0.15f,0);
            // Each frame the dog moves a tenth of the remaining gap, capped at 0.1 units; for
            // example, a gap of 0.5 moves 0.05 and a gap of 3 moves 0.1.
            movePosition = (stagePosition - transform.position) * 0.1f;
            if (Vector3.Distance(Vector3.zero, movePosition) > 0.1f) {
                movePosition = movePosition.normalized * 0.1f;
            }
            transform.position += movePosition;
            movePosition *= 0.8f;

            if (actionType == ActionType.StageSelectNeutral) {
                // Distance is to the offset target 0.15 above and right of the icon, where the
                // dog comes to rest.
                if (Vector3.Distance(transform.position, stagePosition) > 0.01f) {
                    SetActionType(ActionType.Walk);
                }
            }
            if (actionType == ActionType.Walk) {
                if (Vector3.Distance(transform.position, stagePosition) <= 0.01f) {
                    SetActionType(ActionType.StageSelectNeutral);
                }
            }
        }
    }

    int currentStage = -1;

    void InitGame() {
        sceneUpdate = UpdateGame;
        // In game scenes the dog stays hidden until a combo action shows it.
        SetActionType(ActionType.None);
    }
    void UpdateGame() {

    }
}
