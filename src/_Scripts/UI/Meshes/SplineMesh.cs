/*
 * Builds a flat ribbon mesh along a spline through _ControlPoints. UpdateSpline samples the curve
 * at SplineSegments + 1 evenly spaced flow values and records their 2D bounds. It then fills
 * vertices and, on a full rebuild, triangles. _implUpdateVertices offsets each sample both ways
 * along a normal to form two rows of vertices, which CreateTriangles joins into quads. The first
 * and last control points are the ends, and Initialize, called from Awake, creates the mesh and
 * gives it to the MeshFilter.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Galvelio/Mesh/Spline"), ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter)), RequireComponent(typeof(MeshRenderer))]
public class SplineMesh : GalvelioMeshCare {

	#region Serialized Vars
	[SerializeField]
	protected Vector2[] _ControlPoints;

	[SerializeField]
	protected int _Quality = 10;

	[SerializeField]
	protected float _Stroke = 10f;

	[SerializeField]
	protected float _Antialiasing;

	[SerializeField]
	protected AnchorPoint _Anchor = AnchorPoint.MiddleCenter;

	[SerializeField]
	protected Vector2 _Scale = Vector2.one;

	[SerializeField]
	protected Color[] _Colors;

	[SerializeField]
	protected Vector2 _Offset;
	#endregion

	#region Protected Vars
	protected Bounds2D _LocalBounds;
	protected MeshRenderer MyRenderer;
	protected MeshFilter MyFilter;
	protected Mesh MyMesh;
	#endregion

	#region Private Vars
	private List<Vector3> _SplinePoints = new List<Vector3>();
	private Vector3[] vertices, sptangents; 
	#endregion

	#region Properties
	/// <summary>
	/// Added to _Quality to give the segment count, so Quality 0 still yields 2 segments.
	/// </summary>
	public static readonly int LeastQualityValue = 2;

	public Vector2 StartPos{
		get{
			return _ControlPoints[0];
		}
		set{
			_ControlPoints[0] = value;
			// The point count is unchanged, so the existing triangles still fit and only vertices
			// are redone.
			UpdateSpline(false);
		}
	}

	public Vector2 EndPos{
		get{
			// Equals the last array index, since ControlPointsCount is Length - 2.
			return _ControlPoints[ControlPointsCount + 1];
		}
		set{
			_ControlPoints[ControlPointsCount + 1] = value;
			UpdateSpline(false);
		}
	}

	public Vector2[] SplinePoints{
		get{
			return _ControlPoints;
		}
		set{
			_ControlPoints = value;
			UpdateSpline();
		}
	}

	public int Quality{
		get{
			return _Quality;
		}
		set{
			_Quality = value;
			if (_Quality < 0)
				_Quality = 0;
			UpdateSpline();
		}
	}

	public float StrokeWidth{
		get{
			return _Stroke;
		}
		set{
			_Stroke = value;
			if (_Stroke < 0)
				_Stroke = 0;
			// Stroke width only moves vertices, so triangles are not rebuilt.
			UpdateVertices();
		}
	}

	public float Antialiasing{
		get{
			return _Antialiasing;
		}
		set{
			_Antialiasing = value;
			if (_Antialiasing < 0)
				_Antialiasing = 0;
			UpdateVertices();
		}
	}

	public Color[] Colors{
		get{
			return _Colors;
		}
		set{
			_Colors = value;
			UpdateColors();
		}
	}
	#endregion

	public Vector3 GetPositionOnCurve(float flow){
		return MathHelp.SplineCurve(ref _ControlPoints, flow);
	}

	public int SplineSegments{
		get{
			return LeastQualityValue + _Quality;
		}
	}

	public int ControlPointsCount{
		get{
			return _ControlPoints == null ? 0 : _ControlPoints.Length - 2;
		}
	}

	#region Unity
	void Awake(){
		Initialize();
	}
	#endregion

	#region UpdateMesh
	private void UpdateSpline(bool calculate_triangles = true){
		if (_ControlPoints != null && _ControlPoints.Length > 2) {
			Vector2 _min = new Vector2(float.MaxValue, float.MaxValue);
			Vector2 _max = new Vector2(float.MinValue, float.MinValue);
			// Example: Quality 2 gives 4 segments and a step of 0.25. The loop adds 0.25, 0.5 and
			// 0.75, then stops at 1.0 because 1.0 is not below 0.875. With the two end samples
			// that makes 5 points, and the half-step margin keeps float drift from adding an extra
			// sample next to 1.
			float _val = 1f / (LeastQualityValue + _Quality);
			float _f = _val;
			_SplinePoints.Clear();

			Vector3 _v = GetPositionOnCurve(0);
			_SplinePoints.Add(_v);
			_checkNewPointForBounds(_v, ref _min, ref _max);

			while (_f < 1 - _val / 2){
				_v = GetPositionOnCurve(_f);
				_SplinePoints.Add(_v);
				_checkNewPointForBounds(_v, ref _min, ref _max);
				_f += _val;
			}

			_v = GetPositionOnCurve(1);
			_SplinePoints.Add(_v);
			_checkNewPointForBounds(_v, ref _min, ref _max);

			// Center and size come from the min and max of all samples, in the mesh's local space.
			_LocalBounds = new Bounds2D((_min + _max) / 2, _max - _min);

			if (calculate_triangles){
				// Clearing triangles first keeps a new vertex array of a different length from
				// being checked against old triangle indices.
				MyMesh.colors = null;
				MyMesh.uv       = null;
				MyMesh.triangles = null;

				UpdateVertices();
				UpdateColors();
				UpdateCoords();
				CreateTriangles();
			}
			else{
				UpdateCoords();
				UpdateVertices();
			}
		}
		else{
			// With fewer than three control points the mesh is emptied.
			MyMesh.uv       = null;
			MyMesh.colors   = null;
			MyMesh.triangles= null;
			MyMesh.vertices = null;
		}
	}

	private void CreateTriangles(){
		if (_SplinePoints.Count > 0) {
			// Example: 4 segments give 5 points per row, with the top row 0..4 and the bottom row
			// 5..9. Segment 0 becomes triangles (0, 1, 6) and (6, 5, 0).
			int[] tris = new int[ SplineSegments * 6 ];
			int j = 0;
			for (int i = 0; i < SplineSegments; i++) {
				tris[j]     = i; // i + 0;
				tris[j + 1] = i + 1; // i + 1
				tris[j + 2]	= _SplinePoints.Count + i + 1; // c + i + 1
				tris[j + 3] = _SplinePoints.Count + i + 1; // c + i + 1
				tris[j + 4] = _SplinePoints.Count + i; //c + i
				tris[j + 5]	= i;  // i
				j += 6;
			}
			MyMesh.triangles = tris;
		}
	}

	private void _checkNewPointForBounds(Vector3 np, ref Vector2 min, ref Vector2 max){
		if (min.x > np.x) min.x = np.x;
		if (max.x < np.x) max.x = np.x;
		if (min.y > np.y) min.y = np.y;
		if (max.y < np.y) max.y = np.y;
	}
	#endregion

	#region GalvelioMeshCare members

	#region Mesh Update functions
	public override void _implUpdateColors(){
	}

	public override void _implUpdateVertices(){		
		if (_ControlPoints == null || _ControlPoints.Length < 3)
			return;
		// Two vertices per sample: one row above the curve and one below.
		int _quCount 		= ( SplineSegments + 1 ) * 2;
		int _poCount 		= SplineSegments + 1;

		vertices    		= new Vector3[ _quCount ];
		sptangents  		= new Vector3[ _poCount ];

		sptangents[0] 				= ( _SplinePoints[1] - _SplinePoints[0] ).normalized; // First vector
		// The last difference points backward, opposite to the first. The flip check after the
		// loop turns its normal around if it opposes its neighbour.
		sptangents[ _poCount - 1] 	= ( _SplinePoints[ _poCount - 2 ] - _SplinePoints[ _poCount - 1 ]).normalized; // Last Vector

		// Rotate it!
		sptangents[0] = new Vector3( -sptangents[0].y, sptangents[0].x, 0);
		sptangents[ _poCount - 1] = new Vector3( -sptangents[ _poCount - 1].y, sptangents[ _poCount - 1].x, 0);

		for (int i = 1; i < _poCount - 1; i++)
		{	
			Vector3 tangent = ( _SplinePoints[i + 1] - _SplinePoints[i - 1] ).normalized;

			sptangents[i] = new Vector3( -tangent.y, tangent.x, 0);

			// Prevent upside changing
			if (Vector3.Dot(sptangents[i], sptangents[i - 1]) < - 0.5){ 
				sptangents[i] *= - 1;
			}
		}

		// Prevent new sptangents[ Count - 1 ] to flip
		if (Vector3.Dot(sptangents[ _poCount - 2 ], sptangents[ _poCount - 1 ]) < - 0.5)
			sptangents[ _poCount - 1 ] *= - 1;
    	
		for (int i = 0; i < _poCount; i++){
			// Each side is offset by half the stroke; for example, a stroke of 10 puts each row 5
			// units from the curve.
			vertices[i] = _SplinePoints[i] + sptangents[i] * _Stroke / 2;
		}

    	for (int i = _poCount; i < _quCount; i++){
    		vertices[i] = _SplinePoints[i - _poCount] - sptangents[i - _poCount] * _Stroke / 2;
    	}

    	MyMesh.vertices = vertices;
    	MyMesh.RecalculateBounds();
    }

    public override void _implUpdateCoords(){

    }

    public override void _implUpdateAnchor(){
    }
	#endregion

	#region Create, Destroy, Free mesh
	public override bool NeedRecreation(){
		// True when the mesh or filter reference is gone, or when the filter has lost its shared
		// mesh.
		return MyMesh == null || MyFilter == null || MyFilter.sharedMesh == null;
	}

	public override void Initialize(){
		MyFilter   = GetComponent<MeshFilter>();
		MyRenderer = GetComponent<MeshRenderer>();
		// A new Mesh is made on every call; Free is what destroys it.
		MyMesh = new Mesh();

		UpdateAnchor();
		UpdateCoords();
		UpdateColors();
		UpdateSpline();

		MyFilter.sharedMesh = MyMesh;
	}
		
	public override void Free(){
		MyFilter.sharedMesh = null;
		if (Application.isEditor)
			DestroyImmediate(MyMesh);
		else Destroy(MyMesh); 
		MyMesh = null;
	}
	#endregion

	#region Public functions to manipulate the mesh
	public override void SetCoords(int index, Rect texture_rect, float rotation){
		SetUVCoordsSoft(index, texture_rect, rotation);
		UpdateCoords();
	}

	public override void SetUVCoordsSoft(int index, Rect texture_rect, float rotation){

	}

	public override void SetVertexColors(Color[] colors){

	}

	public override void SetVertexColorSoft(Color[] colors){

	}

	public override void SetAlpha(float alpha){
		if (_Colors == null) {
			// With no colors yet, a white array of VertexCount entries is created with the given
			// alpha.
			_Colors = new Color[ VertexCount ];
			for (int i = 0; i < _Colors.Length; i++)
				_Colors[i] = new Color(1, 1, 1, alpha);
		}
		else for (int i = 0; i < _Colors.Length; i++)
			_Colors[i].a = alpha;
		UpdateColors();
	}
	#endregion

	#region Common mesh properties
	public override AnchorPoint Anchor{
		get{
			return _Anchor;
		}
		set{
			_Anchor = value;
			UpdateAnchor();
		}
	}

	public override bool Visible{
		get{
			// Fetches the renderer on first read if it is not cached.
			return MyRenderer != null ? MyRenderer.enabled : (MyRenderer = GetComponent<MeshRenderer>()).enabled;
		}
		set{
			MyRenderer.enabled = value;
		}
	}

	public override Vector2 MeshScale{
		get{
			return _Scale;
		}
		set{
			_Scale = value;
			UpdateVertices();
		}
	}

	public override Bounds2D MeshLocalBounds{
		get{		
			// The local bounds are shifted by the transform's local x and y.
			return new Bounds2D(_LocalBounds.center + new Vector2(transform.localPosition.x, transform.localPosition.y), _LocalBounds.size);
		}
	}
		
	public override int VertexCount{
		get{
			// Example: Quality 10 gives 12 segments and 26 vertices, or 52 when Antialiasing is
			// non-zero.
			return (SplineSegments + 1) * 2 * (_Antialiasing == 0 ? 1 : 2);
		}
	}

	public override Color SolidColor{
		get{
			return Color.white;
		}
		set{

		}
	}

	public override Vector2 Offset{
		get{
			return _Offset;
		}
		set{
			_Offset = value;
			UpdateVertices();
		}
	}
	#endregion

	#region Properties not used by this mesh
	public override void _implLockMesh(){}
	public override void _implUnlockMesh(){}

	private Vector3 vec3(Vector2 v){
		return new Vector3(v.x, v.y, 0);
	}
	#endregion 
	#endregion
}
