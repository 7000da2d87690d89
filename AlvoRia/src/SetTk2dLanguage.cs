/*
 * Swaps a tk2d sprite to its language variant on Awake, adding "_en" to the name outside the
 * Chinese version.
 */
using UnityEngine;

public class SetTk2dLanguage : MonoBehaviour {

	public bool changeSprite = true;
	public bool differentCollection;
	
	public string sptiteChineseName;

	public tk2dSpriteCollectionData chineseVersionCollection;
	public tk2dSpriteCollectionData englishVersionCollection;
	private tk2dSprite spriteS;
	
	void Awake () {
		spriteS = GetComponent<tk2dSprite>();
		if(differentCollection)
		{
			// The collection is set before the lookup so the id comes from the chosen collection.
			spriteS.Collection = TAGlobal.isChineseVersion? chineseVersionCollection:englishVersionCollection;
		}
		if(changeSprite)
		{
			spriteS.spriteId = spriteS.GetSpriteIdByName(TAGlobal.isChineseVersion? sptiteChineseName:sptiteChineseName+"_en");
		}
		spriteS.Build();
	}
}
