/*
 * Replay button that picks its sprite by language and, when pressed, loads the "loading" scene.
 * Level and player state are reset when endReplay is set, or when the player has neither lives nor
 * lifeTube left; otherwise the current level index is kept.
 */
using UnityEngine;

public class PRReplayButton : PRButton
{
	public bool endReplay = true;

	protected override void Init ()
	{
		// The language sprite is set only when the eye-sight button is hidden.
		if(!showEyeSightBtn)
		{
			if(isChineseVersion)
			{
				this.spriteS.Collection = chineseVersionCollection;
				this.spriteS.spriteId = spriteS.GetSpriteIdByName("replay_button");
				this.spriteS.Build();
			}
			else
			{
				this.spriteS.Collection = englishVersionCollection;
				this.spriteS.spriteId = spriteS.GetSpriteIdByName("replay_button_en");
				this.spriteS.Build();
			}
		}
	}
	
	protected override void Update ()
	{
		// Hover and press are handled only while both flags are true; clearing canResponse on
		// press keeps later frames from starting a second load.
		if(showEyeSightBtn && canResponse)
		{
			base.Update();
			
			if (this.ishover) {
				spriteS.spriteId = this.spriteS.GetSpriteIdByName("replay_button_hover");
			} else {
				this.spriteS.spriteId = this.spriteS.GetSpriteIdByName("replay_button");
			}
			
			if (this.mousedown) {
				if(endReplay)
				{
					GameController.levelIndex = 0;
					PRPlayer.Reset();
					
					canResponse = false;
					Application.LoadLevelAsync("loading");
				}
				else
				{
					if(PRPlayer.lifeCount <= 0 && PRPlayer.lifeTube <= 0)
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
}
