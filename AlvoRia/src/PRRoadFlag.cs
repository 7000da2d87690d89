/*
 * Marker component holding a typeFlag, which defaults to -1, and a test string.
 */
using UnityEngine;

public class PRRoadFlag : MonoBehaviour {

	public string test;
	public int typeFlag = -1;


}
