/*
 * On start, drops each flower onto whatever lies below a random point: x in one of two bands from
 * PosXClamp, z up to 5 units behind this object.
 */
using UnityEngine;

public class PRFlowerParent : MonoBehaviour {

	public Transform[] flowerTrans;
	public float[] PosXClamp = new float[]{-3.7f, -1, 1.5f, 4};
	RaycastHit hit;
	// Use this for initialization
	void Start () {
		//-3.7 ~ -1     1.5 ~ 4
		int k;
		foreach(Transform t in flowerTrans){
			// Range(0, 2) yields 0 or 1, and the shift turns it into 0 or 2, picking the band -3.7
			// to -1 or 1.5 to 4; a flower stays where it was if the 10-unit ray hits nothing.
			k = UnityEngine.Random.Range(0, 2);
			k <<= 1;
			if(Physics.Raycast(new Vector3(UnityEngine.Random.Range(PosXClamp[k], PosXClamp[k + 1]), 
										   transform.position.y + 2, UnityEngine.Random.Range(transform.position.z, transform.position.z - 5))
				, Vector3.down, out hit, 10)){
				t.position = hit.point;
			}
		}
	}
}
