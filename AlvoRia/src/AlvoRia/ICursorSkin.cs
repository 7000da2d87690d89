/*
 * Cursor display contract; percent and useLeftHand are write-only, while position and visibility
 * can be read back.
 */
using UnityEngine;

namespace AlvoRia
{
	public interface ICursorSkin
	{
		int percent {set;}
		bool useLeftHand {set;}
		Vector3 pos { get; set; }
		bool visible {get; set;}
	}
}
