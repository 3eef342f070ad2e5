/*
 * Builds and maintains a single four-vertex rectangle mesh for the attached MeshFilter. Its size,
 * anchor, UV rectangle, flip mode and vertex colors are kept in serialized fields. Property
 * setters store a field and then call the matching Update method, and each _impl override rebuilds
 * one mesh attribute, writing to MyMesh only when it exists. Initialize creates the mesh, fills
 * anchor (which also rebuilds vertices), UVs and colors, then sets the fixed two-triangle index
 * list and hands the mesh to the filter. Free detaches and destroys it, after which NeedRecreation
 * reports true.
 */
using UnityEngine;

[RequireComponent (typeof(MeshRenderer))]
[RequireComponent (typeof(MeshFilter))]
[ExecuteInEditMode, AddComponentMenu("Galvelio/Mesh/Quad")]
public class QuadMesh : GalvelioMeshCare
{
	#region Members
	/// <summary>
	/// Texture region in UV space: before any flip, its x,y corner goes to vertex 0 and its
	/// opposite corner to vertex 2.
	/// </summary>
	[SerializeField] protected Rect _UVCoord;
	/// <summary>
	/// How these are read depends on _ColorMode: Solid reads entry 0, both gradients read entries 0
	/// and 1, and Individual reads all four.
	/// </summary>
	[SerializeField] protected Color[] _Colors;
	[SerializeField] protected CoordsWrapMode _UVWrap;
	[SerializeField] protected Vector2 _Offset;
	[SerializeField] protected QuadMeshColor _ColorMode;
	[SerializeField] protected AnchorPoint _Anchor = AnchorPoint.MiddleCenter;
	[SerializeField] protected Vector2 _Size = new Vector2(100, 100);
	/// <summary>
	/// Anchor as a fraction of _Size: vertex 0 (bottom-left) sits at _anchor times _Size, so (0,0)
	/// puts that corner at the origin and (-1,-1) puts the top-right corner there.
	/// </summary>
	protected Vector2 _anchor;
	#endregion
	
	#region Properties
	
	public Rect UVCoord
	{
		get{ return _UVCoord; }
		set{ _UVCoord = value; UpdateCoords(); }
	}
	
	public CoordsWrapMode UVWrap
	{
		get{ return _UVWrap; }
		set{ _UVWrap = value; UpdateCoords(); }
	}
	
	public QuadMeshColor ColorMode
	{
		get{ return _ColorMode; }
		set{ _ColorMode = value; UpdateColors(); }
	}
	
	public Color GradientColor0
	{
		get{ return _Colors[0]; }
		set{ _Colors[0] = value; UpdateColors(); }
	}
	public Color GradientColor1
	{
		get{ return _Colors[1]; }
		set{ _Colors[1] = value; UpdateColors(); }
	}
	
	public Color[] VertexColor
	{
		get{ return _Colors; }
		set{ SetIndividualColor(value); }
	}
	
	public void SetGradientColor(Color c1, Color c2)
	{
		_Colors[0] = c1;
		_Colors[1] = c2;
		UpdateColors();
	}
	/// <summary>
	/// Copies into the existing array, so _Colors must already hold four entries and colors must
	/// have at least four.
	/// </summary>
	public void SetIndividualColor(Color[] colors)
	{
		_Colors[0] = colors[0];
		_Colors[1] = colors[1];
		_Colors[2] = colors[2];
		_Colors[3] = colors[3];
		UpdateColors();
	}
	#endregion
	
	#region Fields
	protected MeshRenderer MyRenderer;
	protected MeshFilter MyFilter;
	protected Mesh MyMesh;
	#endregion
	
	#region Methods
	/// <summary>
	/// Returns the MeshRenderer component of this object.
	/// </summary>
	/// <returns>Returns the MeshRenderer component of this object.</returns>
	public MeshRenderer GetMeshRenderer()
	{
		return MyRenderer;
	}
	#endregion
	
	void Awake()
	{
		Initialize();
	}
	
	#region Implimentations

