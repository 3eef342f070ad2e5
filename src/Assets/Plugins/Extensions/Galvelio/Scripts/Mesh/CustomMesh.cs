/*
 * Builds a flat polygon mesh from a serialized vertex list and keeps the MeshFilter's shared mesh
 * in step with it. Property setters store a field, then rebuild the affected mesh data: positions,
 * UVs, colors or triangle indices. The _impl overrides do that work: positions are scaled by
 * _ScaleFactor and shifted by an anchor measured against the axis-aligned bounds, and UVs map
 * those bounds onto a texture rectangle. Triangles are either a fan from vertex 0 or come from
 * Triangulator, and their rebuild is deferred while the mesh is locked. Initialize must run before
 * any setter that touches MyMesh.
 */
using UnityEngine;

[AddComponentMenu("Galvelio/Mesh/Custom Mesh")]
[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter)), ExecuteInEditMode]
public class CustomMesh : GalvelioMeshCare
{
    /// <summary>
    /// Vertices of mesh
    /// </summary>
    [SerializeField]
    protected Vector3[] _Vertices;
    /// <summary>
    /// Texture Co-ordinates  of Vertices
    /// </summary>
    [SerializeField]
    protected Rect _UVCoord;
    /// <summary>
    /// The colors of Verices
    /// </summary>
    [SerializeField]
    protected Color[] _Colors;
    /// <summary>
    /// Chooses which axes of _UVCoord are reversed before _implUpdateCoords computes UVs.
    /// </summary>
    [SerializeField]
    protected CoordsWrapMode _UVWrap;

    /// <summary>
    /// Axis-aligned bounds of the scaled vertices, rebuilt by UpdateMeshBounds; both the anchor
    /// math and the UV math divide by its size.
    /// </summary>
    [SerializeField]
    protected Bounds2D _LocalBounds;

    /// <summary>
    /// Per-axis multiplier applied to vertex x and y before bounds, positions and UVs are computed.
    /// </summary>
    [SerializeField]
    protected Vector2 _ScaleFactor = Vector2.one;

    /// <summary>
    /// Preset pivot; the value AnchorPoint.Offset switches to the free pivot in _Offset instead.
    /// </summary>
    [SerializeField]
    protected AnchorPoint _Anchor = AnchorPoint.MiddleCenter;

    /// <summary>
    /// Pivot in mesh units, used only when _Anchor is AnchorPoint.Offset.
    /// </summary>
    [SerializeField]
    protected Vector2 _Offset = Vector2.zero;

    /// <summary>
    /// True builds a triangle fan from vertex 0; false hands the outline to Triangulator.
    /// </summary>
    [SerializeField]
    protected bool _ConvexMesh = true;

    /// <summary>
    /// Shift as a fraction of the bounds size, filled by _implUpdateAnchor and added to every
    /// vertex.
    /// </summary>
    protected Vector2 _anchor;


    public Line2D[] Lines;

    /// <summary>
    /// MeshFilter component holding Mesh of this object
    /// </summary>
    protected MeshFilter MyFilter;
    /// <summary>
    /// Mesh of this object
    /// </summary>
    protected Mesh MyMesh;

    protected MeshRenderer MyRenderer;

    protected Transform MyTransform;

    /// <summary>
    /// Set when CreateTriangles is called while the mesh is locked; _implLockMesh clears it and
    /// runs the rebuild.
    /// </summary>
    private bool _isTrianglesDirty = false;

    /// <summary>
    /// Gets or sets the vertices.
    /// </summary>
    /// <value>The vertices.</value>
    public Vector3[] Vertices
    {
        get { return _Vertices; }
        // Fewer than three vertices clears the stored arrays and every mesh channel. Otherwise a
        // color array whose length no longer matches is dropped. When the count changes, the old
        // triangles are cleared first so their indices never point past the new vertex array.
        set
        {
            int oldLength = 0;
            if (_Vertices != null)
                oldLength = _Vertices.Length;
            _Vertices = value;
            if (_Vertices != null && _Vertices.Length > 2)
            {
                if (_Colors == null || _Vertices.Length != _Colors.Length)
                    this.Colors = null;


                    if (oldLength != _Vertices.Length)
                        MyMesh.triangles = null;
                    UpdateMeshBounds();
                    UpdateVertices();
                    UpdateCoords();
                // Triangles are rebuilt only after a count change or when none exist, so moving
                // the points of an unchanged outline keeps the existing indices.
                if (oldLength != _Vertices.Length || MyMesh.triangles == null)
                {
                     
                    CreateTriangles();
                }
            }
            else
            {
                _Vertices = null;
                _Colors = null;
                MyMesh.triangles = null;
                MyMesh.uv = null;
                MyMesh.uv1 = null;
                MyMesh.colors = null;
                MyMesh.vertices = null;
            }
           
        }
    }

