/*
 * Activable contract for reacting to an integer gesture ID through two separate entry points.
 */
using UnityEngine;

namespace AlvoRia
{
	public interface IGestureResponder : IActivable
	{
        void HandleGesture(int gestureID);
        void HandleGesture2(int gestureID);
    }
}
