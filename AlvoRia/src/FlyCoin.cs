/*
 * Draws a coin counter with IMGUI and animates one coin leaving it. After 0.5 s the shown count
 * drops by one, a coin texture travels for 2 s, and then the object destroys itself. Positions are
 * laid out in a 1280x720 design space that is scaled to the real screen.
 */
using UnityEngine;

public class FlyCoin : MonoBehaviour {

	private enum CoinState{
		Init,
		Fly,
		End
	}
	private CoinState coinState;
	public Texture2D goldBg;
	public Texture2D gold;
	public Texture2D multiplication;
	public GUIStyle fontStyle;
	public float oriX = 50;
	public float oriY = 50;
	
	public int baseW = 1280;
	public int baseH = 720;
	internal Vector3 baseScale;
	
	
	int curCoinNum;
	float curX;
	float curY;
	float costTime;
	
	void Awake(){
		// Maps the 1280x720 design space to the screen; on a 1920x1080 screen both factors are
		// 1.5.
		baseScale = new Vector3(Screen.width * 1.0F / baseW, Screen.height * 1.0F / baseH, 1.0F);
	}
	
	// Use this for initialization
	void Start () {
		coinState = CoinState.Init;
		// The starting count comes from the Android side; only the on-screen value is decremented
		// here.
		curCoinNum = TAAndroidInterface.callAndroidReturnInt("getCoinCount"); 
		
		curX = oriX;
		curY = oriY;
		
	}
	
	// Update is called once per frame
	void Update () {
		costTime += Time.smoothDeltaTime;
		switch(coinState){
		case CoinState.Init:
			if(costTime > 0.5f){
				costTime = 0;
				coinState = CoinState.Fly;
				--curCoinNum;
			}
			break;
		case CoinState.Fly:
			// Speed is half the distance from the origin to the design-space corner per second, so
			// over about 2 s the coin crosses roughly that distance, e.g. 1230 units on x from
			// oriX 50.
			curX += Time.smoothDeltaTime * (1280 - oriX) / 2;
			curY += Time.smoothDeltaTime * (720 - oriY) / 2;
			if(costTime > 2){
				costTime = 0;
				coinState = CoinState.End;
			}
			break;
		case CoinState.End:
			DestroyImmediate(gameObject);
			break;
		}
	}
	
	void OnGUI(){
		GUI.depth = 100;
		GUI.matrix = Matrix4x4.Scale(baseScale);
		
		GUI.DrawTexture(new Rect(oriX, oriY, goldBg.width, goldBg.height), goldBg);
		GUI.DrawTexture(new Rect(oriX + 80, oriY + 28, multiplication.width, multiplication.height), multiplication);
		GUI.Label(new Rect(oriX + 108, oriY + 22, 50, 50), curCoinNum.ToString(), fontStyle);
		if(coinState == CoinState.Fly){
			GUI.DrawTexture(new Rect(curX, curY, gold.width, gold.height), gold);
		}
	}
	
}
