/*
 * Shows the level-complete board with the bamboo and mushroom counts, and a sprite picked by
 * language and by whether levelIndex has reached the final level. A raised left hand quits. A
 * raised right hand moves on to the next level and reloads "loading". After the last level it
 * instead runs the recharge-or-reset check.
 */
using UnityEngine;

public class FinalScoreBoard : PRBoard {

	public TATKText bambooNumtext;
	public TATKText mushroomNumtext;
	public tk2dSpriteCollectionData chineseVersionCollection;
	public tk2dSpriteCollectionData englishVersionCollection;
	PRPlayer playerS;

	// Use this for initialization
	void Start () {
		playerS = (PRPlayer)FindObjectOfType(typeof(PRPlayer));
		Init(1, 0.5f);
		bambooNumtext.setValueString(PRPlayer.bambooCount + "");
		mushroomNumtext.setValueString(PRPlayer.mushroomCount + "");
		
		tk2dSprite ts = GetComponent<tk2dSprite>();
		ts.Collection = TAGlobal.isChineseVersion ? chineseVersionCollection : englishVersionCollection;
		// Chinese sprite names have no suffix and English ones end in "_en"; levelIndex 3 or
		// higher selects the final-level image.
		if(GameController.levelIndex >= 3){
			ts.spriteId = ts.GetSpriteIdByName("passfinallevel" + (TAGlobal.isChineseVersion ? "" : "_en"));
		}else{
			ts.spriteId = ts.GetSpriteIdByName("passlevel" + (TAGlobal.isChineseVersion ? "" : "_en"));
		}
		
		ts.Build();	
	}
	
	// Update is called once per frame
	void Update () {
		if(canResponse){
			if(PRKeyvalue.leftHandUp){
				
				canResponse = false;
				Application.Quit();
			}
			else if(PRKeyvalue.rightHandUp){
				// Below 3 the next level loads with lives and counts kept; at 3, a false recharge
				// result resets to level 0 and marks the entry coin to be charged again.
				if(GameController.levelIndex < 3){
					++GameController.levelIndex;
				}else{
					if(!GameController.doneRightHandRestart){
						GameController.doneRightHandRestart = true;
						bool isRecharge = TAAndroidInterface.callAndroidBool("initRechargeView");
						if(!isRecharge){	//返回刚开始
							GameController.levelIndex = 0;
							PRPlayer.Reset();
							GameController.reduiceCoin = true;
						}else{
							PRKeyvalue.instance.StopControl();
							return;
						}
					}
				}
				canResponse = false;
				Application.LoadLevelAsync("loading");
			}
		}
	}
}
