/*
 * Turns mouse or body-tracker input into static values read by other scripts each frame: posX from
 * -100 to 100, jumping, leftHandUp and rightHandUp. instance is set in Awake so boards can call
 * StopControl. StopControl clears the flags and stops all further updates.
 */
using UnityEngine;
using AlvoRia;

public class PRKeyvalue : MonoBehaviour {

	public enum ControlWay{
		NONE,
		MOUSE,
		TRACKER
	}
	ControlWay inputWay = ControlWay.TRACKER;
	
	bool canJump = true;
	
	public static float posX;
	public static bool jumping;
	public static bool leftHandUp;
	public static bool rightHandUp;

	float freezeJumpTime;

	TABodyData bodyDataS;
	TAJumpDetector jumpDetector;
	TAGestureInput gestureInputS;
	public static PRKeyvalue instance = null;
	void Awake(){
		instance = this;
	}
	
	Vector2 screenW;
	void Start () {
		bodyDataS = GameObject.FindWithTag("Calrevia").GetComponent<TABodyData>();
		jumpDetector = GetComponent<TAJumpDetector>();
		gestureInputS = GameObject.FindWithTag("Calrevia").GetComponent<TAGestureInput>();
		
		screenW = new Vector2(0, Screen.width);
		
		if(TAGlobal.isMouseVersion){
			inputWay = ControlWay.MOUSE;
		}else{
			inputWay = ControlWay.TRACKER;
		}
	}
	
	public void StopControl(){
		inputWay = ControlWay.NONE;
		
		leftHandUp = false;
		rightHandUp = false;
		jumping = false;
	}
	
	// Update is called once per frame
	void Update () {
		switch(inputWay){
		case ControlWay.MOUSE:
			float mousePosx = Mathf.Clamp(Input.mousePosition.x, screenW.x, screenW.y);
			// On a 1280-wide screen, a mouse x of 320 gives 320*200/1280-100 = -50.
			posX = mousePosx * 200 / screenW.y - 100;	//同trecker一致区域
			jumping = false;
			if(Input.GetMouseButtonUp(0)){
				jumping = true;
			}
			leftHandUp = Input.GetKeyDown(KeyCode.LeftArrow);
			rightHandUp = Input.GetKeyDown(KeyCode.RightArrow);
			break;
		case ControlWay.TRACKER:
			
			// Face x is rescaled to a 320-wide range, centred, multiplied by 5, clamped and eased
			// halfway each frame; with a 640 resolution and face x 352: 176-160=16, times 5 = 80.
			posX = Mathf.Lerp(posX, Mathf.Clamp((bodyDataS.face.x * 320 / TAGlobal.g_CameraResolutionWidth - 160) * 5, -100, 100), 0.5f);
			
			jumping = jumpDetector.isJump && canJump;
			
			// Each jump blocks new detections for 0.3 s, so one physical jump does not fire on
			// several frames.
			if(jumping){
				freezeJumpTime = 0.3f;
			}
			if(freezeJumpTime > 0){
				freezeJumpTime -= Time.smoothDeltaTime;
				canJump = false;
			}else{
				canJump = true;
			}
			
			leftHandUp = gestureInputS.gestureId == GestureType.GES_LEFT_HAND_UP;
			rightHandUp = gestureInputS.gestureId == GestureType.GES_RIGHT_HAND_UP;
			break;

		}
	}
}
