/*
 * Shows a loading screen while the scene named game loads asynchronously, with a background chosen
 * by level and language and an animated row of dots. Awake reads the level and language flags and
 * loads any textures it needs from Resources. Update steps the dot animation and either starts the
 * load at once or first steps through three tutorial images. OnGUI draws everything in an 854x480
 * space scaled to the screen, and isloading ensures the load is requested a single time.
 */
using UnityEngine;

public class PRLoading : MonoBehaviour {
	public Texture[] loadingBg;
	public Texture[] loadingEnBg;

	public Texture loadingText;
	public Texture loadingEnText;
	public Texture loadingCircle;

    private Texture[] eyeSightTexture;

    public float gapTime;
    private float circleBasePosX;

    private Vector3 baseScale;

    /// <summary>
    /// OnGUI multiplies every coordinate by the screen size over this design size, so on a 1708x960
    /// screen baseScale is (2, 2, 1) and x 380 lands at 760.
    /// </summary>
    private int baseW = 854;
    private int baseH = 480;

    private int gameLevel;
	private bool showEyeSightTutorial;

    private int loadingCircleIndex;
    private float deltaTime;
    private int eyeSightTextureIndex;
    private float eyeSDelTime;

    private bool isloading;

    private bool isChineseVersion;

    void Awake() {
		isChineseVersion = TAGlobal.isChineseVersion;
        gameLevel = GameController.levelIndex;
        baseScale = new Vector3((float)Screen.width / (float)baseW, (float)Screen.height / (float)baseH, 1f);

        showEyeSightTutorial = TAGlobal.isMouseVersion && gameLevel == 0;
        eyeSightTextureIndex = 0;

        circleBasePosX = (isChineseVersion) ? 490 : 550;

        // The tutorial path draws no background, so only its three images are loaded; otherwise
        // slot 0 of the language's array is replaced, the slot OnGUI uses on level 0.
        if (showEyeSightTutorial) {
            eyeSightTexture = new Texture[3];
            eyeSightTexture[0] = (Texture)Resources.Load("UILoad/leve1loading_EyeSight");
            eyeSightTexture[1] = (Texture)Resources.Load("UILoad/leve2loading_EyeSight");
            eyeSightTexture[2] = (Texture)Resources.Load("UILoad/leve3loading_EyeSight");
        } else {
            if (isChineseVersion) {
                loadingBg[0] = (Texture)Resources.Load("UILoad/leve1loading");
            } else {
                loadingEnBg[0] = (Texture)Resources.Load("UILoad/level1_en");
            }
        }
    }

    void Update() {
        // After each 0.3 s of smoothed frame time the index goes 0, 1, 2, 3 and wraps, which OnGUI
        // shows as one, two, three dots, then none.
        deltaTime += Time.smoothDeltaTime;
        if (deltaTime > 0.3f) {
            deltaTime = 0.0f;
            loadingCircleIndex++;
            if (loadingCircleIndex > 3) {
                loadingCircleIndex = 0;
            }
        }

        if (showEyeSightTutorial) {
            eyeSDelTime += Time.smoothDeltaTime;
            // Each image stays up for gapTime: with gapTime 2 the images change near 2 s and 4 s,
            // and the load starts about 2 s after the third appears.
            if (eyeSDelTime > gapTime && !isloading) {
                eyeSDelTime = 0.0f;
                if (eyeSightTextureIndex < eyeSightTexture.Length - 1) {
                    eyeSightTextureIndex++;
                } else {
                    isloading = true;
					Application.LoadLevelAsync("game");
                }
            }
        } else {
            // Without the tutorial the load starts on the first frame, and the flag stops later
            // frames calling it again.
            if (!isloading) {
                isloading = true;
				Application.LoadLevelAsync("game");
            }            
        }
    }

    void OnGUI() {
        GUI.matrix = Matrix4x4.Scale(baseScale);

        if (showEyeSightTutorial) {
            GUI.DrawTexture(new Rect(0, 0, eyeSightTexture[eyeSightTextureIndex].width, eyeSightTexture[eyeSightTextureIndex].height), eyeSightTexture[eyeSightTextureIndex]);
        } else {
            if (isChineseVersion) {
                GUI.DrawTexture(new Rect(0, 0, loadingBg[gameLevel].width, loadingBg[gameLevel].height), loadingBg[gameLevel]);
            } else {
                GUI.DrawTexture(new Rect(0, 0, loadingEnBg[gameLevel].width, loadingEnBg[gameLevel].height), loadingEnBg[gameLevel]);
            }
        }
		if(isChineseVersion){
        	GUI.DrawTexture(new Rect(380, 430, loadingText.width, loadingText.height), loadingText);
		}
		else{
			GUI.DrawTexture(new Rect(300, 430, loadingEnText.width, loadingEnText.height), loadingEnText);	
		}
        // Dots sit 30 apart from circleBasePosX, e.g. 490, 520, 550; index 3 has no case, so the
        // row blanks for one step.
        switch (loadingCircleIndex) {
            case 0:
                GUI.DrawTexture(new Rect(circleBasePosX, 441, loadingCircle.width, loadingCircle.height), loadingCircle);
                break;
            case 1:
                GUI.DrawTexture(new Rect(circleBasePosX, 441, loadingCircle.width, loadingCircle.height), loadingCircle);
                GUI.DrawTexture(new Rect(circleBasePosX + 30, 441, loadingCircle.width, loadingCircle.height), loadingCircle);
                break;
            case 2:
                GUI.DrawTexture(new Rect(circleBasePosX, 441, loadingCircle.width, loadingCircle.height), loadingCircle);
                GUI.DrawTexture(new Rect(circleBasePosX + 30, 441, loadingCircle.width, loadingCircle.height), loadingCircle);
                GUI.DrawTexture(new Rect(circleBasePosX + 60, 441, loadingCircle.width, loadingCircle.height), loadingCircle);
                break;
        }
    }
}
