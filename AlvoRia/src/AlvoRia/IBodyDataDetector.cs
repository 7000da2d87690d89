/*
 * Activable detector contract: two separate methods, each taking an IBodyData frame.
 */
using UnityEngine;

namespace AlvoRia
{
	public interface IBodyDataDetector : IActivable
	{
        void Detect(IBodyData bodyData);
        void Detect2(IBodyData bodyData);
    }
}
