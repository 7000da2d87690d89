/*
 * Contract for anything carrying a settable on/off flag named actived.
 */
using UnityEngine;

namespace AlvoRia
{
	public interface IActivable
	{
		bool actived{get; set;}
	}
}
