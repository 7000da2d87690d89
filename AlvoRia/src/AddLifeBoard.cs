/*
 * Plays the add-life sound, slides the object from startLocalPos to endLocalPos and back with
 * iTween, turns on its particle objects when it arrives, and destroys itself after the return.
 */
using UnityEngine;

public class AddLifeBoard : MonoBehaviour {

	public Vector3 startLocalPos;
	public Vector3 endLocalPos;

	public GameObject[] particles;
	PRSoundManager soundMg;
	// Use this for initialization
	void Start () {
		soundMg = (PRSoundManager)FindObjectOfType(typeof(PRSoundManager));
		soundMg.PlayEffectOneShot(soundMg.audio, soundMg.addLife);	
		transform.localPosition = startLocalPos;
		iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "position", endLocalPos, "time", 0.8F, "oncomplete","ActiveParticles"));
		// The 1.5 s delay starts the return 0.7 s after the 0.8 s outward move ends, so the board
		// rests at endLocalPos in between.
		iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "position", startLocalPos, "delay", 1.5F, "time", 0.8F, "oncomplete","Die"));
	}
	
	void ActiveParticles(){
		foreach(GameObject go in particles){
			go.SetActive(true);
		}
	}
	
	void Die(){
		Destroy(gameObject);
	}
}
