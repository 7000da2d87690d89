/*
 * Keeps one object tagged Calrevia alive across scenes. On Awake it records whether the system
 * language is Chinese, reuses the tagged object or instantiates calreviaPrefab, and marks the
 * result DontDestroyOnLoad.
 */
using UnityEngine;

public class CalreviaUnity : MonoBehaviour {

	public GameObject calreviaPrefab;
	public GameObject calreviaWindowPrefab;
	
	void Awake ()
	{
		TAGlobal.isChineseVersion = Application.systemLanguage == SystemLanguage.Chinese;
		GameObject calrevia = GameObject.FindGameObjectWithTag("Calrevia");
		if (calrevia == null)
		{
			calrevia = Instantiate (calreviaPrefab) as GameObject;
		}
		
		DontDestroyOnLoad (calrevia);
	}
	
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
