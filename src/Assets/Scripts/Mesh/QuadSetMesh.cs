/*
 * Builds one mesh out of many axis-aligned quads, each given by a size and an offset scaled by
 * _GlobalScale, with four vertices and two triangles per quad. CalculateBounds derives
 * _LocalBounds from the quad rectangles. The anchor, vertex positions and stretched UVs all read
 * those bounds, so the bounds must be recalculated before UpdateAnchor or UpdateVertices whenever
 * sizes, offsets or scale change. UVs come from _UVCoords according to _QuadSetWrap, and colors
 * are one per vertex. Triangle rebuilding is deferred while the base class reports the mesh
 * locked, and UnlockMesh then applies it.
 */
using UnityEngine;

[RequireComponent (typeof(MeshRenderer))]
[RequireComponent (typeof(MeshFilter))]
[ExecuteInEditMode(), AddComponentMenu("Galvelio/Mesh/QuadSet")]
public class QuadSetMesh : GalvelioMeshCare
{
	/// <summary>
	/// Parallel to _QuadOffsets: entry i of each describes quad i, and QuadsCount is taken from
	/// this array.
	/// </summary>
	[SerializeField] protected Vector2[] _QuadSizes;
	[SerializeField] protected Vector2[] _QuadOffsets;
	[SerializeField] protected Vector2 _GlobalScale = Vector2.one;
	[SerializeField] protected Vector2 _GlobalOffset;
	[SerializeField] protected Rect[] _UVCoords;
	[SerializeField] protected Color[] _Colors;

	[SerializeField] protected CoordsWrapMode _UVWrap;
	[SerializeField] protected QuadSetUVWrapMode _QuadSetWrap;
	[SerializeField] protected AnchorPoint _Anchor = AnchorPoint.MiddleCenter;
	protected Vector2 _anchor;
	/// <summary>
	/// Cached extent of all quads in scaled units, refreshed only by CalculateBounds.
	/// </summary>
	protected Bounds2D _LocalBounds;
	
	void Awake()
	{
		Initialize();
	}
	
	
	protected MeshRenderer MyRenderer;
	protected MeshFilter MyFilter;
	protected Mesh MyMesh;
	protected Transform MyTransform;
	
	public CoordsWrapMode UVWrap
	{
		get{ return _UVWrap; }
		set{ _UVWrap = value; UpdateCoords();}
	}		
	public QuadSetUVWrapMode QuadSetWrap
	{
		get{ return _QuadSetWrap; }
		set{ _QuadSetWrap = value; UpdateCoords(); }
	}
	/// <summary>
	/// Gets the quads count.
	/// </summary>
	/// <value>The quads count.</value>
	public int QuadsCount
	{
		get{ return _QuadSizes != null ? _QuadSizes.Length : 0; }
	}
	public Rect[] UVCoords
	{
		get{ return _UVCoords; }
		set{ _UVCoords = value; UpdateCoords(); }
	}
	public Color[] Colors
	{
		get{ return _Colors; }
		set{ _Colors = value; UpdateColors(); }
	}
	
	/// <summary>
	/// Set when triangles were needed while the mesh was locked, so UnlockMesh rebuilds them.
	/// </summary>
	protected bool _isTrianglesDirty;
	
	/// <summary>
	/// Pairs a quad's size with its offset; the one-argument form places the quad at offset zero.
	/// </summary>
	public struct QSQuad
	{
		public Vector2 Size;
		public Vector2 Offset;
		public QSQuad(Vector2 size, Vector2 offset)
		{
			Size = size; Offset = offset;
		}
		public QSQuad(Vector2 size)
		{
			Size = size; Offset = Vector2.zero;
		}
	}
	
	/// <summary>
	/// Write-only: it replaces both parallel arrays and rebuilds the mesh, while null clears the
	/// quads, colors, UVs and mesh data.
	/// </summary>
	public QSQuad[] Quads
	{
		set{
			if(value != null)
			{
				_QuadSizes = new Vector2[value.Length];
				_QuadOffsets = new Vector2[value.Length];
				for(int i=0; i<value.Length; i++)
				{
					_QuadSizes[i] = value[i].Size;
					_QuadOffsets[i] = value[i].Offset;
				}
				// Clearing triangles first keeps old indices from pointing past the new, possibly
				// shorter, vertex array while it is replaced.
				MyMesh.triangles = null;
				// Goes through the setter, so the old per-quad UVs are dropped and mesh UVs are
				// cleared until new rects are given.
				UVCoords = null;
				CalculateBounds();
				UpdateVertices();
				CreateTriangles();
			}
			else
			{
				_QuadSizes = null;
				_QuadOffsets = null;
				Colors = null;
				UVCoords = null;
				MyMesh.triangles = null;
				MyMesh.vertices = null;
			}
		}
	}
	
