/*
 * Draws a 2D stick figure of the tracked body with immediate-mode GUI, reading joints each OnGUI
 * from the TABodyData on the object tagged Calrevia. White lines join the face, neck, shoulders,
 * elbows, hands, upper body and root. Dots mark the joints: green for hands, yellow for the face,
 * white elsewhere. The layout is authored for 854x480: Awake computes baseScale from the real
 * screen, Start turns pos into pixels, and every joint is multiplied by ratio before being scaled
 * and offset by pos.
 */
using UnityEngine;

public class TAIndicator2d : MonoBehaviour {

	internal Vector3 baseScale;

	private TABodyData bodyDataS;
	
	public Vector2 baseScreenSize = new Vector2(854f, 480f);
	
	public Texture2D indicatorBack;
	public Texture2D indicatorFront;
	public Texture2D whiteLine;
	public Texture2D whitePoint;
	public Texture2D greenPoint;
	public Texture2D yellowPoint;

	private float ratio = 0.4f;
	
	private float lineWidth = 3f;
	
	public Vector2 pos = new Vector2 (100f, 100f);

	public int depth = -202;

	private float circleSize = 6f;
	private float handCircleSize = 8f;

	private float circleOffset = 6f;
	private float circleOffsetX = 8f;
	private float handCircleOffset = 10f;
	
	void Awake () {
	
		baseScale = new Vector3 ((float)Screen.width / baseScreenSize.x, 
			                   (float)Screen.height / baseScreenSize.y, 1);
	}
	
	void Start () {
	
		bodyDataS = GameObject.FindGameObjectWithTag ("Calrevia").GetComponent<TABodyData> ();
		
		ratio = 0.41468748f;
		
		// Runs once, after ratio has replaced its 0.4 initializer. On a 1708x960 screen, baseScale
		// is (2, 2) and pos (100, 100) becomes (200, 200). It then sits in the translation part of
		// the GUI matrix, so it is not scaled again.
		pos = new Vector2 (pos.x*baseScale.x, pos.y*baseScale.y);
	}
	
	void OnGUI()
	{
		GUI.depth = depth;
		GUI.matrix = Matrix4x4.TRS (new Vector3 (pos.x, pos.y, 0), 
		                            Quaternion.identity, baseScale);

		if (!bodyDataS)
			{
			return;
		}
		
		DrawLine (bodyDataS.face, bodyDataS.neck, Color.white, lineWidth);
		DrawLine (bodyDataS.neck, bodyDataS.shoulderL, Color.white, lineWidth);
		DrawLine (bodyDataS.shoulderL, bodyDataS.elbowL, Color.white, lineWidth);
		DrawLine (bodyDataS.elbowL, bodyDataS.handL, Color.white, lineWidth);
		
		DrawLine (bodyDataS.neck, bodyDataS.shoulderR, Color.white, lineWidth);
		DrawLine (bodyDataS.shoulderR, bodyDataS.elbowR, Color.white, lineWidth);
		DrawLine (bodyDataS.elbowR, bodyDataS.handR, Color.white, lineWidth);
		
		DrawLine(bodyDataS.neck, bodyDataS.upBody, Color.white, lineWidth);
		DrawLine(bodyDataS.upBody , bodyDataS.root, Color.white, lineWidth);
		
		// Each dot starts at the joint minus an offset, times ratio, and the GUI matrix scales its
		// position and size. For example, handL.x = 500 gives (500 - 10) * 0.4147 ≈ 203.2 base
		// units.
		GUI.DrawTexture (new Rect ((bodyDataS.handL.x - handCircleOffset) * ratio, (bodyDataS.handL.y - handCircleOffset) * ratio, handCircleSize, handCircleSize),
		                 greenPoint);
		GUI.DrawTexture (new Rect ((bodyDataS.handR.x - handCircleOffset) * ratio, (bodyDataS.handR.y - handCircleOffset) * ratio, handCircleSize, handCircleSize),
		                 greenPoint);
		
		GUI.DrawTexture (new Rect ((bodyDataS.face.x - circleOffsetX) * ratio, (bodyDataS.face.y - circleOffset) * ratio, circleSize, circleSize),
		                 yellowPoint);
		
		GUI.DrawTexture (new Rect ((bodyDataS.shoulderL.x - circleOffsetX) * ratio, (bodyDataS.shoulderL.y - circleOffset) * ratio, circleSize, circleSize),
		                 whitePoint);
		GUI.DrawTexture (new Rect ((bodyDataS.shoulderR.x - circleOffsetX) * ratio, (bodyDataS.shoulderR.y - circleOffset) * ratio, circleSize, circleSize),
		                 whitePoint);
		
		GUI.DrawTexture (new Rect ((bodyDataS.elbowL.x - circleOffsetX) * ratio, (bodyDataS.elbowL.y - circleOffset) * ratio, circleSize, circleSize),
		                 whitePoint);

		GUI.DrawTexture (new Rect ((bodyDataS.elbowR.x - circleOffsetX) * ratio, (bodyDataS.elbowR.y - circleOffset) * ratio, circleSize, circleSize),
		                 whitePoint);
		
		GUI.DrawTexture (new Rect ((bodyDataS.root.x - circleOffsetX) * ratio, (bodyDataS.root.y - circleOffset) * ratio, circleSize, circleSize),
		                 whitePoint);
		GUI.DrawTexture (new Rect ((bodyDataS.neck.x - circleOffsetX) * ratio, (bodyDataS.neck.y - circleOffset) * ratio, circleSize, circleSize),
		                 whitePoint);
		GUI.DrawTexture (new Rect ((bodyDataS.upBody.x - circleOffsetX) * ratio, (bodyDataS.upBody.y - circleOffset) * ratio, circleSize, circleSize),
		                 whitePoint);
	}
	
	/// <summary>
	/// Reproduces the dots' matrix by hand in raw pixels. With baseScale (2, 2), ratio ≈ 0.4147 and
	/// pos (200, 200), the point (100, 50) lands near (282.9, 241.5).
	/// </summary>
	public void  DrawLine (Vector2 pointA, 
	                    Vector2 pointB, 
	                    Color color, 
	                    float width) {

		pointA .x *= baseScale.x;
		pointA .y *= baseScale.y;

		pointA .x *= ratio;
		pointA .y *= ratio;

		pointB .x *= baseScale.x;
		pointB .y *= baseScale.y;

		pointB .x *= ratio;
		pointB .y *= ratio;

		pointA .x += pos .x;
		pointA .y += pos .y;
		pointB .x += pos .x;
		pointB .y += pos .y;

		Matrix4x4 originalMatrix = GUI.matrix;
		// The pivot rotation needs pixel coordinates, so the scaled matrix is swapped out here. It
		// is restored together with the colour, so the dots drawn afterwards keep the scaled
		// layout.
		GUI.matrix = Matrix4x4.identity;

		Color32 originalColor = GUI .color;
		GUI .color = color;
		// Vector3.Angle is unsigned, from 0 to 180. GUI y grows downward, so when B lies above A
		// the angle is negated to turn the strip upward. The strip is then drawn with length dis
		// and a thickness in pixels.
		float angle = Vector3 .Angle (pointB - pointA, Vector2 .right);
		if ( pointA .y > pointB .y ) angle = -angle;
		GUIUtility .RotateAroundPivot (angle, new Vector2 (pointA .x, pointA .y) );
		float dis = Vector2 .Distance (pointA, pointB);
		GUI .DrawTexture (new Rect (pointA .x, pointA .y, dis, width), whiteLine);

		GUI .matrix = originalMatrix;
		GUI.color = originalColor;
	}
}