	public override void _implUpdateColors ()
	{
		if(_Colors == null)
		{
			_Colors = new Color[4];
			_Colors[0] = _Colors[1] = _Colors[2] = _Colors[3] = Color.white;
		}
		// Vertex order is 0 bottom-left, 1 top-left, 2 top-right, 3 bottom-right, matching
		// _implUpdateVertices.
		Color[] colors = new Color[4];
		switch (_ColorMode)
		{
		case QuadMeshColor.Solid:
			colors[0] = _Colors[0];
			colors[1] = _Colors[0];
			colors[2] = _Colors[0];
			colors[3] = _Colors[0];
			break;
		// Left vertices take color 0 and right vertices take color 1, so the blend runs left to
		// right.
		case QuadMeshColor.GradientHorizontal:
			colors[0] = _Colors[0];
			colors[1] = _Colors[0];
			colors[2] = _Colors[1];
			colors[3] = _Colors[1];
			break;
		// Bottom vertices 0 and 3 take color 1, and top vertices 1 and 2 take color 0.
		case QuadMeshColor.GradientVertical:
			colors[0] = _Colors[1];
			colors[1] = _Colors[0];
			colors[2] = _Colors[0];
			colors[3] = _Colors[1];
			break;
		case QuadMeshColor.Individual:
			colors[0] = _Colors[0];
			colors[1] = _Colors[1];
			colors[2] = _Colors[2];
			colors[3] = _Colors[3];
			break;
		}
		// MyMesh is null before Initialize and after Free, so at those times the colors are only
		// kept in the fields.
		if(MyMesh != null)
			MyMesh.colors = colors;
	}

	public override void _implUpdateVertices ()
	{
		Vector3[] vertices = new Vector3[4];
		Vector3[] normals = new Vector3[4];
		for(int i=0; i<vertices.Length; i++)
			vertices[i] = Vector3.zero;
		Vector2 meshScale = _Size; 
		// With _Size (100,100) and _anchor (-0.5,-0.5), the corners come out as (-50,-50),
		// (-50,50), (50,50) and (50,-50), centred on the origin.
		vertices[0].x = _anchor.x * meshScale.x;
		vertices[0].y = _anchor.y * meshScale.y;
		vertices[1].x = vertices[0].x ;
		vertices[1].y = vertices[0].y + meshScale.y;
		vertices[2].x = vertices[1].x + meshScale.x;
		vertices[2].y = vertices[1].y;
		vertices[3].x = vertices[2].x;
		vertices[3].y = vertices[0].y;
		vertices[0].z = vertices[1].z = vertices[2].z = vertices[3].z = 0f;
		normals[0] = normals[1] = normals[2] = normals[3] = new Vector3(0, 0, -1);
		if(MyMesh != null)
		{
			// Normals are cleared before the vertices are replaced and assigned again after, so
			// they are set against the new vertex array.
			MyMesh.normals = null;
			MyMesh.vertices = vertices;
			MyMesh.normals = normals;
			// The renderer's culling bounds come from the mesh bounds, so they are refreshed after
			// every vertex change.
			MyMesh.RecalculateBounds();
		}
	}

	public override void _implUpdateCoords ()
	{
		Vector2[] uvs = new Vector2[4];
		Rect correctWrappedCoords = _UVCoord;
		switch (_UVWrap)
		{
		case CoordsWrapMode.FlipVertically:
			// Moves x to the right edge and negates width, mirroring along U: for (0,0,1,1),
			// vertex 0 gets u 1 and vertex 2 gets u 0.
			correctWrappedCoords.x += correctWrappedCoords.width;
			correctWrappedCoords.width *= -1;
			break;
		case CoordsWrapMode.FlipHorizontally:
			// Same mirror on V: y moves to the top edge and height turns negative.
			correctWrappedCoords.y += correctWrappedCoords.height;
			correctWrappedCoords.height *= -1;
			break;
		case CoordsWrapMode.FlipBoth:
			correctWrappedCoords.y += correctWrappedCoords.height;
			correctWrappedCoords.height *= -1;
			correctWrappedCoords.x += correctWrappedCoords.width;
			correctWrappedCoords.width *= -1;
			break;
		}
		uvs[0] = new Vector2(correctWrappedCoords.x, correctWrappedCoords.y);
		uvs[1] = new Vector2(correctWrappedCoords.x, correctWrappedCoords.y + correctWrappedCoords.height);
		uvs[2] = new Vector2(correctWrappedCoords.x + correctWrappedCoords.width, correctWrappedCoords.y + correctWrappedCoords.height);
		uvs[3] = new Vector2(correctWrappedCoords.x + correctWrappedCoords.width, correctWrappedCoords.y);
		if(MyMesh != null)
			MyMesh.uv = uvs;
	}


	public override void _implUpdateAnchor ()
	{
		_anchor = new Vector2(0f, 0f);
		if(_Anchor != AnchorPoint.Offset)
		{
			int anch = (int)_Anchor;
			// The enum's integer value picks the anchor: remainder 0, 1 or 2 by 3 gives x 0, -0.5
			// or -1, and the tens range gives y. For example, 21 yields (-0.5,-0.5), which centres
			// the quad.
			if(anch % 3 == 0) 
				_anchor.x = 0f;
			else if(anch % 3 == 1) 
				_anchor.x = -0.5f;
			else 
				_anchor.x = -1f;
			
			if(anch < 20) 
				_anchor.y = -1f;
			else if(anch < 30) 
				_anchor.y = -0.5f;
			else 
				_anchor.y = 0f;
		}
		else
		{
			// Offset mode turns a distance in mesh units into a fraction of _Size: Offset (25,0)
			// with Size (100,100) gives (-0.25,0), so vertex 0 lands at x -25.
			_anchor = new Vector2(-_Offset.x / _Size.x, -_Offset.y / _Size.y);
		}
		UpdateVertices();
	}

