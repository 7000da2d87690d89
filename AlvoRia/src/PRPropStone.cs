/*
 * Stone prop that rolls toward negative z at 3 units per second in its own axes, drifts sideways
 * at a random ±1.5, spins, and turns back at x of 1 or -1.
 */
using UnityEngine;

public class PRPropStone : PRProp {

	public Transform graphicTrans;
	private float stoneMoveX = 1.5f;

	protected override void Start () {
		base.Start ();
		transform.Translate (0, 0.4924423f, 0);
		stoneMoveX = stoneMoveX * (Random.Range (0, 2) * 2 - 1);
	}

	protected override void Update () {
		base.Update ();
		graphicTrans.Rotate (-300 * Time.smoothDeltaTime, 0, -Mathf.Sign (stoneMoveX) * 50.0f * Time.smoothDeltaTime);
		transform.Translate (stoneMoveX * Time.smoothDeltaTime, 0f, -3.0f * Time.smoothDeltaTime);
		if (transform.position.x >= 1.0f) {
			stoneMoveX = -Mathf.Abs (stoneMoveX);
		} else if (transform.position.x <= -1.0f) {
			stoneMoveX = Mathf.Abs (stoneMoveX);
		}
	}
}
