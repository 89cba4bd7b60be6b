/*
 * Shows a combo-tier effect by picking, from effectLevel, the sprite whose threshold band contains
 * the combo count. It sizes the sprite to its pixel size in the texture and grows the object from
 * near zero with a tween. TweenEffect pauses the color tween, and FinishScale re-enables it when
 * the scale tween completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Effect : MonoBehaviour {
    [System.Serializable]
    public class EffectLevel {
        /// <summary>
        /// The minimum combo count for this level's sprite.
        /// </summary>
        public int combo;
        public string spriteName;
    }

    public List<EffectLevel> effectLevel;
    public UISprite sprite;
    public TweenColor color;
    public const float TIME = 0.3f;
    public const float DELAY = 0.3f;

    public void TweenEffect(int combo) {
        if (effectLevel == null) {
            return;
        }
        // Counts below the first threshold show nothing.
        if (effectLevel[0].combo > combo) return;
        if (sprite == null) return;

        // Checks consecutive pairs, and the first band containing combo wins; with thresholds 5,
        // 10 and 20, a combo of 12 matches the second pair and shows entry one, while 25 shows
        // entry two.
        for(int i=0;i< effectLevel.Count - 1;i++) {
            if(effectLevel[i]!=null && effectLevel[i+1]!=null) {
                // The last pair also matches when combo reaches the final threshold, and then
                // shows the final entry's sprite.
                if((effectLevel[i].combo <= combo && combo < effectLevel[i + 1].combo) || (i == effectLevel.Count - 2 && effectLevel[i + 1].combo <= combo)) {
                    if (sprite != null) {
                        // The color tween is reset and held off during the scale-in, and
                        // FinishScale turns it back on.
                        color.Reset();
                        color.enabled = false;
                        sprite.spriteName = effectLevel[i + 1].combo <= combo ? effectLevel[i + 1].spriteName : effectLevel[i].spriteName;
                        sprite.gameObject.transform.localScale = new Vector3(sprite.outerUV.width * sprite.mainTexture.width, sprite.outerUV.height * sprite.mainTexture.height, sprite.gameObject.transform.localScale.z);

                        sprite.alpha = 1;
                        // A near-zero start lets ScaleTo grow the effect to full size over TIME.
                        gameObject.transform.localScale = Vector3.one * 0.0001f;
                        iTween.ScaleTo(gameObject, new Hashtable {
                            {"x",1},
                            {"y",1},
                            {"z",1},
                            {"time",TIME},
                            {"islocal",true},
                            {"oncomplete","FinishScale"}
                        });
                    }
                    return;
                }
            }
        }
    }

    /// <summary>
    /// The tween invokes this by name through oncomplete.
    /// </summary>
    void FinishScale() {
        if (color == null) {
            return;
        }
        color.enabled = true;
    }
}