    public bool ConvexMesh
    {
        get { return this._ConvexMesh; }
        set
        {
            // Switching modes always asks for a new index list, which is still subject to the lock
            // deferral in CreateTriangles.
            _ConvexMesh = value;
            CreateTriangles();
        }
    }

    /// <summary>
    /// Gets or sets the colors.
    /// </summary>
    /// <value>The colors.</value>
    public Color[] Colors
    {
        get { return this._Colors; }
        set
        {
            // A null or wrong-length array is stored as null, so per-vertex colors either match
            // the vertex count or are absent.
            if (_Vertices != null)
            {
                if (value != null && this._Vertices.Length == value.Length)
                {
                    this._Colors = value;
                    UpdateColors();
                }
                else
                {
                    _Colors = null;
                    UpdateColors();
                }
            }
            else
            {
                _Colors = null;
                UpdateColors();
            }
        }
    }

    /// <summary>
    /// Gets or sets the texture co ordinates.
    /// </summary>
    /// <value>The texture co ordinates.</value>
    public Rect UVCoord
    {
        get { return this._UVCoord; }
        set
        {
            this._UVCoord = value;
            UpdateCoords();
        }
    }

    public CoordsWrapMode UVWrap
    {
        get { return this._UVWrap; }
        set
        {
            this._UVWrap = value;
            UpdateCoords();
        }
    }

    public Vector3 LocalVerticesCenter
    {
        get { return _LocalBounds.center; }
    }

    #region Methods

    /// <summary>
    /// Initializes the mesh
    /// </summary>
    void Awake()
    {
        Initialize();
    }

    public void SortVerticesClockwise()
    {
    }

    /// <summary>
    /// Creates the tris of Mesh
    /// </summary>
    public void CreateTriangles()
    {
        // While the mesh is locked, only the dirty flag is set; the rebuild happens later in
        // _implLockMesh.
        if (_isMeshLocked)
        {
            _isTrianglesDirty = true;
            return;
        }
        if (_Vertices == null || _Vertices.Length < 3)
            return;
 
        int[] tris;
        if (_ConvexMesh)
        {
            //If Convex Mesh is Said Create triangles as it is
            tris = new int[(_Vertices.Length - 2) * 3];
            int j = 0;
            // Fan: vertex 0 joins each consecutive pair, so five vertices give (0,1,2), (0,2,3),
            // (0,3,4), which is nine indices.
            for (int i = 0; i < _Vertices.Length - 2; i++)
            {
                tris[j++] = (0);
                tris[j++] = (i + 1);
                tris[j++] = (i + 2);
            }
        }
        else
        {
            //If concave or normal polgon that may have holes in it. use the triangulator to calculate tris.
            tris = new Triangulator(Vertices).Triangulate(); 
        }

        //Assign the created tris to mesh.
        MyMesh.triangles = tris;

    }

    /// <summary>
    /// Finds the min and max x and y over the raw vertices, scales them, and stores the center and
    /// the full size. Example: x from -2 to 4 with scale 1 gives center x 1 and size x 6.
    /// </summary>
    public void UpdateMeshBounds()
    {
        if (_Vertices == null || _Vertices.Length< 3)
            return;

        float up = int.MinValue;
        float down = int.MaxValue;
        float left = int.MaxValue;
        float right = int.MinValue;

        for (int i = 0; i < _Vertices.Length; i++)
        {
            if (left > _Vertices[i].x)
                left = _Vertices[i].x;

            if (right < _Vertices[i].x)
                right = _Vertices[i].x;

            if (up < _Vertices[i].y)
                up = _Vertices[i].y;

            if (down > _Vertices[i].y)
                down = _Vertices[i].y;
        }

        up *= _ScaleFactor.y;
        down *= _ScaleFactor.y;
        left *= _ScaleFactor.x;
        right *= _ScaleFactor.x;

        Vector2 center = new Vector2((left + right) / 2, (up + down) / 2);
        Vector2 size = new Vector2(right - center.x, up - center.y) * 2;
        _LocalBounds = new Bounds2D(center, size);
    }

