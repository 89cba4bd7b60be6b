/*
 * Fades a full-screen sprite between opaque black and transparent, run as a per-frame state
 * machine on mode. StartFadeIn or StartFadeOut only set a mode; on the next Update the Set step
 * builds a Fade, the running step polls it every frame, and the Finish step hands control to the
 * SceneManager through FinishFadeIn or FinishFadeOut. The mode and fade fields carry the state
 * from one frame to the next.
 */
using UnityEngine;

public class LoadManager : MonoBehaviour {
    public UISprite background;
    public SceneManager scene;
    public Fade fade;
    /// <summary>
    /// Starts in FadeIn with no Fade built, so the null check in FadeIn keeps it idle until
    /// StartFadeIn or StartFadeOut is called.
    /// </summary>
    public Mode mode = Mode.FadeIn;

    void Update() {
        switch (mode) {
            case Mode.None: None(); break;
            case Mode.FadeInSet: FadeInSet(); break;
            case Mode.FadeIn: FadeIn(); break;
            case Mode.FinishFadeIn: FinishFadeIn(); break;
            case Mode.FadeOutSet: FadeOutSet(); break;
            case Mode.FadeOut: FadeOut(); break;
            case Mode.FinishFadeOut: FinishFadeOut(); break;
        }
    }

    public enum Mode {
        None,
        FadeInSet,
        FadeIn,
        FinishFadeIn,
        FadeOutSet,
        FadeOut,
        FinishFadeOut
    }

    /// <summary>
    /// Seconds per fade, counted in real time rather than scaled game time.
    /// </summary>
    public const float FADE_TIME = 0.5f;

    private void None() {
    }

    private void FadeInSet() {
        background.enabled = true;
        // Opaque black to fully transparent, uncovering the scene.
        fade = new Fade(background, FADE_TIME, new Color(0, 0, 0, 1), new Color(0, 0, 0, 0));
        mode = Mode.FadeIn;
    }

    private void FadeIn() {
        if (fade != null && fade.Update()) {
            mode = Mode.FinishFadeIn;
        }
    }

    private void FinishFadeIn() {
        // Hidden once it is transparent; FadeOutSet enables it again before the next fade.
        background.enabled = false;
        scene.FinishFadeIn();
        mode = Mode.None;
    }

    private void FadeOutSet() {
        background.enabled = true;
        fade = new Fade(background, FADE_TIME, new Color(0, 0, 0, 0), new Color(0, 0, 0, 1));
        mode = Mode.FadeOut;
    }

    private void FadeOut() {
        if (fade != null && fade.Update()) {
            mode = Mode.FinishFadeOut;
        }
    }

    private void FinishFadeOut() {
        scene.FinishFadeOut();
    }

    public void StartFadeOut() {
        mode = Mode.FadeOutSet;
    }

    public void StartFadeIn() {
        mode = Mode.FadeInSet;
    }

    public class Fade {
        public UISprite sprite;
        public float time;
        public Color startColor;
        public Color endColor;
        public float startTime;
        public float progressTime;

        public Fade(UISprite sprite, float time, Color startColor, Color endColor) {
            this.sprite = sprite;
            this.time = time;
            this.startColor = startColor;
            this.endColor = endColor;
            this.sprite.color = this.startColor;
            // Uses realtimeSinceStartup, so the fade still advances when Time.timeScale is 0.
            this.progressTime = Time.realtimeSinceStartup;
        }

        public bool Update() {
            // Color.Lerp clamps t to 0..1; at 0.25 s into a 0.5 s fade t is 0.5 and alpha is
            // halfway. Returns true on the first frame when the elapsed time reaches time.
            sprite.color = Color.Lerp(startColor, endColor, (Time.realtimeSinceStartup - progressTime) / time);
            if (time <= Time.realtimeSinceStartup - progressTime) {
                return true;
            }
            return false;
        }
    }
}
