/*
 * Runs a startup screen that checks the internet, the license and the camera in that order, then
 * loads nextScene. Update drives an integer state machine: a 2 s splash, a 1 s pause, then one
 * check per state. Each check reads windowServiceS results, which Start begins through
 * connectService. A passed check marks its TACheckState panel active and waits 1 s in DELAY before
 * changeToNextState; a failed one marks the panel and stops in NONE. languageVersion selects the
 * English or Chinese entry of every string and texture array.
 */
using UnityEngine;

public class TASetting : MonoBehaviour {
	// checkState variable
	private const int STATE_CHECK_INIT         = 0;
	private const int STATE_CHECK_INTERNETE    = 1;
	private const int STATE_CHECK_LICENSE      = 2;
	private const int STATE_CHECK_CAMERA       = 3;
	private const int STATE_CHECK_DELAY        = 4;
	private const int STATE_CHECK_SELECTCAMERA = 6;
	private const int STATE_CHECK_FINISH       = 5;
	private const int STATE_CHECK_NONE         = -1;
	private const int STATE_CHECK_BACKGROUND   = 10;
	// chgeck camera state
	private const int STATE_CHECKCAMERA_PULLDOWN  = 0;
	private const int STATE_CHECKCAMERA_SHOWVIDEO = 1;
	private const int STATE_CHECKCAMERA_SELECT    = 2;

	/// <summary>
	/// Base resolution for all GUI coordinates; Awake divides the screen size by it, so 1920x1080
	/// gives a scale of 1.5 on both axes.
	/// </summary>
	public int baseW = 1280;
	public int baseH = 720;
	internal Vector3 baseScale;

	public Texture2D backTop;
	public Texture2D backBot;
	public Texture2D backClip;
	public Texture2D[] arrowLeft;
	public Texture2D[] arrowRight;
	public TACheckState[] checkStates;
	public Texture2D[] topTitle;

	// calrevia config setting
	private TALoadCofig loadConfigS;
	private TACheckSerialNum checkSerialNumS;

	public GUIStyle stateLabelStyle;
	public settingLanguage languageVersion;
	public string nextScene;
	private byte[] indicatorBuffer;
	public Texture backGround;
	public Font[] stateLabelFont;

	/// <summary>
	/// Each pair is indexed by (int)languageVersion: 0 for English, 1 for Chinese.
	/// </summary>
	private string[] MESSAGE_INTERNET_SUCCESS     = {"Connect Successfully", "连接成功"};
	private string[] MESSAGE_INTERNET_FAIL        = {"Fail to Connect", "无法连接"};

	private string[] MESSAGE_CAMERA_SUCCESS       = {"Connect Successfully","连接成功"};
	private string[] MESSAGE_CAMERA_FAILDETECT    = {"Fail to Detect","检测失败"};
	private string[] MESSAGE_CAMERA_FAILCONNECT   = {"Fail to Connect","连接失败"};
	private string[] MESSAGE_CAMERA_MORETHANONE   = {"More Than One Detected","检测到多个"};

	private string[] MESSAGE_LISENCE_EXPIRED      = {"Expired","过期"};
	private string[] MESSAGE_LISENCE_VALID        = {"Valid","有效"};
	private string[] MESSAGE_LISENCE_INVALID      = {"Invalid","无效"};

	private string[] SUBTITLE_INTERNET			  = {"Internet","连网"};
	private string[] SUBTITLE_LICENSE			  = {"License Key","序列号"};
	private string[] SUBTITLE_CAMERA			  = {"Webcam","摄像头"};

	private TAWindowService windowServiceS;
	/// <summary>
	/// Set when the service start result is 1; checkLisence then skips the serial check and accepts
	/// only results 0 or 1.
	/// </summary>
	private bool runWithoutInternet = false;
	/// <summary>
	/// Chooses whether the bottom button quits the app or, once a chosen camera opens, confirms and
	/// loads the next scene.
	/// </summary>
	private bool showCancleBtn = true;

	public enum settingLanguage{
		LANGUAGE_CN = 1,LANGUAGE_EN = 0,
	}

	public Vector2 arrowLeftPos;
	public Vector2 arrowRightPos;
	public Vector2 topTitlePos;

