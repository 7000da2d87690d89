/*
 * Tutorial step where the right hand must reach a marker above HandRDotPref at face height. Each
 * frame the marker follows the face, a line is drawn to it from vHandR, and after 1.5 seconds a
 * hit within 0.05 units plays a sound, hides the marker and calls ChangeToNextState.
 */
using UnityEngine;

public class CTTutorialStateHandRConfirm : CTTutorialState {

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
			spriteName = "tutorial_text_confirm_en";
		else
			spriteName = "tutorial_text_confirm_cn";
		
		bottomTextSprite.spriteId = bottomTextSprite.GetSpriteIdByName(spriteName);
	}	
	
	protected override void Update ()
	{
		base.Update ();
		
		
		SetTargetPosition();
		DrawLine();
		CheckRightHandPoint();
	}
	
	void SetTargetPosition()
	{
		float tStagePosition_x = HandRDotPref.transform.position.x;
		
		// Unlike the y values in the other steps, this one is not clamped to ±0.4, so the marker
		// follows the face anywhere in frame.
		float tStagePosition_y = ((bodyDataS.face.y / TAGlobal.g_CameraResolutionHeight) * -0.8f + 0.4f + transform.position.y);
		
		handTarget.position = Vector3.Lerp(handTarget.position,new Vector3(tStagePosition_x,tStagePosition_y,handTarget.position.z),0.3f);
	}
	
	void DrawLine()
	{
		lineRenderS.SetPosition(0,vHandR);
		lineRenderS.SetPosition(1,handTarget.position + new Vector3(0.0f,-0.06f,0.0f));
	}
	
	protected override void GetHandRPosition()
	{
		float tPosition_x = ((bodyDataS.handR.x/ TAGlobal.g_CameraResolutionWidth) * 1.2f - 0.6f);
		float tPosition_y = ((bodyDataS.handR.y/ TAGlobal.g_CameraResolutionHeight) *-0.8f + 0.4f );
		
		// A hand raised above the marker is held at the marker's height, so it is approached from
		// below.
		tPosition_y = (tPosition_y + transform.position.y) > handTarget.position.y ? handTarget.position.y - transform.position.y : tPosition_y;
		
		vHandR = new Vector2(tPosition_x,tPosition_y);
	}
	
	void CheckRightHandPoint()
	{
		if(countDownTime <= 1.5f)
		{
			countDownTime += Time.deltaTime;
			return;
		}
		
		Vector2 vec1 = vHandR;
		Vector2 vec2 = handTarget.position;
		
		// The renderer check makes the hit count only once.
		if(Vector2.Distance(vec1,vec2) < 0.05f && handTarget.renderer.enabled)
		{
			tutorialS.PlaySoundsOneShot(tutorialS.circlrMove);
			handTarget.renderer.enabled = false;
			
			ChangeToNextState();
		}
	}

}
