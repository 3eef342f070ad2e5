/*
 * Generates a flat rectangular grid of Rows by Columns quads spanning _Size and keeps the
 * MeshFilter's shared mesh in step with it. There are (Rows + 1) × (Columns + 1) vertices, laid
 * out row-major: row i, column j sits at index i * (Columns + 1) + j. UpdateIndices and
 * _implUpdateCoords rely on that same layout. Changes to rows, columns, size or anchor end in
 * _implUpdateVertices, which replaces the positions and then rebuilds indices and UVs. UVs either
 * stretch one texture rectangle over the whole grid or repeat it per cell along one or both axes.
 */
using UnityEngine;



[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[AddComponentMenu("Galvelio/Mesh/Grid")]
public class GridMesh : GalvelioMeshCare
{
    [SerializeField]
    protected Rect _UVCoord;

    [SerializeField]
    protected Color[] _Colors;
    [SerializeField]
    protected CoordsWrapMode _UVWrap;

    /// <summary>
    /// Row and column counts; the setters clamp them to at least 1 because sizes and UVs divide by
    /// them.
    /// </summary>
    [SerializeField]
    protected int _Rows = 1;
    [SerializeField]
    protected int _Columns = 1;
    [SerializeField]
    protected Vector2 _Offset;

    [SerializeField]
    protected AnchorPoint _Anchor = AnchorPoint.MiddleCenter;

    /// <summary>
    /// Total width and height of the grid in mesh units; MeshScale reads and writes it.
    /// </summary>
    [SerializeField]
    protected Vector2 _Size = new Vector2(100,100);

    /// <summary>
    /// Selects stretching or per-cell repetition of the UV rect.
    /// </summary>
    [SerializeField]
    protected GridMeshWrapMode _GridWrap;

    /// <summary>
    /// Pivot as a fraction of _Size, set by _implUpdateAnchor.
    /// </summary>
    protected Vector2 _anchor;

    protected MeshRenderer MyRenderer;
    protected MeshFilter MyFilter;
    protected Mesh MyMesh;

   


    public int Rows
    {
        get { return _Rows; }
        set
        {
            _Rows = value;
            _Rows = Mathf.Max(1, _Rows);
            UpdateVertices();
        }
    }

    public int Columns
    {
        get { return _Columns; }
        set
        {
            _Columns = value;
            _Columns = Mathf.Max(1, _Columns);
            UpdateVertices();
        }
    }

    public Rect UVCoord
    {
        get { return _UVCoord; }
        set
        {
            _UVCoord = value;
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

    public GridMeshWrapMode GridWrap
    {
        get { return this._GridWrap; }
        set
        {
            this._GridWrap = value;
            UpdateCoords();
        }
    }

    public Vector2 CellSize
    {
        // Example: size (100,60) with 4 columns and 3 rows gives cells of (25,20).
        get { return new Vector2(_Size.x / Columns, _Size.y / Rows); }
        set
        {
            // Sets the total size: a cell of (10,20) with 3 columns and 2 rows gives MeshScale
            // (30,40), followed by a vertex rebuild.
            MeshScale = new Vector2(Columns * value.x, Rows * value.y);
        }
    }

    #region Methods
      
    /// <summary>
    /// Emits two triangles per quad from vertex v = x + y * (W + 1), with W = Columns: (v, v+W+1,
    /// v+W+2) and (v, v+W+2, v+1). Example: Columns 2, quad x 1 in row 0 gives v 1, so triangles
    /// (1,4,5) and (1,5,2).
    /// </summary>
    void UpdateIndices()
    {
        int quadH = Rows, quadW = Columns;
       

        // We have up to 6 indices per quad (2 triangles).
        int[] tris = new int[quadH * quadW * 6];
       
        for (int y = 0; y < quadH; ++y)
        {
            for (int x = 0; x < quadW + 1; ++x)
            {
                // The inner loop reaches quadW but skips it, so each row yields exactly quadW
                // quads.
                if (x == quadW) continue;

                tris[x * 6 + y * 6 * quadW] = x + y * (quadW + 1);
                tris[x * 6 + y * 6 * quadW + 1] = x + y * (quadW + 1) + (quadW + 1);
                tris[x * 6 + y * 6 * quadW + 2] = x + y * (quadW + 1) + (quadW + 1) + 1;
                tris[x * 6 + y * 6 * quadW + 3] = x + y * (quadW + 1);
                tris[x * 6 + y * 6 * quadW + 4] = x + y * (quadW + 1) + (quadW + 1) + 1;
                tris[x * 6 + y * 6 * quadW + 5] = x + y * (quadW + 1) + 1;
            }
        }

        MyMesh.triangles = tris;
    }

  
    
    void Awake()
    {
        Initialize();
    }
        /// <summary>
    /// Do Settings and Processes needed for initialization
    /// </summary>
    public override void Initialize()
    {
        // Makes a new Mesh on each call and attaches it to the filter last.
        MyRenderer = GetComponent<MeshRenderer>();
        MyFilter = GetComponent<MeshFilter>();
        MyMesh = new Mesh();
        _isMeshLocked = false;

        // UpdateAnchor ends in a full vertex rebuild that also writes indices and UVs, so the
        // UpdateCoords call after it writes the same UVs again.
        UpdateAnchor();
        UpdateCoords();
        UpdateColors();
        MyFilter.sharedMesh = MyMesh;
    }

    public override void Free()
    {
        MyFilter.sharedMesh = null;
        if (Application.isEditor)
            Object.DestroyImmediate(MyMesh);
        else Object.Destroy(MyMesh);

        MyMesh = null;
    }

    public override void _implUpdateColors()
    {
        // Wrong-length colors become all-white; null clears the mesh colors.
        if (_Colors != null && _Colors.Length != this.VertexCount)
        {
            _Colors = new Color[VertexCount];
            for (int i = 0; i < this.VertexCount; ++i)
                _Colors[i] = Color.white;
        }
        MyMesh.colors = _Colors;
    }
    public override void _implUpdateVertices()
    {
        Vector3[] vert = new Vector3[(Rows + 1) * (Columns + 1)];
        Vector3[] normals = new Vector3[vert.Length];
        for (int i = 0; i < Rows + 1; i++)
        {
            for (int j = 0; j < Columns + 1; j++)
            {
                // Example: Size x 100, 4 columns, anchor x -0.5 gives x values -50, -25, 0, 25,
                // 50.
                vert[i * (Columns + 1) + j] = new Vector3(j * _Size.x / Columns, i * _Size.y / Rows, 0)
                    + new Vector3(_anchor.x * _Size.x, _anchor.y * _Size.y, 0f);
                normals[i * (Columns + 1) + j] = new Vector3(0, 0, -1);

            }
        }



        // Old indices are cleared before the new vertices are set so they never reference past a
        // smaller grid; UpdateIndices then writes a matching set.
        MyMesh.triangles = null;
        MyMesh.vertices = vert;
        MyMesh.normals = normals;

        UpdateIndices();
        UpdateCoords();
        MyMesh.RecalculateBounds();
    }

    public override void _implUpdateCoords()
    {
        Vector2[] uvs = new Vector2[(Rows + 1) * (Columns + 1)];

        Rect t = UVCoord;
       

        // Flip modes move the rect start to its far edge and negate that extent: FlipVertically
        // acts on U, FlipHorizontally on V, FlipBoth on both.
        switch (UVWrap)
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
        
        switch (_GridWrap)
        {
            // Stretch spreads the rect linearly: with 4 columns and width 1, U steps 0, 0.25, 0.5,
            // 0.75, 1.
            case GridMeshWrapMode.Strech:
                for (int i = 0; i < Rows + 1; i++)
                {
                    for (int j = 0; j < Columns + 1; j++)
                    {
                        uvs[i * (Columns + 1) + j] = new Vector2((j) * t.width / Columns, (i) * t.height / Rows)
                            + new Vector2(t.x, t.y);
                    }
                }
                break;
            // Repeat modes give even vertex columns (or rows) t.x and odd ones t.x + width, so
            // every cell shows the full rect and neighbouring cells are mirrored.
            case GridMeshWrapMode.RepeateX:
                 for (int i = 0; i < Rows + 1; i++)
                {
                    for (int j = 0; j < Columns + 1; j++)
                    {
                        uvs[i * (Columns + 1) + j] = new Vector2((j) % 2 == 0? 0 : t.width , (i) * t.height / Rows)
                            + new Vector2(t.x, t.y);
                    }
                }
                break;
            case GridMeshWrapMode.RepeateBoth:
                for (int i = 0; i < Rows + 1; i++)
                {
                    for (int j = 0; j < Columns + 1; j++)
                    {
                        uvs[i * (Columns + 1) + j] = new Vector2((j) % 2 == 0? 0 : t.width , (i) % 2 == 0? 0 : t.height)
                            + new Vector2(t.x, t.y);
                    }
                }
                break;
            case GridMeshWrapMode.RepeateY:
                for (int i = 0; i < Rows + 1; i++)
                {
                    for (int j = 0; j < Columns + 1; j++)
                    {
                        uvs[i * (Columns + 1) + j] = new Vector2((j) * t.width / Columns, (i) % 2 == 0? 0 : t.height)
                            + new Vector2(t.x, t.y);
                    }
                }
                break;
            // Any other mode leaves all UVs at zero.
            default:
                break;
        }
        
        MyMesh.uv = uvs;

    }

    public override void _implUpdateAnchor()
    {
        _anchor = new Vector2(0f, 0f);

        // The enum value's remainder by three picks horizontal pivot 0, -0.5 or -1; its range
        // (below 20, below 30, the rest) picks vertical pivot -1, -0.5 or 0.
        if (Anchor != AnchorPoint.Offset)
        {
            int anch = (int)Anchor;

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
            // Offset (25,0) with size (100,100) gives pivot (-0.25,0), which shifts the grid 25
            // units left.
            _anchor = new Vector2(-Offset.x / _Size.x, -Offset.y / _Size.y);
        }
        UpdateVertices();
    }

    public override bool NeedRecreation()
    {
        return MyMesh == null || MyFilter == null || MyFilter.sharedMesh == null;
    }

    public override void SetCoords(int index, Rect texture_rect, float rotation)
    {
        SetUVCoordsSoft(index, texture_rect, rotation);
        UpdateCoords();
    }

    /// <summary>
    /// Stores the rect only; index and rotation are ignored, and UVs wait for UpdateCoords.
    /// </summary>
    public override void SetUVCoordsSoft(int index, Rect texture_rect, float rotation)
    {
        _UVCoord = texture_rect;
    }

    public override Bounds2D MeshLocalBounds
    {
        get {
            // The center is the middle of the shifted grid: anchor (-0.5,-0.5) gives center (0,0),
            // and anchor (0,0) gives half the size.
            return new Bounds2D(new Vector2(_anchor.x * _Size.x + _Size.x / 2, _anchor.y * _Size.y + _Size.y / 2), new Vector2(_Size.x, _Size.y));
            
        }
    }

    public override Vector2 MeshScale
    {
        get { return _Size; }
        set
        {
            _Size = value;
            UpdateVertices();
        }
    }

    public override int VertexCount
    {
        // Reports 0 while the mesh has no vertices; otherwise it derives the count from the
        // current rows and columns.
        get { return MyMesh.vertices == null ? 0 : (Rows + 1) * (Columns + 1); }
    }

    public override void SetVertexColors(Color[] colors)
    {
        _Colors = colors;
        UpdateColors();
    }

    public override void SetAlpha(float alpha)
    {
        // Without colors, a white array with the given alpha is created; otherwise only alpha
        // changes and RGB is kept.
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

    public override void SetVertexColorSoft(Color[] colors)
    {
        // Stores the array without uploading it; an array of the wrong length is ignored.
        if (colors.Length == VertexCount)
            _Colors = colors;
    }

    public override bool Visible
    {
        // Looks up the renderer lazily when the getter runs before it has been cached.
        get { return MyRenderer != null ? MyRenderer.enabled : (MyRenderer = GetComponent<MeshRenderer>()).enabled; }
        set { MyRenderer.enabled = value; }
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

    public override Color SolidColor
    {
        get
        {
            // Null colors are filled with white before the first entry is returned.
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
            // A missing or wrong-length array is reallocated, then every entry takes the value and
            // is uploaded.
            if (_Colors == null || _Colors.Length != VertexCount)
            {
                _Colors = new Color[VertexCount];
            }
            for (int i = 0; i < _Colors.Length; i++)
                _Colors[i] = value;

            UpdateColors();
        }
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

    public override void _implLockMesh()
    { 
    }

    public override void _implUnlockMesh()
    { 
    }
    #endregion
}