	public Texture2D[] cancleButtonNormal;
	public Texture2D[] cancleButtonHover;
	public Texture2D[] cancleButtonActive;

	public Texture2D[] helpButtonNormal;
	public Texture2D[] helpButtonHover;
	public Texture2D[] helpButtonActive;

	public Texture2D[] confirmButtonNormal;
	public Texture2D[] confirmButtonHover;
	public Texture2D[] confirmButtonActive;

	public GUIStyle cancleButtonStyle;
	public GUIStyle confirmButtonStyle;
	public GUIStyle helpButtonStyle;

	public Vector2 cancleButtonPositoin;

	private int checkState = STATE_CHECK_BACKGROUND;
	private Texture2D curLeftArrow;
	private Texture2D curRightArrow;

	public Texture2D middleLine;
	public Texture2D[] webcamSelectTitle;
	public Vector2 webcamSelectTitle1Pos;

	public TACameraVideo cameraVideoS;
	public ComboBoxTest comboBoxS;
	public Vector2 helpButtonPos;

	/// <summary>
	/// Extra height for the panel's middle strip, which grows to 180 while the camera list slides
	/// open; the bottom strip and the bottom button move down with it.
	/// </summary>
	private int backBotPosY = 0;
	/// <summary>
	/// Latches on the first select-camera frame so that the camera section keeps drawing from then
	/// on.
	/// </summary>
	private bool hasShowMoreCamera = false;
	private int nextState;
	private int cameraState;
	private byte videoTrans;
	/// <summary>
	/// -1 matches no combo index, so any valid selection counts as a change and opens that camera.
	/// </summary>
	private int curCameraindex = -1;

	void Awake(){
		stateLabelStyle.font = stateLabelFont[(int)languageVersion];
		baseScale = new Vector3(( float ) Screen.width / baseW, ( float ) Screen.height / baseH, 1);

	}
	void Start () {
		windowServiceS = GameObject.FindWithTag("Calrevia").GetComponent<TAWindowService>();
		loadConfigS = GetComponent<TALoadCofig>();
		checkSerialNumS = GetComponent<TACheckSerialNum>();
		// The config must be loaded first, because connectService takes its certifiKey and
		// serviceId.
		loadConfigS.loadConfigFile();

		if(windowServiceS == null){
			Debug.Log("--------you should first put CalreviaUnity in the scene!-----------");
		}
		windowServiceS.connectService(loadConfigS.certifiKey,loadConfigS.serviceId);
		// Only the internet panel starts enabled; changeToNextState switches the other two to
		// normal as the flow reaches them.
		checkStates[0].changeToNormal();
		checkStates[1].changeToDisable();
		checkStates[2].changeToDisable();

		// Index 1 arrows mark steps not yet reached; changeToNextState swaps in index 0 when each
		// later check begins.
		curLeftArrow = arrowLeft[1];
		curRightArrow = arrowRight[1];

		checkStates[0].subtitle = SUBTITLE_INTERNET[(int)languageVersion];
		checkStates[1].subtitle = SUBTITLE_LICENSE[(int)languageVersion];
		checkStates[2].subtitle = SUBTITLE_CAMERA[(int)languageVersion];

		cancleButtonStyle.normal.background = cancleButtonNormal[(int)languageVersion];
		cancleButtonStyle.hover.background = cancleButtonHover[(int)languageVersion];
		cancleButtonStyle.active.background = cancleButtonActive[(int)languageVersion];

		helpButtonStyle.normal.background = helpButtonNormal[(int)languageVersion];
		helpButtonStyle.hover.background = helpButtonHover[(int)languageVersion];
		helpButtonStyle.active.background = helpButtonActive[(int)languageVersion];

		confirmButtonStyle.normal.background = confirmButtonNormal[(int)languageVersion];
		confirmButtonStyle.hover.background = confirmButtonHover[(int)languageVersion];
		confirmButtonStyle.active.background = confirmButtonActive[(int)languageVersion];




	}

	private float timeCounter = 0;
	void OnGUI(){
		GUI.matrix = Matrix4x4.Scale(baseScale);
		drawBackground();


	}

