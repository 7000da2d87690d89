/*
 * Runs the tutorial as a sequence of state objects instantiated from prefabs under statesParent,
 * with only the current one active. States call ChangeToNextState to advance, and after the last
 * one this object hides itself and asks CTCalibrationAndTutorial to load the next scene. Each
 * frame it sends the player back to calibration when Calrevia.loseTracker is set, or when the
 * player has been out of the middle or overlap or warning info has been nonzero for more than 5
 * seconds.
 */
using UnityEngine;

public class CTTutorial : MonoBehaviour {

    public GameObject calibrationAndTutorial;
    public CTCalibration CalibrationS;			// 调用校正状态状态机
    public Transform statesParent;
    public GameObject[] tutorialStatePrefs;
    private GameObject[] tutorialStates;
    public AudioClip circlrMove;
    [HideInInspector]
    public int curStateId;
    public tk2dSprite titleTextSprite;		// 顶部标题文字
    private TAPositionDetector positionDetector;
    private float backToCalibrationTime;

    // Use this for initialization
    void Start() {
        // 根据是否为中文版得到标题文字
        string spriteName;
        if (TAGlobal.isChineseVersion == false) {
            spriteName = "tutorial_operating_experience_en";
        }
        else {
            spriteName = "tutorial_operating_experience_cn";
        }

        titleTextSprite.spriteId = titleTextSprite.GetSpriteIdByName(spriteName);


        positionDetector = GetComponent<TAPositionDetector>();
    }

    public void Reset() {
        // -1 so the first ChangeToNextState activates state 0.
        curStateId = -1;
        // Destroy takes effect after the current frame, so childCount stays the same while this
        // loop runs.
        for (int i = 0; i < statesParent.childCount; i++)
            Destroy(statesParent.GetChild(i).gameObject);
        CreateStates();
        backToCalibrationTime = 0;
    }

    void CreateStates() {
        tutorialStates = new GameObject[tutorialStatePrefs.Length];
        for (int i = 0; i < tutorialStatePrefs.Length; i++) {
            GameObject tutorialState = Instantiate(tutorialStatePrefs[i]) as GameObject;
            tutorialState.transform.parent = statesParent.transform;
            tutorialState.name = tutorialStatePrefs[i].name;
            tutorialStates[i] = tutorialState;
            // Every state starts inactive, and ChangeToNextState turns them on one at a time.
            tutorialStates[i].SetActiveRecursively(false);
        }
        ChangeToNextState();
    }

    // Update is called once per frame
    void Update() {
        TrackerDetect();
    }

    void TrackerDetect() {
        // Lost tracking falls back at once, without the 5 second allowance.
        if (Calrevia.loseTracker) {
            GameObject.FindWithTag("CTCalibrationAndTutorial").GetComponent<CTCalibrationAndTutorial>().ChangeToCalibration();
        }

        if (positionDetector.playerArea != TAPositionDetector.PlayerArea.Area_Middle || TAGlobal.trackerOverlapInfo != 0 || TAGlobal.trackerWarningInfo != 0) {
            // Uses Time.deltaTime, which follows time scale, unlike the calibration timers.
            backToCalibrationTime += Time.deltaTime;
            if (backToCalibrationTime > 5) {
                GameObject.FindWithTag("CTCalibrationAndTutorial").GetComponent<CTCalibrationAndTutorial>().ChangeToCalibration();
            }
        }
        else {
            backToCalibrationTime = 0;
        }
    }

    public void ChangeToNextState() {
        if (curStateId >= 0)
            tutorialStates[curStateId].SetActiveRecursively(false);
        curStateId++;
        if (curStateId < tutorialStates.Length) {
            tutorialStates[curStateId].SetActiveRecursively(true);
        }
        else {
            EnterGame();
        }
    }

    void EnterGame() {
        gameObject.SetActiveRecursively(false);
        GameObject.FindWithTag("CTCalibrationAndTutorial").GetComponent<CTCalibrationAndTutorial>().LoadScene();
    }

    public void PlaySoundsOneShot(AudioClip clip) {
        audio.PlayOneShot(clip);
    }
}
