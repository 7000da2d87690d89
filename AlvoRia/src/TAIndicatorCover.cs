/*
 * Draws a watermark and a border texture in a fixed 854x480 layout, scaled to the actual screen
 * through baseScale, which Start computes.
 */
using UnityEngine;

public class TAIndicatorCover : MonoBehaviour {
    private Texture2D texture;

    internal Vector3 baseScale;
    internal int baseW = 854;
    internal int baseH = 480;

    public Texture2D border;
    public Texture2D waterMark;

    public Vector2 borderPos = new Vector2 ( 694, 0 );
    public Vector2 borderSize = new Vector2( 160,120 );

    public Vector2 waterPos = new Vector2(694, 150);
    public Vector2 waterSize = new Vector2(173,29);


	// Use this for initialization
	void Start () {
        baseScale = new Vector3((float)Screen.width / (float)baseW,
                               (float)Screen.height / (float)baseH, 1);
	}

    void OnGUI()
    {
        GUI.depth = -202;
        // Scales positions and sizes alike, so the default border at x 694, 160 wide, ends at 854,
        // the layout's right edge.
        GUI.matrix = Matrix4x4.Scale(baseScale);

        GUI.DrawTexture(new Rect(waterPos.x, waterPos.y, waterSize.x, waterSize.y), waterMark);
        GUI.DrawTexture(new Rect(borderPos.x, borderPos.y, borderSize.x, borderSize.y), border);
	}
	
	// Update is called once per frame
    void Update()
    {
	}
}
