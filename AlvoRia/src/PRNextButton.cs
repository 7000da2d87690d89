/*
 * Drives the end-of-level button: next_button below level 3, replay_button from level 3, using the
 * Chinese sprite collection or the English one with an _en suffix. Update acts only while
 * showEyeSightBtn and canResponse are both set, swapping hover sprites and handling a press.
 */
using UnityEngine;

public class PRNextButton : PRButton {
    private string buttonName;

    protected override void Init() {
        if (levelIndex >= 3) {
            buttonName = "replay_button";
        } else {
            buttonName = "next_button";
        }
        if (isChineseVersion) {
            spriteS.Collection = chineseVersionCollection;
            spriteS.spriteId = spriteS.GetSpriteIdByName(buttonName);
            spriteS.Build();
        } 
        else{
            spriteS.Collection = englishVersionCollection;
            spriteS.spriteId = spriteS.GetSpriteIdByName(buttonName + "_en");
            spriteS.Build();
        }

    }

    protected override void Update()
    {
        if (showEyeSightBtn && canResponse)
        {
            base.Update();
            if (ishover)
            {
                if (levelIndex >= 3)
                {
                    spriteS.spriteId = spriteS.GetSpriteIdByName("replay_button_hover");
                }
                else
                {
                    spriteS.spriteId = spriteS.GetSpriteIdByName("next_button_hover");
                }
            }
            else
            {
                if (levelIndex >= 3)
                {
                    spriteS.spriteId = spriteS.GetSpriteIdByName("replay_button" + (isChineseVersion ? "" : "_en"));
                }
                else
                {
                    spriteS.spriteId = spriteS.GetSpriteIdByName("next_button" + (isChineseVersion ? "" : "_en"));
                }
            }

            // GameController.levelIndex runs 0 to 3: a press on 2 moves to 3, a press on 3 wraps
            // to 0 and resets the player. Clearing canResponse makes the press act once before the
            // loading scene is requested.
            if (mousedown)
            {
                if (GameController.levelIndex < 3)
                {
                    GameController.levelIndex++;
                }
                else
                {
                    GameController.levelIndex = 0;
                    PRPlayer.Reset();
                }
                canResponse = false;
				Application.LoadLevelAsync("loading");
            }
        }
    }
}
