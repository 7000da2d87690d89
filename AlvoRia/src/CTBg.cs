using UnityEngine;

/// <summary>
/// Swaps the background sprite for the language once at start; the sprite names must exist in the
/// attached sprite collection.
/// </summary>
public class CTBg : MonoBehaviour {

    // Use this for initialization
    void Start() {
        tk2dSprite tkSprite = GetComponent<tk2dSprite>();
        string spriteName;

        if (TAGlobal.isChineseVersion == false) {
            spriteName = "calibration_bg_en";
        }
        else {
            spriteName = "calibration_bg_cn";
        }

        tkSprite.spriteId = tkSprite.GetSpriteIdByName(spriteName);
    }

    // Update is called once per frame
    void Update() {

    }

}
