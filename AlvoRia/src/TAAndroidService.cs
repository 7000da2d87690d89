/*
 * About every 0.07 s of real time, it pulls a silhouette byte array from Android, as long as
 * TAGlobal allows it and the tracked root x is positive. It paints the array into the shared
 * TASilhouetteData pixels in two colours. It then sets Calrevia.positionTooClose from how many
 * nonzero bytes lie in the top rows. On destroy it asks Android to exit the game.
 */
using UnityEngine;

public class TAAndroidService : MonoBehaviour {
	
	private float timeCounter;
	private float lastTime;
	private TASilhouetteData silhouetteDataS;
	
	private TABodyData bodyDataS;
	// Use this for initialization
	void Start () {
		silhouetteDataS = TASilhouetteData.getInstance(false);
		bodyDataS = GetComponent<TABodyData>();
	}
	
	// Update is called once per frame
	void Update () {
		timeCounter += Time.realtimeSinceStartup - lastTime;
		if(timeCounter >= 0.07f){
			// Subtracting rather than zeroing keeps the leftover time, so a 0.09 s gap leaves 0.02
			// s toward the next poll.
			timeCounter -= 0.07f;
			
			if(TAGlobal.enableGetSilhouetteData){
				if(bodyDataS.root.x >0){
					testGetArray();

				}
			}
		}


		lastTime = Time.realtimeSinceStartup;
	}
	
	public void testGetArray(){
		byte[] data = TAAndroidInterface.getSilhouetteData();
		
		if(data != null){
			TAGlobal.hasReceiveSilhoute = true;
			int numPixelWidth = data.Length;
			// Pixels are repainted only when the first byte is zero, while the too-close check
			// below runs for any non-null array.
			if(data[0] == 0){
				for(int i=0;i<numPixelWidth;i++){
					if(data[i] == 0){
						silhouetteDataS.silhouette[i].r = 47;
						silhouetteDataS.silhouette[i].g = 2;
						silhouetteDataS.silhouette[i].b = 67;
						silhouetteDataS.silhouette[i].a = 255;
						
					}else{
						silhouetteDataS.silhouette[i].r = 157;
						silhouetteDataS.silhouette[i].g = 122;
						silhouetteDataS.silhouette[i].b = 178;
						silhouetteDataS.silhouette[i].a = 255;						
					}
				}
			}
			checkTooClose(data);
		}
	}
	
	private void checkTooClose(byte[] data){
		int numOne = 0;
		int max = TAGlobal.g_SilhouetteWidth * TAGlobal.g_SilhouetteHeight - 1;
		// Scans the last three rows, the top of the picture: with 160x120 that is indexes 18720 to
		// 19199, which is 480 pixels.
		int min = TAGlobal.g_SilhouetteWidth * TAGlobal.g_SilhouetteHeight - 3*TAGlobal.g_SilhouetteWidth;
		for(int i = max;i>= min;i--){
			if(data[i] != 0){
				numOne++;
			}
		}
		// More than 15 nonzero bytes there sets the flag, and 15 or fewer clears it, so it is
		// refreshed on every poll.
		if(numOne >  15){
			Calrevia.positionTooClose = true;
		}else{
			Calrevia.positionTooClose = false;
		}
	}
	
	public void stopJavaService(){
		TAAndroidInterface.callAndroid("exitGame");
	}
	
	void OnDestroy(){
		Debug.Log("Destroy stopJavaService");
		stopJavaService();
	}
}
