/*
 * Base for tutorial steps. It finds the body data and the tutorial controller by tag, maps the
 * tracked hand positions from camera pixels to local coordinates each frame, and moves the
 * optional hand dots there. Subclasses extend Start and Update or override the hand mapping, and
 * call ChangeToNextState to advance.
 */
using UnityEngine;

public class CTTutorialState : MonoBehaviour {
    protected CTTutorial tutorialS;
    public bool showHandPointL;
    public bool showHandPointR;
    protected TABodyData bodyDataS;
    protected Vector3 vHandL;
    protected Vector3 vHandR;
    public GameObject HandLDotPref;
    public GameObject HandRDotPref;

    // Use this for initialization
    protected virtual void Start() {
        bodyDataS = GameObject.FindWithTag("Calrevia").GetComponent<TABodyData>();
        tutorialS = GameObject.FindWithTag("Tutorial").GetComponent<CTTutorial>();

        transform.position = Vector3.zero;
    }

    // Update is called once per frame
    protected virtual void Update() {
        GetHandLPosition();
        GetHandRPosition();
        ShowHandSDot();
    }

    protected virtual void GetHandLPosition() {
        // Maps camera x across the width to -0.6..0.6 and camera y to 0.4..-0.4, flipped so row 0
        // is at the top. For example, x = width/4 gives -0.3.
        float x = bodyDataS.handL.x / TAGlobal.g_CameraResolutionWidth * 1.2f - 0.6f;
        float y = bodyDataS.handL.y / TAGlobal.g_CameraResolutionHeight * -0.8f + 0.4f;
        vHandL = new Vector2(x, y);
    }

    protected virtual void GetHandRPosition() {
        float x = bodyDataS.handR.x / TAGlobal.g_CameraResolutionWidth * 1.2f - 0.6f;
        float y = bodyDataS.handR.y / TAGlobal.g_CameraResolutionHeight * -0.8f + 0.4f;
        vHandR = new Vector2(x, y);
    }

    private void ShowHandSDot() {
        // The renderer's enabled flag is written only when it differs from the setting.
        if (HandLDotPref.renderer.enabled != showHandPointL)
            HandLDotPref.renderer.enabled = showHandPointL;
        if (showHandPointL) {
            HandLDotPref.transform.localPosition = vHandL;
        }

        if (HandRDotPref.renderer.enabled != showHandPointR)
            HandRDotPref.renderer.enabled = showHandPointR;
        if (showHandPointR) {
            HandRDotPref.transform.localPosition = vHandR;
        }
    }

    protected void ChangeToNextState() {
        tutorialS.ChangeToNextState();
    }
}
