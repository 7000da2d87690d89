/*
 * Guides the player into the tracking area before play. After a 3 second real-time wait it shows
 * the silhouette, then each frame runs one check: overlap info, then warning info, then the
 * player's area, moving to the next check only when the current one reports none. Each change of
 * reading updates the bottom text sprite and the swinging arrows and plays a sound, and losing the
 * player restarts from the overlap check. Holding the middle for 2 seconds fades and enlarges the
 * person indicator, then returns control to a paused game through the stored delegate or hands
 * over to the tutorial through CTCalibrationAndTutorial. Timers use CTTimeCount.deltaTime and
 * every tween ignores time scale, so the flow keeps running while the game's time scale is zero.
 */
using UnityEngine;

public class CTCalibration : MonoBehaviour {
    private enum CalibrationHasPersonState { NO_PERSON, HAS_PERSON, START };		// 当前是否检测到人
    private enum CalibrationAreaState { IS_LEFT, IS_RIGHT, IS_CLOSE, IS_FAR, IS_MIDDLE, START };		// 当前玩家位置状态
    private enum CalibrationOverlapState { LEFT, RIGHT, BOTH, NONE, START };		// 当前覆盖状态
    private enum CalibrationWarningState { BAD_QUALITY, BRIGHT, DARK, BG_PROBLEM, MANY_PEOPLE, NONE, START };		// 当前警告状态
    /// <summary>
    /// Order of checks walked by HandleCalibrationState: OVERLAP, then WARNING, then AREA. Reset
    /// and CalibrationNoPerson set it back to OVERLAP.
    /// </summary>
    private enum CalibrationDetectItem { AREA, OVERLAP, WARNING };		// 当前检测项

    /// <summary>
    /// START in each state enum means nothing has been shown yet, so the first real reading counts
    /// as a change and shows its text and sound.
    /// </summary>
    private CalibrationHasPersonState calibrationHasPersonState;	// 当前HasPerson状态
    private CalibrationAreaState calibrationAreaState;	// 当前Area状态
    private CalibrationOverlapState calibrationOverlapState;	// 当前Overlap状态
    private CalibrationWarningState calibrationWarningState;    // 当前Warning状态
    private CalibrationDetectItem calibrationDetectItem;	// 当前Detect状态
    private TAPositionDetector positionDetector;

    public bool forGamePause;   // 是否为Game Pause状态
    public GameObject leftArrow;
    public GameObject rightArrow;
    public GameObject warningFrame;			// 警示框
    public GameObject silhouette;		// 大侠剪影
    public GameObject indicatorPerson;      // 大侠圈圈
    /// <summary>
    /// ShowBottomText picks element 0 for indices 0-2 (overlap texts), element 1 for 3-7 (warning
    /// texts) and element 2 for 8-13 (position and completion texts).
    /// </summary>
    public tk2dSpriteCollectionData[] bottomTextSpriteCollectionData;
    public tk2dSprite bottomTextSprite;
    public tk2dSprite titleText;		// 屏幕左上角文字

    public AudioClip soundPosition;
    public AudioClip soundIncorrect;
    public AudioClip soundCorrect;

    private tk2dSprite tkS;		// 大侠圈圈的贴图类
    public delegate void Delegate();	// 校正结束后回调函数的声明
    public Delegate resumeGameDelegate;	// 校正结束后回调


    #region CalibrationState
    /// <summary>
    /// Both arrays hold the same 14 names in the same order, and the index given to ShowBottomText
    /// picks one. For example, 7 is the too-many-people text and 13 is the completion text.
    /// </summary>
    private string[] bottomSpritesText_Cn = {"calibration_overlap_left_cn", 
											 "calibration_overlap_right_cn", 
											 "calibration_overlap_both_cn", 
											 "calibration_bad_image_quality_cn", 
											 "calibration_lighting_too_bright_cn", 
											 "calibration_lighting_too_dark_cn", 
											 "calibration_background_problem_cn", 
											 "calibration_too_many_people_cn", 
											 "calibration_position_cn", 
											 "calibration_backstep_cn", 
											 "calibration_forwardstep_cn", 
											 "calibration_rightstep_cn", 
											 "calibration_leftstep_cn", 
											 "calibration_complete_cn"};	//处理中文版文本
    private string[] bottomSpritesText_En = {"calibration_overlap_left_en", 
											 "calibration_overlap_right_en", 
											 "calibration_overlap_both_en", 
											 "calibration_bad_image_quality_en", 
											 "calibration_lighting_too_bright_en", 
											 "calibration_lighting_too_dark_en", 
											 "calibration_background_problem_en", 
											 "calibration_too_many_people_en", 
											 "calibration_position_en", 
											 "calibration_backstep_en", 
											 "calibration_forwardstep_en", 
											 "calibration_rightstep_en", 
											 "calibration_leftstep_en", 
											 "calibration_complete_en"};	//处理英文版文本
    #endregion

