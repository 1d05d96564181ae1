// Stand-in for the Unity engine (not Unity's code): events with persistent (scene) and runtime listeners, pointer handlers.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		// A listener wired in the scene: RemoveAllListeners leaves it.
		internal abstract void AddPersistent(UnityAction call);
	}

	[System.Serializable]
	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> _Persistent = new List<UnityAction>();
		readonly List<UnityAction> _Runtime = new List<UnityAction>();

		public void AddListener(UnityAction call) { _Runtime.Add(call); }
		public void RemoveAllListeners() { _Runtime.Clear(); }
		internal override void AddPersistent(UnityAction call) { _Persistent.Add(call); }

		public void Invoke()
		{
			foreach (var call in _Persistent.Concat(_Runtime).ToList())
				call();
		}
	}

	[System.Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction> _Persistent = new List<UnityAction>();
		readonly List<UnityAction<T0>> _Runtime = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { _Runtime.Add(call); }
		public void RemoveAllListeners() { _Runtime.Clear(); }
		internal override void AddPersistent(UnityAction call) { _Persistent.Add(call); }

		public void Invoke(T0 arg0)
		{
			// Persistent listeners here are called without the argument, while Unity passes it to
			// a dynamic persistent listener.
			_Persistent.ToList().ForEach(call => call());
			_Runtime.ToList().ForEach(call => call(arg0));
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}

	public interface IEventSystemHandler
	{
	}

	public interface IPointerEnterHandler : IEventSystemHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}
}
