/*
 * Shows the camera silhouette as a GUI texture with a frame image around it. Start creates a
 * texture at the global silhouette size and gets the shared silhouette data. Update copies the
 * latest pixels into it about every 0.1 seconds, once a silhouette has been received. drawVideo is
 * called from another component's GUI pass and paints the texture at videoPos, with the frame 8
 * units up and to the left.
 */
using UnityEngine;


public class TACameraVideo : MonoBehaviour {


    public int baseW = 1280;
    public int baseH = 720;
    public Vector2 videoSize = new Vector2(TAGlobal.g_SilhouetteWidth * 1f, TAGlobal.g_SilhouetteHeight * 1f);
    internal Vector3 baseScale;
    private Texture2D texture = null;

    private float timeCounter = 0;
    public Vector2 videoPos;
    private TASilhouetteData silhouetteDataS = null;
    public Texture2D frame = null;

	// Use this for initialization
	void Awake () {
        baseScale = new Vector3(Screen.width * 1f / baseW, Screen.height * 1f / baseH, 1.0f);
	}

	// Use this for initialization
	void Start () {
        texture = new Texture2D(TAGlobal.g_SilhouetteWidth, TAGlobal.g_SilhouetteHeight);
        silhouetteDataS = TASilhouetteData.getInstance(false);
    }


    public void drawVideo()
    {
        GUI.DrawTexture(new Rect(videoPos.x, videoPos.y, videoSize.x, videoSize.y), texture);
        GUI.DrawTexture(new Rect(videoPos.x - 8, videoPos.y - 8, frame.width, frame.height), frame);

    }

    void OnGUI()
    {
        
    }


	// Update is called once per frame
	void Update () {
        timeCounter += Time.deltaTime;
        if (timeCounter > 0.1f)
        {
            // Subtracting instead of resetting keeps the leftover time, e.g. 0.13 s becomes 0.03
            // s, so the refresh rate does not drift.
            timeCounter -= 0.1f;
            if (silhouetteDataS.silhouette != null && TAGlobal.hasReceiveSilhoute)
            {
                texture.SetPixels32(silhouetteDataS.silhouette);
                texture.Apply();
                
            }
            
        }

	}
    
}
