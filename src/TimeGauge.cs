/*
 * Counts a time budget down each frame, clamps it to 0..maxTime, and shows it both as the x scale
 * of a gauge bar and as a percentage label. AddTime raises the budget and shows a "+N" label whose
 * alpha then fades out over the following frames.
 */
using UnityEngine;

public class TimeGauge : MonoBehaviour
{
    [HideInInspector]
    public float restTime;  //残り時間
    public float maxTime = 100;
    public float speed = 0.01f;
    public bool stop;
    public float labelFadeSpeed = 0.5f;

    public GameObject timeLogoPrefab;   //時計ロゴ
    public GameObject timeGaugePrefab;  //時間ゲージ
    private Vector3 timeGaugeDefScl;
    public GameObject bgPrefab;
    public UILabel addTimeLabel;
    public UILabel restTimeLabel;
    private float addTimeLabelAlpha;
    private float addTime;

    private Vector3 gaugeScl;

    void Awake()
    {
        timeGaugeDefScl = timeGaugePrefab.transform.localScale;
    }

    void OnEnable()
    {
        // Refilled every time the component is enabled, not only the first time.
        restTime = maxTime;
    }

    void Start()
    {
    }

    void Update()
    {
        //時間ゲージ
        if (!stop) restTime -= speed * Time.smoothDeltaTime;
        if (restTime < 0) restTime = 0;
        if (restTime > maxTime) restTime = maxTime;

        if (addTimeLabelAlpha > 0)
        {
            addTimeLabelAlpha -= labelFadeSpeed * Time.deltaTime;
            addTimeLabel.color = new Color(1, 1, 1, addTimeLabelAlpha);
        }
        else
        {
            addTimeLabelAlpha = 0;
            addTimeLabel.text = string.Empty;
            addTime = 0;
        }

        gaugeScl = timeGaugePrefab.transform.localScale;
        // Example: restTime 50, maxTime 100 and a default x scale of 1 give a target of about 0.5.
        float targetScaleX = timeGaugeDefScl.x * (restTime + 0.01f) / maxTime;
        int cnt;
        // Runs about once for each 1/60 s of frame time, and each pass closes 10% of the remaining
        // gap, so the easing speed is roughly the same at 30 or 60 fps; at 60 fps one pass moves
        // 1.0 toward 0.5, giving 0.95.
        for (cnt = 0; cnt < Time.smoothDeltaTime * 60; ++cnt)
        {
            gaugeScl.x += (targetScaleX - gaugeScl.x) * 0.1f;
        }
        timeGaugePrefab.transform.localScale = gaugeScl;

        restTimeLabel.text = string.Empty + (int)((100 * restTime) / maxTime) + "%";
    }

    public void AddTime(float time)
    {
        // Values below 1 are ignored, and restTime can exceed maxTime here until the next Update
        // clamps it.
        if (time >= 1)
        {
            addTime = time;
            restTime += time;

            if (addTimeLabel != null)
            {
                addTimeLabel.text = "+" + ((int)(addTime)).ToString();
                addTimeLabel.color = new Color(1, 1, 1, addTimeLabelAlpha);
            }
            addTimeLabelAlpha = 1;
        }
    }
}