	private void drawBackground(){
		if(checkState == STATE_CHECK_BACKGROUND){
			GUI.depth = -12;
			GUI.DrawTexture(new Rect(0,0,backGround.width,backGround.height),backGround);
			return;
		}
		GUI.DrawTexture(new Rect(0,0,backGround.width,backGround.height),backGround);
		// Offsets everything drawn after the background by 15 screen pixels in y, applied after
		// the scale.
		GUI.matrix = Matrix4x4.TRS(Vector3.up * 15, Quaternion.identity, baseScale);
		GUI.depth = - 5;
		// background top
		GUI.DrawTexture(new Rect((baseW-backTop.width) / 2, 100,backTop.width,backTop.height),backTop);
		// The panel stacks three strips from y=100: the top, a middle stretched to
		// 170+backBotPosY, then the bottom directly under it.
		GUI.DrawTexture(new Rect((baseW - backClip.width) / 2,100 + backTop.height,backClip.width,170+backBotPosY),backClip);
		GUI.DrawTexture(new Rect((baseW-backBot.width) / 2,100 + backTop.height + 170 + backBotPosY,backBot.width,backBot.height),backBot);
	
		GUI.DrawTexture(new Rect(arrowLeftPos.x,arrowLeftPos.y,curLeftArrow.width,curLeftArrow.height),curLeftArrow);
		GUI.DrawTexture(new Rect(arrowRightPos.x,arrowRightPos.y,curRightArrow.width,curRightArrow.height),curRightArrow);

		
		GUI.DrawTexture(new Rect(topTitlePos.x,topTitlePos.y,topTitle[0].width,topTitle[0].height),topTitle[(int)languageVersion]);
		
		// help button
		if(GUI.Button(new Rect(helpButtonPos.x,helpButtonPos.y,helpButtonNormal[0].width,helpButtonNormal[0].height),string.Empty,helpButtonStyle)){
			if(loadConfigS.helpUrl.Length > 0){
				Application.OpenURL(loadConfigS.helpUrl);
			}
		}
		


		if(checkState == STATE_CHECK_SELECTCAMERA || hasShowMoreCamera){
			hasShowMoreCamera = true;
			// Tints the camera section with the current fade alpha; the white assignment after it
			// restores full opacity for the button.
			GUI.color = new Color32(255,255,255,videoTrans);
			GUI.DrawTexture(new Rect((baseW - middleLine.width) / 2,370,middleLine.width,middleLine.height),middleLine);
			GUI.DrawTexture(new Rect(webcamSelectTitle1Pos.x,webcamSelectTitle1Pos.y,webcamSelectTitle[0].width,webcamSelectTitle[0].height),webcamSelectTitle[(int)languageVersion]);
			comboBoxS.drawComboBox();
			cameraVideoS.drawVideo();
		}
		GUI.color = new Color32(255,255,255,255);
		// cancle button btn
		if(showCancleBtn){
			// Both branches use the same rect; only the style and the action change with
			// showCancleBtn.
			if(GUI.Button(new Rect(cancleButtonPositoin.x,cancleButtonPositoin.y + backBotPosY,cancleButtonNormal[0].width,cancleButtonNormal[0].height),string.Empty,cancleButtonStyle)){
				Application.Quit();
			}
		}else{
			if(GUI.Button(new Rect(cancleButtonPositoin.x,cancleButtonPositoin.y + backBotPosY,cancleButtonNormal[0].width,cancleButtonNormal[0].height),string.Empty,confirmButtonStyle)){
				gotoNextScene();
			}
		}
	}

	void gotoNextScene(){

		windowServiceS.getCameraResolution();

		Application.LoadLevel(nextScene);
		checkState = STATE_CHECK_NONE;
	}
	
