// Stand-in for the Unity engine (not Unity's code): objects, game objects and components, with Unity's null semantics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		private string _Name = "";
		internal bool _Destroyed;

		public virtual string name
		{
			get { return _Name; }
			set { _Name = value; }
		}

		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._Destroyed; }

		public static void Destroy(Object obj, float t = 0) { World.Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { World.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? ((Component)target).gameObject;
			// The object's whole root is kept here, while Unity keeps only a root object and warns
			// for a child.
			go.transform.root.gameObject._Scene = World.DontDestroyScene;
		}

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return World.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go._Components).OfType<T>().ToArray();
		}

		// The scripts instantiate game objects (prefabs) only.
		public static T Instantiate<T>(T original) where T : Object
		{
			// A component passed in throws an invalid cast here, while Unity clones its game
			// object and returns the copy's component.
			return (T)(Object)World.Clone((GameObject)(Object)original, null);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _Components = new List<Component>();
		internal SceneData _Scene;
		private bool _ActiveSelf = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			_Scene = World.SceneForNewObjects();
			transform = new Transform();
			transform.Attach(this);
			World.Objects.Add(this);
			foreach (var type in components)
				AddComponent(type);
		}

		public Transform transform { get; internal set; }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public Scene scene { get { return new Scene(transform.root.gameObject._Scene); } }
		public bool activeSelf { get { return _ActiveSelf; } }
		public bool activeInHierarchy { get { return _ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			_ActiveSelf = value;
			World.Activate(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform))
				return World.ToRectTransform(this);
			var component = (Component)Activator.CreateInstance(type);
			World.DefaultSerializedFields(component);
			component.Attach(this);
			World.Added(component);
			return component;
		}

		public T GetComponent<T>() { return _Components.OfType<T>().FirstOrDefault(); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// An undefined tag gives null here, while Unity throws for it.
			return World.Objects.FirstOrDefault(go => go.activeInHierarchy && go.tag == tag);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; private set; }
		public Transform transform { get { return gameObject.transform; } }

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		internal void Attach(GameObject go)
		{
			gameObject = go;
			go._Components.Add(this);
		}

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var found = t.gameObject.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return World.Hierarchy(gameObject).Where(go => go.activeInHierarchy).SelectMany(go => go._Components).OfType<T>().ToArray();
		}
	}

	public class Behaviour : Component
	{
		private bool _Enabled = true;

		public bool enabled
		{
			get { return _Enabled; }
			set { _Enabled = value; }
		}

		public bool isActiveAndEnabled { get { return _Enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _Awoken;
		internal bool _Started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// The coroutine starts even on an inactive object here, while Unity refuses with an
			// error.
			var coroutine = new Coroutine(this, routine);
			World.Coroutines.Add(coroutine);
			coroutine.Advance();
			return coroutine;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> _Children = new List<Transform>();
		private Transform _Parent;

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get { return _Parent; } }
		public Transform root { get { return _Parent == null ? this : _Parent.root; } }
		public int childCount { get { return _Children.Count; } }
		public Transform GetChild(int index) { return _Children[index]; }

		public Vector3 position
		{
			get { return _Parent == null ? localPosition : _Parent.TransformPoint(localPosition); }
			set { localPosition = _Parent == null ? value : _Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _Parent == null ? localRotation : _Parent.rotation * localRotation; }
			set { localRotation = _Parent == null ? value : Quaternion.Inverse(_Parent.rotation) * value; }
		}

		public Vector3 lossyScale { get { return _Parent == null ? localScale : Vector3.Scale(_Parent.lossyScale, localScale); } }

		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 point)
		{
			var p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return _Parent == null ? p : _Parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			if (_Parent != null)
				point = _Parent.InverseTransformPoint(point);
			var p = Quaternion.Inverse(localRotation) * (point - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 worldPosition = position, worldScale = lossyScale;
			var worldRotation = rotation;
			if (_Parent == null)
				gameObject._Scene = gameObject._Scene ?? World.SceneForNewObjects();
			else
			{
				gameObject._Scene = root.gameObject._Scene;
				_Parent._Children.Remove(this);
			}
			_Parent = parent;
			if (parent != null)
				parent._Children.Add(this);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				var parentScale = parent == null ? Vector3.one : parent.lossyScale;
				localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
			}
			World.Activate(gameObject);
		}

		public Transform Find(string path)
		{
			var found = this;
			foreach (var part in path.Split('/'))
			{
				found = found._Children.FirstOrDefault(c => c.name == part);
				if (found == null)
					return null;
			}
			return found;
		}

		public IEnumerator GetEnumerator() { return _Children.ToList().GetEnumerator(); }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }

		public Vector2 anchoredPosition
		{
			// Read as the local position, as if anchors and pivot met at the parent's origin,
			// while Unity measures it from the anchors.
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}
}
