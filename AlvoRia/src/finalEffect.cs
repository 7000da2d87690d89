using UnityEngine;

/// <summary>
/// Turns on the Effects objects one by one, one every gapTime seconds, and stops after the last.
/// </summary>
public class finalEffect : MonoBehaviour {


	public float gapTime;
	private float delTime = 0.0f;

	public GameObject[] Effects;
	private int index = 0;

	// Update is called once per frame
	void Update () {
		delTime += Time.smoothDeltaTime;

		if(delTime > gapTime){
			delTime = 0.0f;
			if(index < Effects.Length){
				Effects[index].SetActive(true);
				index++;
			}
		}
	}
}
