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
		
	}
}
