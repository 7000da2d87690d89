/*
 * Switches between the calibration and tutorial objects and loads the next scene at most once.
 * Calibration calls ChangeToTutorial when it ends. The tutorial calls ChangeToCalibration when
 * tracking fails and LoadScene after its last state.
 */
using UnityEngine;

public class CTCalibrationAndTutorial : MonoBehaviour {

    public CTCalibration calibrationS;
    public CTTutorial tutotialS;
    public string NextSceneName;	// 下个场景名，教程结束时跳转用
    private bool loadedNextScene;	// 判断标志符，只跳一次

    // Use this for initialization
    void Start() {
        loadedNextScene = false;
    }

    // Update is called once per frame
    void Update() {

    }

    public void ChangeToCalibration() {
        calibrationS.gameObject.SetActiveRecursively(true);
        calibrationS.Reset();
        tutotialS.gameObject.SetActiveRecursively(false);
    }

    public void ChangeToTutorial() {
        // With no tutorial state prefabs, the tutorial is skipped and the next scene loads
        // straight away.
        if (tutotialS.tutorialStatePrefs.Length > 0) {
            tutotialS.gameObject.SetActiveRecursively(true);
            tutotialS.Reset();
        }
        else {
            LoadScene();
            Destroy(this.gameObject);
        }
    }

    public void LoadScene() {
        TAGlobal.enableGetSilhouetteData = false;
        gameObject.SetActiveRecursively(false);
        // loadedNextScene keeps repeated calls from starting more than one asynchronous load. An
        // empty NextSceneName loads nothing.
        if (!loadedNextScene && NextSceneName.Length > 0) {
            loadedNextScene = true;
            Application.LoadLevelAsync(NextSceneName);
        }
    }
}