    private bool moved;		// 箭头是否移动了
    /// <summary>
    /// Target local X of the right arrow. The left arrow always moves to its negative, so the pair
    /// stays mirrored about the centre.
    /// </summary>
    private float value;		// 箭头移动到位置的目标X值
    private float countDownTime;	// 开始人物剪影的倒计时时间
    private bool startCalibration;	// 是否开始校正
    private bool finishCalibration;	// 是否结束校正


    // Use this for initialization
    void Start() {
        // Silhouette data reading is on while calibration is shown. CalibrationEndInGamePause and
        // CTCalibrationAndTutorial.LoadScene turn it off again.
        TAGlobal.enableGetSilhouetteData = true;
        positionDetector = GetComponent<TAPositionDetector>();
        // tkS must be fetched before Reset, because Reset writes its colour.
        tkS = indicatorPerson.GetComponent<tk2dSprite>();
        countDownTime = 0;
        keepInMiddleTime = 0;		// 在中间好滴持续时间置0
        startCalibration = false;
        // Reset sets value to 0.36, so the first tween pair below moves the arrows to x = 0.36 and
        // x = -0.36.
        Reset();

        // 控制箭头位置移动
        iTween.MoveTo(rightArrow, iTween.Hash("ignoretimescale", true, "islocal", true, "x", value, "time", 0.3f, "easetype", iTween.EaseType.easeInOutQuad, "oncomplete", "MoveToComplete", "oncompletetarget", gameObject));
        // Only the right arrow's tween has an oncomplete callback. Both tweens last 0.3 s, so when
        // MoveToComplete restarts both, they stay in step.
        iTween.MoveTo(leftArrow, iTween.Hash("ignoretimescale", true, "islocal", true, "x", -value, "time", 0.3f, "easetype", iTween.EaseType.easeInOutQuad));
    }

    /// <summary>
    /// Returns the screen to its first look and restarts the checks at OVERLAP. It is called from
    /// Start and by CTCalibrationAndTutorial.ChangeToCalibration. It leaves startCalibration and
    /// countDownTime alone, so a later call does not repeat the 3 second wait.
    /// </summary>
    public void Reset() {
        // Restarting the shared timer makes the next CTTimeCount.deltaTime measure from now, so
        // time spent while this object was inactive does not arrive as one large step.
        GetComponent<CTTimeCount>().Reset();
        leftArrow.renderer.enabled = true;
        rightArrow.renderer.enabled = true;
        moved = false;
        value = 0.36f;
        // Index 8 is the position text (calibration_position_*), shown until a reading arrives.
        ShowBottomText(8);
        finishCalibration = false;

        indicatorPerson.transform.localScale = new Vector3(1, 1, 1);        // 大侠圈圈的缩放系数置为1
        tkS.color = new Color(1f, 1f, 1f, 1f);      //大侠圈圈的透明度，静态设置为1

        // 检测状态置初始值
        calibrationAreaState = CalibrationAreaState.START;
        calibrationOverlapState = CalibrationOverlapState.START;
        calibrationWarningState = CalibrationWarningState.START;
        calibrationHasPersonState = CalibrationHasPersonState.START;
        calibrationDetectItem = CalibrationDetectItem.OVERLAP;


        // 默认显示的是 校正操作位置
        string spriteName;
        if (TAGlobal.isChineseVersion == false) {
            spriteName = "calibration_operating_position_en";
        }
        else {
            spriteName = "calibration_operating_position_cn";
        }

        titleText.spriteId = titleText.GetSpriteIdByName(spriteName);
    }

    // 箭头运动
    void MoveToComplete() {
        // Each finished right-arrow tween flips moved, alternating the target between 0.5 and
        // 0.36. The arrows therefore swing out and back every 0.3 s for as long as the tweens keep
        // completing.
        moved = !moved;
        if (moved) {
            value = 0.5f;
        }
        else {
            value = 0.36f;
        }

        // 箭头位置移动
        iTween.MoveTo(rightArrow, iTween.Hash("ignoretimescale", true, "islocal", true, "x", value, "time", 0.3f, "easetype", iTween.EaseType.easeInOutQuad, "oncomplete", "MoveToComplete", "oncompletetarget", gameObject));
        iTween.MoveTo(leftArrow, iTween.Hash("ignoretimescale", true, "islocal", true, "x", -value, "time", 0.3f, "easetype", iTween.EaseType.easeInOutQuad));
    }


