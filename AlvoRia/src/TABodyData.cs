/*
 * Registers with BodyDataManager on Start and receives tracked body data through Detect. Each call
 * copies the x and y of every joint from the incoming IBodyData into public Vector2 fields that
 * other components read, such as TAAndroidService's root.x test. Detect2 and Update are empty. The
 * fields ending in R keep their initial values within this class.
 */
using UnityEngine;
using AlvoRia;

public class TABodyData : MonoBehaviour ,IActivable,IBodyDataDetector{
	private IBodyData _bodyData;

	public Vector2 handL = new Vector2(0.0f, 0.0f);
	public Vector2 handR = new Vector2(0.0f, 0.0f);
	public Vector2 face = new Vector2(0.0f, 0.0f);
	public Vector2 root = new Vector2(0.0f, 0.0f);
	public Vector2 neck = new Vector2(0.0f, 0.0f);
	public Vector2 shoulderL, shoulderR, elbowL, elbowR, upBody;
	
	public Vector2 handLR = new Vector2(0.0f, 0.0f);
	public Vector2 handRR = new Vector2(0.0f, 0.0f);
	public Vector2 faceR = new Vector2(0.0f, 0.0f);
	public Vector2 rootR = new Vector2(0.0f, 0.0f);
	public Vector2 neckR = new Vector2(0.0f, 0.0f);
	public Vector2 shoulderLR, shoulderRR, elbowLR, elbowRR, upBodyR;


	private bool _actived = true;
	void Start () {
		BodyDataManager.GetInstance().AddDetector(this);
	}
	
	void Update () {
		
	}
	
	public void Detect(IBodyData bodyData) {
		// The reference is stored, but readers use the copied fields, which keep the last values
		// until the next Detect call.
		_bodyData = bodyData;
		
		handL.x = _bodyData.handL.x;
		handL.y = _bodyData.handL.y;
		
		handR.x = _bodyData.handR.x;
		handR.y = _bodyData.handR.y;
		
		shoulderL.x = _bodyData.shoulderL.x;
		shoulderL.y = _bodyData.shoulderL.y;
		shoulderR.x = _bodyData.shoulderR.x;
		shoulderR.y = _bodyData.shoulderR.y;
		elbowL.x = _bodyData.elbowL.x;
		elbowL.y =_bodyData.elbowL.y;
		elbowR.x = _bodyData.elbowR.x;
		elbowR.y = _bodyData.elbowR.y;
		
		face.x = _bodyData.face.x;
		face.y = _bodyData.face.y;
		upBody.x = _bodyData.upBody.x;
		upBody.y = _bodyData.upBody.y;
		
		neck.x = _bodyData.neck.x;
		neck.y = _bodyData.neck.y;
		
		// root is filled from the hip, so a zero hip x also stops TAAndroidService from polling
		// silhouettes.
		root.x = _bodyData.hip.x;
		root.y = _bodyData.hip.y;
	}

	
	public void  Detect2(IBodyData bodyData) {	
		
	}
	
	public bool actived {
		get {
			return _actived;
		}
		
		set {
			_actived = value;
		}
	}

}
