/*
 * Component whose Start and Update callbacks are empty.
 */
using UnityEngine;

public class Polyline : MonoBehaviour
{
	#region MonoBehavior

	private void Start()
	{}

	private void Update()
	{}

	#endregion
}
