/*
 * Publishes a per-frame delta in a static field, measured with Time.realtimeSinceStartup, so it
 * keeps advancing when time scale is zero. Reset makes the next delta measure from the moment of
 * the reset.
 */
using UnityEngine;

public class CTTimeCount : MonoBehaviour {
    public static float deltaTime;

    private float countDownTime;
    private float lastTimeForCountDown;

	// Use this for initialization
	void Start () {
        Reset();
	}

    public void Reset() {
        deltaTime = 0;
        countDownTime = 0;
        lastTimeForCountDown = Time.realtimeSinceStartup;
    }
	
	// Update is called once per frame
	void Update () {
        // Time since the previous Update, or since Reset if that came later.
        countDownTime = Time.realtimeSinceStartup - lastTimeForCountDown;
        lastTimeForCountDown = Time.realtimeSinceStartup;
        deltaTime = countDownTime;
	}
}
