/*
 * Star that swings one unit left and back each second and is destroyed after five seconds.
 */
using UnityEngine;

public class Star : MonoBehaviour {

	void Start () {
		iTween.MoveTo(gameObject,iTween.Hash("x",transform.position.x-1,"time",1.0f,"looptype","pingpong","easetype",iTween.EaseType.easeInBack));
		Invoke ("Die", 5.0f);
	}

	void Die()
	{
		GameObject.Destroy(gameObject);
	}
}
