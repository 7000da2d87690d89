/*
 * Shows the tracked silhouette on this object's renderer. Once TAGlobal.hasReceiveSilhoute is set,
 * TASilhouette copies the shared pixel array of the TASilhouetteData singleton into its own
 * texture at most about ten times a second and makes it the material's main texture.
 * TASilhouetteData is created on the first getInstance call. It holds that array along with the
 * display mode and cutting-back flag, which the window service reads when it fills the array.
 */
using UnityEngine;

public class TASilhouette : MonoBehaviour
{
    private Texture2D texture;
    private bool hasChangeAlpha = false;

    private float timeCounter;
    private float lastTime;
    private TASilhouetteData silhouetteDataS;

    // Use this for initialization
    void Start()
    {
        silhouetteDataS = TASilhouetteData.getInstance();
        // Has the same pixel count as the silhouette array, which SetPixels32 needs.
        texture = new Texture2D(TAGlobal.g_SilhouetteWidth, TAGlobal.g_SilhouetteHeight);
    }

    // Update is called once per frame
    void Update()
    {
        // Uses real time, so the rate holds even when Time.timeScale is changed; the surplus
        // under 0.1 s carries over to keep the average, so a late start or a stall does not
        // lift the cap.
        timeCounter += Time.realtimeSinceStartup - lastTime;
        if (timeCounter > 0.1f)
        {
            timeCounter %= 0.1f;
            if (silhouetteDataS.silhouette != null && TAGlobal.hasReceiveSilhoute)
            {
                if (hasChangeAlpha == false)
                {
                    hasChangeAlpha = true;
                    // Runs once, on the first frame with data, and tints the material white at
                    // alpha 110.
                    this.renderer.material.color = new Color32(255, 255, 255, 110);
                }
                texture.SetPixels32(silhouetteDataS.silhouette);
                texture.Apply();
                this.renderer.material.mainTexture = texture;
            }
        }
        lastTime = Time.realtimeSinceStartup;
    }
}

public class TASilhouetteData
{
    public enum silhouetteType { TYPE_GRAY, TYPE_VIDEO };
    public silhouetteType curSilhouetteType = silhouetteType.TYPE_VIDEO;
	public bool isCuttingBack = false;
    public Color32[] silhouette;
    static private TASilhouetteData instance = null;
    private TASilhouetteData()
    {
        // Every entry gets the same colour here, so this fill only shows until the first frame is
        // converted into the array.
        silhouette = new Color32[TAGlobal.g_SilhouetteHeight * TAGlobal.g_SilhouetteWidth];
        for (int i = TAGlobal.g_SilhouetteHeight - 1; i >= 0; --i)
        {
            for (int j = TAGlobal.g_SilhouetteWidth - 1; j >= 0; --j)
            {
            	if (isCuttingBack)
                    silhouette[(TAGlobal.g_SilhouetteHeight - 1 - i) * TAGlobal.g_SilhouetteWidth + j] = new Color32(100, 6, 160, 0);
            	else
                    silhouette[(TAGlobal.g_SilhouetteHeight - 1 - i) * TAGlobal.g_SilhouetteWidth + j] = new Color32(100, 6, 160, 255);
            }
        }
    }

    public void setSilhouetteType(silhouetteType type)
    {
        curSilhouetteType = type;
    }


	public void setCutBackground(bool isCuttingBack)
	{
		this.isCuttingBack = isCuttingBack;
	}


    static public TASilhouetteData getInstance(bool isCuttingBack = false)
    {
        if (instance == null) instance = new TASilhouetteData();
        return instance;
    }
}
