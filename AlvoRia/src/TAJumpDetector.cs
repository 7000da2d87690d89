/*
 * Raises isJump for one frame when the y values of the face, both shoulders and the hip all fell
 * by more than 5 since the previous Update. In the editor, releasing Space raises it too. The flag
 * is cleared at the start of every Update, so readers see it only in the frame it is set.
 */
using UnityEngine;
using AlvoRia;

public class TAJumpDetector : MonoBehaviour {

	private float threshold = 5f;

	private float lastFaceY;
	private float lastShoulderLY;
	private float lastShoulderRY;
	private float lastRootY;

	public bool isJump;

	private IBodyData lBodyData;

	// Use this for initialization
	void Start ()
	{
		lBodyData = BodyDataManager.GetInstance ().lBodyData;
	}

	private int GetNodeState (float distance)
	{
		if ( distance > threshold )
		{
			return 1;
		}

		return 0;
	}

	// Update is called once per frame
	void Update ()
	{
		isJump = false;

		float disFace = lastFaceY - lBodyData.face.y;
		
		float disShoulderL = lastShoulderLY - lBodyData.shoulderL.y;
		
		float disShoulderR = lastShoulderRY - lBodyData.shoulderR.y;
		
		float disRoot = lastRootY - lBodyData.hip.y;

		int currentState = GetNodeState (disFace);
		
		currentState += GetNodeState (disShoulderL);
		
		currentState += GetNodeState (disShoulderR);
		
		currentState += GetNodeState (disRoot);

        if (Application.isEditor && Input.GetKeyUp(KeyCode.Space))
        {
            isJump = true;
        }

		// Each node adds at most 1, so a total of 4 means all four moved together.
		if ( currentState >= 4 )
		{
			isJump = true;
		}

		lastFaceY = lBodyData.face.y;

		lastShoulderLY = lBodyData.shoulderL.y;

		lastShoulderRY = lBodyData.shoulderR.y;

		lastRootY = lBodyData.hip.y;
	}
}
