/*
 * Each frame, classifies the tracked player into one zone, checked in priority order: lost
 * tracking, too close with hands raised, too far, then left, right or middle of the camera image.
 */
using UnityEngine;
public class TAPositionDetector : MonoBehaviour
{
    TASmoothBodyData smoothBodyDataS;
    TABodyData bodyDataS;
    public PlayerArea playerArea;
    public enum PlayerArea
    {
        Area_Left,
        Area_right,
        Area_Close,
        Area_Far,
        Area_Middle,
        Area_OutSide
    }

    void Start ()
    {
        // Both data sources come from the single object tagged "Calrevia".
        smoothBodyDataS = GameObject.FindWithTag("Calrevia").GetComponent<TASmoothBodyData>();
        bodyDataS = GameObject.FindWithTag("Calrevia").GetComponent<TABodyData>();
    }

    void Update()
    {
        // Smoothed shoulder span is used as a distance cue; a narrow span means far away.
        float disx = smoothBodyDataS.smoothShoulderL.x - smoothBodyDataS.smoothShoulderR.x;
        disx = Mathf.Abs(disx);
        if (Calrevia.loseTracker)
        {
            playerArea = PlayerArea.Area_OutSide;
            return;
        }
        else if ( Calrevia.positionTooClose && bodyDataS.handR.y > bodyDataS.shoulderR.y && bodyDataS.handL.y > bodyDataS.shoulderL.y)
        {
            playerArea = PlayerArea.Area_Close;
            return;
        }
        else if (disx < TAGlobal.g_CameraResolutionWidth * 0.15f)
        {
            playerArea = PlayerArea.Area_Far;
            return;
        }

        // A ±60 dead band around the centre. At width 640, left is below 260 and right is above
        // 380.
        if (smoothBodyDataS.smoothRoot.x < TAGlobal.g_CameraResolutionWidth/2-60)
        {
            playerArea = PlayerArea.Area_Left;
            return;
        }
        else if (smoothBodyDataS.smoothRoot.x > TAGlobal.g_CameraResolutionWidth/2+60)
        {
            playerArea = PlayerArea.Area_right;
            return;
        }
        playerArea = PlayerArea.Area_Middle;
    }
}
