/*
 * Moves the object every frame along a random direction, picked once at Start and optionally
 * pulled by gravity.
 */
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour {

	public float speed = 30;
	public Vector3 baseDir = Vector3.zero;
	public Vector3 axis = Vector3.forward;
	public bool gravity = false;
	private Vector3 dir;
	void Start () {
		// All three components are non-negative, so the unit vector lies in the positive octant.
		// Scaling by the default forward axis keeps only z.
		dir = new Vector3(Random.Range(0f,360.0f), Random.Range(0f,360.0f), Random.Range(0f,360.0f)).normalized;
		dir.Scale (axis);
		dir += baseDir;
	}

	void Update()
	{
		transform.Translate(dir * speed * Time.deltaTime);

		if(gravity)
			transform.Translate(Physics.gravity * Time.deltaTime);
	}
}
