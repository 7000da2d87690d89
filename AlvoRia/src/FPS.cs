/*
 * Counts frames in half-second real-time windows and shows the last window's rate as a label with
 * two decimals.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
	private float updateInterval = 0.5f;
	
	private double lastInterval;
	private float frames = 0;
	public double fps;

	private float hSliderValue;


	public GUIStyle textStyle;
	void Start()
	{
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}
	
	void OnGUI()
	{

		GUI.Label(new Rect(200,80,100,20),fps.ToString("f2"),textStyle);
	}
	
	void Update()
	{
		++frames;
		double timeNow = Time.realtimeSinceStartup;
		if (timeNow > lastInterval + updateInterval)
		{
			// For example, 31 frames over 0.52 s gives about 59.6.
			fps = frames / (timeNow - lastInterval);
			frames = 0;
			lastInterval = timeNow;
		}
	}


	
}
