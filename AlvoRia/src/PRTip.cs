/*
 * Pop-up tip that attaches to a parent, replacing a tip already there, scales up, faces the main
 * camera and shrinks away after 1.5 seconds. Delete runs once and destroys the object when the
 * shrink tween ends.
 */
using UnityEngine;

public class PRTip : MonoBehaviour {

	public bool autoDestory = true;
	private Transform parentTrans;
	private Transform camTrans;
	private float deltaTime;

	void Awake()
	{

	}

	void Start () {
		camTrans = Camera.main.transform;
	}

	public void SetTip(Transform parent)
	{
		parentTrans = parent;

		// Only the parent's first child is checked for an earlier tip.
		if(parentTrans.childCount > 0)
		{
			Transform childTrans = parentTrans.GetChild(0);

			PRTip prTip = childTrans.GetComponent<PRTip>();
			if(prTip)
			{
				prTip.Delete();
			}
		}

		Create();
	}
	
	// Update is called once per frame
	void Update () {
		if(autoDestory)
		{
			deltaTime += Time.smoothDeltaTime;
			if(deltaTime > 1.5f)
			{
				Delete();
			}
		}
		
		//根据屏幕方向调整
		transform.LookAt(camTrans); 
	}


	public void Create()
	{
		transform.parent = parentTrans;
		transform.localPosition = Vector3.zero;
			
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1.5f, "y", 1.5f, "z", 1, "time", 0.5f));
	}

	public void Delete()
	{
		if(autoDestory)
		{
			// Clearing the flag makes repeated Delete calls do nothing and stops the timer in
			// Update.
			autoDestory = false;
			iTween.Stop(gameObject);
			iTween.ScaleTo(gameObject, iTween.Hash("x", 0, "y", 0, "z", 0, "time", 0.5f, "oncomplete", "DestroyTip"));
		}
	}
	
	void DestroyTip()
	{
		GameObject.Destroy(gameObject);
	}
}
