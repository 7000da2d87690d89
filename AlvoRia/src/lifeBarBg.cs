/*
 * Picks the life bar animation clip by language, shows its first frame, and stores the clip name
 * in a static field shared by all instances.
 */
using UnityEngine;

public class lifeBarBg : MonoBehaviour {
    private tk2dSpriteAnimator spriteAnimatorS;
    public static string lifeBarClipName;

    void Awake()
    {
        spriteAnimatorS = GetComponent<tk2dSpriteAnimator>();
        if(TAGlobal.isChineseVersion)
        {
            lifeBarClipName = "lifebarAnim";
            spriteAnimatorS.DefaultClipId = spriteAnimatorS.GetClipIdByName("lifebarAnim");
        }
        else
        {
            lifeBarClipName = "lifebarAnim_en";
            spriteAnimatorS.DefaultClipId = spriteAnimatorS.GetClipIdByName("lifebarAnim_en");
        }
        spriteAnimatorS.SetFrame(0);
    }
}