	/// <summary>
	/// Like the Quads setter but touches only the arrays: bounds, vertices and triangles are left
	/// as they were.
	/// </summary>
	public void SetQuadsSoft(QuadSetMesh.QSQuad[] quads)
	{
		if(quads != null)
		{
			_QuadSizes = new Vector2[quads.Length];
			_QuadOffsets = new Vector2[quads.Length];
			for(int i=0; i<quads.Length; i++)
			{
				_QuadSizes[i] = quads[i].Size;
				_QuadOffsets[i] = quads[i].Offset;
			}
		}
		else
		{
			_QuadSizes = null;
			_QuadOffsets = null;
		}	
	}
	
	public void SetQuadUVsSoft(Rect[] uvs)
	{
		_UVCoords = uvs;		
	}
	
	/// <summary>
	/// Triangles are rebuilt at once when unlocked; otherwise the work is flagged for UnlockMesh.
	/// </summary>
	private void CreateTriangles()
	{
		if(!_isMeshLocked)
		{
			 _implCalculateTriangles();
		}
		else _isTrianglesDirty =true;
	}
	
	private void _implCalculateTriangles()
	{
		// Each quad i uses vertices 4i to 4i+3 with triangles (0,1,2) and (0,2,3); quad 1 gives
		// 4,5,6,4,6,7.
		int[] triangles = new int[QuadsCount * 6];
		int index =0;
		int quadIndex =0;
		for(int i=0; i<QuadsCount; i++)
		{
			triangles[index] = quadIndex + 0;
			triangles[index+1] = quadIndex + 1;
			triangles[index+2] = quadIndex + 2;
			
			triangles[index+3] = quadIndex + 0; 
			triangles[index+4] = quadIndex + 2;
			triangles[index+5] = quadIndex + 3;
			
			index += 6;
			quadIndex += 4;
		}
		MyMesh.triangles = triangles;
	}
	
	
	private void CalculateBounds()
	{
		// With no quads the previous bounds are kept unchanged.
		if(QuadsCount == 0)
			return;
		float top = int.MinValue;
		float bottom = int.MaxValue;
		float left = int.MaxValue;
		float right = int.MinValue;
		for(int i=0; i<QuadsCount; i++)
		{
			Rect rect = GetRectOfQuadAt(i);
			// rect.y is a quad's top edge and rect.y+height its bottom edge, so top collects the
			// highest top and bottom the lowest bottom.
			if(top < rect.y) top = rect.y;
			if(bottom > rect.y + rect.height)
				bottom = rect.y + rect.height;
			if(left > rect.x)
				left = rect.x;
			if(right < rect.x + rect.width)
				right = rect.x + rect.width;
		}
		// Quads A (offset (0,0), size (10,20)) and B (offset (10,0), size (10,10)) give top 20,
		// bottom 0, left 0 and right 20, so the centre is (10,10) and the size (20,20).
		_LocalBounds.center = new Vector2((right + left) / 2f, (top + bottom)/2f);
		_LocalBounds.size = new Vector2(right - left, top - bottom);
	}
	
	/// <summary>
	/// Returns the quad with y at its top edge and a negative height: offset (0,0) and size (10,20)
	/// at scale 1 give Rect(0,20,10,-20).
	/// </summary>
	private Rect GetRectOfQuadAt(int index)
	{
		return new Rect(
				_QuadOffsets[index].x * _GlobalScale.x,
				(_QuadOffsets[index].y + _QuadSizes[index].y) * _GlobalScale.y, 
				_QuadSizes[index].x * _GlobalScale.x, 
				-_QuadSizes[index].y * _GlobalScale.y);
	}	
	
	
	/// <summary>
	/// Works on a copy of the rect: FlipVertically mirrors U, FlipHorizontally mirrors V, and
	/// FlipBoth does both, by moving the origin to the far edge and negating the extent.
	/// </summary>
	private Rect GetCoordsModeEffected(Rect coord, CoordsWrapMode wrap)
	{
		switch (wrap)
		{
		case CoordsWrapMode.FlipVertically:
			coord.x += coord.width;
			coord.width *= -1;
			break;
		case CoordsWrapMode.FlipHorizontally:
			coord.y += coord.height;
			coord.height *= -1;
			break;
		case CoordsWrapMode.FlipBoth:
			coord.y += coord.height;
			coord.height *= -1;
			coord.x += coord.width;
			coord.width *= -1;
			break;
		}
		return coord;
	}	

