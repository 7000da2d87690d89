/*
 * Static settings and flags shared across scenes: camera and silhouette sizes, scale factors,
 * tracker info bytes, and switches such as enableGetSilhouetteData, which TAAndroidService checks
 * before polling.
 */
using UnityEngine;

public class TAGlobal{
	// sdk log overlap and warning info
	public static int g_bodyDataRatio_X =  1;
	public static int g_bodyDataRatio_Y = 1;
	
	public static int g_CameraResolutionWidth = 320;
	public static int g_CameraResolutionHeight = 240;
	
	/// <summary>
	/// Silhouette buffers are indexed over width times height, which is 19200 entries at these
	/// sizes.
	/// </summary>
	public static int g_SilhouetteWidth = 160;
	public static int g_SilhouetteHeight = 120;
	
	public static float g_CameraRatio_X = 1.0f;
	public static float g_CameraRatio_Y = 1.0f ;

	public static byte trackerOverlapInfo;
	public static byte trackerWarningInfo;
	public static bool hasReceiveSilhoute = false;
	public static bool enableGetSilhouetteData = false;
	public static bool isLaunchFromZone = false;
	public static bool isChineseVersion = false;
	public static bool isMouseVersion = false;
}