    // Update is called once per frame
    void Update() {
        if (!startCalibration) {
            // Real time, unaffected by time scale. HandleCalibrationState does nothing until this
            // reaches 3 seconds and the silhouette is shown.
            countDownTime += CTTimeCount.deltaTime;
            if (countDownTime >= 3f) {
                startCalibration = true;
                silhouette.SetActiveRecursively(true);
            }
        }

        HandleCalibrationState();
    }

    void HandleCalibrationState() {
        if (!startCalibration)
            return;

        // 如果当前人物位置不在中间，激活好滴警示框
        if (calibrationAreaState != CalibrationAreaState.IS_MIDDLE) {
            // The warning frame shows for every area state except IS_MIDDLE, including START. This
            // block runs even after finishing, so the frame stays hidden during the end tweens.
            if (!warningFrame.active)
                warningFrame.SetActiveRecursively(true);
        }
        else {
            if (warningFrame.active) {
                warningFrame.SetActiveRecursively(false);
            }
        }

        // 如果已经完成校正则退出
        if (finishCalibration)
            return;

        // 当前检测到没有人的话就初始化状态值
        if (positionDetector.playerArea == TAPositionDetector.PlayerArea.Area_OutSide) {
            // When the detector places the player outside, the checks restart. CalibrationNoPerson
            // acts only on the first such frame.
            CalibrationNoPerson();
            return;
        }

        // 当前检测到有人的话就设定当前状态
        calibrationHasPersonState = CalibrationHasPersonState.HAS_PERSON;

        // Only one check runs per frame, and a later item is reached only after the earlier one
        // reports none. No handler steps back, so a new overlap during the WARNING or AREA check
        // is not seen until the player leaves and the checks restart.
        switch (calibrationDetectItem) {
            case CalibrationDetectItem.OVERLAP:
                HandleCalibrationOverlapState();
                break;
            case CalibrationDetectItem.WARNING:
                HandleCalibrationWarningState();
                break;
            case CalibrationDetectItem.AREA:
                HandleCalibrationAreaState();
                break;
        }
    }

    // 处理重叠值状态
    void HandleCalibrationOverlapState() {
        // Each case returns early when the reading matches the last one, so the text and the
        // incorrect sound fire only on a change. OVERLAP_NONE hides the arrows and text and moves
        // on to the warning check.
        switch (TAGlobal.trackerOverlapInfo) {
            case TAWarningInfo.OVERLAP_NONE:
                if (calibrationOverlapState == CalibrationOverlapState.NONE) return;
                calibrationOverlapState = CalibrationOverlapState.NONE;
                calibrationDetectItem = CalibrationDetectItem.WARNING;

                ShowWarningInfo(false, -1, false);
                break;

            case TAWarningInfo.OVERLAP_BOTH:
                if (calibrationOverlapState == CalibrationOverlapState.BOTH) return;
                calibrationOverlapState = CalibrationOverlapState.BOTH;

                ShowWarningInfo(true, 2, true);
                break;

            case TAWarningInfo.OVERLAP_LEFT:
                if (calibrationOverlapState == CalibrationOverlapState.LEFT) return;
                calibrationOverlapState = CalibrationOverlapState.LEFT;

                ShowWarningInfo(true, 0, true);
                break;

            case TAWarningInfo.OVERLAP_RIGHT:
                if (calibrationOverlapState == CalibrationOverlapState.RIGHT) return;
                calibrationOverlapState = CalibrationOverlapState.RIGHT;

                ShowWarningInfo(true, 1, true);
                break;
        }
    }