	public override void UnlockMesh ()
	{
		// After the base unlock, any triangle rebuild skipped while locked is applied here.
		base.UnlockMesh ();
		if(_isTrianglesDirty)
		{
			_isTrianglesDirty = false;
			_implCalculateTriangles();
		}
	}
	
	#region Implimentations
	public override void _implUpdateColors ()
	{
		// A color array of the wrong length is replaced by white for every vertex, while a null
		// array passes through and clears the mesh colors.
		if(_Colors != null && _Colors.Length != VertexCount)
		{
			_Colors = new Color[VertexCount];
			for(int i=0; i<VertexCount; i++)
				_Colors[i] = Color.white;
		}
		MyMesh.colors = _Colors;
	}
	
	public override void _implUpdateVertices ()
	{
		if(QuadsCount > 0)
		{
			Vector3[] vertices = new Vector3[QuadsCount * 4];
			Vector3[] normals = new Vector3[QuadsCount * 4];
			int vertexIndex = 0;
			for(int i=0; i<QuadsCount; i++)
			{
				// Positions are relative to the bounds centre, then shifted by anchor times bounds
				// size. For the A/B example with anchor (0,0), quad A spans (-10,-10) to (0,10).
				vertices[vertexIndex].x = _QuadOffsets[i].x * _GlobalScale.x - _LocalBounds.center.x + _anchor.x * _LocalBounds.size.x;
				vertices[vertexIndex].y = _QuadOffsets[i].y * _GlobalScale.y - _LocalBounds.center.y + _anchor.y * _LocalBounds.size.y;
				vertices[vertexIndex+1].x = vertices[vertexIndex].x;
				vertices[vertexIndex+1].y = vertices[vertexIndex].y + _QuadSizes[i].y * _GlobalScale.y;
				vertices[vertexIndex+2].x = vertices[vertexIndex+1].x + _QuadSizes[i].x * _GlobalScale.x;
				vertices[vertexIndex+2].y = vertices[vertexIndex+1].y;
				vertices[vertexIndex+3].x = vertices[vertexIndex+2].x;
				vertices[vertexIndex+3].y = vertices[vertexIndex+0].y;
				vertices[vertexIndex+0].z = vertices[vertexIndex+1].z = vertices[vertexIndex+2].z = vertices[vertexIndex+3].z = 0f;
				normals[vertexIndex+0] = new Vector3(0, 0, -1);
				normals[vertexIndex+1] = new Vector3(0, 0, -1);
				normals[vertexIndex+2] = new Vector3(0, 0, -1);
				normals[vertexIndex+3] = new Vector3(0, 0, -1);

				vertexIndex += 4;
			}
			
			// Normals are cleared before the vertex array is swapped, because the vertex count can
			// change here, and are assigned again afterwards.
			MyMesh.normals = null;
			MyMesh.vertices = vertices;
			MyMesh.normals = normals;
			MyMesh.RecalculateBounds();
		}
		else
		{
			MyMesh.vertices = null;
		}
	}
	
