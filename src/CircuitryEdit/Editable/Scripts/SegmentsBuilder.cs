/*
 * Builds the 3D geometry of a circuit link in this object's local space, as either a flat trace
 * with bevelled corners or a round wire tube. UpdateSegments is the entry point: it reads the link
 * component's source and target connectors and the children of _RoutingPointsRoot, then compares
 * them with the cached values from the last build. Only on a change, or when an expected child
 * mesh is missing, does it call Instantiate3dTrace or Instantiate3dWire and refresh the caches.
 * Generated meshes and colliders live on child objects that are found by fixed names. This makes
 * the child names the shared state between runs. InstantiateSegments instead lays out 2D UI
 * rectangles from the cached routing points, so it depends on UpdateSegments having filled that
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Utilities;

[ExecuteInEditMode]
[SelectionBase]
[RequireComponent(typeof(DirectLinkBase))]
public class SegmentsBuilder : MonoBehaviour {
    /// <summary>
    /// Name of the child that holds the animation mesh. Instantiate3dTrace builds it, and
    /// UpdateSegments destroys it when the link loses an end.
    /// </summary>
    public const string CurrentMeshName = "CurrentMesh";
    
    /// <summary>
    /// A span whose offset along one axis is at or below this value counts as straight, so it is
    /// not split into a dog-leg.
    /// </summary>
    const float _SingleLineTreshold = 0.0005f;
    /// <summary>
    /// Tolerance in local units used by UpdateSegments to decide whether the endpoints or routing
    /// points have moved since the last build.
    /// </summary>
    const float _Vector2ComparisonEpsilon = 1e-4f;
    const string _InnerTubeName = "InnerTube", _OuterTubeName = "OuterTube";
    const string _TraceMeshName = "TraceMesh", _BoardMeshName = "BoardMesh";

    const string _UndoName = "Generate Trace/Wire mesh";

    /// <summary>
    /// ToArray returns a new array, so callers cannot modify the serialized point list through this
    /// property.
    /// </summary>
    public Vector3[] GeneratedTubeInnerPoints {
        get { return _GeneratedTubeInnerPoints.ToArray(); }
    }

    public Vector3[] GeneratedTubeOuterPoints {
        get { return _GeneratedTubeOuterPoints.ToArray(); }
    }

    public WireGenerationParameters WireParameters {
        get { return _WireParameters; }
    }
    
    /// <summary>
    /// Affects wires only; UpdateSegments always asks for trace colliders.
    /// </summary>
    public bool DisableColliderGeneration { get; set; }

    // Meshes
    public Transform Mesh {get {return transform.Find(_TraceMeshName);}}
    /// <summary>
    /// Each lookup searches the children by name and yields null when the child is absent, which
    /// UpdateSegments treats as a reason to rebuild.
    /// </summary>
    public Transform InnerTube {get {return transform.Find(_InnerTubeName);}}
    public Transform OuterTube {get {return transform.Find(_OuterTubeName);}}
    

    /// <summary>
    /// The direct children of this transform, in sibling order, are the intermediate route points;
    /// UpdateSegments logs an error and stops while it is unassigned.
    /// </summary>
    [SerializeField] Transform _RoutingPointsRoot;
    [SerializeField, FormerlySerializedAs("_WireParams")] WireGenerationParameters _WireParameters;
    [SerializeField, FormerlySerializedAs("_TraceSegmentPrefab")] GameObject _SegmentPrefab;

    [SerializeField] Material _TraceMaterial;
    [SerializeField] Material _BoardMaterial;
    [SerializeField] Material _AnimationMaterial;
    
    [SerializeField, FormerlySerializedAs("_TraceThickness")]
    [FormerlySerializedAs("_SegmentThickness")]
    float _TraceWidth = 0.006f;
    [SerializeField] float _TraceThicknessPct = 0.5f;
    /// <summary>
    /// Intended size of a corner cut; for a right-angle corner the bevel chord Instantiate3dTrace
    /// produces has exactly this length.
    /// </summary>
    [SerializeField] float _TraceBevelLength = 0.01f;
    /// <summary>
    /// CorrectTracePoint places every trace point at z = -_TraceAltitude in the start connector's
    /// local space.
    /// </summary>
    [SerializeField] float _TraceAltitude = 0.0002f;
    /// <summary>
    /// Width of the animation strip passed to TraceMeshBuilder.GenerateAnimationMesh.
    /// </summary>
    [SerializeField] float _CurrentTraceWidth = 0.002f;
    [SerializeField] Color _TraceColor = Color.white;

    /// <summary>
    /// Inputs of the last successful build, in this object's local space; serialized with the
    /// component so change detection persists alongside the generated children.
    /// </summary>
    [SerializeField, HideInInspector] Vector3[] _CachedRoutingPoints;
    [SerializeField, HideInInspector] Vector3 _CachedStartPoint = Vector3.zero;
    [SerializeField, HideInInspector] Vector3 _CachedEndPoint = Vector3.zero;
    /// <summary>
    /// Outer holds the points the outer tube was built on (trimmed when an inner tube exists);
    /// inner holds the full path, or is empty when no inner tube was built.
    /// </summary>
    [SerializeField, HideInInspector] Vector3[] _GeneratedTubeOuterPoints;
    [SerializeField, HideInInspector] Vector3[] _GeneratedTubeInnerPoints;

    /// <summary>
    /// Renames the object, tears down all generated children when either end is missing, otherwise
    /// rebuilds only if force is set, a needed child is gone, or any point moved by more than the
    /// tolerance.
    /// </summary>
    public void UpdateSegments(bool force = false) {
        if (_RoutingPointsRoot == null) {
            Debug.LogError("RoutingPointsRoot not assigned for " + name);
            return;
        }

        var trace = GetComponent<DirectLinkBase>();
        // Clean box and bounds previously generated
        var innerTubeTransf = InnerTube;
        var outerTubeTransf = OuterTube;
        var tubeTransf = Mesh;
        // Outgoing is optional
        var outgoing = new OutConnection();
        // The link's start comes from CircuitryEditorUtils.FindOutgoing for this link at connector
        // 0; its Target and ConnectorIndex pick the output connector used below.
        var input = CircuitryEditorUtils.FindOutgoing(new OutConnection(trace, 0));

        if (trace == null) {
            name = "Trace (no DirectLinkBase component!)";
        } else {
            // Only the first outgoing connection is used as the link's end.
            if (trace.Outgoings.Length > 0)
                outgoing = trace.Outgoings[0];
            // Produces names such as "Wire [Switch -> ?]", with "?" standing for an end that is
            // not connected.
            name = trace.GetType().Name + " [" +
                   (input.Target == null ? "?" : input.Target.name) + " -> " +
                   (outgoing.Target == null ? "?" : outgoing.Target.name) +
                   "]";
        }
        
        // With an end missing there is nothing to connect, so every generated child mesh is
        // destroyed rather than left showing stale geometry.
        if (trace == null || outgoing.Target == null || input.Target == null) {
            if (innerTubeTransf != null)
                DestroyImmediate(innerTubeTransf.gameObject);
            if (outerTubeTransf != null)
                DestroyImmediate(outerTubeTransf.gameObject);
            if (tubeTransf != null)
                DestroyImmediate(tubeTransf.gameObject);
            DestroyMeshGO(_BoardMeshName);
            DestroyMeshGO(CurrentMeshName);
            return;
        }

        // ConnectorIndex values are used directly as array indices into the connector lists.
        var inputConnectorTransf = input.Target.OutputConnectors[input.ConnectorIndex];
        var startPoint = transform.InverseTransformPoint(inputConnectorTransf.position);
        var endPoint = transform.InverseTransformPoint(outgoing.Target.InputConnectors[outgoing.ConnectorIndex].position);
        // Route points are converted to this object's local space, the same space as the cache, so
        // the comparison below ignores moves of the whole object.
        var routePts = _RoutingPointsRoot.Cast<Transform>().Select(r => transform.InverseTransformPoint(r.position)).ToArray();
        // A Wire component with no parameters or a non-positive diameter is still drawn as a flat
        // trace.
        var isWire = trace is Wire && _WireParameters != null && _WireParameters.Diameter > 0.0f;
        // Compute the routing for the bounds
        
        if (isWire) {
            // A child that was deleted by hand forces a rebuild even when the cached points still
            // match.
            if (outerTubeTransf == null)
                force = true;
            if (_WireParameters.GenerateInnerTube && innerTubeTransf == null)
                force = true;
        }
        else {
            if (tubeTransf == null)
                force = true;
        }

        const float eps = _Vector2ComparisonEpsilon;
        
        // Endpoints count as moved at distances above eps; routing points must all be closer than
        // eps and equal in count, so adding or removing a route child always rebuilds.
        if (force || Vector3.Distance(_CachedStartPoint, startPoint) > eps ||
            Vector3.Distance(_CachedEndPoint, endPoint) > eps ||
            !routePts.SequenceEqual(_CachedRoutingPoints, new FuncEqualityComparer<Vector3>((l, r) => Vector3.Distance(l, r) < eps))) {
            
            // Removes the other kind's children so that switching between trace and wire leaves
            // only one kind of geometry behind.
            if (!isWire) {
                if (innerTubeTransf != null)
                    DestroyImmediate(innerTubeTransf.gameObject);
                if (outerTubeTransf != null)
                    DestroyImmediate(outerTubeTransf.gameObject);
                
            }
            else {
                if (isWire && tubeTransf != null)
                    DestroyImmediate(tubeTransf.gameObject);
            }

            if (isWire) {
                // Wire colliders are built only when they are not disabled and the wire is marked
                // Cutable.
                var generateCols = !DisableColliderGeneration && (trace as Wire).Cutable;
                Instantiate3dWire(startPoint, endPoint, routePts, inputConnectorTransf, _WireParameters.MaxSegmentLength, generateCols);
            } else {
                Instantiate3dTrace(startPoint, endPoint, routePts, inputConnectorTransf, true);
            }
            // The caches are written after generation, so an exception during generation leaves
            // the old values and the next call retries.
            _CachedRoutingPoints = routePts;
            _CachedStartPoint = startPoint;
            _CachedEndPoint = endPoint;
            
            Debug.Log(this.GetHierarchyName() + " trace/wire regenerated");
        }

    }

    /// <summary>
    /// Walks count + 1 spans: start to first cached point, between consecutive cached points, and
    /// last cached point to end; with two cached points that gives three spans. Converting to
    /// Vector2 drops z.
    /// </summary>
    private void InstantiateSegments(Vector2 aStartPoint, Vector2 aEndPoint, Vector2[] aRoutingPoints, Transform aRefTransf) {
        var root = "Segments";
        var segmentsRoot = transform.Find(root);
        if (segmentsRoot == null) {
            segmentsRoot = new GameObject(root).transform;
            segmentsRoot.SetParent(transform, false);
        }
        
        for (int i = 0, count = _CachedRoutingPoints.Length; i <= count; i++) {
            // not necessarily cached points
            Vector2 startPoint;
            if (i == 0)
                startPoint = aStartPoint;
            else
                startPoint = _CachedRoutingPoints[i - 1];
            Vector2 endPoint;
            if (i == count)
                endPoint = aEndPoint;
            else
                endPoint = _CachedRoutingPoints[i];
            Instantiate3Segments(segmentsRoot, startPoint, endPoint, aRefTransf);
        }
    }
    
    /// <summary>
    /// Approximates each span with axis-aligned rectangles: one when the span is nearly vertical or
    /// horizontal, otherwise a Z shape. Example: (0,0) to (4,2) has |dx| &gt; |dy|, middle (2,1),
    /// giving a width-2 bar at (1,0), a height-2 bar at (2,1) and a width-2 bar at (3,2).
    /// </summary>
    private void Instantiate3Segments(Transform aSegmentsRoot, Vector2 aStartPoint, Vector2 aEndPoint, Transform aRefTransf) {
        var middlePoint = 0.5f * (aStartPoint + aEndPoint);
        if( Mathf.Abs(aStartPoint.x - aEndPoint.x) <= _SingleLineTreshold) {
            InstantiateLine(aSegmentsRoot, middlePoint, _TraceWidth, Mathf.Abs(aStartPoint.y - aEndPoint.y), aRefTransf);
        } else if( Mathf.Abs(aStartPoint.y - aEndPoint.y) <= _SingleLineTreshold) {
            InstantiateLine(aSegmentsRoot, middlePoint, Mathf.Abs(aStartPoint.x - aEndPoint.x), _TraceWidth, aRefTransf);
        } else {
            var delta = aEndPoint - aStartPoint;
            if ( Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) {
                var point1 = 0.5f * (aStartPoint + middlePoint);
                point1.y = aStartPoint.y;
                var point2 = 0.5f * (middlePoint + aEndPoint);
                point2.y = aEndPoint.y;

                InstantiateLine(aSegmentsRoot, point1,      Mathf.Abs(aStartPoint.x - middlePoint.x), _TraceWidth, aRefTransf);
                InstantiateLine(aSegmentsRoot, middlePoint, _TraceWidth, Mathf.Abs(aStartPoint.y - aEndPoint.y), aRefTransf);
                InstantiateLine(aSegmentsRoot, point2,      Mathf.Abs(middlePoint.x - aEndPoint.x), _TraceWidth, aRefTransf);
            } else {
                var point1 = 0.5f * (aStartPoint + middlePoint);
                point1.x = aStartPoint.x;
                var point2 = 0.5f * (middlePoint + aEndPoint);
                point2.x = aEndPoint.x;

                InstantiateLine(aSegmentsRoot, point1, _TraceWidth, Mathf.Abs(aStartPoint.y - middlePoint.y), aRefTransf);
                InstantiateLine(aSegmentsRoot, middlePoint,      Mathf.Abs(aStartPoint.x - aEndPoint.x), _TraceWidth, aRefTransf);
                InstantiateLine(aSegmentsRoot, point2, _TraceWidth, Mathf.Abs(middlePoint.y - aEndPoint.y), aRefTransf);
            }
        }
    }

    /// <summary>
    /// The prefab must carry a RectTransform and an Image. Its size is divided by its own lossy
    /// scale and multiplied by the reference's, so width and height end up in the reference's local
    /// units. A trace material takes precedence over the plain colour.
    /// </summary>
    private void InstantiateLine(Transform aSegmentsRoot, Vector2 aPosition, float aWidth, float aHeight, Transform aRefTransf) {
        var go = Instantiate(_SegmentPrefab);
        go.name = "Segment #" + aSegmentsRoot.childCount;
        go.transform.SetParent(aSegmentsRoot);
        var trw = go.transform as RectTransform;
        trw.localRotation = Quaternion.identity;
        trw.position = aRefTransf.TransformPoint(aPosition);
        trw.localScale = Vector3.one;
        trw.sizeDelta = new Vector2(aWidth / trw.lossyScale.x * aRefTransf.lossyScale.x, aHeight / trw.lossyScale.y * aRefTransf.lossyScale.y);
        if (_TraceMaterial != null)
            go.GetComponent<Image>().material = _TraceMaterial;
        else
            go.GetComponent<Image>().color = _TraceColor;
    }

    
    /// <summary>
    /// Round-trips a local point through the reference connector's space to flatten it onto that
    /// plane: a point at z = 0.01 there ends at z = -_TraceAltitude, with x and y unchanged.
    /// </summary>
    Vector3 CorrectTracePoint(Vector3 point, Transform aRefTransf) {
        point = aRefTransf.InverseTransformPoint(transform.TransformPoint(point));
        point.z = -_TraceAltitude;
        return transform.InverseTransformPoint(aRefTransf.TransformPoint(point));
    }

    /// <summary>
    /// Reuses or creates the named child and resets its local transform. It destroys the previously
    /// attached mesh before assigning the new one, so repeated rebuilds do not keep old meshes
    /// alive. Shadows are only ever switched off here, so a reused child keeps whatever mode it had
    /// when aNoShadows is false.
    /// </summary>
    Transform AttachMeshToGO(string aTransfName, Mesh aMesh, Material aMat, bool aNoShadows = false) {
        var transf = transform.Find(aTransfName);
        if (transf == null) {
            transf = new GameObject(aTransfName).transform;
            transf.SetParent(transform, false);
        } else {
            transf.ResetLocal();
        }
        
        var filter = transf.GetComponent<MeshFilter>();
        if (filter == null)
            filter = transf.gameObject.AddComponent<MeshFilter>();

        var renderer = transf.GetComponent<MeshRenderer>();
        if (renderer == null)
            renderer = transf.gameObject.AddComponent<MeshRenderer>();
        
        if (filter.sharedMesh != null)
            DestroyImmediate(filter.sharedMesh);
        filter.mesh = aMesh;
        renderer.material = aMat;
        if (aNoShadows)
            renderer.shadowCastingMode =  UnityEngine.Rendering.ShadowCastingMode.Off;
        return transf;
    }
    
    void DestroyMeshGO(string aTransfName) {
        var transf = transform.Find(aTransfName);
        if (transf != null) {
            DestroyImmediate(transf.gameObject);
        }
    }
    
    /// <summary>
    /// Builds the trace polyline on the connector's plane, splits diagonal spans into axis-aligned
    /// legs, bevels the corners, then generates the trace, board and animation meshes plus box
    /// colliders, all from the same point list.
    /// </summary>
    void Instantiate3dTrace(Vector3 aStartPoint, Vector3 aEndPoint, Vector3[] aRoutingPoints, Transform aRefTransf, bool aGenerateColliders = false) {
        var localUp = transform.InverseTransformDirection(aRefTransf.up);
        var localRight = transform.InverseTransformDirection(aRefTransf.right);
        var localNormal = transform.InverseTransformDirection(aRefTransf.forward);

        aStartPoint = CorrectTracePoint(aStartPoint, aRefTransf);
        aEndPoint = CorrectTracePoint(aEndPoint, aRefTransf);

        //  Transform point to the local space of TransformSource
        List<Vector3> pts = new List<Vector3>(aRoutingPoints.Length + 2);
        pts.Add(aStartPoint);
        var previousPoint = aStartPoint;
        for (var i = 0; i <= aRoutingPoints.Length; ++i) {
            var point = (i < aRoutingPoints.Length ? CorrectTracePoint(aRoutingPoints[i], aRefTransf) : aEndPoint);
            var line = point - previousPoint;
            var dx = Vector3.Dot(line, localRight);
            var dy = Vector3.Dot(line, localUp);
            // A diagonal span is split at half of its larger axis. Example: from (0,0) to (4,2) in
            // right/up units, dx wins, so (2,0) and (2,2) are added and the path runs right 2, up
            // 2, right 2.
            if (Mathf.Abs(dx) > _SingleLineTreshold && Mathf.Abs(dy) > _SingleLineTreshold) {
                if (Mathf.Abs(dx) > Mathf.Abs(dy)) {
                    pts.Add(previousPoint + 0.5f * dx * localRight);
                    pts.Add(point - 0.5f * dx * localRight);
                } else {
                    pts.Add(previousPoint + 0.5f * dy * localUp);
                    pts.Add(point - 0.5f * dy * localUp);
                }
            }

            pts.Add(point);
            previousPoint = point;
        }
        
        // Add bevel points
        if (pts.Count > 2) {
            // bevelLen = b·√2; with b = 0.01 it is about 0.0141. Each corner is replaced by points
            // 0.5·bevelLen before and after it, and for 90° corners that chord is 0.01 long.
            // Corners whose neighbouring spans are shorter than bevelLen stay sharp; neighbours
            // are read from the unbevelled list.
            var bevelLen = 2.0f * Mathf.Sqrt(_TraceBevelLength * _TraceBevelLength / 2.0f);
            var pts2 = new List<Vector3>(pts.Count);
            pts2.Add(pts[0]);
            for (int i = 1; i < pts.Count - 1; i++) {
                var pp = pts[i - 1];
                var p = pts[i];
                var np = pts[i + 1];
                var l1 = p - pp;
                var l2 = np - p;
                var mag1 = l1.magnitude;
                var mag2 = l2.magnitude;
                if (mag1 >= bevelLen && mag2 >= bevelLen) {
                    pts2.Add(pp + (mag1 - 0.5f * bevelLen) * l1 / mag1);
                    pts2.Add(np - (mag2 - 0.5f * bevelLen) * l2 / mag2);
                } else {
                    pts2.Add(p);
                }
            }
            pts2.Add(pts[pts.Count - 1]);
            pts = pts2;
        }

        // Meshes face -localNormal, the side the altitude offset moves the points toward.
        var traceMesh = TraceMeshBuilder.GenerateMesh(pts, -localNormal, _TraceWidth, _TraceThicknessPct);
        traceMesh.name = _TraceMeshName;
        var meshTransf = AttachMeshToGO(_TraceMeshName, traceMesh, _TraceMaterial, true);

        // Generate board mesh
        if (_BoardMaterial != null) {
            var boardMesh = TraceMeshBuilder.GenerateBoardMesh(pts, -localNormal, _TraceWidth, _TraceThicknessPct);
            boardMesh.name = _BoardMeshName;
            AttachMeshToGO(_BoardMeshName, boardMesh, _BoardMaterial, true);
        } else {
            DestroyMeshGO(_BoardMeshName);
        }
        
        // Generate animation mesh
        if (_AnimationMaterial != null) {
            var currentMesh = TraceMeshBuilder.GenerateAnimationMesh(pts, -localNormal, _CurrentTraceWidth);
            currentMesh.name = CurrentMeshName;
            AttachMeshToGO(CurrentMeshName, currentMesh, _AnimationMaterial, true);
        } else {
            DestroyMeshGO(CurrentMeshName);
        }

        // Generate colliders
        meshTransf.DestroyChildren();
        if (aGenerateColliders) {

            // One box per span. CreateColliders aligns the box's Y axis with the span, and half a
            // width is added to the length so neighbouring boxes overlap at corners.
            CreateColliders<BoxCollider>(meshTransf, pts, 1, (box, i, iNext) => {
                box.size = new Vector3(_TraceWidth, Vector3.Distance(pts[i], pts[iNext]) + 0.5f * _TraceWidth, 0.1f * _TraceWidth);
                box.isTrigger = true;
            });
        }
    }

    /// <summary>
    /// Samples the wire path, optionally curves the ends toward the connectors, optionally trims
    /// the outer insulation to expose an inner core, then builds the tubes and colliders and
    /// records the resulting point lists.
    /// </summary>
    void Instantiate3dWire(Vector3 aStartPoint, Vector3 aEndPoint, Vector3[] aRoutingPoints, Transform aRefTransf,
                           float aMaxSegmentLength, bool aGenerateColliders = false, float aMaxAngleBetweenSegments = 5.0f) {
        var localNormal = transform.InverseTransformDirection(aRefTransf.forward);

        // Normalize altitude
        // no need to correct point, since those go through edit view (and it's transform)
        // It's just the inverse of the wire altitude along the normal
        aStartPoint += _WireParameters.Altitude * -localNormal;
        aEndPoint += _WireParameters.Altitude * -localNormal;
        var rawPts = new List<Vector3>(aRoutingPoints.Length + 2);
        rawPts.Add(aStartPoint);
        rawPts.AddRange(aRoutingPoints);
        rawPts.Add(aEndPoint);
        
        // Example: a straight distance of 0.1 with a maximum of 0.03 gives ceil(3.33) = 4 spans
        // and 5 evenly lerped points, 0.025 apart.
        var pointCount = 1 + Mathf.CeilToInt((aEndPoint - aStartPoint).magnitude / aMaxSegmentLength);
        Vector3[] pts;
        if (aRoutingPoints.Length == 0) {
            // one segment per MaxSegmentLength, and always at least one
            pts = new Vector3[pointCount];
            for (int i = 0; i < pointCount; i++) {
                pts[i] = Vector3.Lerp(aStartPoint, aEndPoint, i / (float)(pointCount - 1));
            }
        } else if (aRoutingPoints.Length == 2 && _WireParameters.GenerateWithTangents) {
            
            // hand-held mode, compute sensible control points from segment lenght
            var tangent1 = aRoutingPoints[0] - aStartPoint;
            // The two routing points act as tangent handles: the first relative to the start, the
            // end relative to the last.
            var tangent2 = aEndPoint - aRoutingPoints[aRoutingPoints.Length - 1];
            pts = WireMeshBuilder.GeneratePoints(aStartPoint, tangent1, aEndPoint, tangent2,
                aMaxSegmentLength, aMaxAngleBetweenSegments);
        } else {
            // hand-held mode, smooth edges of segments
            pts = WireMeshBuilder.GeneratePoints(rawPts, aMaxSegmentLength, aMaxAngleBetweenSegments);
        }
        
        // The total sampled length is used to require that the two curved endings, one radius
        // each, fit on the wire.
        var wireLen = 0.0f;
        for (int i = 1; i < pts.Length; i++)
            wireLen += Vector3.Distance(pts[i - 1], pts[i]);
        
        // Walks from the start, splitting any span longer than 0.2·r into n equal pieces (r =
        // 0.01, span 0.05 gives n = 25). Each visited point is pushed along +localNormal by r·(1 −
        // sin(acos(1 − l1/r))): r at the connector, about 0.134·r at l1 = r/2, and 0 at l1 = r, a
        // quarter-circle profile.
        if (_WireParameters.EndingsRadius > 0.0f && 2.0f * _WireParameters.EndingsRadius < wireLen) {
            // Add sections around controls
            var l1 = 0.0f;
            int i1 = 0;
            do {
                var l = Vector3.Distance(pts[i1], pts[i1 + 1]);
                if (l > 0.2f * _WireParameters.EndingsRadius) {
                    var n = Mathf.CeilToInt(l / (0.2f * _WireParameters.EndingsRadius));
                    var tmpPts = new Vector3[n];
                    var dir = Vector3.Normalize(pts[i1 + 1] - pts[i1]);
                    for (int j = 0; j < n; j++) {
                        tmpPts[j] = pts[i1] + j * l / n * dir;
                    }

                    pts = pts.Take(i1).Concat(tmpPts.Concat(pts.Skip(i1 + 1))).ToArray();
                }

                var th = Mathf.Acos(1.0f - l1 / _WireParameters.EndingsRadius);
                var delta = _WireParameters.EndingsRadius * (1.0f - Mathf.Sin(th));
                l1 += Vector3.Distance(pts[i1], pts[i1 + 1]);
                pts[i1] += delta * localNormal;
                i1++;
            } while (l1 < _WireParameters.EndingsRadius);

            // Mirrors the start pass from the far end. Inserting n points before index i1 moves
            // the current point to i1 + n − 1, so the index is advanced to stay on it.
            l1 = 0.0f;
            i1 = pts.Length - 1;
            do {
                var l = Vector3.Distance(pts[i1], pts[i1 - 1]);
                if (l > 0.2f * _WireParameters.EndingsRadius) {
                    var n = Mathf.CeilToInt(l / (0.2f * _WireParameters.EndingsRadius));
                    var tmpPts = new Vector3[n];
                    var dir = Vector3.Normalize(pts[i1] - pts[i1 - 1]);
                    for (int j = 0; j < n; j++) {
                        tmpPts[j] = pts[i1 - 1] + j * l / n * dir;
                    }
                    pts = pts.Take(i1 - 1).Concat(tmpPts.Concat(pts.Skip(i1))).ToArray();
                    i1 += n - 1;
                }

                var th = Mathf.Acos(1.0f - l1 / _WireParameters.EndingsRadius);
                var delta = _WireParameters.EndingsRadius * (1.0f - Mathf.Sin(th));
                l1 += Vector3.Distance(pts[i1], pts[i1 - 1]);
                pts[i1] += delta * localNormal;
                i1--;
            } while (l1 < _WireParameters.EndingsRadius);
        }

        // Generate inner tube if required
        Vector3[] trimmedPts = null;
        // Walks in from each end until InnerVisibleLength of path is covered, stopping at the
        // middle index. The cut point is interpolated back from the last point reached: with spans
        // of 0.01 and a visible length of 0.025, i1 = 3, l1 = 0.03, factor 0.5, so the cut falls
        // halfway between points 2 and 3.
        if (_WireParameters.GenerateInnerTube) {
            float visibleLen = Mathf.Max(0.0f, _WireParameters.InnerVisibleLength);
            var l1 = 0.0f;
            int i1 = 0;
            do {
                i1 ++;
                l1 += Vector3.Distance(pts[i1 - 1], pts[i1]);
            } while (l1 < visibleLen && i1 < pts.Length / 2);

            // Reaching the middle index means the exposed lengths would meet, so trimming is
            // abandoned and no inner tube is made.
            if (i1 == pts.Length / 2)
                Debug.LogError("Wire too short");
            else {
                var firstLen = Vector3.Distance(pts[i1 - 1], pts[i1]);
                var factor = (l1 - visibleLen) / firstLen;
                var startInnerPt = pts[i1] + factor * (pts[i1 - 1] - pts[i1]);
                
                // and for end point
                l1 = 0.0f;
                int i2 = pts.Length - 1;
                do {
                    i2 --;
                    l1 += Vector3.Distance(pts[i2 + 1], pts[i2]);
                } while (l1 < visibleLen && i2 > pts.Length / 2);

                if (i2 == pts.Length / 2)
                    Debug.LogError("Wire too short");
                else {
                    firstLen = Vector3.Distance(pts[i2 + 1], pts[i2]);
                    factor = (l1 - visibleLen) / firstLen;
                    var endInnerPt = pts[i2] + factor * (pts[i2 + 1] - pts[i2]);
                    
                    // The trimmed list is the points strictly between the two cuts, framed by the
                    // interpolated cut points.
                    var innerPts = pts.Skip(i1).Take(i2 - i1 + 1).ToList();
                    innerPts.Insert(0, startInnerPt);
                    innerPts.Add(endInnerPt);
                    trimmedPts = innerPts.ToArray();
                }
            }
        }
        
        // With an inner tube, the outer tube covers only the trimmed section, and the inner tube
        // shows beyond it over the full path.
        var outerPts = trimmedPts ?? pts;

        var outerTube = WireMeshBuilder.GenerateMesh(outerPts, _WireParameters.Diameter, _WireParameters.NumDivisions);
        var outerTransf = AttachMeshToGO(_OuterTubeName, outerTube, _TraceMaterial, trimmedPts != null);
        outerTransf.DestroyChildren();

        // Generate colliders
        if (aGenerateColliders) {
            // One capsule per three spans, with the final capsule covering whatever remains. Its
            // height adds both end caps, and LiveWire records the start and end indices into
            // outerPts.
            CreateColliders<CapsuleCollider>(outerTransf, outerPts, 3, (capsule, i, iNext) => {
                
                capsule.radius =  _WireParameters.ColliderGrowth * _WireParameters.Diameter * 0.5f;
                capsule.height = Vector3.Distance(outerPts[i], outerPts[iNext]) + 2.0f * capsule.radius;
                capsule.isTrigger = true;

                var liveWire = capsule.gameObject.AddComponent<LiveWire>();
                liveWire.StartIndex = i;
                liveWire.EndIndex = iNext;
            });
        }
        
        if (trimmedPts != null) {
            // Generate inner tube too
            var innerTube = WireMeshBuilder.GenerateMesh(pts, _WireParameters.InnerDiameter, _WireParameters.NumDivisions);
            AttachMeshToGO(_InnerTubeName, innerTube, _WireParameters.InnerMaterial);
        } else {
            DestroyMeshGO(_InnerTubeName);
            // Without an inner tube the recorded inner points are cleared, so
            // GeneratedTubeInnerPoints returns an empty array.
            _GeneratedTubeInnerPoints = new Vector3[0];
        }

        _GeneratedTubeOuterPoints = outerPts;
        if (trimmedPts != null) {
            _GeneratedTubeInnerPoints = pts;
        }
    }

    /// <summary>
    /// Creates one child collider for each step of points, clamping the last index so the tail is
    /// always covered. Each collider sits at the midpoint and is rotated so that its local Y axis
    /// lies along the line between the two points, which is the axis the box and capsule sizes
    /// above assume.
    /// </summary>
    private void CreateColliders<T>(Transform parent, IList<Vector3> pts, int step, Action<T, int, int> addColliderCallback) where T : Collider {
        for (int i = 0; i < pts.Count - 1; i+=step) {
            var j = Mathf.Min(pts.Count - 1, i + step);
            var colTransform = new GameObject("Collider#" + i).transform;
            colTransform.SetParent(parent, false);
            colTransform.localPosition = 0.5f * (pts[i] + pts[j]);
            var dv = pts[i] - pts[j];
            var angle = Vector3.Angle(dv, Vector3.up);
            colTransform.localRotation = Quaternion.AngleAxis(-angle, Vector3.Cross(dv, Vector3.up));
            var collider = colTransform.gameObject.AddComponent<T>();
            addColliderCallback(collider, i, j);
        }
    }
}