    /// <summary>
    /// Do Settings and Processes needed for initialization
    /// </summary>
    public override void Initialize()
    {
        // A fresh Mesh is made on every call and attached to the filter only at the end; its
        // channels are filled only when at least three vertices exist.
        MyFilter = GetComponent<MeshFilter>();
        MyRenderer = GetComponent<MeshRenderer>();
        MyTransform = GetComponent<Transform>();
        MyMesh = new Mesh();
        if (_Vertices != null && _Vertices.Length > 2)
        {
            // UpdateAnchor goes first because it ends in UpdateVertices, which computes the bounds
            // that UpdateCoords divides by.
            UpdateAnchor();
            UpdateCoords();
            UpdateColors();
            CreateTriangles();
        }

        MyFilter.sharedMesh = MyMesh;
    }

    public override void _implUpdateColors()
    {
        // A color array of the wrong length is replaced by an all-white one; null passes through
        // and clears the mesh colors.
        if (_Colors != null && _Colors.Length != this.VertexCount)
        {
            _Colors = new Color[VertexCount];
            for (int i = 0; i < this.VertexCount; ++i)
                _Colors[i] = Color.white;
        }
        MyMesh.colors = _Colors;
    }
    /// <summary>
    /// Updates the Vertices of the MeshFilter.mesh
    /// </summary>
    public override void _implUpdateVertices()
    {
        if (_Vertices == null || _Vertices.Length< 3)
            return;

        UpdateMeshBounds();
        // Each point is scaled, then shifted by _anchor times the bounds size. Example: with
        // anchor x -1 and bounds width 6, every x moves 6 units left. Every normal faces -Z.
        Vector3[] vert = new Vector3[_Vertices.Length];
        Vector3[] normals = new Vector3[_Vertices.Length];
        for (int i = 0; i < _Vertices.Length; i++)
        {
            vert[i] = new Vector3(_Vertices[i].x * _ScaleFactor.x, _Vertices[i].y * _ScaleFactor.y, 0) + new Vector3(_anchor.x * _LocalBounds.size.x, _anchor.y * _LocalBounds.size.y, 0f);
            normals[i] = new Vector3(0,0,-1);
        }
        
        MyMesh.normals = null;
        MyMesh.vertices = vert;
        MyMesh.normals = normals;
        MyMesh.RecalculateBounds();

        
    }

    /// <summary>
    /// Updates the texture Co ordinates of Mesh
    /// </summary>
    public override void _implUpdateCoords()
    {
        if (_Vertices == null || _Vertices.Length< 3)
            return;

        Vector2[] uvs = new Vector2[_Vertices.Length];

        Rect t = _UVCoord;

        // Flip modes move the rect start to its far edge and negate that extent: FlipVertically
        // does this on x (U), FlipHorizontally on y (V), FlipBoth on both.
        switch (_UVWrap)
        {
            case CoordsWrapMode.FlipVertically:
                t.x = (t.x + t.width);
                t.width *= -1;
                break;
            case CoordsWrapMode.FlipHorizontally:
                t.y = (t.y + t.height);
                t.height *= -1;
                break;
            case CoordsWrapMode.FlipBoth:
                t.y = (t.y + t.height);
                t.height *= -1;
                t.x = (t.x + t.width);
                t.width *= -1;
                break;
            default:
                break;
        }
        for (int i = 0; i < _Vertices.Length; i++)
        {
            // A vertex's UV is its 0 to 1 position within the bounds, mapped into the rect.
            // Example: bounds Left -2, width 6, rect x 0, width 1: a vertex at x 1 gets u 0.5.
            uvs[i] = new Vector2(t.x + t.width * ((_Vertices[i].x * _ScaleFactor.x - _LocalBounds.Left)/_LocalBounds.size.x), 
                t.y +  t.height * ((_Vertices[i].y * _ScaleFactor.y - _LocalBounds.Down)/ _LocalBounds.size.y));
        }

        MyMesh.uv = uvs;
    }

    public override void _implUpdateAnchor()
    {
        

        _anchor = new Vector2(0f, 0f);

        if (_Anchor != AnchorPoint.Offset)
        {
            // The enum value's remainder by three picks the horizontal pivot (0, -0.5, -1). Its
            // range (below 20, below 30, the rest) picks the vertical pivot (-1, -0.5, 0). So a
            // value of 22 gives (-0.5, -0.5).
            int anch = (int)_Anchor;

            if (anch % 3 == 0)
                _anchor.x = 0f;
            else if (anch % 3 == 1)
                _anchor.x = -0.5f;
            else _anchor.x = -1f;

            if (anch < 20)
                _anchor.y = -1f;
            else if (anch < 30)
                _anchor.y = -0.5f;
            else _anchor.y = 0f;
        }
        else
        {
            // Offset mode turns the pivot into a fraction. Offset (25,10) with bounds size
            // (100,50) gives (-0.25,-0.2), which moves every vertex by (-25,-10).
            _anchor = new Vector2(-_Offset.x / _LocalBounds.size.x, -_Offset.y / _LocalBounds.size.y);
        }
        UpdateVertices();
    }