	public override void _implUpdateCoords ()
	{
		// Mesh UVs are cleared unless there is exactly one rect per quad. This holds even for
		// modes that read only the first rect.
		if(_UVCoords == null || _UVCoords.Length != QuadsCount || QuadsCount == 0)
		{
			MyMesh.uv = null;
			return;
		}
		
		Vector2[] uvs = new Vector2[QuadsCount * 4];
		switch (_QuadSetWrap)
		{
		case QuadSetUVWrapMode.Mirror:
			Rect correctRect = GetCoordsModeEffected(_UVCoords[0], _UVWrap);
			int quadIndex = 0;			
			for(int i =0; i< QuadsCount; i++)
			{
				// Even quads map the rect normally; odd quads start at the opposite corner,
				// turning their texture half a turn.
				if(i % 2 == 0)
				{
					uvs[quadIndex] = new Vector2(correctRect.x, correctRect.y);
					uvs[quadIndex+1] = new Vector2(correctRect.x, correctRect.y + correctRect.height);
					uvs[quadIndex+2] = new Vector2(correctRect.x + correctRect.width, correctRect.y + correctRect.height);
					uvs[quadIndex+3] = new Vector2(correctRect.x + correctRect.width, correctRect.y);
				}
				else
				{
					uvs[quadIndex] = new Vector2(correctRect.x + correctRect.width, correctRect.y + correctRect.height);
					uvs[quadIndex+1] = new Vector2(correctRect.x + correctRect.width, correctRect.y);
					uvs[quadIndex+2] = new Vector2(correctRect.x, correctRect.y);
					uvs[quadIndex+3] = new Vector2(correctRect.x, correctRect.y + correctRect.height);
				}
				quadIndex += 4;
			}
			break;
		// Every quad shows the whole first rect.
		case QuadSetUVWrapMode.Repeate:
			correctRect = GetCoordsModeEffected(_UVCoords[0], _UVWrap);
			quadIndex = 0;			
			for(int i =0; i< QuadsCount; i++)
			{
				uvs[quadIndex] = new Vector2(correctRect.x, correctRect.y);
				uvs[quadIndex+1] = new Vector2(correctRect.x, correctRect.y + correctRect.height);
				uvs[quadIndex+2] = new Vector2(correctRect.x + correctRect.width, correctRect.y + correctRect.height);
				uvs[quadIndex+3] = new Vector2(correctRect.x + correctRect.width, correctRect.y);
				quadIndex += 4;
			}
			break;
		// Each vertex samples the first rect in proportion to its place inside _LocalBounds. With
		// the A/B bounds, a rect (0,0,1,1), and Left and Down at 0, quad A covers u 0 to 0.5 and v
		// 0 to 1.
		case QuadSetUVWrapMode.Strech:
			correctRect = GetCoordsModeEffected(_UVCoords[0], _UVWrap);
			quadIndex = 0;			
			for(int i=0; i<QuadsCount; i++)
			{
				Rect rect = GetRectOfQuadAt(i);
				uvs[quadIndex] = new Vector2(
					correctRect.x + correctRect.width * ((rect.x - _LocalBounds.Left) / (_LocalBounds.size.x)),
					correctRect.y + correctRect.height * ((rect.y + rect.height - _LocalBounds.Down) / (_LocalBounds.size.y)));
				uvs[quadIndex+1] = new Vector2(
					correctRect.x + correctRect.width * ((rect.x - _LocalBounds.Left) / (_LocalBounds.size.x)),
					correctRect.y + correctRect.height * ((rect.y - _LocalBounds.Down) / (_LocalBounds.size.y)));
				uvs[quadIndex+2] = new Vector2(
					correctRect.x + correctRect.width * ((rect.x + rect.width - _LocalBounds.Left) / (_LocalBounds.size.x)),
					correctRect.y + correctRect.height * ((rect.y - _LocalBounds.Down) / (_LocalBounds.size.y)));
				uvs[quadIndex+3] = new Vector2(
					correctRect.x + correctRect.width * ((rect.x + rect.width - _LocalBounds.Left) / (_LocalBounds.size.x)),
					correctRect.y + correctRect.height * ((rect.y + rect.height - _LocalBounds.Down) / (_LocalBounds.size.y)));
				quadIndex += 4;
			}
			break;
		// Each quad uses its own rect, and the flip mode is applied to each one.
		case QuadSetUVWrapMode.QuadSet:
			quadIndex = 0;
			for(int i =0; i< QuadsCount; i++)
			{
				correctRect = GetCoordsModeEffected(_UVCoords[i], _UVWrap);
				uvs[quadIndex] = new Vector2(correctRect.x, correctRect.y);
				uvs[quadIndex+1] = new Vector2(correctRect.x, correctRect.y + correctRect.height);
				uvs[quadIndex+2] = new Vector2(correctRect.x + correctRect.width, correctRect.y + correctRect.height);
				uvs[quadIndex+3] = new Vector2(correctRect.x + correctRect.width, correctRect.y);
				quadIndex += 4;
			}
			break;
		}
		MyMesh.uv = uvs;
	}
	
