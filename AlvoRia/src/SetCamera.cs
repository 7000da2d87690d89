using UnityEngine;

public class SetCamera : MonoBehaviour {

	public Camera[] cam;
	// Use this for initialization
	void Start () 
	{
		// An empty list forces 16:9 on every camera enabled at Start. Cameras created later keep
		// their own aspect.
		if(cam.Length == 0)
		{
			Camera[] cameras = Camera.allCameras;
			for(int i =0;i< cameras.Length;i++)
			{
				cameras[i].aspect = (16f/9f);
			}
		}
		else
		{
			for(int i =0;i< cam.Length;i++)
			{
				cam[i].aspect = (16f/9f);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