    // 处理警告状态
    void HandleCalibrationWarningState() {
        // Same change-only pattern as the overlap check. WARNING_NONE moves on to the area check.
        // Text indices: bad quality 3, bright 4, dark 5, background 6, many people 7.
        switch (TAGlobal.trackerWarningInfo) {
            case TAWarningInfo.WARNING_NONE:
                if (calibrationWarningState == CalibrationWarningState.NONE) return;
                calibrationWarningState = CalibrationWarningState.NONE;
                calibrationDetectItem = CalibrationDetectItem.AREA;

                ShowWarningInfo(false, -1, false);
                break;

            case TAWarningInfo.WARNING_MANY_PEOPLE:
                if (calibrationWarningState == CalibrationWarningState.MANY_PEOPLE) return;
                calibrationWarningState = CalibrationWarningState.MANY_PEOPLE;

                ShowWarningInfo(true, 7, true);
                break;

            case TAWarningInfo.WARNING_LIGHTING_DARK:
                if (calibrationWarningState == CalibrationWarningState.DARK) return;
                calibrationWarningState = CalibrationWarningState.DARK;

                ShowWarningInfo(true, 5, true);
                break;

            case TAWarningInfo.WARNING_LIGHTING_BRIGHT:
                if (calibrationWarningState == CalibrationWarningState.BRIGHT) return;
                calibrationWarningState = CalibrationWarningState.BRIGHT;

                ShowWarningInfo(true, 4, true);
                break;

            case TAWarningInfo.WARNING_BAD_IMAGE_QUALITY:
                if (calibrationWarningState == CalibrationWarningState.BAD_QUALITY) return;
                calibrationWarningState = CalibrationWarningState.BAD_QUALITY;

                ShowWarningInfo(true, 3, true);
                break;

            case TAWarningInfo.WARNING_BAD_BACKGROUND:
                if (calibrationWarningState == CalibrationWarningState.BG_PROBLEM) return;
                calibrationWarningState = CalibrationWarningState.BG_PROBLEM;

                ShowWarningInfo(true, 6, true);
                break;
        }
    }

    // 处理区域状态
    void HandleCalibrationAreaState() {
        // Off-centre areas show arrows and step text: close 9, far 10, left 11, right 12.
        // Area_Middle has no early return because CalibrationMiddle must run every frame to add up
        // the hold time.
        switch (positionDetector.playerArea) {
            case TAPositionDetector.PlayerArea.Area_Close:
                if (calibrationAreaState == CalibrationAreaState.IS_CLOSE) return;
                calibrationAreaState = CalibrationAreaState.IS_CLOSE;

                ShowWarningInfo(true, 9, true);
                break;

            case TAPositionDetector.PlayerArea.Area_Far:
                if (calibrationAreaState == CalibrationAreaState.IS_FAR) return;
                calibrationAreaState = CalibrationAreaState.IS_FAR;

                ShowWarningInfo(true, 10, true);
                break;

            case TAPositionDetector.PlayerArea.Area_Left:
                if (calibrationAreaState == CalibrationAreaState.IS_LEFT) return;
                calibrationAreaState = CalibrationAreaState.IS_LEFT;

                ShowWarningInfo(true, 11, true);
                break;

            case TAPositionDetector.PlayerArea.Area_right:
                if (calibrationAreaState == CalibrationAreaState.IS_RIGHT) return;
                calibrationAreaState = CalibrationAreaState.IS_RIGHT;

                ShowWarningInfo(true, 12, true);
                break;

            case TAPositionDetector.PlayerArea.Area_Middle:
                CalibrationMiddle();
                break;
        }
    }

    // 显示警告文字（以及箭头的加载与否）
    void ShowWarningInfo(bool showArrow, int textIndex, bool playIncorrectSound) {
        // Arrows and bottom text are set together. Index -1 hides the text.
        leftArrow.renderer.enabled = showArrow;
        rightArrow.renderer.enabled = showArrow;
        ShowBottomText(textIndex);

        if (playIncorrectSound) {
            PlaySoundsOneShot(soundIncorrect);
        }
    }

    void CalibrationMiddle() {
        if (finishCalibration)
            return;

        // The first frame in the middle (state not yet IS_MIDDLE) takes the else branch, which
        // zeroes the timer and hides text and arrows. Later frames add real time, and completion
        // fires on the first frame after the total reaches 2 seconds.
        if (calibrationAreaState == CalibrationAreaState.IS_MIDDLE) {
            if (keepInMiddleTime < 2f) {
                keepInMiddleTime += CTTimeCount.deltaTime;
            }
            else {
                // Setting finishCalibration first keeps later frames from starting the end tweens
                // again.
                finishCalibration = true;
                PlaySoundsOneShot(soundCorrect);
                // Fades the indicator's alpha from 1 to 0 over 0.7 s through SetColor while the
                // indicator scales to 14. The fade's onstart shows the completion text and plays
                // the position sound. The scale tween's oncomplete picks the exit: back to a
                // paused game, or on to the tutorial.
                iTween.ValueTo(gameObject, iTween.Hash("ignoretimescale", true, "from", 1, "to", 0, "time", 0.7f, "onstart", "CalibrationStartToEnd", "onupdate", "SetColor"));
                if (forGamePause)
                    iTween.ScaleTo(indicatorPerson, iTween.Hash("ignoretimescale", true, "x", 14, "y", 14, "time", 0.7f, "oncomplete", "CalibrationEndInGamePause", "oncompletetarget", gameObject));
                else {
                    iTween.ScaleTo(indicatorPerson, iTween.Hash("ignoretimescale", true, "x", 14, "y", 14, "time", 0.7f, "oncomplete", "CalibrationEndInPreGame", "oncompletetarget", gameObject));
                }
            }
        }
        else {
            keepInMiddleTime = 0.0f;
            ShowWarningInfo(false, -1, false);
            calibrationAreaState = CalibrationAreaState.IS_MIDDLE;
        }
    }

