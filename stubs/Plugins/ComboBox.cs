// Replacement for the outside ComboBox GUI script the game uses (stubs/Plugins): called members
// only. A button shows the selected item; clicking it opens the list below, and clicking an item
// selects it and closes the list.
using UnityEngine;

public class ComboBox
{
	Rect rect;
	GUIContent[] listContent;
	GUIStyle buttonStyle;
	GUIStyle listStyle;
	bool isOpen;
	int selectedItemIndex;

	public ComboBox(Rect rect, GUIContent buttonContent, GUIContent[] listContent, GUIStyle buttonStyle, string boxStyle, GUIStyle listStyle)
	{
		this.rect = rect;
		this.listContent = listContent;
		this.buttonStyle = buttonStyle;
		this.listStyle = listStyle;
		selectedItemIndex = System.Array.IndexOf(listContent, buttonContent);
	}

	public int SelectedItemIndex
	{
		get { return selectedItemIndex; }
	}

	public void setPosAndSize(Rect rect)
	{
		this.rect = rect;
	}

	public int Show()
	{
		if (GUI.Button(rect, listContent[selectedItemIndex], buttonStyle))
		{
			isOpen = !isOpen;
		}
		else if (isOpen)
		{
			for (int i = 0; i < listContent.Length; i++)
			{
				Rect itemRect = new Rect(rect.x, rect.y + rect.height * (i + 1), rect.width, rect.height);
				if (GUI.Button(itemRect, listContent[i], listStyle))
				{
					selectedItemIndex = i;
					isOpen = false;
				}
			}
		}
		return selectedItemIndex;
	}
}
