/*
 * Exposes Application.OpenURL as a public method that takes the page address as a string.
 */
using UnityEngine;

public class OpenBrowser : MonoBehaviour
{
	public void OpenBrowserPage(string aPage)
	{
		Application.OpenURL(aPage);
	}
}
