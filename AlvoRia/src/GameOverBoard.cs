/*
 * Game-over board: a raised left hand quits. A raised right hand asks the Android side for the
 * recharge view. If it returns false, the game resets to level 0 and reloads "loading"; otherwise
 * input is stopped.
 */
using UnityEngine;

public class GameOverBoard : PRBoard {
	PRPlayer playerS;
	// Use this for initialization
	void Start () {
		playerS = (PRPlayer)FindObjectOfType(typeof(PRPlayer));
		Init(1, 0.5f);
	}
	
	// Update is called once per frame
	void Update () {
		if(canResponse){			
			if(PRKeyvalue.leftHandUp){
				canResponse = false;
				Application.Quit();
			}
			else if(PRKeyvalue.rightHandUp){
				// Once doneRightHandRestart is set, further right-hand raises do nothing and the
				// board stays up.
				if(!GameController.doneRightHandRestart){
					GameController.doneRightHandRestart = true;
					bool isRecharge = TAAndroidInterface.callAndroidBool("initRechargeView");
					if(!isRecharge){	//返回刚开始
						GameController.levelIndex = 0;
						PRPlayer.Reset();
						GameController.reduiceCoin = true;
						canResponse = false;
						Application.LoadLevelAsync("loading");
					}else{
						PRKeyvalue.instance.StopControl();
					}						
				}
			}
		}
	}
}
