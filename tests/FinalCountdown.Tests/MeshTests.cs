/*
 * Tests mesh generation in two ways: scene tests start a level, find an object by name and read
 * back the meshes, colliders and point arrays it built, and the remaining tests call the static
 * builders and helpers directly. Scene tests go through Start, which resets the host before each
 * scene so objects from an earlier test are gone. Line and Pin turn trace vertices and pin
 * transforms into world points, which Near compares within a distance tolerance.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using V3 = UnityEngine.Vector3;

// SegmentsBuilder, WireFollowTransform, NinePatch, and the mesh and bounds helpers.
public class MeshTests
{
	/// <summary>
	/// Fails when the two points are eps or more apart, and reports the actual vector.
	/// </summary>
	static void Near(V3 expected, V3 actual, float eps = 1e-5f) { Assert.True(V3.Distance(expected, actual) < eps, actual.ToString()); }

	/// <summary>
	/// Sums the distances between consecutive points, so a single point gives 0; an empty array
	/// makes Enumerable.Range throw on a count of -1.
	/// </summary>
	static float Length(V3[] p) { return Enumerable.Range(1, p.Length - 1).Sum(i => V3.Distance(p[i - 1], p[i])); }

	/// <summary>
	/// Play.Find asserts that the named object exists and is active before the component lookup.
	/// </summary>
	static T Start<T>(string scene, string name) where T : Component
	{
		// Follows Play.Start's order without saving a level or waiting, so the test reads what the
		// scene built when it started.
		Host.Reset(); Scenes.Register(); Host.Start(scene);
		return Play.Find(name).GetComponent<T>();
	}

	/// <summary>
	/// Uses .mesh, so the regeneration test can compare the returned instance by reference.
	/// </summary>
	static Mesh MeshOf(Component c, string child) { return c.transform.Find(child).GetComponent<MeshFilter>().mesh; }

	// The trace's centre line: the middle of its top face at each point.
	static V3[] Line(SegmentsBuilder trace)
	{
		var v = MeshOf(trace, "TraceMesh").vertices;
		// Each group of four vertices is one cross-section, and vertices 1 and 2 of the group are
		// averaged. For example, 24 vertices give 6 line points; leftover vertices beyond a
		// multiple of four are ignored.
		return Enumerable.Range(0, v.Length / 4).Select(k => trace.transform.TransformPoint(0.5f * (v[4 * k + 1] + v[4 * k + 2]))).ToArray();
	}

	// At the traces' altitude.
	static V3 Pin(string element, string pin) { var p = Play.Find(element).transform.Find(pin).position; return new V3(p.x, p.y, -0.0002f); }

	[Fact]
	public void ATraceGoesPinToPinAtRightAnglesWithBevels_WithMeshesAndBoxes()
	{
		var trace = Start<SegmentsBuilder>("IntroToCurrents", "Trace [Battery -> Switch]");
		// The material names must match the three child meshes in this exact order.
		Assert.Equal(new[] { "Trace", "Board", "Current" }, new[] { "TraceMesh", "BoardMesh", "CurrentMesh" }
			.Select(m => trace.transform.Find(m).GetComponent<MeshRenderer>().sharedMaterial.name));
		var line = Line(trace);
		Near(Pin("Battery", "Out 0"), line[0]);
		Near(Pin("Switch", "In 0"), line.Last());
		// More than four points shows the bevels were added, and CurrentMesh has exactly two
		// vertices per line point.
		Assert.Equal((true, 2 * line.Length), (line.Length > 4, MeshOf(trace, "CurrentMesh").vertices.Length));
		// The children of trace.Mesh are read as one box per segment, in line order.
		var boxes = trace.Mesh.Cast<Transform>().Select(t => t.GetComponent<BoxCollider>()).ToArray();
		Assert.Equal(line.Length - 1, boxes.Length);
		for (var i = 1; i < line.Length; i++)
		{
			var d = line[i] - line[i - 1];
			// Each segment is horizontal, vertical, or diagonal with |dx| equal to |dy|.
			Assert.True(Mathf.Abs(d.x) < 1e-5f || Mathf.Abs(d.y) < 1e-5f || Mathf.Abs(Mathf.Abs(d.x) - Mathf.Abs(d.y)) < 1e-5f);
			Near(line[i - 1] + 0.5f * d, boxes[i - 1].transform.position);
			// The box is 0.003 longer than its segment along its y axis, checked to 5 decimals.
			Assert.Equal(d.magnitude + 0.003f, boxes[i - 1].size.y, 5);
			Assert.True(boxes[i - 1].isTrigger);
		}
	}

	[Fact]
	public void AWireGetsItsTubes_AndLiveWiresEveryThreePoints_IfCutable()
	{
		var wire = Start<SegmentsBuilder>("ClockBomb", "Wire [Battery -> Detonator]");
		Assert.Equal(new[] { "Red Insulation", "Copper" }, new[] { wire.OuterTube, wire.InnerTube }.Select(t => t.GetComponent<MeshRenderer>().sharedMaterial.name));
		V3[] outer = wire.GeneratedTubeOuterPoints, inner = wire.GeneratedTubeInnerPoints;
		// Only x and y are compared, because the Vector2 cast drops z.
		Assert.Equal(((Vector2)Pin("Battery", "Out 2"), (Vector2)Pin("Detonator", "In 0")), ((Vector2)inner[0], (Vector2)inner.Last()));
		// The outer tube is shorter than the inner one by InnerVisibleLength at each end.
		Assert.Equal(Length(inner) - 2 * wire.WireParameters.InnerVisibleLength, Length(outer), 4);
		// The interior points of the outer tube, without its two ends, must appear as one run
		// inside the inner points, starting where the inner points first equal outer[1].
		Assert.Equal(outer.Skip(1).Take(outer.Length - 2), inner.SkipWhile(p => !p.Equals(outer[1])).Take(outer.Length - 2));

		var capsules = wire.OuterTube.Cast<Transform>().Select(t => t.GetComponent<LiveWire>()).ToArray();
		// Uses integer division. With 10 outer points there are 3 capsules, spanning 0-3, 3-6 and
		// 6-9. With 11 points there are 4, and the last spans 9-10 because Math.Min clamps it.
		Assert.Equal((outer.Length + 1) / 3, capsules.Length);
		for (var k = 0; k < capsules.Length; k++)
		{
			Assert.Equal(3 * k, capsules[k].StartIndex);
			Assert.Equal(Math.Min(3 * k + 3, outer.Length - 1), capsules[k].EndIndex);
			Assert.True(capsules[k].GetComponent<CapsuleCollider>().isTrigger);
		}

		wire.GetComponent<Wire>().Cutable = false;
		// Passes true to force a rebuild, so the cleared Cutable flag takes effect and no capsules
		// remain.
		wire.UpdateSegments(true);
		Assert.Equal(0, wire.OuterTube.childCount);

		wire.WireParameters.InnerDiameter = 0;
		// A zero inner diameter removes only the inner tube; the outer tube and its points remain.
		wire.UpdateSegments(true);
		Assert.True(wire.InnerTube == null && wire.OuterTube != null);
		Assert.Empty(wire.GeneratedTubeInnerPoints);
	}

	[Fact]
	public void SegmentsAreRegeneratedOnlyWhenAnEndMoved()
	{
		var trace = Start<SegmentsBuilder>("IntroToCurrents", "Trace [Switch -> Buzzer]");
		var mesh = MeshOf(trace, "TraceMesh");
		// Nothing has moved, so the call must keep the same mesh instance.
		trace.UpdateSegments();
		Assert.Same(mesh, MeshOf(trace, "TraceMesh"));

		Play.Find("Buzzer").transform.position += new V3(0, 0.03f, 0);
		trace.UpdateSegments();
		Assert.NotSame(mesh, MeshOf(trace, "TraceMesh"));
		// After the Buzzer moves up 0.03, the rebuilt line must end on its shifted pin.
		Near(Pin("Buzzer", "In 0"), Line(trace).Last());
	}

	[Fact]
	public void ATraceRebuiltWithoutBoardOrCurrentMaterialDropsThatMesh()
	{
		var trace = Start<SegmentsBuilder>("IntroToCurrents", "Trace [Switch -> Buzzer]");
		Host.SetField(trace, "_BoardMaterial", null);
		trace.UpdateSegments(true);
		// Without a board material, the board mesh is dropped while the current mesh stays.
		Assert.Equal((false, true), (trace.transform.Find("BoardMesh") != null, trace.transform.Find("CurrentMesh") != null));
		Host.SetField(trace, "_AnimationMaterial", null);
		trace.UpdateSegments(true);
		Assert.Equal((false, true), (trace.transform.Find("CurrentMesh") != null, trace.transform.Find("TraceMesh") != null));

		// Start resets the host, so the trace modified above no longer exists.
		var unplugged = Start<SegmentsBuilder>("IntroToCurrents", "Trace [Battery -> Switch]");
		// A fresh OutConnection replaces the first outgoing link, and after a rebuild no child
		// whose name ends in Mesh is left.
		unplugged.GetComponent<Trace>().Outgoings[0] = new OutConnection();
		unplugged.UpdateSegments(true);
		Assert.Equal(0, unplugged.transform.Cast<Transform>().Count(t => t.name.EndsWith("Mesh")));
	}

	[Fact]
	public void WireFollowTransformMovesItsPointAndTheWireNextFrame()
	{
		var wire = Start<SegmentsBuilder>("ClockBomb", "Wire [Battery -> Detonator]");
		var target = new GameObject().transform;
		target.position = new V3(-0.1f, -0.2f, 0);
		var point = wire.transform.Find("Routing").GetChild(0);
		Host.SetField(point.gameObject.AddComponent<WireFollowTransform>(), "_Target", target);

		// One frame is enough for the point to take the target's position and for the wire to pass
		// within 0.005 of it.
		Host.Step();
		Assert.Equal(target.position, point.position);
		Assert.True(wire.GeneratedTubeOuterPoints.Min(p => V3.Distance(p, target.position)) < 0.005f);
	}

	[Fact]
	public void NinePatchRegenerateBuildsItsMeshAndMaterial()
	{
		var patch = Start<NinePatch>("IntroToCurrents", "Board Background");
		// Keeps a reference to the assigned material so the test can check, after the second
		// regeneration, that it survives.
		var asset = patch.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material();
		var red = new Color(1, 0, 0);
		Host.SetField(patch, "_color", red);
		Host.Send(patch.gameObject, "Regenerate");
		var mesh = patch.GetComponent<MeshFilter>().mesh;
		V3[] v = mesh.vertices; int[] t = mesh.triangles;
		Assert.Equal(36, v.Length);
		Assert.Equal(mesh.uv, mesh.uv2);
		// Same-facing, tiling the unit square once.
		var w = Enumerable.Range(0, t.Length / 3).Select(i => -0.5f * V3.Cross(v[t[3 * i + 1]] - v[t[3 * i]], v[t[3 * i + 2]] - v[t[3 * i]]).z).ToArray();
		Assert.Equal(1, w.Sum(), 5);
		// The sum of each triangle's area times its three corner positions equals three times the
		// area-weighted centroid, so a zero result means the patch is centred on the origin.
		Near(V3.zero, Enumerable.Range(0, t.Length).Aggregate(V3.zero, (sum, i) => sum + w[i / 3] * v[t[i]]));
		// Borders: 0.0025 on the board (scaled 0.6 x 0.4), 0.1 of the texture.
		Assert.Equal(new[] { 0.5f - 0.0025f / 0.6f, 0.5f }, v.Select(p => Mathf.Abs(p.x)).Distinct().OrderBy(x => x));
		Assert.Equal(new[] { 0.5f - 0.0025f / 0.4f, 0.5f }, v.Select(p => Mathf.Abs(p.y)).Distinct().OrderBy(y => y));
		// Outer coordinates of ±0.5 map to uv 0 or 1. Inner coordinates map to 0.1 when negative
		// and 0.9 when positive, so x = -0.5 gives 0 and x ≈ 0.4958 gives 0.9.
		Func<float, float> tex = x => Mathf.Abs(x) == 0.5f ? x + 0.5f : x < 0 ? 0.1f : 0.9f;
		Assert.All(Enumerable.Range(0, 36), i => Near(new V3(tex(v[i].x), tex(v[i].y)), mesh.uv[i]));
		var material = patch.GetComponent<MeshRenderer>().sharedMaterial;
		// The name shows the renderer now holds a generated material rather than the one assigned
		// above.
		Assert.Equal(("PCB(modified)", "PCB Texture", red), (material.name, material.mainTexture.name, material.color));

		Host.SetField(patch, "_FillCenter", false);
		Host.Send(patch.gameObject, "Regenerate");
		Host.Step();
		// Leaving out the centre removes 4 vertices, so 36 becomes 32.
		Assert.Equal(32, patch.GetComponent<MeshFilter>().mesh.vertices.Length);
		// After a frame, the generated material compares equal to null while the assigned one
		// survives.
		Assert.True(material == null && asset != null);
	}

	[Fact]
	public void BezierControlPointsMakeThirds_OrASplineSmoothAtInnerKnots()
	{
		V3[] a, b, k = { V3.zero, new V3(3, 6, -3) };
		BezierSpline.GetCurveControlPoints(k, out a, out b);
		// With two knots, the control points are at one third and two thirds of the chord, so
		// (3,6,-3) / 3 gives (1,2,-1).
		Near(new V3(1, 2, -1), a.Single());
		Near(new V3(2, 4, -2), b.Single());

		k = new[] { V3.zero, new V3(1, 2, 0), new V3(3, 1, 1), new V3(4, 3, 0), new V3(6, 3, 2) };
		BezierSpline.GetCurveControlPoints(k, out a, out b);
		for (var i = 1; i < 4; i++)
		{
			// The first derivative is continuous: the incoming and outgoing handles at each inner
			// knot are equal.
			Near(k[i] - b[i - 1], a[i] - k[i], 1e-4f);
			// The second derivative is continuous at each inner knot.
			Near(a[i - 1] - 2 * b[i - 1] + k[i], k[i] - 2 * a[i] + b[i], 1e-4f);
		}
		Assert.Throws<ArgumentNullException>(() => BezierSpline.GetCurveControlPoints(null, out a, out b));
		Assert.Throws<ArgumentException>(() => BezierSpline.GetCurveControlPoints(new[] { V3.one }, out a, out b));
	}

	// Split points are estimated: a segment may pass the max by a few %.
	[Fact]
	public void WireGeneratePointsKeepsEndsExactAndSegmentsAboutTheMax()
	{
		var k = new[] { V3.zero, new V3(0.3f, 0.2f, 0), new V3(0.6f, -0.1f, 0.1f), V3.right };
		foreach (var pts in new[] { WireMeshBuilder.GeneratePoints(k, 0.02f), WireMeshBuilder.GeneratePoints(k[0], new V3(0.3f, 0.6f, 0), k[3], new V3(0.2f, -0.4f, 0), 0.02f) })
		{
			Assert.Equal((k[0], k[3]), (pts[0], pts.Last()));
			// The bound of 0.022 allows a segment to run 10% over the 0.02 maximum.
			Assert.True(Enumerable.Range(1, pts.Length - 1).Max(i => V3.Distance(pts[i - 1], pts[i])) <= 0.022f);
		}
		Assert.Throws<ArgumentNullException>(() => WireMeshBuilder.GeneratePoints(null));
		Assert.Throws<ArgumentException>(() => WireMeshBuilder.GeneratePoints(new[] { V3.one }));
		// Four knots paired with arrays of lengths 2 and 3 must be rejected.
		Assert.Throws<ArgumentException>(() => WireMeshBuilder.GeneratePoints(k, new V3[2], new V3[3]));
		// Each tuple sets one of length, angle or count to zero, and both overloads must throw for
		// it.
		foreach (var (length, angle, count) in new[] { (0f, 5f, 10), (1f, 0f, 10), (1f, 5f, 0) })
		{
			Assert.Throws<ArgumentException>(() => WireMeshBuilder.GeneratePoints(k, length, angle, count));
			Assert.Throws<ArgumentException>(() => WireMeshBuilder.GeneratePoints(k[0], V3.up, k[3], V3.up, length, angle, count));
		}
	}

	[Fact]
	public void WireGenerateMeshMakesARingPerPoint_AndCapsUnlessAskedNot()
	{
		V3[] tube = { V3.zero, V3.forward, new V3(0, 1, 2) };
		var open = WireMeshBuilder.GenerateMesh(tube, 0.5f, 6, true);
		// With 6 sides, each ring has 7 vertices, so 3 rings give 21. The 2 gaps between rings
		// times 6 sides times 2 triangles give 24 triangles, or 72 indices.
		Assert.Equal((21, 72), (open.vertices.Length, open.triangles.Length));
		for (var i = 0; i < 21; i++)
			Assert.Equal(0.25f, V3.Distance(tube[i / 7], open.vertices[i]), 5);
		var capped = WireMeshBuilder.GenerateMesh(tube, 0.5f, 6);
		// Each cap adds 8 vertices and 6 triangles.
		Assert.Equal((21 + 2 * 8, 72 + 2 * 18), (capped.vertices.Length, capped.triangles.Length));
		var t = capped.triangles;
		// No triangle repeats an index.
		Assert.All(Enumerable.Range(0, t.Length / 3), i => Assert.Equal(3, t.Skip(3 * i).Take(3).Distinct().Count()));
		Assert.All(new Action[] { () => WireMeshBuilder.GenerateMesh(tube.Take(1).ToList()), () => WireMeshBuilder.GenerateMesh(tube, 0),
			() => WireMeshBuilder.GenerateMesh(tube, 1, 0) }, a => Assert.Throws<ArgumentException>(a));
	}

	[Fact]
	public void TraceMeshesHaveTheirCountsAndWidths_WiderAtRightAngles()
	{
		V3[] pts = { V3.zero, V3.right, new V3(1, 1, 0) }; V3 up = V3.forward;
		Mesh trace = TraceMeshBuilder.GenerateMesh(pts, up, 0.1f, 0.5f), board = TraceMeshBuilder.GenerateBoardMesh(pts, up, 0.1f, 0.5f),
			current = TraceMeshBuilder.GenerateAnimationMesh(pts, up, 0.1f);
		// The trace mesh has 12 vertices and 12 triangles, the board mesh 12 vertices and 8
		// triangles, and the current mesh 6 vertices and 4 triangles.
		Assert.Equal(new[] { 12, 36, 12, 24, 6, 12 }, new[] { trace, board, current }.SelectMany(m => new[] { m.vertices.Length, m.triangles.Length }));
		var widths = new[] { (trace, 1, 2), (trace, 0, 3), (trace, 5, 6), (board, 8, 11), (current, 0, 1), (current, 2, 3) }
			.Select(w => Math.Round(V3.Distance(w.Item1.vertices[w.Item2], w.Item1.vertices[w.Item3]), 5));
		// Across the right-angle corner, the pairs are 0.1 × √2 ≈ 0.14142 apart.
		Assert.Equal(new[] { 0.1, 0.102, 0.14142, 0.104, 0.1, 0.14142 }, widths);
		var one = pts.Take(1).ToList();
		Assert.All(new Action[] { () => TraceMeshBuilder.GenerateMesh(one, up), () => TraceMeshBuilder.GenerateBoardMesh(one, up),
			() => TraceMeshBuilder.GenerateAnimationMesh(one, up) }, a => Assert.Throws<ArgumentException>(a));
	}

	[Fact]
	public void MeshBuilderAddVertMustMatchItsUv2AndTangentChannels()
	{
		V3 v = V3.one; Vector2 u = Vector2.one; Vector4 t = default; Color32 c = default;
		MeshBuilder plain = new MeshBuilder(1, 1), uv2 = new MeshBuilder(1, 1, false, true), both = new MeshBuilder(1, 1, true, true), tan = new MeshBuilder(1, 1, true);
		plain.AddVert(v, v, u, c);
		uv2.AddVert(v, v, u, u, c);
		both.AddVert(v, v, t, u, u, c);
		Assert.All(new Action[]
		{
			() => plain.AddVert(v, v, u, u, c), () => plain.AddVert(v, v, t, u, u, c), () => uv2.AddVert(v, v, u, c), () => uv2.AddVert(v, v, t, u, u, c),
			() => both.AddVert(v, v, u, c), () => both.AddVert(v, v, u, u, c), () => tan.AddVert(v, v, t, u, u, c),
		}, a => Assert.Throws<Exception>(a));
		// Rejected calls add nothing. tan has tangents but no uv2 and rejected its only call, so
		// it stays at 0 vertices.
		Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { plain.Vertices.Count, uv2.UV2s.Count, both.Tangents.Count, tan.Vertices.Count });
	}

	[Fact]
	public void MeshBuilderFlushScalesAndResets_AMeshCopyUndoesTheScales()
	{
		var builder = new MeshBuilder(3, 3, true, true);
		for (var i = 0; i < 3; i++)
			builder.AddVert(new V3(i, 1, 2), V3.up, new Vector4(1, 0, 0, i), new Vector2(i, 0.5f), new Vector2(0.25f, i), Color.white);
		builder.AddTriangle(0, 2, 1);
		// The first argument is the vertex count and the second is the triangle count: 3 vertices
		// and 1 triangle.
		Assert.Equal(new MeshBookmark(3, 1), builder.GetBookmark());

		var mesh = builder.Flush(MeshTopology.Triangles, 2, 4, 8);
		// The positions scale by 2, the uv by 4 and the uv2 by 8, so (2,1,2) becomes (4,2,4),
		// (2,0.5) becomes (8,2) and (0.25,2) becomes (2,16). Tangents are not scaled.
		Assert.Equal((new V3(4, 2, 4), new Vector2(8, 2), new Vector2(2, 16), new Vector4(1, 0, 0, 2)), (mesh.vertices[2], mesh.uv[2], mesh.uv2[2], mesh.tangents[2]));
		Assert.Equal((3, 3, "0 2 1"), (mesh.vertices.Length, mesh.colors32.Length, string.Join(" ", mesh.triangles)));
		// Flush empties the builder, including its uv2 and tangent lists.
		Assert.Equal((new MeshBookmark(0, 0), 0, 0), (builder.GetBookmark(), builder.UV2s.Count, builder.Tangents.Count));

		var copy = new MeshBuilder(mesh, 2, 4, 8);
		// Building from the mesh with the same scales divides them back out.
		Assert.Equal((new V3(2, 1, 2), new Vector2(2, 0.5f), new Vector2(0.25f, 2)), (copy.Vertices[2], copy.UVs[2], copy.UV2s[2]));
	}

	[Fact]
	public void AMeshWithoutTangentsOrUv2ReopensAsAPlainBuilder()
	{
		var builder = new MeshBuilder(1, 0);
		builder.AddVert(V3.zero, V3.forward, Vector2.zero, Color.white);
		// A mesh without tangents or uv2 reopens as a plain builder, so the plain AddVert call is
		// accepted.
		var reopened = new MeshBuilder(builder.Flush());
		reopened.AddVert(V3.one, V3.forward, Vector2.one, Color.white);
		Assert.Equal(2, reopened.Flush().vertices.Length);
	}

	[Fact]
	public void MeshBookmarkComparersOrderByTriangleOrVertexIndex()
	{
		var marks = new[] { new MeshBookmark(5, 1), new MeshBookmark(2, 7), new MeshBookmark(9, 3) };
		Assert.Equal(new[] { 1, 3, 7 }, marks.OrderBy(m => m, new MeshBookmark.TriComparer()).Select(m => m.TriIndex));
		Assert.Equal(new[] { 2, 5, 9 }, marks.OrderBy(m => m, new MeshBookmark.VertComparer()).Select(m => m.VertIndex));
	}

	static T Collider<T>(V3 at, V3 scale) where T : Component
	{
		var go = new GameObject();
		go.transform.localPosition = at; go.transform.localScale = scale; return go.AddComponent<T>();
	}

	[Fact]
	public void BoundsMeetColliders2DAtAnyDepth_3DOnesInDepth_AndEncompassThem()
	{
		Host.Reset();
		var bounds = new Bounds(new V3(1, 2, 3), new V3(2, 2, 2));
		// The 2D bounds keep x and y, centre z at 0 and set the z size to 1.
		Assert.Equal((new V3(1, 2, 0), new V3(2, 2, 1)), (bounds.ToBounds2D().center, bounds.ToBounds2D().size));

		var deep = Collider<Collider2D>(new V3(2.5f, 2, 9), new V3(2, 2, 1));
		var far = Collider<Collider2D>(new V3(-3, 0, 3), new V3(1, 3, 1));
		// deep lies at z 9, far outside the bounds' z range of 2 to 4, yet still counts for a 2D
		// collider.
		Assert.True(bounds.IntersectColliders(new[] { far, deep }));
		Assert.False(bounds.IntersectColliders(new[] { far }));

		var box = Collider<BoxCollider>(new V3(4, 2, 3), V3.one);
		var behind = Collider<BoxCollider>(new V3(1, 2, 9), V3.one);
		// box spans x 3.5 to 4.5, beyond the bounds' max x of 2, and behind lies outside in z.
		Assert.False(bounds.IntersectColliders(new Collider[] { box, behind }));
		box.size = new V3(5, 1, 1);
		// A size of 5 stretches box to x 1.5 to 6.5, which overlaps the bounds.
		Assert.True(bounds.IntersectColliders(new Collider[] { box }));

		var all = BoundsUtils.ComputeEncompassingBounds(new[] { deep, far });
		// deep spans x 1.5 to 3.5, y 1 to 3 and sits at z 9. far spans x -3.5 to -2.5, y -1.5 to
		// 1.5 and sits at z 3.
		Assert.Equal((new V3(-3.5f, -1.5f, 3), new V3(3.5f, 3, 9)), (all.min, all.max));
	}

	[Fact]
	public void ArrayExtensionsRepeatIndexesBothWays_FillAndPickAtRandom()
	{
		var a = new[] { 10, 20, 30 };
		// Indices wrap in both directions over a length of 3: -1 and 5 give 2, -3 and 3 give 0,
		// and 4 gives 1.
		Assert.Equal(new[] { 2, 0, 2, 0, 1, 2 }, new[] { -1, -3, -4, 3, 4, 5 }.Select(i => a.RepeatIndex(i)));
		a.Fill(7);
		Assert.Equal(new[] { 7, 7, 7 }, a);
		var picks = Enumerable.Range(0, 300).Select(_ => new[] { "a", "b", "c" }.RandomPick());
		// With 300 picks, the chance that one value never appears is about 3 × (2/3)^300.
		Assert.Equal(new[] { "a", "b", "c" }, picks.Distinct().OrderBy(p => p));
	}
}
