using UnityEngine;
using System.Collections;

/// <summary>
/// Draws a string as a row of tk2d digit sprites. setValueString pads the string with leading zeros
/// to minLength, places one sprite per character, looks up each sprite by baseStr plus the
/// character, then shifts the whole row to match the chosen alignment and removes sprites beyond
/// the string length.
/// </summary>
public class TATKText : MonoBehaviour {
	
	public enum CalreviaTextAlign
	{
		ALIGN_LEFT = 1, ALIGN_RIGHT = 2, ALIGN_CENTER = 3
	}
	
	public CalreviaTextAlign align = CalreviaTextAlign.ALIGN_RIGHT;
	public string initValueStr = "0";

	public int minLength = 1;
	public string baseStr;
	public GameObject numSprite;
	private ArrayList nums;
	private Vector3 initPos;
	public float gapx;
	
	
	public bool adjustPos;	
	public Vector3 localPos_ChineseVersion;
	public Vector3 localPos_EnglishVersion;
	void Awake()
	{
		if(adjustPos){
			transform.localPosition = TAGlobal.isChineseVersion?localPos_ChineseVersion:localPos_EnglishVersion;
		}
		
		nums = new ArrayList ();
		// initPos is kept so each alignment shift starts from the first position instead of piling
		// up.
		initPos.Set (transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
	}

	void Start () {
	}

	void Update () {
	}

	public void setValueString(string valueStr)
	{
		string preStr = valueStr;
		int len = preStr.Length;
		
		while (len < minLength) {
			preStr = "0" + preStr;
			len = preStr.Length;
		}
		float posx = 0.0f;
						
		bool useGap = false;
		
		for(int i = 0; i < len; i++){
			if(i <= nums.Count){
				GameObject aNum = (GameObject)Instantiate (numSprite, Vector3.zero, transform.rotation);
				nums.Add (aNum);
				aNum.transform.parent = transform;
				aNum.transform.localScale = new Vector3(1,1,1);
			}
			GameObject tmpGo = (GameObject)nums[i];
			
			// A comma and the character after it each advance by 0.7 gapx; for "1,234" posx ends
			// at 3 × gapx + 2 × 0.7 × gapx = 4.4 gapx.
			if(preStr[i].ToString().Equals(",") || useGap)
			{
				posx += gapx*0.7f;
				if(!useGap)
				{
					useGap = true;
				}
				else
				{
					useGap= false;
				}
			}else{
				posx += gapx;
			}
			tmpGo.transform.localPosition = new Vector3 (posx, 0.0f, 0.0f);
			tk2dSprite preSprite = tmpGo.GetComponent<tk2dSprite>();
			string tmpString = preStr[i].ToString();

			preSprite.spriteId = preSprite.GetSpriteIdByName(baseStr+tmpString);

		}
		
		//右对齐
		if (align == CalreviaTextAlign.ALIGN_RIGHT) {
			// Moving left by the full width makes the row end at the first position.
			transform.localPosition = new Vector3 (initPos.x - posx, initPos.y, initPos.z);		
		} 
		//居中对齐
		else if (align == CalreviaTextAlign.ALIGN_CENTER) {
			transform.localPosition = new Vector3 (initPos.x - posx/2.0f, initPos.y, initPos.z);	
		} 
		//左对齐
		else {
			transform.localPosition = new Vector3 (initPos.x, initPos.y, initPos.z);	
		}
		
		while (nums.Count > len) {
			GameObject.Destroy(((GameObject)nums[nums.Count - 1]).gameObject);
			nums.RemoveAt (nums.Count - 1);
		}
	}
}
