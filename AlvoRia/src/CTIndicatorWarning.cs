/*
 * Makes its sprite blink by tweening alpha between 1 and 0, 0.5 s each way, ignoring time scale.
 * Each tween's completion starts the reverse tween.
 */
using UnityEngine;

public class CTIndicatorWarning : MonoBehaviour {
    tk2dSprite tkS;

    float value;

    // Use this for initialization
    void Start() {
        value = 1;
        tkS = GetComponent<tk2dSprite>();
        iTween.ValueTo(gameObject, iTween.Hash("ignoretimescale", true, "from", value, "to", Mathf.Abs(value - 1), "time", 0.5f, "onupdate", "SetColor", "onupdatetarget", gameObject, "oncomplete", "ValueToComplete", "oncompletetarget", gameObject));
    }

    void ValueToComplete() {
        // Abs(value - 1) swaps 1 and 0. From value 1 the next tween runs 0 to 1, and the one after
        // runs 1 to 0.
        value = Mathf.Abs(value - 1);
        iTween.ValueTo(gameObject, iTween.Hash("ignoretimescale", true, "from", value, "to", Mathf.Abs(value - 1), "time", 0.5f, "onupdate", "SetColor", "onupdatetarget", gameObject, "oncomplete", "ValueToComplete", "oncompletetarget", gameObject));
    }

    void SetColor(float value) {
        Color tColor = new Color(1f, 1f, 1f, value);

        tkS.color = tColor;
    }
}
