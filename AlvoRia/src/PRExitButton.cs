/*
 * Exit button. Outside mouse mode it shows the sprite for the current language. In mouse mode it
 * switches to a hover sprite under the cursor and quits on click.
 */
using UnityEngine;

public class PRExitButton : PRButton {

	protected override void Init ()
	{
		if(!showEyeSightBtn){
			if(isChineseVersion){
				spriteS.Collection = chineseVersionCollection;
				spriteS.spriteId = spriteS.GetSpriteIdByName("exit_button");
				spriteS.Build();
			}else{
				spriteS.Collection = englishVersionCollection;
				spriteS.spriteId = spriteS.GetSpriteIdByName("exit_button_en");
				spriteS.Build();
			}
		}
	}
	
	protected override void Update ()
	{
		// base Update runs only here, so hover and click checks happen only in mouse mode and stop
		// after the first click.
		if(canResponse && showEyeSightBtn){
			base.Update ();
			if(ishover){
				spriteS.spriteId = spriteS.GetSpriteIdByName("exit_button_hover");
			}else{
				spriteS.spriteId = spriteS.GetSpriteIdByName("exit_button");
			}
			if(mousedown){
				canResponse = false;
				Application.Quit();
			}
		}
	}
}
