/*
 * Tutorial step where the player raises the right hand to a target. The target follows the hand
 * dot's x and the right shoulder's height, a line joins hand and target, and the hand is held no
 * higher than the target. After 1.5 seconds, bringing the hand within 0.05 units of the target
 * plays a sound, hides the target and advances.
 */
using UnityEngine;

public class CTTutorialStateActivation : CTTutorialState {
    public Transform handTarget;
    public LineRenderer lineRenderS;
    public tk2dSprite bottomTextSprite;
    private float countDownTime;	// 箭头出现时开始倒计时为了延迟1.5秒使用

    // Use this for initialization
    protected override void Start() {
        base.Start();
        countDownTime = 0.0f;

        string spriteName;
        if (TAGlobal.isChineseVersion == false) {
            spriteName = "tutorial_text_active_en";
        }
        else {
            spriteName = "tutorial_text_active_cn";
        }

        bottomTextSprite.spriteId = bottomTextSprite.GetSpriteIdByName(spriteName);
    }

    // Update is called once per frame
    protected override void Update() {
        base.Update();
        SetTargetPosition();
        DrawLine();
        CheckRightHandPoint();
    }

    private void SetTargetPosition() {
        float x = HandRDotPref.transform.position.x;
        // Shoulder height is mapped like the hands, then clamped to within 0.4 of this object's y.
        float y = bodyDataS.shoulderR.y / TAGlobal.g_CameraResolutionHeight * -0.8f + 0.4f + transform.position.y;
        y = y > transform.position.y + 0.4f ? transform.position.y + 0.4f : y;
        y = y < transform.position.y - 0.4f ? transform.position.y - 0.4f : y;

        // Moves 30% of the remaining distance each frame, so the target eases toward its goal.
        handTarget.position = Vector3.Lerp(handTarget.position, new Vector3(x, y, handTarget.position.z), 0.3f);
    }

    private void DrawLine() {
        lineRenderS.SetPosition(0, vHandR);
        // The -0.06 offset ends the line just below the target's centre.
        lineRenderS.SetPosition(1, handTarget.position + new Vector3(0, -0.06f, 0));
    }

    protected override void GetHandRPosition() {
        float x = bodyDataS.handR.x / TAGlobal.g_CameraResolutionWidth * 1.2f - 0.6f;
        float y = bodyDataS.handR.y / TAGlobal.g_CameraResolutionHeight * -0.8f + 0.4f;

        // Caps the hand's y at the target's height so the dot cannot pass above it.
        if (y + transform.position.y > handTarget.position.y)
            y = handTarget.position.y - transform.position.y;
        vHandR = new Vector2(x, y);
    }

    private void CheckRightHandPoint() {
        // The hit test starts only after 1.5 seconds in this state.
        if (countDownTime <= 1.5) {
            countDownTime += Time.deltaTime;
            return;
        }

        Vector2 hand = vHandR;
        Vector2 target = handTarget.position;
        // Requiring the target's renderer to be enabled stops the step from firing a second time.
        if (Vector2.Distance(hand, target) < 0.05f && handTarget.renderer.enabled) {
            tutorialS.PlaySoundsOneShot(tutorialS.circlrMove);
            handTarget.renderer.enabled = false;
            ChangeToNextState();
        }
    }
}
