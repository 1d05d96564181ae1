/*
 * A link that shows its child current mesh only while ShowCurrent is on and it carries power.
 */
using UnityEngine;

public class Trace : DirectLinkBase
{
	public bool ShowCurrent { get; set; }

	void Update()
	{
		var currentMesh = transform.Find(SegmentsBuilder.CurrentMeshName);
		if (currentMesh != null)
			currentMesh.gameObject.SetActive(ShowCurrent && OutputState);
	}
}
