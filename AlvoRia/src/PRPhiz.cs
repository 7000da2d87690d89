/*
 * Scales an object up, shrinks it after two seconds, destroys it at three, and keeps it facing the
 * main camera.
 */
using UnityEngine;

public class PRPhiz : MonoBehaviour {
	
	Transform camTrans;
	void Start () {
        camTrans = Camera.main.transform;
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "delay", 0, "time", 1));
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "delay", 2, "time", 1));
        Destroy(gameObject, 3f);
	}
	
	void Update () {
        transform.LookAt(camTrans);
	}
}
