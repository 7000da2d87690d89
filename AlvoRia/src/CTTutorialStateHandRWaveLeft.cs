/*
 * Tutorial step where the right hand sweeps left onto a marker placed just right of the body root
 * and kept level with the hand. Each frame, Update moves the marker, draws a line from vHandR, and
 * tests for a hit. A hit highlights box 2 in tk2dS, and ChangeToNextState follows one second
 * later.
 */
using UnityEngine;

public class CTTutorialStateHandRWaveLeft : CTTutorialState {

	public Transform handTarget;
	public LineRenderer lineRenderS;
	public tk2dSprite bottomTextSprite;
	public tk2dSprite[] tk2dS;
	float waitTime;
	
	float countDownTime;
	bool waitToChange;

	protected override void Start()
	{
		base.Start();
		countDownTime = 0.0f;
		waitTime = 1.0f;
		waitToChange = false;

		string spriteName;
		if (!TAGlobal.isChineseVersion)
			spriteName = "tutorial_left_hand_en";
		else
			spriteName = "tutorial_left_hand_cn";
		
		bottomTextSprite.spriteId = bottomTextSprite.GetSpriteIdByName(spriteName);
	}	
	
	protected override void Update ()
	{
		base.Update ();
		
		
		SetTargetPosition();
		DrawLine();
		CheckRightHandPoint();

		WaitToChangeToNextState();
	}
	
	void SetTargetPosition()
	{
		// The root x is mapped to ±0.6 around this transform, shifted right by 0.0745, and
		// clamped. A centred root gives transform.x + 0.0745.
		float tStagePosition_x = ((bodyDataS.root.x / TAGlobal.g_CameraResolutionWidth) * 1.2f - 0.6f + transform.position.x) + 0.0745398211f;
		tStagePosition_x = tStagePosition_x > (transform.position.x + 0.6f) ? (transform.position.x + 0.6f) : tStagePosition_x;
		tStagePosition_x = tStagePosition_x < (transform.position.x - 0.6f) ? (transform.position.x - 0.6f) : tStagePosition_x;
		
		// The marker's y tracks the right hand's own height, so only the horizontal motion
		// matters.
		float tStagePosition_y = ((bodyDataS.handR.y/ TAGlobal.g_CameraResolutionHeight) * -0.8f + 0.4f + transform.position.y);
		handTarget.position = Vector3.Lerp(handTarget.position,new Vector3(tStagePosition_x,tStagePosition_y,handTarget.position.z),0.3f);
	}
	
	void DrawLine()
	{
		lineRenderS.SetPosition(0,vHandR);
		// The line stops 0.06 to the right of the marker, which is the side the hand comes from.
		lineRenderS.SetPosition(1,handTarget.position + new Vector3(0.06f,0.0f,0.0f));
	}
	
	protected override void GetHandRPosition()
	{
		float tPosition_x = ((bodyDataS.handR.x/ TAGlobal.g_CameraResolutionWidth) * 1.2f - 0.6f) ;
		
		// The hand x cannot pass left of the marker. Once it reaches the marker it is held there.
		// The y is pinned to the marker, so a hit depends on x alone.
		tPosition_x = (tPosition_x + transform.position.x) < handTarget.position.x ? handTarget.position.x - transform.position.x : tPosition_x;
		
		vHandR = new Vector2(tPosition_x,handTarget.position.y);
	}
	
	void CheckRightHandPoint()
	{
		// Hits are ignored during the first 1.5 seconds.
		if(countDownTime <= 1.5f)
		{
			countDownTime += Time.deltaTime;
			return;
		}
		
		Vector2 vec1 = vHandR;
		Vector2 vec2 = handTarget.position;
		
		// waitToChange makes the hit fire only once. tk2dS needs at least three entries.
		if(Vector2.Distance(vec1,vec2) < 0.05f && !waitToChange)
		{
			waitToChange = true;

			tutorialS.PlaySoundsOneShot(tutorialS.circlrMove);

			tk2dS[1].spriteId = tk2dS[1].GetSpriteIdByName("tutorial_box_default");
			tk2dS[2].spriteId = tk2dS[2].GetSpriteIdByName("tutorial_box_choose");
			handTarget.renderer.enabled = false;
			lineRenderS.enabled = false;
		}
	}

	void WaitToChangeToNextState()
	{
		if(!waitToChange)
			return;


		// waitTime starts at 1.0, giving a one-second pause after the hit.
		waitTime -= Time.deltaTime;

		if(waitTime <= 0.0f)
			ChangeToNextState();
	}
}
