/*
 * Holds one frame of tracked body joints as 2D points, plus an integer gesture identifier.
 */
using UnityEngine;

namespace AlvoRia
{
	public interface IBodyData
	{
		Vector2 hip {get; set;}
		Vector2 upBody {get; set;}
		Vector2 neck {get; set;}
		Vector2 face {get; set;}
		Vector2 shoulderL {get; set;}
		Vector2 shoulderR {get; set;}
		Vector2 elbowL {get; set;}
		Vector2 elbowR {get; set;}
		Vector2 handL {get; set;}
		Vector2 handR {get; set;}
		/// <summary>
		/// Plain int; this interface gives its values no meaning.
		/// </summary>
		int gestureID {get; set;}
	}
}
