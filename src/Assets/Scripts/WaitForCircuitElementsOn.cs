/*
 * Starting in Start, polls the listed circuit elements each frame until all count as on. It then
 * waits _Delay seconds and raises the UnityEvent once.
 */
using UnityEngine;
using UnityEngine.Events;

public class WaitForCircuitElementsOn : MonoBehaviour
{
	[SerializeField] private CircuitElement[] _CircuitElements = null;
	[SerializeField] private float _Delay = 0.0f;
	[SerializeField] private bool _PulseIsOk = false;
	[SerializeField] private UnityEvent _AllElementsOnEvent = new UnityEvent();
	
	void Start ()
	{
		StartCoroutine(WaitForElementsOnCr());
	}

	private System.Collections.IEnumerator WaitForElementsOnCr()
	{
		var hasBeenOn = new bool[_CircuitElements.Length];
		while (true)
		{
			for (int i = 0; i < hasBeenOn.Length; i++)
				hasBeenOn[i] = (_PulseIsOk && hasBeenOn[i]) || _CircuitElements[i].OutputState;
			// An empty element list passes on the first check.
			if (System.Array.TrueForAll(hasBeenOn, on => on))
				break;
			yield return null;
		}
		yield return new WaitForSeconds(_Delay);
		_AllElementsOnEvent.Invoke();
	}
}
