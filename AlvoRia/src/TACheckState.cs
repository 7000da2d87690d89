/*
 * Base for the rows of a status-check screen. Each row holds an icon, a message and a subtitle and
 * draws them itself in OnGUI, scaled from a baseW by baseH layout to the real screen size.
 * Subclasses pick the correct or wrong icon in changeToActive and changeToDisactive, while
 * changeToNormal and changeToDisable set the other two icons.
 */
using UnityEngine;

public class TACheckState : MonoBehaviour 
{

    internal Vector3 baseScale;
    public int baseW = 1280;
    public int baseH = 720;
    public Texture2D iconNormal;
    public Texture2D iconCorrect;
    public Texture2D iconWrong;
    public Texture2D iconDisable;

    public Vector2 labelPos;
    public Vector2 iconPos;

    public string warningMessage;
    private GUIStyle labelStyle;
    protected Texture2D curIcon;
    public string subtitle;
    public Vector3 subTitlePos;

    void Awake()
    {
        baseScale = new Vector3(Screen.width * 1f / baseW, Screen.height * 1f / baseH, 1.0f);
    }
    // Use this for initialization
    void Start () {
        // Needs a GameObject named Setting that has a TASetting component; every row shares that
        // component's label style.
        labelStyle = GameObject.Find("Setting").GetComponent<TASetting>().stateLabelStyle;
        

    }


    void OnGUI()
    {
         GUI.depth = -10;
         // Negative depth draws these rows above GUI with higher depth. The 15-unit translation is
         // applied after scaling, so every row moves 15 screen pixels down regardless of
         // resolution.
         GUI.matrix = Matrix4x4.TRS(Vector3.up * 15, Quaternion.identity, baseScale);

         GUI.DrawTexture(new Rect(iconPos.x, iconPos.y, iconNormal.width, iconNormal.height), curIcon);
         GUI.Label(new Rect(labelPos.x, labelPos.y, 150, 50), warningMessage, labelStyle);
        GUI.Label(new Rect(subTitlePos.x, subTitlePos.y, 150, 50), subtitle, labelStyle);
	}

    public virtual void changeToActive(string warningMessage)
    {
        
    }

    public virtual void changeToDisactive(string warningMessage)
    {
        
    }

    public virtual void changeToDisable()
    {
        curIcon = iconDisable;
    }


    public void changeToNormal()
    {
        curIcon = iconNormal;
    }
	// Update is called once per frame
	void Update () {
	
	}
}
