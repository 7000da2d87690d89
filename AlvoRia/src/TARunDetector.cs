/*
 * Sets speed to 20 while the right hand is more than 4 units from a lagging copy that closes 10%
 * of the gap each frame, and 0 otherwise. A 50-unit jump keeps speed at 20 for 23 frames.
 */
using UnityEngine;

public class TARunDetector : MonoBehaviour {

	private TABodyData bodyDataS;
	
	private Vector2 cacheHandRPos = new Vector2();

	public float speed;

	public float minSpeed = 0f;

	public float maxSpeed = 2;

	// Use this for initialization
	void Start () {
		bodyDataS = GameObject.FindWithTag ("Calrevia").GetComponent<TABodyData> ();
		
		cacheHandRPos.x = bodyDataS.handR.x;
		cacheHandRPos.y = bodyDataS.handR.y;
	}
	
	// Update is called once per frame
	void Update ()
	{
		cacheHandRPos = Vector2.Lerp (cacheHandRPos, bodyDataS.handR, 0.1f);
		
		float dis = Vector2.Distance (cacheHandRPos, bodyDataS.handR);

		if ( dis > 4f )
		{
			speed = 20;
		}
		else
		{
			speed = 0;
		}
	
	}
}