    public override bool NeedRecreation()
    {
        // True once the mesh or the filter's mesh is gone, as after Free.
        return  MyMesh == null || MyFilter == null || MyFilter.sharedMesh == null;
    }

    public override void Free()
    {
        // Destroy cannot run outside play mode, so the editor uses DestroyImmediate.
        MyFilter.sharedMesh = null;
        if (Application.isEditor)
            Object.DestroyImmediate(MyMesh);
        else Object.Destroy(MyMesh);

        MyMesh = null;
    }

    public override void SetCoords(int index, Rect texture_rect, float rotation)
    {
        SetUVCoordsSoft(index, texture_rect, rotation);
        UpdateCoords();
    }

    /// <summary>
    /// Stores the rect only; index and rotation are ignored, and UVs are not rebuilt until
    /// UpdateCoords runs, as SetCoords does.
    /// </summary>
    public override void SetUVCoordsSoft(int index, Rect texture_rect, float rotation)
    {
        _UVCoord = texture_rect;
    }

    public override void SetVertexColors(Color[] colors)
    {
        _Colors = colors;
        UpdateColors();
    }

    /// <summary>
    /// Without colors, a white array with the given alpha is created; otherwise only alpha changes
    /// and RGB is kept.
    /// </summary>
    public override void SetAlpha(float alpha)
    {
        if (_Colors == null)
        {
            _Colors = new Color[VertexCount];
            for (int i = 0; i < _Colors.Length; ++i)
                _Colors[i] = new Color(1f, 1f, 1f, alpha);
        }
        else
        {
            for (int i = 0; i < _Colors.Length; ++i)
                _Colors[i].a = alpha;
        }

        UpdateColors();
    }

    /// <summary>
    /// Stores the array without uploading it to the mesh; an array of mismatched length is ignored.
    /// </summary>
    public override void SetVertexColorSoft(Color[] colors)
    {
        if ( colors.Length == VertexCount)
            _Colors = colors;
    }

    public override Bounds2D MeshLocalBounds
    {
        get { return _LocalBounds; }
    }

    public override Vector2 MeshScale
    {
        get { return _ScaleFactor; }
        set
        {
            // Goes through UpdateAnchor because its final UpdateVertices recomputes bounds and
            // positions at the new scale.
            _ScaleFactor = value;
            UpdateAnchor();
        }
    }

    public override AnchorPoint Anchor
    {
        get { return _Anchor; }
        set
        {
            _Anchor = value;
            UpdateAnchor();
        }
    }

    public override int VertexCount
    {
        get { return _Vertices.Length; }
    }

    public override bool Visible
    {
        // Looks up the renderer lazily, so the getter also works before Initialize has cached it.
        get { return MyRenderer != null ? MyRenderer.enabled : (MyRenderer = GetComponent<MeshRenderer>()).enabled; }
        set { MyRenderer.enabled = value; }
    }

    public override Vector2 Offset
    {
        get { return _Offset; }
        set
        {
            _Offset = value;
            UpdateAnchor();
        }
    }

    public override Color SolidColor
    {
        get { 
            // Null colors are first filled with white, so a mesh without colors reports white.
            if (_Colors == null)
            {
                this._Colors = new Color[VertexCount];
                for (int i = 0; i < _Colors.Length; ++i)
                    _Colors[i] = Color.white;
            }
            return _Colors[0];
            }
        set
        {
            // A missing or wrong-length array is reallocated, then every entry takes the value.
            if (_Colors ==  null || _Colors.Length != this.VertexCount)
            {
                _Colors = new Color[this.VertexCount];
            }
            for (int i = 0; i < _Colors.Length; i++)
                _Colors[i] = value;

            UpdateColors();
        }
    }

    public override void _implLockMesh()
    {
        // Runs the triangle rebuild that CreateTriangles deferred while locked.
        if (_isTrianglesDirty)
        {
            _isTrianglesDirty = false;
            CreateTriangles();
        }
    }

    public override void _implUnlockMesh()
    { 
    }
    #endregion
}
