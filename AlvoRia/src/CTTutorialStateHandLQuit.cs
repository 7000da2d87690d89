/*
 * Tutorial step where the left hand must reach a marker that sits above HandLDotPref at face
 * height. Each frame the marker follows the face, a line is drawn from vHandL to it, and after a
 * 1.5-second warm-up a hit within 0.05 units calls ChangeToNextState.
 */
using UnityEngine;

public class CTTutorialStateHandLQuit : CTTutorialState {

	public Transform handTarget;
	public LineRenderer lineRenderS;
	
	public tk2dSprite bottomTextSprite;
	
	float countDownTime;
	
	protected override void Start()
	{
		base.Start();
		countDownTime = 0.0f;
		string spriteName;
		if (!TAGlobal.isChineseVersion)
			spriteName = "tutorial_quit_en";
		else
			spriteName = "tutorial_quit_cn";
		
		bottomTextSprite.spriteId = bottomTextSprite.GetSpriteIdByName(spriteName);
	}	
	
	protected override void Update ()
	{
		base.Update ();
		
		
		SetTargetPosition();
		DrawLine();
		CheckLeftHandPoint();
	}
	
	void SetTargetPosition()
	{
		float tStagePosition_x = HandLDotPref.transform.position.x;
		
		// The face y is mapped from pixels to ±0.4 around this transform, with image top giving
		// +0.4, and clamped to that band.
		float tStagePosition_y = ((bodyDataS.face.y / TAGlobal.g_CameraResolutionHeight) * -0.8f + 0.4f + transform.position.y);
		tStagePosition_y = tStagePosition_y > (transform.position.y + 0.4f) ? (transform.position.y + 0.4f) : tStagePosition_y;
		tStagePosition_y = tStagePosition_y < (transform.position.y - 0.4f) ? (transform.position.y - 0.4f) : tStagePosition_y;
		
		// Moving 30% of the way each frame smooths out marker motion.
		handTarget.position = Vector3.Lerp(handTarget.position,new Vector3(tStagePosition_x,tStagePosition_y,handTarget.position.z),0.3f);
	}
	
	void DrawLine()
	{
		lineRenderS.SetPosition(0,vHandL);
		// The line ends 0.06 below the marker, because the hand approaches it from underneath.
		lineRenderS.SetPosition(1,handTarget.position + new Vector3(0.0f,-0.06f,0.0f));
	}
	
	protected override void GetHandLPosition()
	{
		float tPosition_x = ((bodyDataS.handL.x/ TAGlobal.g_CameraResolutionWidth) * 1.2f - 0.6f);
		float tPosition_y = ((bodyDataS.handL.y/ TAGlobal.g_CameraResolutionHeight) *-0.8f + 0.4f );
		
		// The hand is capped at the marker's height, so raising it higher cannot overshoot. The x
		// stays free.
		tPosition_y = (tPosition_y + transform.position.y) > handTarget.position.y ? handTarget.position.y - transform.position.y : tPosition_y;
		
		vHandL = new Vector2(tPosition_x,tPosition_y);
	}
	
	void CheckLeftHandPoint()
	{
		if(countDownTime <= 1.5f)
		{
			countDownTime += Time.deltaTime;
			return;
		}
		
		Vector2 vec1 = vHandL;
		Vector2 vec2 = handTarget.position;
		
		// Hiding the renderer keeps the hit from firing again on later frames.
		if(Vector2.Distance(vec1,vec2) < 0.05f && handTarget.renderer.enabled)
		{
			tutorialS.PlaySoundsOneShot(tutorialS.circlrMove);
			handTarget.renderer.enabled = false;
			
			ChangeToNextState();

		}

	}
}
