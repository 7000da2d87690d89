/*
 * Draws a language-specific IMGUI button laid out for 1280x720 and scaled to the screen, and
 * tracks hover and press on it. Releasing the mouse over the button calls the Android side with
 * setTrackerMirror. The bottom text sprite is set to the matching language.
 */
using UnityEngine;

public class CTMirror : MonoBehaviour {
    internal Vector3 baseScale;
    public int baseW = 1280;
    public int baseH = 720;

    public tk2dSprite bottomTextSprite;
    public Vector2 buttonPos;
    public Texture2D[] buttonDefault;
    public Texture2D[] buttonHover;
    public Texture2D[] buttonPress;

    /// <summary>
    /// 0 for the Chinese version, 1 otherwise. It indexes all three button texture arrays.
    /// </summary>
    private int languageIndex;

    private bool isMouseOnBtn;
    private bool showBtnPress;
    void Awake() {
        // Ratio of the real screen to the base layout. For example, 1920x1080 gives 1.5 on both
        // axes.
        baseScale = new Vector3(Screen.width * 1.0f / baseW, Screen.height * 1.0f / baseH, 1f);
    }

    // Use this for initialization
    void Start() {
        if (TAGlobal.isChineseVersion) {
            languageIndex = 0;
            bottomTextSprite.spriteId = bottomTextSprite.GetSpriteIdByName("calibration_mirror_cn");
        }
        else {
            languageIndex = 1;
            bottomTextSprite.spriteId = bottomTextSprite.GetSpriteIdByName("calibration_mirror_en");
        }
    }

    // Update is called once per frame
    void Update() {
        // isMouseOnBtn is written in OnGUI, so the press handling here follows the hover test from
        // the latest GUI pass.
        if (isMouseOnBtn) {
            if (Input.GetMouseButton(0)) {
                showBtnPress = true;
            }
            else {
                showBtnPress = false;
            }

            if (Input.GetMouseButtonUp(0)) {
                TAAndroidInterface.callAndroid("setTrackerMirror");

                // 回调设置镜像的接口函数
            }
        }
    }

    void OnGUI() {
        // 缩放当前GUI矩阵
        GUI.matrix = Matrix4x4.Scale(baseScale);

        // 将屏幕坐标转换为GUI坐标
        float mouseX = Input.mousePosition.x / baseScale.x;
        float mouseY = Input.mousePosition.y / baseScale.y;
        // Input.mousePosition starts at the bottom left but GUI coordinates start at the top left,
        // so y is flipped within the scaled height. For example, at scale 1 on a 720 high screen,
        // mouse y 700 becomes 20.
        mouseY = Screen.height / baseScale.y - mouseY;

        // The hit box uses the default texture's size for all three looks.
        if (mouseX > buttonPos.x && mouseX < buttonPos.x + buttonDefault[languageIndex].width
            && mouseY > buttonPos.y && mouseY < buttonPos.y + buttonDefault[languageIndex].height) {
            isMouseOnBtn = true;
            if (showBtnPress) {
                GUI.DrawTexture(new Rect(buttonPos.x, buttonPos.y, buttonDefault[languageIndex].width, buttonDefault[languageIndex].height), buttonPress[languageIndex]);
            }
            else {
                GUI.DrawTexture(new Rect(buttonPos.x, buttonPos.y, buttonDefault[languageIndex].width, buttonDefault[languageIndex].height), buttonHover[languageIndex]);
            }
        }
        else {
            isMouseOnBtn = false;
            GUI.DrawTexture(new Rect(buttonPos.x, buttonPos.y, buttonDefault[languageIndex].width, buttonDefault[languageIndex].height), buttonDefault[languageIndex]);
        }
    }
}
