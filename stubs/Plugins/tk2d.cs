// Replacement for the outside 2D Toolkit sprites the game uses (stubs/Plugins): called members
// only. Nothing is drawn; a sprite keeps which of its collection's sprites it shows, and an
// animator which clip and frame. The art is not in the files, so a collection or library holds
// every name the scripts look up: a name not yet in it is added when first looked up.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public List<string> spriteNames = new List<string>();

	public int GetSpriteIdByName(string name)
	{
		return IdOf(spriteNames, name);
	}

	internal static int IdOf(List<string> names, string name)
	{
		if (!names.Contains(name))
		{
			names.Add(name);
		}
		return names.IndexOf(name);
	}
}

public class tk2dSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection;
	public int spriteId;
	public Color color = Color.white;

	/// <summary>
	/// Looks the name up in the sprite's collection, making one for the sprite when it has none.
	/// </summary>
	public int GetSpriteIdByName(string name)
	{
		if (Collection == null)
		{
			Collection = gameObject.AddComponent<tk2dSpriteCollectionData>();
		}
		return Collection.GetSpriteIdByName(name);
	}

	/// <summary>
	/// The sprite shown: the collection's entry at spriteId.
	/// </summary>
	public tk2dSpriteDefinition CurrentSprite
	{
		get
		{
			tk2dSpriteDefinition definition = new tk2dSpriteDefinition();
			if (Collection != null && spriteId >= 0 && spriteId < Collection.spriteNames.Count)
			{
				definition.name = Collection.spriteNames[spriteId];
			}
			return definition;
		}
	}

	public void Build()
	{
	}
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public List<string> clipNames = new List<string>();
	public int DefaultClipId;
	public int CurrentFrame;

	public int GetClipIdByName(string name)
	{
		return tk2dSpriteCollectionData.IdOf(clipNames, name);
	}

	/// <summary>
	/// Shows that frame of the default clip.
	/// </summary>
	public void SetFrame(int currFrame)
	{
		CurrentFrame = currFrame;
	}
}
