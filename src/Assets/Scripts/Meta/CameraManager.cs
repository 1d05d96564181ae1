/*
 * Sets the Blur flag on this object's Animator to blur the view or to clear it.
 */
using UnityEngine;

public class CameraManager : MonoBehaviourSingleton<CameraManager>
{
	public void Blur(bool blur)
	{
		GetComponent<Animator>().SetBool("Blur", blur);
	}
}
