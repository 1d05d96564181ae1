// Stand-in for the Unity engine (not Unity's code): UI components keep their state for the host to show.
using UnityEngine.Events;

namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public Material material { get; set; }
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	public class Text : Graphic
	{
		public string text { get; set; } = "";
	}

	public class Selectable : Behaviour
	{
		public bool interactable { get; set; } = true;
		/// <summary>
		/// Returns only the interactable flag in this stub, whereas Unity also returns false when
		/// an enclosing CanvasGroup disallows interaction.
		/// </summary>
		public bool IsInteractable() { return interactable; }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		private bool _IsOn;

		public ToggleEvent onValueChanged { get; } = new ToggleEvent();

		public bool isOn
		{
			get { return _IsOn; }
			set
			{
				if (_IsOn == value)
					return;
				_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class InputField : Selectable
	{
		public string text { get; set; } = "";
	}
}