	void Update () {
		// Checks that finish set checkState themselves. STATE_CHECK_NONE matches no case, so the
		// flow halts with the panels showing their last messages.
		switch(checkState){
		case STATE_CHECK_BACKGROUND:
			timeCounter += Time.deltaTime;
			// A 2 s splash, then 1 s idle in INIT before the internet check.
			if(timeCounter >= 2f){
				timeCounter = 0;
				checkState = STATE_CHECK_INIT;
			}
			break;
		case STATE_CHECK_INIT:
			timeCounter += Time.deltaTime;
			if(timeCounter > 1){
				timeCounter = 0;
				checkState = STATE_CHECK_INTERNETE;
			}
			break;
		case STATE_CHECK_INTERNETE:
			checkInternet();
			break;
		case STATE_CHECK_LICENSE:
			checkLisence();
			break;
		case STATE_CHECK_CAMERA:
			checkCamera();
			break;
		case STATE_CHECK_FINISH:
			break;
		case STATE_CHECK_SELECTCAMERA:
			checkSelectCamera();
			break;
		case STATE_CHECK_DELAY:
			// Holds each success on screen for 1 s; nextState says which step comes next.
			timeCounter += Time.deltaTime;
			if(timeCounter >= 1.0f){
				timeCounter = 0;
				changeToNextState(nextState);
			}
			break;
		}
	}
	// CAMERA SELECT USED ....................................
	void checkSelectCamera(){
		switch(cameraState){
		case STATE_CHECKCAMERA_PULLDOWN:
			// At 4 units a frame, it takes 46 frames to pass 180 and clamp.
			backBotPosY += 4;
			if(backBotPosY > 180){
				backBotPosY = 180;
				cameraState = STATE_CHECKCAMERA_SHOWVIDEO;
			}
			break;
		case STATE_CHECKCAMERA_SHOWVIDEO:
			videoTrans += 5;
			// videoTrans is a byte, and steps of 5 reach exactly 255 after 51 frames.
			if(videoTrans >= 255){
				videoTrans = 255;
				cameraState = STATE_CHECKCAMERA_SELECT;
			}
			break;
		case STATE_CHECKCAMERA_SELECT:
			int selectIndex = comboBoxS.getSelectIndex();
			// Reopens only when the selection changes, so this sub-state can run on every frame.
			if(curCameraindex != selectIndex){
				
				windowServiceS.stopHeart();
				windowServiceS.closeCamera();
				
				curCameraindex = selectIndex;
				int res = windowServiceS.openCamera(curCameraindex);
				Debug.Log("result ***>>>" + res);
				// 0 and 2004 both count as opened. Success turns the bottom button into confirm;
				// failure restores cancel so the user can pick another camera or quit.
				if(res == 0 ||( res == 2004)){
					checkStates[2].changeToActive(MESSAGE_CAMERA_SUCCESS[(int)languageVersion]);
					windowServiceS.startHeart();
					windowServiceS.enableIndicator();
					showCancleBtn = false;
				}else{
					showCancleBtn = true;
					checkStates[2].changeToDisactive(MESSAGE_CAMERA_FAILCONNECT[(int)languageVersion]);
				}
			}
			
			break;
		}

	}

	// change to next state
	public void changeToNextState(int next){

		// Lights the arrow and panel of the step being entered. For FINISH, the scene load happens
		// here and checkState still takes next afterwards.
		if(nextState == STATE_CHECK_LICENSE){
			curLeftArrow = arrowLeft[0];			
			checkStates[1].changeToNormal();
		}else if(nextState == STATE_CHECK_CAMERA){
			curRightArrow = arrowRight[0];
			checkStates[2].changeToNormal();
		}else if(nextState == STATE_CHECK_FINISH){
			Application.LoadLevel(nextScene);
			checkState = STATE_CHECK_NONE;
		}
		checkState = next;
	}

	private void checkCamera(){
		if(!loadConfigS.enableListCamera){			
			processOneCamera();
			return;
		}

		IxraVia.SFXCameraInfo2[] cameras = windowServiceS.getCameraList();
		Debug.Log("get camera list ****>>> " + cameras.Length);
		
		// With no cameras the check fails, with one it opens directly, and with more than one it
		// fills the combo box and moves to the select state.
		if(cameras.Length == 0){			
			checkStates[2].changeToDisactive(MESSAGE_CAMERA_FAILDETECT[(int)languageVersion]);
			checkState = STATE_CHECK_NONE;
			
		}else if(cameras.Length == 1){
			processOneCamera();
			
			
		}else{
			Debug.Log("MORE THAN ONE CAMERA ");
			comboBoxS.init(cameras);
			checkStates[2].changeToDisactive(MESSAGE_CAMERA_MORETHANONE[(int)languageVersion]);
			checkState = STATE_CHECK_SELECTCAMERA;
		}
	}

