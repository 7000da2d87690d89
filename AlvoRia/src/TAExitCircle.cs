/*
 * Turns a held two-hand pose into an exit countdown. When handL.y stays smaller than face.y and
 * handR.y larger for longer than delay milliseconds, the sorted circle frames play. When they run
 * out, the registered callback runs; without one, the Java service is stopped and the application
 * quits. Breaking the pose during the countdown returns to waiting. The component removes itself
 * in the mouse version.
 */
using UnityEngine;
using System.Collections;
using System;
using AlvoRia;

public class TAExitCircle : MonoBehaviour
{
		internal Vector3 baseScale;
		private IBodyData bodyData;
		public Texture[] circleTextures;
		public ArrayList textureList;
		public Texture[] defaultTextures;
		private Texture curCircle;
		private float lastTime;
		private float timeCounter;
		private int exitState;
		internal int baseW = 1280;
		internal int baseH = 720;
		const int STATE_EXIT_INIT = 0;
		const int STATE_EXIT_COUNT = 1;
		private int index;
		public Vector2 circlePos  = new Vector2 (10, 624);

	    public float delay = 2000;

	    /// <summary>
	    /// Orders the frames by name, ignoring case, so their order in the inspector does not
	    /// matter.
	    /// </summary>
	    private class TextureNameComparer : IComparer
	    {
	        public int Compare (object x, object y)
	        {
		    		return (new CaseInsensitiveComparer ()).Compare (((Texture)x).name, ((Texture)y).name);
	        }
	    }
		
		void Awake ()
		{
			baseScale = new Vector3 (Screen.width * 1.0f / baseW, Screen.height * 1.0f / baseH, 1);
			if (TAGlobal.isMouseVersion) {
				Destroy (gameObject);
			}
		}
		
		void Start ()
		{
				// Fetched once; every Update reads this same reference.
				bodyData = BodyDataManager.GetInstance ().lBodyData;
				textureList = new ArrayList (circleTextures);
				textureList.Sort (new TextureNameComparer ());
				lastTime = Time.realtimeSinceStartup;
		}

	    public delegate void ExitCallBack();

	    private ExitCallBack handler;

	    /// <summary>
	    /// Resets to the waiting state first, so a countdown in progress starts over.
	    /// </summary>
	    public void setHandleCountdown(ExitCallBack handler){
		    reset ();
			this.handler = handler;
	    }
		
		private void HandleCountDown(){
			if (handler != null) {
					handler ();
			} else {
				GameObject calrevia = GameObject.FindWithTag ("Calrevia");
				if( calrevia != null )
				{
					Calrevia calreviaS = calrevia.GetComponent<Calrevia>();
					if(calreviaS != null)
					{
						calreviaS.stopJavaService ();
					}
				}				
				Application.Quit ();
			}
		}
		
		void OnGUI ()
		{
			switch (exitState) {
			case STATE_EXIT_COUNT:
					GUI.depth = 0;
					GUI.matrix = Matrix4x4.Scale (baseScale);
					if (curCircle != null) {
							GUI.DrawTexture (new Rect (circlePos.x, circlePos.y, curCircle.width, curCircle.height), curCircle);
					}
					break;
			default:
					GUI.depth = 0;
					GUI.matrix = Matrix4x4.Scale (baseScale);
					if (TAGlobal.isChineseVersion) {
							GUI.DrawTexture (new Rect (circlePos.x, circlePos.y, defaultTextures [0].width, defaultTextures [0].height), defaultTextures [0]);
					} else {
							GUI.DrawTexture (new Rect (circlePos.x, circlePos.y, defaultTextures [1].width, defaultTextures [1].height), defaultTextures [1]);
					}
					break;
			}
		}
		
		void Update ()
		{
				// Uses real elapsed milliseconds, so the timers are unaffected by Time.timeScale.
				float time = (Time.realtimeSinceStartup - lastTime) * 1000;
				lastTime = Time.realtimeSinceStartup;
				switch (exitState) {
				case STATE_EXIT_INIT:
						if (!(bodyData.handL.y < bodyData.face.y && bodyData.handR.y > bodyData.face.y)) {
								timeCounter = 0;
								break;
						}
						timeCounter += time;
						if (timeCounter > delay) {
								timeCounter = 0;		
								exitState = STATE_EXIT_COUNT;
						}
						break;
				case STATE_EXIT_COUNT:
						timeCounter += time;
						// Advances 32 frames per second: after 750 ms the index is 48 * 750 / 1500
						// = 24.
						index = (int)(48 * timeCounter / 1500);
						if (index >= textureList.Count) {
								// Steps the index back from the count so that the lookup below
								// takes the last frame.
								index--;
								reset ();
								HandleCountDown ();
						}
		            	
						curCircle = (Texture)textureList [index];
						if (bodyData.handL.y > bodyData.face.y || bodyData.handR.y < bodyData.face.y) {
								exitState = STATE_EXIT_INIT;
								timeCounter = 0;
								index = 0;
						}
						break;
				}
		}

	    private void reset() {
		    timeCounter = 0;
		    index = 0;
		    exitState = STATE_EXIT_INIT;
	    }
}
