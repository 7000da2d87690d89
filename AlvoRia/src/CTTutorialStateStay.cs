/*
 * Tutorial pause that calls ChangeToNextState once two seconds have passed since Start.
 */
using UnityEngine;

public class CTTutorialStateStay : CTTutorialState {

	float countDownTime;
	protected override void Start()
	{
		base.Start();
		countDownTime = 0.0f;
	}	

	protected override void Update ()
	{
		base.Update ();
		countDownTime += Time.deltaTime;
		if(countDownTime >= 2.0f)
			ChangeToNextState();
	}
}
