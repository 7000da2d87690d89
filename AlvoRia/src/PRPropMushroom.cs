/*
 * Mushroom pickup that, when nothing is under it, lifts itself by an amount set by the nearest
 * road found 1.9 units behind or ahead, and drops its shadow; touching the player passes it to
 * PRPlayer.HandMushroom.
 */
using UnityEngine;

public class PRPropMushroom : PRProp {
	public GameObject shadow;
	public LayerMask layerMask;
	protected override void Start () {
		//脚下没东西
		if(!Physics.Raycast(transform.position, Vector3.down,10))
		{
			//前方有路
			RaycastHit hit;
			if( Physics.Raycast(transform.position+Vector3.back*1.9f,Vector3.down , out hit, 10,layerMask.value))
			{
				// The lift scales with the z distance to the hit road; a road 1.9 away gives 0.5 ×
				// 0.9 / 1.9 ≈ 0.24.
				transform.Translate(0,0.5f*(Mathf.Abs(transform.position.z - hit.transform.position.z)-1)/1.9f,0);
			} 
			//后方有路
			else if( Physics.Raycast(transform.position+Vector3.forward*1.9f,Vector3.down ,out hit, 10,layerMask.value) ){
				transform.Translate(0,0.5f*(Mathf.Abs(hit.transform.position.z - transform.position.z)-1)/1.9f,0);
			}else{
				transform.Translate(0,0.5f,0);
			}
			Destroy(shadow);
		}
	}

	protected override void Update () {
		base.Update();
	}

	void OnTriggerEnter(Collider other) {
		if (!CanHit) {
			return;
		}
		
		if (other.tag == "Player") 
		{
			//如果该道具正掉落，先将掉落停止
			waitToDestroy = false;
			
			playerS = other.GetComponent<PRPlayer>();
			playerS.HandMushroom(gameObject);
			this.DisableHit ();
			Destroy(shadow);
		}
	}
}
