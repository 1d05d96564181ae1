/*
 * Steps every active CircuitElement below this object in fixed beats while Heartbeats is on.
 * FastForward makes game time count five times over.
 */
using UnityEngine;

public class Circuit : MonoBehaviour
{
	public const float BeatDuration = 0.05f;
	/// <summary>
	/// 1 / 0.05 gives 20 beats per second.
	/// </summary>
	internal static readonly int BeatsPerSecond = Mathf.RoundToInt(1f / BeatDuration);
	private const float _FastForwardFactor = 5f;

	private float _BeatTime;

	public bool Heartbeats { get; set; }
	public bool FastForward { get; set; }

	void Update()
	{
		if (!Heartbeats)
			return;

		_BeatTime += Time.deltaTime * (FastForward ? _FastForwardFactor : 1f);
		// A long frame runs several beats: 0.12 s gives two beats and leaves 0.02 s for the next
		// frame.
		while (_BeatTime >= BeatDuration)
		{
			_BeatTime -= BeatDuration;
			var elements = GetComponentsInChildren<CircuitElement>();
			// All outputs are computed before any are delivered, so each element reads the states
			// from the previous beat whatever the child order.
			foreach (var element in elements)
				element.ComputeOutput();
			foreach (var element in elements)
				element.DeliverOutputs();
		}
	}
}
