// Stand-in for the Unity engine (not Unity's code): the members that are the host's alone. The host registers the build
// scenes, starts the player, steps its frames, delivers keys and the mouse, and reads what a player would see or hear.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Host
	{
		public const float FrameTime = 1f / 60f;

		// Clears the world; player prefs are kept in that file, or in memory without one.
		public static void Reset(string prefsFile = null)
		{
			World.Reset();
			Time.time = 0;
			Time.deltaTime = 0;
			Input.Pressed.Clear();
			Input.mousePosition = Vector3.zero;
			Cursor.Texture = null;
			Application.QuitRequested = false;
			Application.LastUrl = null;
			PlayerPrefs.Reset(prefsFile);
		}

		// Appends a scene to the build list: the action builds its objects as the scene file holds them.
		public static void AddScene(string name, System.Action build)
		{
			World.BuildScenes.Add(new KeyValuePair<string, System.Action>(name, build));
		}

		public static void Start(string sceneName)
		{
			World.LoadNow(SceneManagement.SceneManager.BuildIndex(sceneName), false);
		}

		public static void Step(float deltaTime = FrameTime)
		{
			World.Step(deltaTime);
		}

		public static void Wait(float seconds)
		{
			for (var end = Time.time + seconds - FrameTime * 0.5f; Time.time < end && !QuitRequested;)
				World.Step(FrameTime);
		}

		// Input.GetKeyDown(key) is true during the next frame.
		public static void PressKey(KeyCode key)
		{
			Input.Pressed.Add(key);
		}

		public static void Hover(GameObject target)
		{
			PointAt(target);
			target.GetComponents<IPointerEnterHandler>().ForEach(h => h.OnPointerEnter(new PointerEventData()));
			SendToEnabled(target, "OnMouseEnter");
		}

		public static void Leave(GameObject target)
		{
			target.GetComponents<IPointerExitHandler>().ForEach(h => h.OnPointerExit(new PointerEventData()));
			SendToEnabled(target, "OnMouseExit");
		}

		// A button is pressed if interactable, a toggle flipped, any other object gets OnMouseDown with the mouse on it.
		public static void Click(GameObject target)
		{
			PointAt(target);
			// A real click through Unity's event system also sends pointer-up and pointer-click to
			// the handlers. Here only pointer-down reaches them, and a Button is pressed by
			// invoking onClick directly.
			target.GetComponents<IPointerDownHandler>().ForEach(h => h.OnPointerDown(new PointerEventData()));
			var button = target.GetComponent<Button>();
			var toggle = target.GetComponent<Toggle>();
			if (button != null && button.IsInteractable())
				button.onClick.Invoke();
			else if (toggle != null && toggle.IsInteractable())
				toggle.isOn = !toggle.isOn;
			else if (button == null && toggle == null)
				SendToEnabled(target, "OnMouseDown");
		}

		// Calls a method by name on every component of the object, as an animation event, SendMessage or a context menu does.
		public static bool Send(GameObject target, string message)
		{
			return target.GetComponents<Component>().Count(c => World.Send(c, message)) > 0;
		}

		// Sets a serialized field, private ones too, as a scene file does.
		public static void SetField(object target, string field, object value)
		{
			World.FindField(target.GetType(), field).SetValue(target, value);
		}

		public static object GetField(object target, string field)
		{
			return World.FindField(target.GetType(), field).GetValue(target);
		}

		public static void AddPersistentListener(UnityEventBase unityEvent, UnityAction call)
		{
			unityEvent.AddPersistent(call);
		}

		public static IEnumerable<GameObject> Objects { get { return World.Objects.Where(go => go.activeInHierarchy).ToList(); } }

		public static GameObject Find(string name)
		{
			return Objects.FirstOrDefault(go => go.name == name);
		}

		public static bool QuitRequested { get { return Application.QuitRequested; } }
		public static string LastOpenedUrl { get { return Application.LastUrl; } }
		public static Texture2D CursorTexture { get { return Cursor.Texture; } }
		public static IReadOnlyList<AudioClip> OneShots(AudioSource source) { return source.OneShots; }
		public static AudioMixerSnapshot Snapshot(AudioMixer mixer) { return mixer.Snapshot; }

		static void PointAt(GameObject target)
		{
			var camera = Camera.main;
			Input.mousePosition = target.transform is RectTransform || camera == null
				? target.transform.position
				: camera.WorldToScreenPoint(target.transform.position);
		}

		static void SendToEnabled(GameObject target, string message)
		{
			foreach (var behaviour in target.GetComponents<MonoBehaviour>().Where(b => b.enabled))
				World.Send(behaviour, message);
		}

		static T[] GetComponents<T>(this GameObject go)
		{
			return go._Components.OfType<T>().ToArray();
		}

		static void ForEach<T>(this IEnumerable<T> items, System.Action<T> action)
		{
			foreach (var item in items)
				action(item);
		}
	}
}
