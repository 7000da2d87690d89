/*
 * Runs one level's game state. On the first Update it enters the tutorial (only on the first play
 * of the process) or starts the game directly. In tutorial or game play it pauses under a
 * calibration overlay when tracking is lost. It links the player, platform, UI, camera and sound
 * objects found in Start. Static fields carry levelIndex and restart and coin flags across scene
 * loads for the board scripts. It also forces a garbage collection about once per second.
 */
using UnityEngine;

public class GameController : MonoBehaviour {
	
	public enum GameState{
		STATE_STATE,
		STATE_TUTORIAL,
		STATE_GAME,
		STATE_PAUSE,
		STATE_SUCCESS,
		STATE_FAILURE		
	}
	GameState gameState;
	GameState lastState;
	public GameObject paymentCoin;
	public static int levelIndex;
	public GameObject calibrationPref;
	/// <summary>
	/// Indexed by levelIndex, so it needs an entry for every level.
	/// </summary>
	public int[] timePerScene;
	
	PRPlayer playerS;
	PRPlaformManager platformMg;
	PRUImanager uiMg;
	PRCamera cameraS;
	PRSoundManager soundMg;

	public static bool doneRightHandRestart;//右手控制重启
	public static bool firstTimeToPlay = true;
	public static bool reduiceCoin = true;
	float gcDelTime = 0;
	// Use this for initialization
	void Start () {
		playerS = (PRPlayer)FindObjectOfType(typeof(PRPlayer));
		platformMg = (PRPlaformManager)FindObjectOfType(typeof(PRPlaformManager));
		uiMg = (PRUImanager)FindObjectOfType(typeof(PRUImanager));
		cameraS = (PRCamera)FindObjectOfType(typeof(PRCamera));
		soundMg = (PRSoundManager)FindObjectOfType(typeof(PRSoundManager));
		
		doneRightHandRestart = false;
		// Shows the level's time limit before the countdown is started by StartGame.
		uiMg.SetInitTime(timePerScene[levelIndex]);
		
		// Boards set reduiceCoin when they restart from level 0, so the payment coin appears once
		// at the start of each new run.
		if(GameController.reduiceCoin){
			Instantiate(paymentCoin);
			GameController.reduiceCoin = false;
		}
			
	}

	public void ChangeToTutorial(){
		gameState = GameState.STATE_TUTORIAL;
		playerS.ChangeStateToAuto();
		platformMg.ChangeStateToCasual();
		cameraS.ChangeToNormal();
	}
	
	/// <summary>
	/// Starts the game.
	/// </summary>
	/// <param name='invincible'>
	///	true starts the player invincible, else in the normal state.
	/// </param>
	public void StartGame(bool invincible = true){
		gameState = GameState.STATE_GAME;
		
		uiMg.StartCountTime(timePerScene[levelIndex]);
		if(invincible){
			playerS.ChangeStateToInvincible(playerS.invincPosY);
		}
		else{
			playerS.ChangeStateToNormal();
		}
		playerS.SetStartInfo();
		cameraS.StartCam();
	}
	
	public void ResumeGame(){
		Time.timeScale = 1;
		gameState = lastState;
	}
	public void PauseGame(){
		// lastState lets ResumeGame return to the interrupted state, and a timeScale of 0 freezes
		// all time-scaled updates meanwhile.
		lastState = gameState;
		gameState = GameState.STATE_PAUSE;
		Time.timeScale = 0;
		
		
		// If an object tagged Calibration already exists, no new overlay or resume callback is
		// created.
		GameObject ct = GameObject.FindWithTag("Calibration");
			
		if(ct == null){
			ct = Instantiate(calibrationPref) as GameObject;
			CTCalibration ctcb = ct.GetComponent<CTCalibration>();
			ctcb.SetCallBackFunc(ResumeGame);
		}
	}
	
	public void ChangeToSuccess(){
		gameState = GameState.STATE_SUCCESS;
		
		uiMg.StopCountTime();
		playerS.ChangeToStop(true);
		
		soundMg.PlayEffectOneShot(soundMg.audio, soundMg.win);
	}
	
	public void ChangeToFailure(float delayTime = 0){
		gameState = GameState.STATE_FAILURE;
		
		uiMg.StopCountTime();
		uiMg.ShowCountDownBoard(delayTime);
		playerS.ChangeToStop(false);
		
		soundMg.PlayEffectOneShot(soundMg.audio, soundMg.fail);
	}
	
	// Update is called once per frame
	void Update () {
		// STATE_STATE is the enum's first value, so a new controller starts there; pause, success
		// and failure need no per-frame work.
		switch(gameState){
		case GameState.STATE_STATE:
			HandleStartState();
			break;
		case GameState.STATE_TUTORIAL:
			// The mouse version never pauses on lost tracking.
			if(!Calrevia.isTracking && !TAGlobal.isMouseVersion){
				PauseGame();
			}
			break;
		case GameState.STATE_GAME:
			if(!Calrevia.isTracking && !TAGlobal.isMouseVersion){
				PauseGame();
			}
			break;
		}
		
		ManualGC();
	}
	
	void HandleStartState(){
		// firstTimeToPlay is static, so the tutorial runs only on the first level load of the
		// process.
		if(firstTimeToPlay){
			firstTimeToPlay = false;
			ChangeToTutorial();
		}else{			
			platformMg.ChangeStateToNormal(playerS.transform.position.z);
			StartGame();
		}
	}
	
	void ManualGC(){
		gcDelTime += Time.smoothDeltaTime;
		if(gcDelTime > 1f){
			gcDelTime = 0;
			System.GC.Collect();
		}
	}
}
