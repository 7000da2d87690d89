using UnityEngine;

public class PRBackground : MonoBehaviour {
	
	public float disToCam;
	
	// Update is called once per frame
	void Update () {
		// Holds a fixed z offset from the camera's followed position. x and y are left as they
		// are.
		transform.position = new Vector3(transform.position.x, transform.position.y, PRCamera.curCamPosZ + disToCam);
	}
}
