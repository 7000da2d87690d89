/*
 * Draws a stick figure of tracked body joints onto a copy of a background texture and shows it in
 * the GUI. Start works out how the 320 by 240 joint space maps into drawRect and registers with
 * BodyDataManager. Detect stores the latest IBodyData. Each OnGUI call clones origTexture,
 * rasterises the bones and joint dots onto the clone with Raster, uploads it and draws it at (x,
 * y). Nothing is drawn until origTexture and a first body sample are both present.
 */
using System;
using UnityEngine;
using AlvoRia;

public class Indicator : MonoBehaviour,IActivable, IBodyDataDetector {

	public Color lineColor = Color.white;  
	public Color dotColor = Color.green;  
	public int dotRadius = 3;
	public int borderThickness = 5;
	public float x;
	public float y;
	public static int WIDTH = 320;
	public static int HEIGHT = 240;
	/// <summary>
	/// Region inside the texture that the skeleton is mapped into; on screen only its width and
	/// height are used, while x and y place the image.
	/// </summary>
	public Rect drawRect = new Rect(0, 0, 160, 120);
	public Texture2D origTexture;  
	private Texture2D texture;  
	  
	/// <summary>
	/// Pixel origin and per-unit scale, set once by Init; later edits to drawRect, borderThickness,
	/// WIDTH or HEIGHT take effect only if Init runs again.
	/// </summary>
	private float _ox = 0;
	private float _oy = 0;
	private float _sx = 0;
	private float _sy = 0;
	private bool _actived = true;

	private IBodyData _bodyData = null;
	
	void Start () {
		Init ();
		BodyDataManager.GetInstance().AddDetector(this);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnGUI() {  
		if (origTexture == null || _bodyData == null) {
			return;
		}
		//复制原始图片
		if (texture) {
			// The previous clone is destroyed before a new one is made, so only one copy exists at
			// a time.
			UnityEngine.Object.Destroy(texture);
		}
		texture = (Texture2D)UnityEngine.Object.Instantiate(origTexture);
		Draw (_bodyData); 
		texture.Apply();
	    GUI.DrawTexture(new Rect(x, y, drawRect.width, drawRect.height), texture, ScaleMode.ScaleToFit, true);  
	}

	/// <summary>
	/// Only the reference to the newest sample is kept, and it is read at the next OnGUI.
	/// </summary>
	public void Detect(IBodyData bodyData) {
		_bodyData = bodyData;
	}
	
	public void Detect2(IBodyData bodyData) {}

	public bool actived {
		get { return _actived; }
		set { _actived = value; }
	}

	/// <summary>
	/// Draws the nine bone segments first, through both arms and up the spine from hip to face,
	/// then ten joint dots on top of the lines.
	/// </summary>
	public void Draw(IBodyData bodyData){
		Raster.aaLine (texture, TransformX (bodyData.handL.x), TransformY (bodyData.handL.y), TransformX (bodyData.elbowL.x), TransformY (bodyData.elbowL.y), lineColor);
		Raster.aaLine (texture, TransformX (bodyData.elbowL.x), TransformY (bodyData.elbowL.y), TransformX (bodyData.shoulderL.x), TransformY (bodyData.shoulderL.y), lineColor);
		
		Raster.aaLine (texture, TransformX (bodyData.shoulderL.x), TransformY (bodyData.shoulderL.y), TransformX (bodyData.upBody.x), TransformY (bodyData.upBody.y), lineColor);
		Raster.aaLine (texture, TransformX (bodyData.upBody.x), TransformY (bodyData.upBody.y), TransformX (bodyData.shoulderR.x), TransformY (bodyData.shoulderR.y), lineColor);
		
		Raster.aaLine (texture, TransformX (bodyData.shoulderR.x), TransformY (bodyData.shoulderR.y), TransformX (bodyData.elbowR.x), TransformY (bodyData.elbowR.y), lineColor);
		Raster.aaLine (texture, TransformX (bodyData.elbowR.x), TransformY (bodyData.elbowR.y), TransformX (bodyData.handR.x), TransformY (bodyData.handR.y), lineColor);
		
		Raster.aaLine (texture, TransformX (bodyData.hip.x), TransformY (bodyData.hip.y), TransformX (bodyData.upBody.x), TransformY (bodyData.upBody.y), lineColor);
		Raster.aaLine (texture, TransformX (bodyData.upBody.x), TransformY (bodyData.upBody.y), TransformX (bodyData.neck.x), TransformY (bodyData.neck.y), lineColor);
		Raster.aaLine (texture, TransformX (bodyData.neck.x), TransformY (bodyData.neck.y), TransformX (bodyData.face.x), TransformY (bodyData.face.y), lineColor);

		
		Raster.aaCircle (texture,TransformX (bodyData.hip.x), TransformY (bodyData.hip.y), dotRadius, dotColor);
		Raster.aaCircle (texture,TransformX (bodyData.upBody.x), TransformY (bodyData.upBody.y), dotRadius, dotColor);
		Raster.aaCircle (texture,TransformX (bodyData.shoulderL.x), TransformY (bodyData.shoulderL.y), dotRadius, dotColor);
		Raster.aaCircle (texture,TransformX (bodyData.shoulderR.x), TransformY (bodyData.shoulderR.y), dotRadius, dotColor);
		Raster.aaCircle (texture,TransformX (bodyData.neck.x), TransformY (bodyData.neck.y), dotRadius, dotColor);
		Raster.aaCircle (texture,TransformX (bodyData.face.x), TransformY (bodyData.face.y), dotRadius, dotColor);
		Raster.aaCircle (texture,TransformX (bodyData.elbowL.x), TransformY (bodyData.elbowL.y), dotRadius, dotColor);
		Raster.aaCircle (texture,TransformX (bodyData.handL.x), TransformY (bodyData.handL.y), dotRadius, dotColor);
		Raster.aaCircle (texture,TransformX (bodyData.elbowR.x), TransformY (bodyData.elbowR.y), dotRadius, dotColor);
		Raster.aaCircle (texture,TransformX (bodyData.handR.x), TransformY (bodyData.handR.y), dotRadius, dotColor);
	}

	private void Init () {
		_ox = drawRect.x + borderThickness;
		_oy = drawRect.y + borderThickness;
		// With the defaults, (160 - 10) / 320 = 0.46875, so x from 0 to 320 lands on pixels 5 to
		// 155.
		_sx = (drawRect.width - borderThickness * 2) / WIDTH;
		_sy = (drawRect.height - borderThickness * 2) / HEIGHT;
	}
	
	private int TransformX(float x) {
		return (int) (_ox + x * _sx);
	}
	
	private int TransformY(float y) {
		// Flips y: y = 240 maps to _oy (5) and y = 0 maps to 5 + 240 * 110 / 240 = 115; the int
		// cast truncates.
		return (int) (_oy + (240 - y) * _sy);
	}
}
