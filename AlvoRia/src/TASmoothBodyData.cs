/*
 * Each frame, eases a smoothed copy of every joint position toward the raw positions read from
 * TABodyData.
 */
using UnityEngine;

public class TASmoothBodyData : MonoBehaviour
{
	TABodyData  bodydataS;
	/// <summary>
	/// Smoothed values start at zero, so they glide in from the origin when tracking starts.
	/// </summary>
	public Vector2 smoothHandR = new Vector2();
	public Vector2 smoothShoulderR = new Vector2();
	public Vector2 smoothShoulderL = new Vector2();
	public Vector2 smoothHandL = new Vector2();
	public Vector2 smoothFace = new Vector2();
	public Vector2 smoothRoot = new Vector2();
	public Vector2 smoothNeck = new Vector2();
	/// <summary>
	/// Each frame, a smoothed point moves 10% of its remaining gap. A jump from 0 to 100 reads 10,
	/// then 19. Because the factor is applied per frame, the smoothing speed depends on frame rate.
	/// </summary>
	float smooth = 0.1f;
	// Use this for initialization
	void Start () {
		bodydataS= GameObject.FindWithTag("Calrevia").GetComponent<TABodyData> ();
	}

	// Update is called once per frame
	void Update () {
		updatePos ();
	}

	public void updatePos()
	{
		smoothHandR = Vector2.Lerp (smoothHandR, bodydataS.handR,smooth);
		smoothHandL=Vector2.Lerp(smoothHandL, bodydataS.handL,smooth);
		smoothShoulderL = Vector2.Lerp(smoothShoulderL, bodydataS.shoulderL,smooth);
		smoothShoulderR = Vector2.Lerp(smoothShoulderR, bodydataS.shoulderR,smooth);
		smoothFace = Vector2.Lerp(smoothFace, bodydataS.face,smooth);
		smoothRoot = Vector2.Lerp(smoothRoot, bodydataS.root,smooth);
		smoothNeck= Vector2.Lerp(smoothNeck, bodydataS.neck,smooth);
	}
}
