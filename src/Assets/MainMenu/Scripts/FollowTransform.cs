/*
 * Keeps this UI element over a world-space target in both edit mode and play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FollowTransform : MonoBehaviour
{
	public Transform _Target;
	public RectTransform _Canvas;

	void LateUpdate()
	{
		if (_Target != null && _Canvas != null)
		{
			var rectTransform = GetComponent<RectTransform>();

			var screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, _Target.position);
			var localPos = Vector2.zero;

			// The null camera suits a screen-space overlay canvas. If the conversion fails, the
			// element keeps its last anchored position.
			if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_Canvas, screenPos, null, out localPos))
				rectTransform.anchoredPosition = localPos;
		}
	}
}