	private void processOneCamera(){
		int res = windowServiceS.openCamera(0);
		
		Debug.Log("open camera result :" + res);
		// Success loads the next scene at once, without the 1 s delay that earlier checks use.
		if( res == 0 || res == 2004  ){			
			checkStates[2].changeToActive(MESSAGE_CAMERA_SUCCESS[(int)languageVersion]);
			windowServiceS.startHeart();
			windowServiceS.enableIndicator();
			gotoNextScene();
		}else{
			checkStates[2].changeToDisactive(MESSAGE_CAMERA_FAILCONNECT[(int)languageVersion]);
			checkState = STATE_CHECK_NONE;
		}
	}

	private void checkLisence(){
		// With serial checking off, or when running offline, only the service start result
		// decides: 0 or 1 is valid.
		if(loadConfigS.enableSerialCheck == false || runWithoutInternet){
			if(windowServiceS.trackServiceStartResult != 0 && windowServiceS.trackServiceStartResult != 1){
				checkStates[1].changeToDisactive(MESSAGE_LISENCE_INVALID[(int)languageVersion]);
				checkState = STATE_CHECK_NONE;
			}else{
				checkStates[1].changeToActive(MESSAGE_LISENCE_VALID[(int)languageVersion]);
				checkState = STATE_CHECK_DELAY;
				nextState = STATE_CHECK_CAMERA;
			}
			
		}else{
			// Results 0 and 4 pass if the service started with 0, and 4 also shows remainDays.
			// Result 3 shows Expired, and any other value shows Invalid.
			int remain = checkSerialNumS.checkSerial(loadConfigS.serialKeyNum);
			if(remain == 0){
				if(windowServiceS.trackServiceStartResult != 0){
					checkStates[1].changeToDisactive(MESSAGE_LISENCE_INVALID[(int)languageVersion]);
					checkState = STATE_CHECK_NONE;
				}else{
					checkStates[1].changeToActive(MESSAGE_LISENCE_VALID[(int)languageVersion]);
					checkState = STATE_CHECK_DELAY;
					nextState = STATE_CHECK_CAMERA;
				}
			}else if(remain == 4){
				if(windowServiceS.trackServiceStartResult != 0){
					checkStates[1].changeToDisactive(MESSAGE_LISENCE_INVALID[(int)languageVersion]);
					checkState = STATE_CHECK_NONE;
				}else{
					if((int)languageVersion == (int)settingLanguage.LANGUAGE_EN){
						checkStates[1].changeToActive(checkSerialNumS.remainDays + " Days Left");
					}else{
						checkStates[1].changeToActive("还有" + checkSerialNumS.remainDays + "天");
					}
					checkState = STATE_CHECK_DELAY;
					nextState = STATE_CHECK_CAMERA;
				}
				
			}else if(remain == 3){
				checkStates[1].changeToDisactive(MESSAGE_LISENCE_EXPIRED[(int)languageVersion]);
				checkState = STATE_CHECK_NONE;
			}else{			
				checkStates[1].changeToDisactive(MESSAGE_LISENCE_INVALID[(int)languageVersion]);
				checkState = STATE_CHECK_NONE;
			}
		}
	}

	private void checkInternet(){
		// A result of 4007 counts as no internet. A result of 1 still passes but marks the run as
		// offline for the license step.
		if(windowServiceS.trackServiceStartResult == 4007){
			checkStates[0].changeToDisactive(MESSAGE_INTERNET_FAIL[(int)languageVersion]);
			checkState = STATE_CHECK_NONE;					
		}else{
			if(windowServiceS.trackServiceStartResult == 1){
				runWithoutInternet = true;
			}
			checkStates[0].changeToActive(MESSAGE_INTERNET_SUCCESS[(int)languageVersion]);
			checkState = STATE_CHECK_DELAY;
			nextState = STATE_CHECK_LICENSE;
		}
	}

	void OnDestroy() {
	}
}
