// Stand-in for the Unity engine (not Unity's code): meshes, materials, textures, cameras, colliders and animators. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum MeshTopology
	{
		Triangles
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector4[] tangents { get; set; } = new Vector4[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public int[] triangles { get; set; } = new int[0];

		public void MarkDynamic()
		{
		}

		public void SetIndices(int[] indices, MeshTopology topology, int submesh)
		{
			// The topology and submesh are ignored and the indices replace triangles, while Unity
			// keeps a separate index list per submesh.
			triangles = indices;
		}
	}

	// An asset as a scene holds it: the host creates them.
	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Sprite : Object
	{
	}

	public class Material : Object
	{
		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			color = source.color;
		}

		public Texture mainTexture { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
		/// <summary>
		/// Always the same mesh as mesh here, while Unity's mesh getter gives the filter its own
		/// copy of a shared mesh.
		/// </summary>
		public Mesh sharedMesh { get { return mesh; } }
	}

	public class Renderer : Component
	{
		public Material sharedMaterial { get; set; }
		public Material material
		{
			// The same material as sharedMaterial here, while Unity's material getter makes a copy
			// for this renderer.
			get { return sharedMaterial; }
			set { sharedMaterial = value; }
		}
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// The field of view is fixed here, while Unity sets it per camera.
		/// </summary>
		const float _FieldOfView = 60;

		public static Camera main
		{
			get
			{
				foreach (var camera in FindObjectsOfType<Camera>())
					if (camera.enabled && camera.gameObject.tag == "MainCamera")
						return camera;
				return null;
			}
		}

		float FocalLength { get { return Screen.height * 0.5f / (float)Math.Tan(_FieldOfView * Mathf.Deg2Rad * 0.5f); } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			var direction = new Vector3((position.x - Screen.width * 0.5f) / FocalLength, (position.y - Screen.height * 0.5f) / FocalLength, 1);
			return new Ray(transform.position, transform.rotation * direction);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(Screen.width * 0.5f + FocalLength * local.x / local.z, Screen.height * 0.5f + FocalLength * local.y / local.z, local.z);
		}
	}

	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera camera, Vector3 worldPoint)
		{
			return camera == null ? worldPoint : camera.WorldToScreenPoint(worldPoint);
		}

		// Screen space overlay: a canvas's world units are screen pixels.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera camera, out Vector2 localPoint)
		{
			localPoint = rect.InverseTransformPoint(screenPoint);
			return true;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				var half = Vector3.Scale(size, transform.lossyScale) * 0.5f;
				Vector3 right = transform.right * half.x, up = transform.up * half.y, forward = transform.forward * half.z;
				var extents = new Vector3(
					Math.Abs(right.x) + Math.Abs(up.x) + Math.Abs(forward.x),
					Math.Abs(right.y) + Math.Abs(up.y) + Math.Abs(forward.y),
					Math.Abs(right.z) + Math.Abs(up.z) + Math.Abs(forward.z));
				return new Bounds(transform.position, extents * 2);
			}
		}
	}

	public class CapsuleCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2;
	}

	// A unit square in the plane of its transform, scaled by it.
	public class Collider2D : Behaviour
	{
		public Bounds bounds
		{
			get
			{
				var scale = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), 0));
			}
		}
	}

	// Records its parameters: a trigger stays set, there is no state machine.
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> _Bools = new Dictionary<string, bool>();
		readonly Dictionary<int, float> _LayerWeights = new Dictionary<int, float>();

		public void SetBool(string name, bool value) { _Bools[name] = value; }
		public bool GetBool(string name) { return _Bools.TryGetValue(name, out var value) && value; }
		public void SetTrigger(string name) { _Bools[name] = true; }
		public void SetLayerWeight(int layerIndex, float weight) { _LayerWeights[layerIndex] = weight; }
		public float GetLayerWeight(int layerIndex) { return _LayerWeights.TryGetValue(layerIndex, out var weight) ? weight : 0; }
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		On,
		Off
	}
}
