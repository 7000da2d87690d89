/*
 * Static bridge from Unity to the current Android activity. Each method looks up
 * UnityPlayer.currentActivity on first use, keeps it in one shared static field, and then calls a
 * Java method on it by name. A call passes at most one int and reads back bytes, an int, a byte, a
 * bool or nothing. getIsLaunchFromZone also copies its answer into TAGlobal.isLaunchFromZone.
 */
using UnityEngine;

public class TAAndroidInterface{
	
	/// <summary>
	/// Filled lazily by whichever method runs first and reused by all of them afterwards; it stays
	/// null until then.
	/// </summary>
	private static AndroidJavaObject androidJavaObject;

	public static byte[] getSilhouetteData(){

		
		if(androidJavaObject == null){
			AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			androidJavaObject = ajc.GetStatic<AndroidJavaObject>("currentActivity");
		}
		
		return androidJavaObject.Call<byte[]>("getIndicatorData");
	}
	
	
	public static int callAndroidReturnInt(string functionName){
		if(androidJavaObject == null){
			AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			androidJavaObject = ajc.GetStatic<AndroidJavaObject>("currentActivity");
		}
		
		return androidJavaObject.Call<int>(functionName);
	}
	
	// ZonePage
	public static bool getIsLaunchFromZone(){
		if(androidJavaObject == null){
			AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			androidJavaObject = ajc.GetStatic<AndroidJavaObject>("currentActivity");
		}
		
		byte isLaunchFromZone = androidJavaObject.Call<byte>("getIsLaunchFromZone");
		// Any nonzero byte counts as true; the global keeps the answer for code that reads it
		// without calling back into Java.
		TAGlobal.isLaunchFromZone = isLaunchFromZone != 0;
		return isLaunchFromZone != 0;
	}
	
	public static void callAndroid(string functionName){
		if(androidJavaObject == null){
			AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			androidJavaObject = ajc.GetStatic<AndroidJavaObject>("currentActivity");
		}
		
		androidJavaObject.Call(functionName);
	}
	
	public static void callAndroid(string functionName, int param){
		if(androidJavaObject == null){
			AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			androidJavaObject = ajc.GetStatic<AndroidJavaObject>("currentActivity");
		}
		
		androidJavaObject.Call (functionName, param);
	}

	public static bool callAndroidBool(string functionName){
		if(androidJavaObject == null){
			AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			androidJavaObject = ajc.GetStatic<AndroidJavaObject>("currentActivity");
		}

		return androidJavaObject.Call<bool>(functionName);

	}
}
