/*
 * Wood prop whose Start and Update only run the PRProp behaviour.
 */
using UnityEngine;

public class PRPropWood : PRProp {
	protected override void Start () {
		base.Start ();
	}

	protected override void Update () {
		base.Update ();
	}
}
