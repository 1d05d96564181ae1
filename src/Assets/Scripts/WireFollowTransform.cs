using UnityEngine;

public class WireFollowTransform : MonoBehaviour
{
	[SerializeField] Transform _Target = null;

	private SegmentsBuilder _ParentWire;

	void Awake()
	{
		_ParentWire = GetComponentInParent<SegmentsBuilder>();
	}

	// Use this for initialization
	void Start ()
	{
		transform.position = _Target.position;
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.position = _Target.position;
		// Rebuilds the parent wire every frame after moving; a SegmentsBuilder must exist on this
		// object or above it.
		_ParentWire.UpdateSegments(false);
	}
}