	public override void _implUpdateAnchor ()
	{
		_anchor = new Vector2(0f, 0f);
		if(_Anchor != AnchorPoint.Offset)
		{
			int anch = (int)_Anchor;
			// Values here are fractions of the bounds size measured from the centre. For example,
			// remainder 0 gives x 0.5, moving the left edge to the origin, and a value below 20
			// gives y -0.5, moving the top edge to the origin.
			if(anch % 3 == 0) 
				_anchor.x = 0.5f;
			else if(anch % 3 == 1) 
				_anchor.x = 0f;
			else 
				_anchor.x = -0.5f;
			
			if(anch < 20) 
				_anchor.y = -0.5f;
			else if(anch < 30) 
				_anchor.y = 0f;
			else 
				_anchor.y = 0.5f;
		}
		else
		{
			// Offset mode: GlobalOffset (5,0) over a bounds width of 20 gives anchor x -0.25,
			// shifting every vertex 5 units left.
			_anchor = new Vector2(-_GlobalOffset.x / _LocalBounds.size.x, -_GlobalOffset.y / _LocalBounds.size.y);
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
		MyTransform= GetComponent<Transform>();
		MyMesh = new Mesh();
		// Only serialized quad data is built. Bounds come first because the anchor and vertices
		// read them, and triangles come last so their indices refer to existing vertices.
		if(_QuadSizes != null)
		{
			CalculateBounds();
			UpdateAnchor();
			UpdateCoords();
			UpdateColors();
			CreateTriangles();
		}
		MyFilter.sharedMesh = MyMesh;
	}
	
	public override void Free ()
	{
		MyFilter.sharedMesh = null;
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
	
	public override void SetCoords (int index, Rect texture_rect, float rotation)
	{
		SetUVCoordsSoft(index, texture_rect, rotation);
		UpdateCoords();
	}
	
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
	
	/// <summary>
	/// Allocates one rect per quad on first use; index must be below QuadsCount, and rotation is
	/// ignored.
	/// </summary>
	public override void SetUVCoordsSoft (int index, Rect texture_rect, float rotation)
	{
		if(_UVCoords == null)
		{
			_UVCoords = new Rect[QuadsCount];
		}
		_UVCoords[index] = texture_rect;
	}
	
	public override void SetVertexColors (Color[] colors)
	{
		_Colors = colors;
		UpdateColors();
	}
	
	public override void SetVertexColorSoft (Color[] colors)
	{
		// An array that does not hold one color per vertex is ignored, and nothing is rebuilt.
		if(colors.Length == VertexCount)
		{
			_Colors = colors;
		}
	}
	
	public override bool Visible {
		get {
			return MyRenderer != null
				? MyRenderer.enabled 
					: (MyRenderer = GetComponent<MeshRenderer>()).enabled;
		}
		set {
			MyRenderer.enabled = value;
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
	
	public override Bounds2D MeshLocalBounds {
		get {
			return _LocalBounds;
		}
	}
	
	public override Vector2 MeshScale {
		get {
			return _GlobalScale;
		}
		set {
			_GlobalScale = value;
			// Scale changes every quad rect, so the bounds are recalculated before the anchor and
			// vertices that depend on them.
			CalculateBounds();
			UpdateAnchor();
		}
	}
	
	public override int VertexCount {
		get {
			return QuadsCount * 4;
		}
	}
	
	public override Vector2 Offset {
		get {
			return _GlobalOffset;
		}
		set {
			_GlobalOffset = value;
			UpdateAnchor();
		}
	}
	
	public override Color SolidColor {
		get {
			// Lazily fills white colors; with no quads the array is empty and white is returned.
			if(_Colors == null)
			{
				_Colors = new Color[VertexCount];
				for(int i=0; i<_Colors.Length; i++)
					_Colors[i] = Color.white;
			}
			return _Colors.Length > 0 ? _Colors[0] : Color.white;
		}
		set {
			// Resizes to one entry per vertex when needed, then writes the same color everywhere.
			if(_Colors == null || _Colors.Length != VertexCount)
			{
				_Colors = new Color[VertexCount];
			}
			for(int i=0; i<_Colors.Length; i++)
			{
				_Colors[i] = value;
			}
			UpdateColors();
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
