/*
 * Keeps this GameObject alive across scene loads, from Start onward.
 */
using UnityEngine;

public class KeepMusic : MonoBehaviour
{
	void Start()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
	}
}
