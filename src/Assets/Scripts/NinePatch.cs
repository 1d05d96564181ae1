/*
 * Builds a nine-slice quad mesh on a unit square centred at the origin, so the border can keep a
 * fixed size while the object is scaled. It also gives the mesh a cloned material with the chosen
 * texture and colour. Regenerate is run from the component's context menu. It computes four cut
 * lines per axis in mesh space and in UV space, adds a centre quad and eight border quads through
 * AddQuad, and assigns the result to a MeshFilter and a MeshRenderer, adding either if missing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class NinePatch : MonoBehaviour
{
	[SerializeField] private Texture2D _texture = null;

	[SerializeField] private Material _material = null;

	[SerializeField] private Color _color = Color.white;

	/// <summary>
	/// Border width in local units, or in world units when _AbsoluteMeshBorder is set.
	/// </summary>
	[SerializeField] private Vector2 _meshBorder = new Vector2(0.0025f, 0.0025f);

	[SerializeField] private bool _AbsoluteMeshBorder = true;

	/// <summary>
	/// Border in UV space, as a fraction of the texture on each side.
	/// </summary>
	[SerializeField] private Vector2 _textureBorder = new Vector2(0.1f, 0.1f);

	[SerializeField] private bool _FillCenter = true;

	/// <summary>
	/// Records the lossy scale the mesh was last generated for.
	/// </summary>
	[HideInInspector, SerializeField] private Vector2 _CurrentGenScale;

	/// <summary>
	/// Vertices go in the order (x1,y1), (x0,y1), (x0,y0), (x1,y0); triangles (0,2,1) and (0,3,2)
	/// split the quad along the diagonal from the first to the third. Both UV channels get the same
	/// coordinates.
	/// </summary>
	private void AddQuad(MeshBuilder meshBuilder, float x0, float y0, float x1, float y1, float tx0, float ty0, float tx1, float ty1)
	{
		var index = meshBuilder.Vertices.Count;
		meshBuilder.AddVert(new Vector3(x1, y1), Vector3.forward, new Vector2(tx1, ty1), new Vector2(tx1, ty1), Color.white);
		meshBuilder.AddVert(new Vector3(x0, y1), Vector3.forward, new Vector2(tx0, ty1), new Vector2(tx0, ty1), Color.white);
		meshBuilder.AddVert(new Vector3(x0, y0), Vector3.forward, new Vector2(tx0, ty0), new Vector2(tx0, ty0), Color.white);
		meshBuilder.AddVert(new Vector3(x1, y0), Vector3.forward, new Vector2(tx1, ty0), new Vector2(tx1, ty0), Color.white);
		meshBuilder.AddTriangle(index, index + 2, index + 1);
		meshBuilder.AddTriangle(index, index + 3, index + 2);
	}

	[ContextMenu("Regenerate Mesh")]
	private void Regenerate()
	{
		var currentScale = transform.lossyScale;

		float xMeshBorder, yMeshBorder;
		if (_AbsoluteMeshBorder) {
			// Dividing by the scale keeps the world-space border constant: a border of 0.0025 on a
			// scale of 0.5 becomes 0.005 locally, which the scale shrinks back to 0.0025.
			xMeshBorder = Mathf.Clamp01(_meshBorder.x / currentScale.x);
			yMeshBorder = Mathf.Clamp01(_meshBorder.y / currentScale.y);
		} else {
			xMeshBorder = Mathf.Clamp01(_meshBorder.x);
			yMeshBorder = Mathf.Clamp01(_meshBorder.y);
		}

		var xTextureBorder = Mathf.Clamp01(_textureBorder.x);
		var yTextureBorder = Mathf.Clamp01(_textureBorder.y);

		var halfExtX = 0.5f;
		var halfExtY = 0.5f;

		var x0On0 = -halfExtX;
		var x3On0 = halfExtX;
		var y0On0 = -halfExtY;
		var y3On0 = halfExtY;

		var x1On0 = -halfExtX + xMeshBorder;
		var x2On0 = halfExtX - xMeshBorder;

		var y1On0 = -halfExtY + yMeshBorder;
		var y2On0 = halfExtY - yMeshBorder;

		var x0OnT = 0.0f;
		var x3OnT = 1.0f;
		var y0OnT = 0.0f;
		var y3OnT = 1.0f;

		var x1OnT = x0OnT + xTextureBorder;
		var x2OnT = x3OnT - xTextureBorder;
		var y1OnT = y0OnT + yTextureBorder;
		var y2OnT = y3OnT - yTextureBorder;

		Mesh mesh = null;

		// Border quads are added only when all four borders are positive; otherwise only the
		// centre is drawn, or nothing at all.
		var needQuads = xMeshBorder > 0.0f && yMeshBorder > 0.0f && xTextureBorder > 0.0f && yTextureBorder > 0.0f;
		if (_FillCenter || needQuads)
		{
			// Each quad has four vertices and two triangles, so the centre plus eight border quads
			// gives 36 vertices and 18 triangles.
			var vertCount = (_FillCenter ? 4 : 0) + (needQuads ? 32 : 0);
			var meshBuilder = new MeshBuilder(vertCount, vertCount / 2, false, true);
			if (_FillCenter)
			{
				AddQuad(meshBuilder, x1On0, y1On0, x2On0, y2On0, x1OnT, y1OnT, x2OnT, y2OnT);
			}
			if (needQuads)
			{
				AddQuad(meshBuilder, x0On0, y0On0, x1On0, y1On0, x0OnT, y0OnT, x1OnT, y1OnT);
				AddQuad(meshBuilder, x2On0, y0On0, x3On0, y1On0, x2OnT, y0OnT, x3OnT, y1OnT);
				// Swapping both corners mirrors the quad through its centre, which keeps the same
				// winding as the other quads.
				AddQuad(meshBuilder, x3On0, y3On0, x2On0, y2On0, x3OnT, y3OnT, x2OnT, y2OnT);
				AddQuad(meshBuilder, x0On0, y2On0, x1On0, y3On0, x0OnT, y2OnT, x1OnT, y3OnT);
				AddQuad(meshBuilder, x0On0, y1On0, x1On0, y2On0, x0OnT, y1OnT, x1OnT, y2OnT);
				AddQuad(meshBuilder, x2On0, y1On0, x3On0, y2On0, x2OnT, y1OnT, x3OnT, y2OnT);
				AddQuad(meshBuilder, x1On0, y0On0, x2On0, y1On0, x1OnT, y0OnT, x2OnT, y1OnT);
				AddQuad(meshBuilder, x1On0, y2On0, x2On0, y3On0, x1OnT, y2OnT, x2OnT, y3OnT);
			}
			mesh = meshBuilder.Flush(MeshTopology.Triangles);
		}

		var meshFilter = gameObject.GetComponent<MeshFilter>();
		if (meshFilter == null)
		{
			meshFilter = gameObject.AddComponent<MeshFilter>();
		}
		// When neither the centre nor the border is requested, the mesh is null and the filter is
		// cleared.
		meshFilter.mesh = mesh;

		// A new material is made on each run; the name suffix marks the copies this component
		// owns.
		var material = new Material(_material);
		material.name += "(modified)";
		material.mainTexture = _texture;
		material.color = _color;

		var meshRenderer = gameObject.GetComponent<MeshRenderer>();
		if (meshRenderer == null)
		{
			meshRenderer = gameObject.AddComponent<MeshRenderer>();
		}
		else if (meshRenderer.sharedMaterial != null && meshRenderer.sharedMaterial.name.EndsWith("(modified)"))
		{
			// Only copies marked by the suffix are destroyed, so a material assigned by hand is
			// left alone.
			DestroyImmediate(meshRenderer.sharedMaterial);
		}
		meshRenderer.sharedMaterial = material;
		_CurrentGenScale = currentScale;
		Debug.Log(this.GetHierarchyName() + " 9-patch generated");
	}
}
