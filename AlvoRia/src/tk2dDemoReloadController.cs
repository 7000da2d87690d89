/*
 * Reload loads the currently loaded scene again.
 */
using UnityEngine;

[AddComponentMenu("2D Toolkit/Demo/tk2dDemoReloadController")]
public class tk2dDemoReloadController : MonoBehaviour
{
	private void Reload()
	{
		Application.LoadLevel (Application.loadedLevel);
	}
}
