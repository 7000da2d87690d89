/*
 * Tutorial step that shows the completion text in the current language and advances one second
 * after it starts. If it is the last state, advancing makes the tutorial load the next scene.
 */
using UnityEngine;

public class CTTutorialStateComplete : CTTutorialState {
    public tk2dSprite bottomTextSprite; // 底部文字精灵
    private float countDownTime;    // 倒计时

    // Use this for initialization
    void Start() {
        base.Start();
        countDownTime = 0;
        string spriteName;
        if (TAGlobal.isChineseVersion == false) {
            spriteName = "tutorial_confirmation_complete_en";
        }
        else {
            spriteName = "tutorial_confirmation_complete_cn";
        }
        bottomTextSprite.spriteId = bottomTextSprite.GetSpriteIdByName(spriteName);
    }

    // Update is called once per frame
    void Update() {
        base.Update();
        countDownTime += Time.deltaTime;
        // Time.deltaTime follows time scale, so the one-second wait stretches if time is slowed.
        if (countDownTime >= 1) {
            ChangeToNextState();
        }
    }
}
