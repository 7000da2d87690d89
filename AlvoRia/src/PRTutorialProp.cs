/*
 * Tutorial prop that, on first player contact, advances the player's auto-motion and hands over a
 * mushroom or bamboo.
 */
using UnityEngine;

public class PRTutorialProp : PRProp {

	/// <summary>
	/// Empty override, so the PRProp Start is not run for tutorial props.
	/// </summary>
	protected override void Start () {
		
	}
	
	void OnTriggerEnter(Collider other) {
		if (!CanHit) {
			return;
		}
		
		if (other.tag == "Player") 
		{
			//如果该道具正掉落，先将掉落停止
			waitToDestroy = false;
			
			// Set before the switch, so any prop kind, even one not handled below, is taken only
			// once.
			CanHit = false;
			
			playerS = other.GetComponent<PRPlayer>();
			switch (propKind)
			{
			case PropKind.mushroom:
				other.GetComponent<PRPlayer>().NextAutoMotionState(true);
				playerS.HandMushroom(gameObject);
				this.DisableHit ();
				break;
			case PropKind.bamboo:
				other.GetComponent<PRPlayer>().NextAutoMotionState(false);
				playerS.HandBamboo(gameObject, false);
				this.DisableHit ();
				Destroy(this.gameObject);
				break;
			}
		}
	}
}
