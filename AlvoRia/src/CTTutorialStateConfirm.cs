/*
 * Tutorial step where the right hand must reach two markers placed beside the tracked body. Each
 * frame, Update moves the markers from bodyDataS, draws lines from vHandR to any marker still
 * shown, and tests for hits. The hand position itself comes from the GetHandRPosition override.
 * Reaching a marker hides it and its line and highlights one box in tk2dS. After both markers are
 * reached, WaitToChangeToNextState counts down one second and then calls ChangeToNextState.
 */
using UnityEngine;

public class CTTutorialStateConfirm : CTTutorialState {

	public Transform handTarget1;
	public Transform handTarget2;
	public LineRenderer lineRenderS1;
	public LineRenderer lineRenderS2;

	public tk2dSprite bottomTextSprite;
	public tk2dSprite[] tk2dS;
	
	/// <summary>
	/// Warm-up timer: hits are ignored until it passes 1.5 seconds.
	/// </summary>
	float countDownTime;
	bool waitToChange;
	float waitTime;

	/// <summary>
	/// Set by the first marker reached. Reaching the second one then sets waitToChange.
	/// </summary>
	bool movedToFirstTarget;

	protected override void Start()
	{
		base.Start();

		movedToFirstTarget = false;
		waitTime = 1.0f;
		waitToChange = false;

		string spriteName;

		if (!TAGlobal.isChineseVersion)
			spriteName = "tutorial_side_en";
		else
			spriteName = "tutorial_side_cn";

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
		// The body root x is mapped from camera pixels to ±0.6 around this transform, then shifted
		// by a fixed offset and clamped. For example, a root at half the width maps to 0, so x1 =
		// transform.x + 0.522.
		float tStagePosition_x1 = ((bodyDataS.root.x/ TAGlobal.g_CameraResolutionWidth) * 1.2f - 0.6f + transform.position.x) + 0.522077637f;
		tStagePosition_x1 = tStagePosition_x1 > (transform.position.x + 0.6f) ? (transform.position.x + 0.6f) : tStagePosition_x1;
		tStagePosition_x1 = tStagePosition_x1 < (transform.position.x - 0.6f) ? (transform.position.x - 0.6f) : tStagePosition_x1;

		float tStagePosition_x2 = ((bodyDataS.root.x/ TAGlobal.g_CameraResolutionWidth) * 1.2f - 0.6f + transform.position.x) + 0.141269112f;
		tStagePosition_x2 = tStagePosition_x2 > (transform.position.x + 0.6f) ? (transform.position.x + 0.6f) : tStagePosition_x2;
		tStagePosition_x2 = tStagePosition_x2 < (transform.position.x - 0.6f) ? (transform.position.x - 0.6f) : tStagePosition_x2;
	

		// Image y grows downward, so y = 0 maps to +0.4 and the full height maps to -0.4, clamped
		// to that band.
		float tStagePosition_y = ((bodyDataS.shoulderR.y / TAGlobal.g_CameraResolutionHeight) * -0.8f + 0.4f + transform.position.y);
		tStagePosition_y = tStagePosition_y > (transform.position.y + 0.4f) ? (transform.position.y + 0.4f) : tStagePosition_y;
		tStagePosition_y = tStagePosition_y < (transform.position.y - 0.4f) ? (transform.position.y - 0.4f) : tStagePosition_y;

		// Moving 20% of the way each frame smooths out tracking jitter.
		handTarget1.position = Vector3.Lerp(handTarget1.position,new Vector3(tStagePosition_x1,tStagePosition_y,handTarget1.position.z),0.2f);
		handTarget2.position = Vector3.Lerp(handTarget2.position,new Vector3(tStagePosition_x2,tStagePosition_y,handTarget2.position.z),0.2f);
	}

	void DrawLine()
	{
		// A line is disabled once its marker is reached, so only pending markers stay linked to
		// the hand.
		if(lineRenderS1.enabled)
		{
			lineRenderS1.SetPosition(0,vHandR);
			lineRenderS1.SetPosition(1,handTarget1.position + new Vector3(-0.06f,0.0f,0.0f));
		}

		if (lineRenderS2.enabled) 
		{
			lineRenderS2.SetPosition(0,vHandR);
			lineRenderS2.SetPosition(1,handTarget2.position + new Vector3(0.08f,0.0f,0.0f));
		}
	}

	protected override void GetHandRPosition()
	{
		float tPosition_x = ((bodyDataS.handR.x/ TAGlobal.g_CameraResolutionWidth) * 1.2f - 0.6f);

		// The hand x is clamped in world terms to lie between handTarget2 and handTarget1, then
		// stored back as an offset from this transform. The y is pinned to handTarget1, so only x
		// decides a hit.
		tPosition_x = (tPosition_x + transform.position.x) > handTarget1.position.x ? handTarget1.position.x - transform.position.x : tPosition_x;
		tPosition_x = (tPosition_x + transform.position.x) < handTarget2.position.x ? handTarget2.position.x - transform.position.x : tPosition_x;

		vHandR = new Vector2(tPosition_x,handTarget1.position.y);
	}

	void CheckRightHandPoint()
	{

		// For the first 1.5 seconds, time is only accumulated and no hit can register.
		if(countDownTime <= 1.5f)
		{
			countDownTime += Time.deltaTime;
			return;
		}
		
		Vector2 vec1 = vHandR;
		Vector2 vec2 = handTarget1.position;
		Vector2 vec3 = handTarget2.position;


		// Checking renderer.enabled makes each marker count only once. tk2dS needs at least three
		// entries.
		if(Vector2.Distance(vec1,vec2) < 0.05f && handTarget1.renderer.enabled)
		{
			tutorialS.PlaySoundsOneShot(tutorialS.circlrMove);
			handTarget1.renderer.enabled = false;
			lineRenderS1.enabled = false;

			tk2dS[2].spriteId = tk2dS[2].GetSpriteIdByName("tutorial_box_default");
			tk2dS[1].spriteId = tk2dS[1].GetSpriteIdByName("tutorial_box_default");
			tk2dS[0].spriteId = tk2dS[0].GetSpriteIdByName("tutorial_box_choose");

			if(!movedToFirstTarget)
			{
				movedToFirstTarget = true;
			}
			else
			{
				if(!waitToChange)
				{
					waitToChange = true;
				}
			}
		}

		// Both markers can be hit in the same frame. The first hit sets movedToFirstTarget and
		// this one then sets waitToChange.
		if(Vector2.Distance(vec1,vec3) < 0.05f && handTarget2.renderer.enabled)
		{
			tutorialS.PlaySoundsOneShot(tutorialS.circlrMove);
			handTarget2.renderer.enabled = false;
			lineRenderS2.enabled = false;

			tk2dS[0].spriteId = tk2dS[0].GetSpriteIdByName("tutorial_box_default");
			tk2dS[1].spriteId = tk2dS[1].GetSpriteIdByName("tutorial_box_default");
			tk2dS[2].spriteId = tk2dS[2].GetSpriteIdByName("tutorial_box_choose");

			if(!movedToFirstTarget)
			{
				movedToFirstTarget = true;
			}
			else
			{
				if(!waitToChange)
				{
					waitToChange = true;
				}
			}
		}
	}

	void WaitToChangeToNextState()
	{
		if(!waitToChange)
			return;

		// waitTime starts at 1.0, so the switch comes about one second after the second hit.
		waitTime -= Time.deltaTime;

		if(waitTime <= 0.0f)
			ChangeToNextState();
	}

}
