/*
 * Turns the object from the rotation it had at Start by up to _MaxAngle degrees on two axes,
 * following the mouse.
 */
using UnityEngine;

public class CameraTilt : MonoBehaviour
{
	[SerializeField] private float _MaxAngle = 2.0f;

	private Quaternion _BaseRotation;

	void Start()
	{
		_BaseRotation = transform.localRotation;
	}

	// Tilts the camera a little toward the mouse.
	void Update()
	{
		// The mouse is mapped to -1..1 across the screen, so x = 960 on a 1280 wide screen gives
		// 2*960/1280-1 = 0.5.
		var x = Mathf.Clamp(2.0f * Input.mousePosition.x / Screen.width - 1.0f, -1.0f, 1.0f);
		var y = Mathf.Clamp(2.0f * Input.mousePosition.y / Screen.height - 1.0f, -1.0f, 1.0f);
		transform.localRotation = _BaseRotation * Quaternion.Euler(-y * _MaxAngle, x * _MaxAngle, 0.0f);
	}
}