    /// <summary>
    /// Runs each frame the player is outside but acts only on entering that state. Resetting the
    /// other states to START makes each check show its text again when the player returns. Arrow
    /// visibility is left as it was.
    /// </summary>
    void CalibrationNoPerson() {
        if (calibrationHasPersonState == CalibrationHasPersonState.NO_PERSON) return;
        calibrationHasPersonState = CalibrationHasPersonState.NO_PERSON;
        calibrationDetectItem = CalibrationDetectItem.OVERLAP;
        calibrationOverlapState = CalibrationOverlapState.START;
        calibrationWarningState = CalibrationWarningState.START;
        calibrationAreaState = CalibrationAreaState.START;

        PlaySoundsOneShot(soundIncorrect);
        ShowBottomText(8);
    }

    /// <summary>
    /// Seconds of real time spent continuously in the middle. It is zeroed each time the area state
    /// first becomes IS_MIDDLE.
    /// </summary>
    float keepInMiddleTime; // 判断人处于中间位置的持续时间累计值

    // 显示当前屏幕文本信息
    void ShowBottomText(int index) {
        // The language picks the name array and the index picks the name. The index range also
        // picks the sprite collection holding that name. A negative index only hides the renderer
        // and leaves the last sprite set.
        string[] bottomTexts;
        if (TAGlobal.isChineseVersion == false)
            bottomTexts = bottomSpritesText_En;
        else {
            bottomTexts = bottomSpritesText_Cn;
        }

        if (index < 0) {
            bottomTextSprite.gameObject.renderer.enabled = false;
            return;
        }

        bottomTextSprite.gameObject.renderer.enabled = true;

        if (index >= 0 && index <= 2) {
            bottomTextSprite.Collection = bottomTextSpriteCollectionData[0];
        }
        else if (index >= 3 && index <= 7) {
            bottomTextSprite.Collection = bottomTextSpriteCollectionData[1];
        }
        else if (index >= 8 && index <= 13) {
            bottomTextSprite.Collection = bottomTextSpriteCollectionData[2];
        }
        bottomTextSprite.spriteId = bottomTextSprite.GetSpriteIdByName(bottomTexts[index]);
        // Rebuilds the sprite after Collection and spriteId change so it draws the new image.
        bottomTextSprite.Build();
    }

    /// <summary>
    /// Receives the fade value from the ValueTo tween and changes only the alpha.
    /// </summary>
    void SetColor(float value) {
        Color tColor = new Color(1f, 1f, 1f, value);
        tkS.color = tColor;
    }

    public void SetCallBackFunc(Delegate targetDelegate) {
        resumeGameDelegate = targetDelegate;
    }

    /// <summary>
    /// Called when the scale tween ends with forGamePause set. It stops silhouette data, hands
    /// control back through the delegate stored by SetCallBackFunc if there is one, then destroys
    /// this calibration object.
    /// </summary>
    void CalibrationEndInGamePause() {
        TAGlobal.enableGetSilhouetteData = false;
        if (resumeGameDelegate != null) {
            resumeGameDelegate();
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Pre-game exit. The object is only deactivated, not destroyed, so ChangeToCalibration can
    /// show it and Reset it again. It then asks the tagged controller for the tutorial.
    /// </summary>
    void CalibrationEndInPreGame() {
        gameObject.SetActiveRecursively(false);
        GameObject.FindWithTag("CTCalibrationAndTutorial").GetComponent<CTCalibrationAndTutorial>().ChangeToTutorial();
    }

    void PlaySoundsOneShot(AudioClip clip) {
        audio.PlayOneShot(clip);
    }

    /// <summary>
    /// onstart handler of the fade tween, so it runs as the completion tweens begin.
    /// </summary>
    void CalibrationStartToEnd() {
        ShowBottomText(13);
        PlaySoundsOneShot(soundPosition);
    }
}
