/*
 * Home screen that draws a language background scaled from a 1280 × 720 design to the screen.
 * After 2 seconds it calls initInfosView on the Android side; 6 seconds later it calls
 * initRechargeView, and if that returns false it loads the zone or standalone scene. The state
 * then becomes STATE_HOME_NONE, so the sequence runs once.
 */
using UnityEngine;

public class TSHome : MonoBehaviour {
    public int baseW = 1280;
    public int baseH = 720;
    internal Vector3 baseScale;
    public Texture2D backGroundCn;
    public Texture2D backGroundEn;

    private bool waitToLoadScene;
    private float timeCounter;

    public string sceneNameFromZone = "game";
    public string sceneNameAlone = "CalibrationAndTutorial";

    private bool hasLoad;

    private const byte STATE_HOME_INIT = 0;
    private const byte STATE_HOME_PAYINFO = 1;
    private const byte STATE_HOME_NONE = 100;
    
    private byte homeState;
    void Awake() {
        // On a 1920 × 1080 screen the scale is 1.5 on both axes, so GUI rectangles given in design
        // pixels fill the screen.
        baseScale = new Vector3(Screen.width * 1.0f / baseW, Screen.height * 1.0f / baseH, 1.0f);
    }
	void Start () {
        // Forces a 16:9 camera aspect to match the 1280 × 720 design size.
        Camera.mainCamera.aspect = 1.7777778f;

        // Read once at start; the scene chosen later depends on it.
        TAGlobal.isLaunchFromZone = TAAndroidInterface.getIsLaunchFromZone();
	}

    void OnGUI() {
        // Set on every OnGUI call because Unity resets GUI.matrix each time.
        GUI.matrix = Matrix4x4.Scale(baseScale);
        if (TAGlobal.isChineseVersion)
        {
            GUI.DrawTexture(new Rect(0, 0, backGroundCn.width, backGroundCn.height), backGroundCn);
        }
        else
        {
            GUI.DrawTexture(new Rect(0, 0, backGroundEn.width, backGroundEn.height), backGroundEn);
        }
    }
	
	void Update () {
        switch (homeState)
        {
        case STATE_HOME_INIT:
            this.timeCounter += Time.deltaTime;
            if (this.timeCounter >= 2.0f)
            {
                this.timeCounter = 0.0f;
                this.homeState = STATE_HOME_PAYINFO;
                TAAndroidInterface.callAndroid("initInfosView");
            }
            break;
        case STATE_HOME_PAYINFO:
            this.timeCounter += Time.deltaTime;
            if (this.timeCounter >= 6.0f)
            {
                bool res = TAAndroidInterface.callAndroidBool("initRechargeView");
                if (!res)
                {
                    if (TAGlobal.isLaunchFromZone)
                    {
                        Application.LoadLevelAsync(this.sceneNameFromZone);
                    }
                    else
                    {
                        Application.LoadLevelAsync(this.sceneNameAlone);
                    }
                }
                // Set whether or not a scene load started, so neither Android call is made again.
                this.homeState = STATE_HOME_NONE;
            }
            break;
        default:
            break;
        }
	}
}
