/*
 * Loads the current level's prop layout in Awake from a Resources XML named by levelIndex+1.
 * mushroomKind elements each give a countKind and a probability. Each props element becomes a
 * PropGroup, added to the list of every kind whose countKind matches its mushroom count.
 * propInfoList, groupProbability and mushroomCountKind share the same index.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

public class PRLoadProp : MonoBehaviour {
	
	[HideInInspector]
	public ArrayList[] propInfoList;
	[HideInInspector]
	public int[] groupProbability;
	int[] mushroomCountKind;
	
	void Awake(){
		load();
	}
	
	void load(){
		TextAsset xmlfile = Resources.Load("level" + (GameController.levelIndex + 1) + "Prop") as TextAsset;
		string propXml = xmlfile.ToString();
		XmlReaderSettings xmlReaderSettings = new XmlReaderSettings ();  
        xmlReaderSettings.IgnoreComments = true;  
        XmlReader xmlReader = XmlReader.Create (new System.IO.StringReader(propXml), 
                xmlReaderSettings);
		XmlDocument xmldoc = new XmlDocument ();
        xmldoc.Load (xmlReader);
		
		XmlNodeList mushroomKinds = xmldoc.GetElementsByTagName("mushroomKind");
		
		int mushroomKindCount = mushroomKinds.Count;
		mushroomCountKind = new int[mushroomKindCount];
		groupProbability = new int[mushroomKindCount];
		
		propInfoList = new ArrayList[mushroomKindCount];
		for(int i = 0; i < mushroomKindCount; i++){
			propInfoList[i] = new ArrayList();
		}
		
		for(int i = 0; i < mushroomKinds.Count; i++){
			mushroomCountKind[i] = int.Parse(((XmlElement)mushroomKinds[i]).GetAttribute("countKind"));
			groupProbability[i] = int.Parse(((XmlElement)mushroomKinds[i]).GetAttribute("probability"));
		}
			
		XmlNodeList lists = xmldoc.GetElementsByTagName("props");
		
		PropGroup newPropGroup;
		foreach(XmlElement xe in lists) {
			newPropGroup = new PropGroup();
			
			string kind;
			int contentK = 1;
			int mushroomCountK = -1;
			while(true){
				// Reads content1, content2 and so on until an attribute is missing or empty, since
				// GetAttribute returns an empty string for a missing one.
				kind = xe.GetAttribute("content" + contentK++);
				if(kind != string.Empty){
					newPropGroup.contentList.Add(kind);
					if(kind == "mushroom"){
						// contentK has already been incremented, so subtracting one gives the
						// mushroom's position; if several entries are mushrooms, the last one
						// wins.
						mushroomCountK = contentK - 1;
					}
				}else{
					break;
				}
			}
			
			int count = newPropGroup.contentList.Count;
			newPropGroup.countList = new int[count];
			newPropGroup.posList = new string[count];
			
			for(int i = 1 ; i <= count; i++){
				// Each countN must be present and numeric, because int.Parse throws on an empty
				// string.
				newPropGroup.countList[i - 1] = int.Parse(xe.GetAttribute("count" + i));
				newPropGroup.posList[i - 1] = xe.GetAttribute("pos" + i);
				
				if(mushroomCountK == i){
					newPropGroup.mushCount = newPropGroup.countList[i - 1];
				}
			}
			// A group without a mushroom keeps mushCount 0, so it matches only a kind with
			// countKind 0; a group matching no kind is not stored.
			for(int j = 0; j < mushroomCountKind.Length; j++){
				if(mushroomCountKind[j] == newPropGroup.mushCount){
					propInfoList[j].Add(newPropGroup);
				}
			}
        } 
	}
}

/// <summary>
/// One prop group: contentList, countList and posList are parallel by index, and mushCount copies
/// the count of the mushroom entry.
/// </summary>
public class PropGroup{
	public int mushCount;
	public ArrayList contentList;
	public int[] countList;
	public string[] posList;
	
	public PropGroup(){
		contentList = new ArrayList();
	}
}
