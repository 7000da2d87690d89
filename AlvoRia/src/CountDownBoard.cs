/*
 * Counts down once per second from countTime, showing each value, and when the count goes below
 * zero it closes and spawns gameOverBoard. While it responds, a raised left hand quits, and a
 * raised right hand reloads the "loading" scene after offering recharge if no lives remain.
 */
using UnityEngine;

public class CountDownBoard : PRBoard {

	public TATKText numTimetext;
	public GameObject gameOverBoard;
	public float countTime = 6;
	float deltaTime;
	bool createGameOverBoard = false;
	// Use this for initialization
	void Start () {
		Init(1, 0.5f);
	}
	
	// Update is called once per frame
	void Update () {
		if(canResponse){
			if(deltaTime <= 0){
				// deltaTime starts at 0, so the first value appears on the first responsive frame;
				// with countTime 6 the text shows 6 down to 0 (seven ticks), and the board closes
				// on the eighth.
				deltaTime = 1;
				if(countTime >= 0){
					numTimetext.setValueString(countTime + "");	
					--countTime;
				}else{
					createGameOverBoard = true;
					Die();
				}
			}
			deltaTime -= Time.smoothDeltaTime;
			
			if(PRKeyvalue.leftHandUp){
				canResponse = false;
				Application.Quit();
			}
			else if(PRKeyvalue.rightHandUp){
				// doneRightHandRestart is cleared in GameController.Start, so this check runs at
				// most once per scene; a true result stops input and skips the reload.
				if(PRPlayer.lifeCount <= 0 && PRPlayer.lifeTube <= 0 && !GameController.doneRightHandRestart){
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
				canResponse = false;
				Application.LoadLevelAsync("loading");
			}
		}
	}
	
	protected override void destroyBoard ()
	{
		if(createGameOverBoard){
			Instantiate(gameOverBoard, transform.position, transform.rotation);
		}
		base.destroyBoard ();
	}
}