	public override bool NeedRecreation ()
	{
		return MyMesh == null 
			|| MyFilter == null 
				|| MyFilter.sharedMesh == null; 
	}
	
	public override void Initialize ()
	{
		MyFilter = GetComponent<MeshFilter>();
		MyRenderer = GetComponent<MeshRenderer>();
		MyMesh = new Mesh();
		UpdateAnchor();
		UpdateCoords();
		UpdateColors();
		// Two clockwise triangles over vertices 0-1-2 and 0-2-3 cover the rectangle; they are set
		// after vertices exist so the indices are in range.
		MyMesh.triangles = new int[]{0,1,2,0,2,3};
		MyFilter.sharedMesh = MyMesh;
	}

	public override void Free ()
	{
		MyFilter.sharedMesh = null;
		// Destroy cannot be used in edit mode, so the editor takes the immediate path.
		if(Application.isEditor)
		{
			DestroyImmediate(MyMesh);
		}
		else
		{
			Destroy(MyMesh);
		}
		MyMesh = null;
	}

	/// <summary>
	/// Only the rect is used; index and rotation are passed through but ignored by SetUVCoordsSoft.
	/// </summary>
	public override void SetCoords (int index, Rect texture_rect, float rotation)
	{
		SetUVCoordsSoft(index, texture_rect, rotation);
		UpdateCoords();
	}

	public override void SetUVCoordsSoft (int index, Rect texture_rect, float rotation)
	{
		_UVCoord = texture_rect;
	}

	/// <summary>
	/// With no colors yet, creates four white entries at the given alpha; otherwise changes only
	/// the alpha of each existing entry.
	/// </summary>
	public override void SetAlpha (float alpha)
	{
		if(_Colors == null)
		{
			_Colors = new Color[VertexCount];
			for(int i=0; i<_Colors.Length; i++)
				_Colors[i] = new Color(1f, 1f, 1f, alpha);
		}
		else
		{
			for(int i=0; i<_Colors.Length; i++)
			{
				_Colors[i].a = alpha;
			}
		}
		UpdateColors();
	}

	public override Bounds2D MeshLocalBounds {
		get {
			// The centre is the anchored corner plus half the size: with anchor (-1,0) and Size
			// (100,100), the centre is (-50,50).
			return new Bounds2D(
				new Vector2(
					_anchor.x * _Size.x + _Size.x/2f,
					_anchor.y * _Size.y + _Size.y/2f),
					new Vector2(_Size.x, _Size.y));
		}
	}

	public override Vector2 MeshScale {
		get {
			return _Size;
		}
		set {
			_Size = value;
			UpdateVertices();
		}
	}

	public override int VertexCount {
		get {
			return 4;
		}
	}

	public override AnchorPoint Anchor {
		get {
			return _Anchor;
		}
		set {
			_Anchor = value;
			UpdateAnchor();
		}
	}

	public override void SetVertexColors (Color[] colors)
	{
		// Keeps the caller's array itself, so later edits to it show up at the next UpdateColors.
		_Colors = colors;
		UpdateColors();
	}

	public override void SetVertexColorSoft (Color[] colors)
	{
		// An array of any length other than four is ignored without notice, and nothing is
		// rebuilt.
		if(colors.Length == VertexCount)
		{
			_Colors = colors;
		}
	}

	public override bool Visible {
		get {
			// Fetches and caches the renderer on first use, in case Initialize has not run yet.
			return MyRenderer != null
				? MyRenderer.enabled 
					: (MyRenderer = GetComponent<MeshRenderer>()).enabled;
		}
		set {
			if(MyRenderer == null)
				MyRenderer = GetComponent<MeshRenderer>();
			MyRenderer.enabled = value;
		}
	}

	public override Color SolidColor {
		get {
			return _Colors[0];
		}
		set {
			_Colors[0] = value;
			UpdateColors();
		}
	}

	public override Vector2 Offset {
		get {
			return _Offset;
		}
		set {
			_Offset = value;
			UpdateAnchor();
		}
	}
	
	#endregion
	#region Redundant
	
	public override void _implLockMesh ()
	{
	}

	public override void _implUnlockMesh ()
	{
	}
	#endregion
}
