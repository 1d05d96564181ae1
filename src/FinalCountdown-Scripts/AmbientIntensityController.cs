using UnityEngine;

/// <summary>
/// Also runs in the editor, so this value overrides the scene's ambient intensity every frame, in
/// edit mode and in play.
/// </summary>
[ExecuteInEditMode]
public class AmbientIntensityController : MonoBehaviour
{
	public float DesiredAmbientIntensity;

	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		RenderSettings.ambientIntensity = DesiredAmbientIntensity;
	}
}
