/*
 * Receives gesture IDs from GestureManager and turns them into a per-frame value. For one Update
 * after HandleGesture, gestureId holds that ID, and -1 otherwise. reset sets it to -2 and ignores
 * gestures for about 1.5 s.
 */
using UnityEngine;
using AlvoRia;
public class TAGestureInput : MonoBehaviour, IActivable, IGestureResponder  
{
	
	private bool _actived = true;
	private int trackerGesture = -1;
	private bool isGetGesture = false;
	
	private bool isDelaying = false;
	private float delayCounter = 0;
	public int gestureId = -2;
	void Start()
	{
		GestureManager.GetInstance().AddResponder(this);
	}
	
	public bool actived {
		get {
			return _actived;
		}
		
		set {
			_actived = value;
		}
	}
	
	public void reset(){
		gestureId = -2;
		trackerGesture = -1;
		isGetGesture = false;
		delayCounter = 0;
		isDelaying = true;
	}
	
	// Update is called once per frame
	void Update() 
	{
		if(isDelaying){
			// Clearing the flag on every delay frame drops gestures that arrived during the pause.
			isGetGesture = false;
			delayCounter += Time.deltaTime;
			if(delayCounter > 1.5f){
				delayCounter = 0;
				isDelaying = false;
			}
			return;
		}
		if(isGetGesture){
 			gestureId = trackerGesture;
			isGetGesture = false;
		}else{
			gestureId = -1;
		}
	}
	
	public void HandleGesture(int gestureID)
	{
		isGetGesture = true;
		trackerGesture = gestureID;
	}
	
	public void  HandleGesture2(int gestureID){
		
	}
}
