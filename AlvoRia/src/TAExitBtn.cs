/*
 * Shows an exit button in a GUI scaled from a 1280 by 720 base layout, hides it once the cursor
 * stays still and brings it back when the cursor moves. Releasing the left mouse button over the
 * button stops the Java service on the Calrevia-tagged object and quits.
 */
using UnityEngine;

public class TAExitBtn : MonoBehaviour
{
		internal Vector3 baseScale;
	    public Texture2D buttonTex1;
		public Texture2D buttonTex2;
		public Texture2D buttonTex3;
	    public Vector2 buttonPos;

		public int baseW = 1280;
		public int baseH = 720;
		bool enableRun;
		float timeCounter = 0;
		float lastPosx = 0;
		
		void Awake ()
		{
			// Factor per axis from the base layout to the screen; at 1920 by 1080 it is 1.5 on
			// both axes.
			baseScale = new Vector3 (Screen.width * 1.0f / baseW, Screen.height * 1.0f / baseH, 1);
		}
		
		// Use this for initialization
		void Start ()
		{
			
		}

		void OnGUI ()
		{
			GUI.matrix = Matrix4x4.Scale (baseScale);
			float mouseX = Input.mousePosition.x / baseScale.x;
			float mouseY = Input.mousePosition.y / baseScale.y;
			// Input y counts up from the bottom while GUI y counts down from the top, so a cursor
			// at the top of the screen gives 0.
			mouseY = Screen.height / baseScale.y - mouseY;
			bool mouseIn = false;
			if (enableRun) {
			// Every state uses buttonTex1's size, and points on the edges count as outside.
			if (mouseX > buttonPos.x && mouseX < buttonPos.x + buttonTex1.width && mouseY > buttonPos.y
					&& mouseY < (buttonPos.y + buttonTex1.height)) {
					mouseIn = true;
				if (Input.GetMouseButton (0)) {
						GUI.DrawTexture (new Rect (buttonPos.x, buttonPos.y, buttonTex1.width, buttonTex1.height), buttonTex3);
					} else {
						GUI.DrawTexture (new Rect (buttonPos.x, buttonPos.y, buttonTex1.width, buttonTex1.height), buttonTex2);
					}
					if (Input.GetMouseButtonUp (0)) {
						GameObject.FindWithTag ("Calrevia").GetComponent<Calrevia>().stopJavaService ();
						Application.Quit ();
					}	
				} else {
					GUI.DrawTexture (new Rect (buttonPos.x, buttonPos.y, buttonTex1.width, buttonTex1.height), buttonTex1);
				}
			} 
			
			if(enableRun)
			{
				// The button hides after the mouse x stays unchanged for more than 3 seconds while
				// the cursor is off the button; a move or the cursor on it starts the count again.
				// Only x is checked.
				if(lastPosx == Input.mousePosition.x && !mouseIn)
				{
					timeCounter += Time.deltaTime;
					if(timeCounter > 3)
					{
						timeCounter = 0;
						enableRun = false;
					}
				}
				else
				{
					timeCounter = 0;
				}
				
			}else{
				
				if(lastPosx != Input.mousePosition.x)
				{
					enableRun = true;
				}
				timeCounter = 0;
			}
			lastPosx = Input.mousePosition.x;
	    }
	
		void Update ()
		{
		}
}
