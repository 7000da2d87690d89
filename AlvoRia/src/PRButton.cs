/*
 * Base for tk2d sprite buttons. Start caches the sprite, level and language, then calls the
 * virtual Init for subclasses. In the mouse version, Update clears ishover and mousedown on every
 * frame. It then recomputes them by testing the mouse's point on the UI camera against the
 * collider's bounds centred on transform.position.
 */
using UnityEngine;

public class PRButton : MonoBehaviour {
	
	protected tk2dSprite spriteS;
	protected bool canResponse = true;
	Camera uiCam;
	protected bool showEyeSightBtn;
	protected bool isChineseVersion = true;
	protected int levelIndex;
	protected bool ishover;
	protected bool mousedown;
	public tk2dSpriteCollectionData chineseVersionCollection;
	public tk2dSpriteCollectionData englishVersionCollection;
	// Use this for initialization
	void Start () {
		showEyeSightBtn = TAGlobal.isMouseVersion;
		spriteS = GetComponent<tk2dSprite>();
		levelIndex = GameController.levelIndex;
		isChineseVersion = TAGlobal.isChineseVersion;
		if(showEyeSightBtn){
			// uiCam is set only in the mouse version, and Update uses it only then.
			uiCam = GameObject.FindWithTag("UICamera").camera;
		}
		
		
		Init();
	}
	
	protected virtual void Init(){
		
	}
	
	float eyesightDelTime;
	Vector3 boundsSize;
	// Update is called once per frame
	protected virtual void Update () {
		if(showEyeSightBtn){
			ishover = false;
			mousedown = false;
			Vector2 point = uiCam.ScreenToWorldPoint(Input.mousePosition);
			
			eyesightDelTime += Time.smoothDeltaTime;
			// eyesightDelTime is never reset, so hover checks start after 0.15 s and then run on
			// every frame; until then boundsSize is zero and a click tests a zero-size box at the
			// centre.
			if(eyesightDelTime > 0.15f){
				boundsSize = collider.bounds.size;
				if(IsInRect(point,
				   new Vector2(transform.position.x - boundsSize.x * 0.5f, transform.position.y - boundsSize.y * 0.5f),
				   new Vector2(boundsSize.x, boundsSize.y))){
					ishover = true;
				}
			}
			
			if(Input.GetMouseButtonDown(0)){
				if(IsInRect(point,
				   new Vector2(transform.position.x - boundsSize.x * 0.5f, transform.position.y - boundsSize.y * 0.5f),
				   new Vector2(boundsSize.x, boundsSize.y))){
					
					mousedown = true;
					
				}
			}
		}
	}
	
	/// <summary>
	/// Inclusive on all edges, with pos as the lower-left corner; for example, point (1,1) lies in
	/// a box at (0,0) of size (1,1).
	/// </summary>
	bool IsInRect(Vector2 point, Vector2 pos, Vector2 size){
		if(point.x >= pos.x && point.x <= pos.x + size.x 
			&& point.y >= pos.y && point.y <= pos.y + size.y){
			return true;
		}
		return false;
	}
}
