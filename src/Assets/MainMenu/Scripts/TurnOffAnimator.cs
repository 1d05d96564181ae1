/*
 * Hands control from this object's Animator to its CameraTilt component when TurnOff is called.
 */
using UnityEngine;

public class TurnOffAnimator : MonoBehaviour
{
	public void TurnOff()
	{
		GetComponent<Animator>().enabled = false;
		GetComponent<CameraTilt>().enabled = true;
	}
}
