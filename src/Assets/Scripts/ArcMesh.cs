/*
 * Builds a flat elliptical arc or full disc as a triangle fan for a MeshFilter, with the center
 * vertex first and the rim vertices after it. The serialized fields hold the shape settings, and
 * each property setter clamps its value and then rebuilds the parts of the mesh it affects.
 * Initialize creates the Mesh and derives the anchor, which also builds the vertices. It then sets
 * UVs, colors and triangles, and only then hands the mesh to the MeshFilter. UVs map the same rim
 * angles into one rectangle, so the texture is cut out as an ellipse, and Free detaches and
 * destroys the mesh.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
[AddComponentMenu("Galvelio/Mesh/Arc")]
public class ArcMesh : GalvelioMeshCare
{
    #region Private Members
    [SerializeField]
    protected AnchorPoint _Anchor = AnchorPoint.MiddleCenter;
    [SerializeField]
    protected Vector2 _Size = new Vector2(100,100);
	[SerializeField]
	protected float _Angle = 2*Mathf.PI;
    [SerializeField]
    protected Rect _UVCoord;
    [SerializeField]
    protected CoordsWrapMode _UVWrap;
    [SerializeField]
    protected Vector2 _Offset;
	[SerializeField]
	protected int _Quality = 15;
    [SerializeField]
    protected Color[] _Colors;
    [SerializeField]
	protected float _OffsetAngle = 0;

    /// <summary>
    /// Center shift in half-sizes, e.g. (1, 0) moves the center right by half the width; derived in
    /// _implUpdateAnchor and not serialized.
    /// </summary>
    protected Vector2 _anchor;
    protected MeshRenderer MyRenderer;
    protected MeshFilter MyFilter;
    protected Mesh MyMesh;
	#endregion

    #region Public Members
    public static readonly int LeastQualitySegments = 10;

    public Rect UVCoord
    {
        get
        {
            return _UVCoord;
        }
        set
        {
            _UVCoord = value;
            UpdateCoords();
        }
    }
    public CoordsWrapMode UVWrap
    {
        get
        {
            return _UVWrap;
        }
        set
        {
            _UVWrap = value;
            UpdateCoords();
        }
    }

    public int ArcQuality
    {
        get
        {
            return _Quality;
        }
        set
        {
            _Quality = value;
            if (_Quality < 0) _Quality = 0;
            // Triangles are cleared before the vertex array changes length, so the old index list
            // cannot refer past the end of a smaller vertex array.
            MyMesh.triangles = null;
            UpdateVertices();
            CalculateTriangles();
            UpdateCoords();

        }
    }

    public float ArcAngleRadians
    {
        get
        {
            return _Angle;
        }
        set
        {
            _Angle = value;
            // Clamped to 0..2π; triangles are rebuilt too because the closing triangle depends on
            // the angle being exactly 2π.
            if (_Angle < 0) _Angle = 0;
            else if (_Angle > 2.0f * Mathf.PI) _Angle = 2.0f * Mathf.PI;
            UpdateVertices();
            CalculateTriangles();
            UpdateCoords();
        }
    }

    public float ArcAngleOffset
    {
        get
        {
            return _OffsetAngle;
        }
        set
        {
            _OffsetAngle = value;
            if (_OffsetAngle < 0) _OffsetAngle = 0;
            else if (_OffsetAngle > 2.0f * Mathf.PI) _OffsetAngle = 2.0f * Mathf.PI;
            // Only positions and UVs move; the fan's topology stays the same, so the triangles are
            // kept.
            UpdateVertices();
            UpdateCoords();
        }
    }

    public int SegmentsCount
    {
        get
        {
            // Rim segment count; the vertex count is two more (the center plus segments + 1 rim
            // points).
            return LeastQualitySegments + _Quality;
        }
    }
    #endregion
    #region MonoBehaviour Interface Implementation
    void Awake()
    {        
		   Initialize ();        
    }

    public void CalculateTriangles()
    {
        // Fan triangles (0, i+1, i+2) join consecutive rim vertices, and a full 2π arc gets one
        // more triangle (0, last, 1). With 27 vertices that is 25 triangles, so 75 indices, or 78
        // for the disc. The exact float comparison means only an angle stored as exactly 2π counts
        // as full, which the default and the clamping setter produce.
        int[] triangles = new int[(VertexCount-2) * 3 + (ArcAngleRadians == 2.0f*Mathf.PI ? 3:0)];
        int current_index = 0;
        for (int i = 0; i < VertexCount - 2; i++)
        {            
            triangles[current_index++] = 0;
            triangles[current_index++] = i + 1;
            triangles[current_index++] = i + 2;
        }
        if (ArcAngleRadians == 2.0f * Mathf.PI)
        {
            triangles[current_index++] = 0;
            triangles[current_index++] = VertexCount - 1;
            triangles[current_index++] = 1;

        }
        if (MyMesh != null)
        {
            MyMesh.triangles = triangles;
        }
        else
        {
            Debug.Log("my mesh is null here");
        }

    }

   
    #endregion

    #region Gizmos rendering
    void OnDrawGizmos()
    {
        
    }
    #endregion

    #region MeshCare Interface Implementation
    #region Implementation
    public override void _implUpdateColors()
    {
        // Only an existing array of the wrong length is replaced by an all-white one; a null array
        // stays null.
        if (_Colors != null && _Colors.Length != VertexCount)
        {
            _Colors = new Color[VertexCount];
            for (int i = 0; i < VertexCount; i++)
            {
                _Colors[i] = Color.white;
            }
        }
        MyMesh.colors = _Colors;
    }
    public override void _implUpdateVertices()
    {
        // Index 0 is the center and indices 1..SegmentsCount+1 are rim points, so the rim has one
        // point more than segments and its two ends meet when the angle is 2π.
        Vector3[] vertices = new Vector3[LeastQualitySegments + _Quality+2];
        Vector3[] normals = new Vector3[LeastQualitySegments + _Quality + 2];


        vertices[0] = Vector3.zero + new Vector3(_anchor.x * _Size.x / 2.0f, _anchor.y * _Size.y / 2.0f, 0);
        normals[0] = new Vector3(0, 0, -1);
        for (int i = 0; i < vertices.Length - 1; i++)
        {
            // The rim angle starts at _OffsetAngle + 2π and drops by _Angle / SegmentsCount per
            // step, so the rim is walked clockwise; with 25 segments and a full disc each step is
            // 2π/25. Radii are half of _Size on each axis, and the anchor shift is added as for
            // the center.
            vertices[i + 1].x = MathHelp.Cos(_OffsetAngle + 2.0f * Mathf.PI-( i * (_Angle / (SegmentsCount)))) * (_Size.x) / 2.0f +  _anchor.x * _Size.x / 2.0f;
            vertices[i + 1].y = MathHelp.Sin(_OffsetAngle + 2.0f * Mathf.PI -(i * (_Angle / (SegmentsCount)))) * (_Size.y) / 2.0f +  _anchor.y * _Size.y / 2.0f;
            normals[i + 1] = new Vector3(0, 0, -1);
        }
        if (MyMesh != null)
        {
            // Normals are cleared first so the previous array, whose length can differ from the
            // new vertices, is not kept beside them.
            MyMesh.normals = null;
            MyMesh.vertices = vertices;
            MyMesh.normals = normals;
            // Bounds are recomputed from the new positions, since size, angle and anchor all move
            // the vertices.
            MyMesh.RecalculateBounds();
        }
        else
        {
            Debug.Log("mesh is null here");
        }
        return;
    }

    public override void _implUpdateCoords()
    {
        Vector2[] coords = new Vector2[VertexCount];
        Rect wrappedCoords = _UVCoord;
        // Flip modes mirror the rectangle by moving its origin to the far edge and negating its
        // extent; FlipVertically mirrors x and FlipHorizontally mirrors y.
        switch (_UVWrap)
        {
            case CoordsWrapMode.FlipVertically:
                {
                    wrappedCoords.x = wrappedCoords.x + wrappedCoords.width;
                    wrappedCoords.width *= -1;
                }
                break;
            case CoordsWrapMode.FlipHorizontally:
                {
                    wrappedCoords.y = wrappedCoords.y + wrappedCoords.height;
                    wrappedCoords.height *= -1;
                }
                break;
            case CoordsWrapMode.FlipBoth:
                {
                    wrappedCoords.y = wrappedCoords.y + wrappedCoords.height;
                    wrappedCoords.height *= -1;
                    wrappedCoords.x = wrappedCoords.x + wrappedCoords.width;
                    wrappedCoords.width *= -1;
                }
                break;
        }
        // The center vertex takes the middle of the rectangle.
        coords[0] = new Vector2(wrappedCoords.x+wrappedCoords.width/2.0f, wrappedCoords.y+wrappedCoords.height/2.0f);

        for (int i = 1; i < coords.Length; i++)
        {
            // This reduces to x + width * (0.5 + 0.5 * cos), so rim UVs trace the ellipse
            // inscribed in the rectangle, and the anchor shift is not part of it. With rect (0, 0,
            // 1, 1) and offset 0, the first rim vertex gets (1, 0.5).
            coords[i].x = wrappedCoords.x + wrappedCoords.width * ((_Size.x / 2.0f  + MathHelp.Cos(_OffsetAngle + 2.0f * Mathf.PI - ((i - 1) * (_Angle / (SegmentsCount)))) * (_Size.x) / 2.0f) / _Size.x);
            coords[i].y = wrappedCoords.y + wrappedCoords.height * ((_Size.y / 2.0f  + MathHelp.Sin(_OffsetAngle + 2.0f * Mathf.PI - ((i - 1) * (_Angle / (SegmentsCount)))) * (_Size.y) / 2.0f) / _Size.y);
        }

        if (MyMesh != null)
        {
            MyMesh.uv = coords;
        }
        else
        {
            Debug.Log("my mesh is null here");
        }
    }

    public override void _implUpdateAnchor()
    {
        // Non-Offset anchors are read from the enum's integer value. The value mod 3 picks x (0 →
        // 1, 1 → 0, 2 → -1), and the tens band picks y (below 20 → -1, below 30 → 0, else 1); a
        // value of 21, for example, gives (1, 0).
        _anchor = new Vector2(0.0f, 0.0f);
        if (_Anchor != AnchorPoint.Offset)
        {
            int int_anchor = (int)_Anchor;
            if (int_anchor % 3 == 0)
            {
                _anchor.x = 1;
            }
            else
            {
                if (int_anchor % 3 == 1)
                {
                    _anchor.x = 0;
                }
                else
                {
                    _anchor.x = -1;
                }
            }

            if (int_anchor < 20)
            {
                _anchor.y = -1;
            }
            else
            {
                if (int_anchor < 30)
                {
                    _anchor.y = 0;
                }
                else
                {
                    _anchor.y = 1;
                }
            }
        }
        else
        {
            // In Offset mode the shift is -Offset / Size, which puts the center at -Offset / 2 in
            // local space; Offset (50, 0) with Size (100, 100) gives an anchor of (-0.5, 0) and a
            // center at x = -25.
            _anchor = new Vector2(-_Offset.x / _Size.x, -_Offset.y / _Size.y);
        }


        // Vertex positions depend on _anchor, so they are rebuilt here; UVs do not depend on it.
        UpdateVertices();
    }
    
    public override bool NeedRecreation()
    {
        // Tells the owner a rebuild is needed once the mesh or its filter link is gone, e.g. after
        // Free.
        if (MyMesh == null || MyFilter == null || MyFilter.sharedMesh == null)
            return true;
        return false;
    }
    #endregion
    public override void Initialize()
    {
        // Order matters: the anchor step also builds the vertices, so the triangles computed last
        // index an existing vertex array, and the mesh is attached to the filter only once it is
        // filled.
        MyFilter = GetComponent<MeshFilter>();
        MyRenderer = GetComponent<MeshRenderer>();
        MyMesh = new Mesh();
        UpdateAnchor();
        UpdateCoords();
        UpdateColors();
		CalculateTriangles();
        MyFilter.sharedMesh = MyMesh;
    }
    public override void Free()
    {

        MyFilter.sharedMesh = null;
        // Inside the editor DestroyImmediate is used, since Destroy cannot be used outside play
        // mode; at runtime the deferred Destroy is used.
        if (Application.isEditor)
        {
            Object.DestroyImmediate(MyMesh);
        }
        else
        {
            Object.Destroy(MyMesh);
        }
        MyMesh = null;
    }
    #region Setters
    public override void SetCoords(int index, Rect texture_rect, float rotation)
    {
        // Only the rectangle is applied, since the whole arc shares one UV rectangle.
        SetUVCoordsSoft(index, texture_rect, rotation);
        UpdateCoords();
    }
    public override void SetUVCoordsSoft(int index, Rect texture_rect, float rotation)
    {
        _UVCoord = texture_rect;
    }
    #endregion
    #region Getters
    
    public override Bounds2D MeshLocalBounds
    {
        get
        {
            // Centered at the anchor shift with the full size, matching the ellipse the vertices
            // lie on.
            return new Bounds2D(new Vector2(_anchor.x * _Size.x / 2.0f, _anchor.y * _Size.y / 2.0f), new Vector2(_Size.x, _Size.y));
        }
    }
    public override Vector2 MeshScale
    {
        get
        {
            return _Size;
        }
        set
        {
            _Size = value;
            UpdateVertices();
        }
    }
   
    public override int VertexCount
    {
        get
        {
            return LeastQualitySegments + _Quality+2;
        }
    }
     public override void SetVertexColors(Color[] colors)
    {
        // Arrays of another length are ignored, but the stored colors are still pushed to the
        // mesh.
        if (colors.Length == VertexCount)
        {
            _Colors = colors;
        }
        UpdateColors();
    }
     public override void SetVertexColorSoft(Color[] colors)
    {
        // Stores the colors without pushing them to the mesh; a later UpdateColors applies them.
        if (colors.Length == VertexCount)
        {
            _Colors = colors;
        }
    }

    public override void SetAlpha(float alpha)
    {
        // A missing or mis-sized array becomes white with the given alpha; otherwise only each
        // vertex's alpha changes and its RGB is kept.
        if (_Colors == null || _Colors.Length != VertexCount)
        {
            _Colors = new Color[VertexCount];
            for (int i = 0; i < _Colors.Length; i++)
            {
                _Colors[i] = new Color(1, 1, 1, alpha);
            }
        }
        else
        {
            for (int i = 0; i < _Colors.Length; i++)
            {
                _Colors[i].a = alpha;
            }
        }
        UpdateColors();
    }

    public override bool Visible
    {
        get
        {
            // Fetches and caches the renderer when it is not set yet.
            return (MyRenderer != null ? MyRenderer.enabled : (MyRenderer = GetComponent<MeshRenderer>()).enabled);
        }
        set
        {
            MyRenderer.enabled = value;
        }

    }

    public override Vector2 Offset
    {
        get
        {
            return _Offset;
        }
        set
        {
            _Offset = value;
            UpdateAnchor();
        }
    }
    public override AnchorPoint Anchor
    {
        get
        {
            return _Anchor;
        }
        set
        {
            _Anchor = value;
            UpdateAnchor();

        }
    }
    public override Color SolidColor
    {
        get
        {
            // With no colors a single white entry is created so the getter does not fail; the
            // value returned is the first vertex's color.
            if (_Colors == null || _Colors.Length == 0)
            {
                Debug.Log("vertex count=" + VertexCount);
                _Colors = new Color[1];
                for (int i = 0; i < _Colors.Length; i++)
                {
                    _Colors[i] = Color.white;
                }
            }
            return _Colors[0];
        }
        set
        {
            // Resizes to VertexCount before filling, so every vertex gets the color.
            if (_Colors == null || _Colors.Length != VertexCount)
            {
                _Colors = new Color[VertexCount];
            }
            for (int i = 0; i < _Colors.Length; i++)
            {
                _Colors[i] = value;
            }
            UpdateColors();
        }
    }

    
    #endregion

    public override void _implLockMesh()
    {
        // do nothing here
    }
    public override void _implUnlockMesh()
    {
        // do nothing here
    }
    #endregion
}
