using UnityEngine;

/// <summary>
/// Base of complete Board.
/// </summary>
public class PRBoard : MonoBehaviour {

	GameObject blackMask;
	protected bool canResponse = false;
	float appearTime;
	float disAppearTime;

	/// <summary>
	/// Init the specified appearT and disAppearT.
	/// </summary>
	/// <param name='appearT'>
	///	time from small to big.
	/// </param>
	/// <param name='disAppearT'>
	///	time from big to small.
	/// </param>
	protected void Init(float appearT = 1, float disAppearT = 1){
		// Needs an object named "blackmask" in the scene. It stays shown while the board is up and
		// is hidden in Die.
		blackMask = GameObject.Find("blackmask");
		blackMask.renderer.enabled = true;
		
		appearTime = appearT;
		disAppearTime = disAppearT;
		// Input stays off until the scale-up finishes and iTween calls Active by name.
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", appearTime, "oncomplete", "Active"));
	}
	
	/// <summary>
	/// Die this instance.
	/// </summary>
	protected void Die(){
		blackMask.renderer.enabled = false;
		
		canResponse = false;
		// Input is cut before the shrink. destroyBoard is called by name at the end, which lets
		// subclasses add work before destruction.
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", disAppearTime, "oncomplete", "destroyBoard"));
	}
	
	void Active(){
		canResponse = true;
	}
	
	/// <summary>
	/// Destroys the board.
	/// </summary>
	protected virtual void destroyBoard(){
	
		Destroy(gameObject);
	}
}
