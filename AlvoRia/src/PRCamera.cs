/*
 * Keeps the camera disToPanda behind the player on z and aligned on x, and publishes its z in
 * curCamPosZ for other objects. StartCam places it half that distance behind and holds still until
 * the player pulls ahead to the full distance. ChangeToPause either tweens to just past the player
 * before resuming the UI timer and making the player invincible, or jumps to the player's z at
 * once. Start converts the UI mushroom and clock screen positions into camera-local points.
 */
using UnityEngine;

public class PRCamera : MonoBehaviour {

	PRPlayer playerS;
	Transform playerTrans;
	public static float curCamPosZ;
	private enum CamState{
		STATE_NORMAL,
		STATE_PAUSE,
		STATE_END		
	}
	
	CamState camState = CamState.STATE_PAUSE;
	public Vector3 mushroomFlyLocalPos;
	public Vector3 timeSignFlyLocalPos;
	public float height;
	public float disToPanda;

	PRUImanager uiMg;

	public void StartCam(){
		
		// With disToPanda 6 and the player at z 10, the camera goes to z 7; following begins once
		// the player reaches z 13.
		transform.position = new Vector3(playerTrans.position.x, transform.position.y, playerTrans.position.z - disToPanda * 0.5f);
		
		camState = CamState.STATE_PAUSE;
	}
	
	public void ChangeStateToEnd(){
		camState = CamState.STATE_END;
	}
	
	public void ChangeToPause(bool playAnim){
		if(playAnim){
			iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(0, transform.position.y, playerTrans.position.z + 1), "easetype", iTween.EaseType.linear, "time", 1.5F, "oncomplete", "SetStateToPause"));
			uiMg.StopCountTime();
		}else{
			transform.position = new Vector3(transform.position.x, transform.position.y, playerTrans.position.z);
			SetStateToPause();
		}
	}
	
	void SetStateToPause(){
		camState = CamState.STATE_PAUSE;
		uiMg.ResumeCountTime();
		playerS.ChangeStateToInvincible(playerS.invincPosY);
	}
	
	public void ChangeToNormal(){
		camState = CamState.STATE_NORMAL;
	}

	// Use this for initialization
	void Start () {
		playerS = (PRPlayer)FindObjectOfType(typeof(PRPlayer));
		uiMg = (PRUImanager)FindObjectOfType(typeof(PRUImanager));
		
		playerTrans = playerS.transform;
		
		SetMushroomFlyDirLocalPos();
		SetTimeSignFlyDirLocalPos();
		
		// Static, so it is reset on each scene load.
		curCamPosZ = 0;
	}
	
	public void ChangeToEND(){
		camState = CamState.STATE_END;
	}
	
	void SetMushroomFlyDirLocalPos(){
		Vector2 pos = uiMg.GetMushroomScreenPos();
		// Depths 0.5 and 0.3 put the targets just in front of the camera, and local coordinates
		// keep them fixed to it as it moves.
		var worldPos = camera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0.5f));
		mushroomFlyLocalPos = transform.InverseTransformPoint(worldPos);
	}
	
	void SetTimeSignFlyDirLocalPos(){
		Vector2 pos = uiMg.GetClockScreenPos();
		var worldPos = camera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0.3f));
		timeSignFlyLocalPos = transform.InverseTransformPoint(worldPos);
	}
	
	// Update is called once per frame
	void Update () {
		switch(camState){
		case CamState.STATE_PAUSE:
			// While paused the camera stays put, so the player has to open up the full disToPanda
			// gap before following starts.
			if(playerTrans.position.z - disToPanda >= transform.position.z){
				ChangeToNormal();
			}
			break;
		case CamState.STATE_NORMAL:
			transform.position = new Vector3(playerTrans.position.x, transform.position.y, playerTrans.position.z - disToPanda);
			curCamPosZ = transform.position.z;
			break;
		case CamState.STATE_END:
			
			break;
		}
	}
}
