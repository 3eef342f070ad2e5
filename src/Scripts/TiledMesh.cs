/*
 * Builds a mesh of quads that tiles a Size-sized area with CellSize cells, centered on the
 * object's origin, each quad sampling the offset UV rect. Partial cells on the last column and row
 * are shortened, and their UVs are cropped to match so the texture keeps its scale. Fix copies the
 * UV rect, cell size and material from a QuadMesh and rebuilds. fixTiles runs Fix on every
 * TiledMesh in the scene.
 */
using UnityEngine;

[RequireComponent (typeof(MeshRenderer), typeof(MeshRenderer))]

public class TiledMesh : MonoBehaviour {
	
	public Vector2 Size;
	public Vector2 CellSize;
	public Rect offset;
	
	Vector3[] vertices;
	Vector2[] UV;
	int[] triangles;
	
	public Color SolidColor = Color.white;
	
	[HideInInspector]
	public QuadMesh mesh;
	
	void Start () {
		Refresh();
	}
	
	float Fraction(float f){
		return f - (int)f;
	}
		
	public void Fix(){
		if(mesh != null){
			offset = mesh.UVCoord;
			CellSize = mesh.MeshScale;
			renderer.sharedMaterial = mesh.renderer.sharedMaterial;
			Refresh();
		}else{
			Debug.LogError("Mesh is null");
		}
	}
	
	[ContextMenu("refresh")]
	public void Refresh(){
		Mesh m = new Mesh();
		MeshFilter mf = GetComponent<MeshFilter>();
		
		if(mf == null)mf = this.gameObject.AddComponent<MeshFilter>();
		mf.mesh = m;
		
		float hcount = Size.x / CellSize.x;
		float vcount = Size.y / CellSize.y;
		
		float hoffset = hcount/2;
		float voffset = vcount/2;
				
		int i,j;
		
		i = j = 0;
		
		int x,y;
		
		int floorH = (int)Mathf.Floor(hcount);
		int floorV = (int)Mathf.Floor(vcount);
		int ceilH = (int)Mathf.Ceil(hcount);
		int ceilV = (int)Mathf.Ceil(vcount);
		
		float lastH = hcount - floorH;
		float lastV = vcount - floorV;
		
		int vcnt = ceilV * ceilH * 4;
		vertices = new Vector3[vcnt];
		UV = new Vector2[vcnt];
		
		int mod;
		float modH,modV;
		
		for (i = 0;i < vertices.Length ; i++){
			vertices[i] = new Vector3();
			UV[i] = new Vector2();
			
			mod = i % 4;
			
			modH = mod / 2;
			
			modV = (mod == 1 || mod == 2)? 1 : 0;
			
			// Quads are laid out column by column: quad i/4 sits in column i/(4*ceilV) and row
			// (i/4)%ceilV. Corner i%4 gives the offsets (0,0), (0,1), (1,1) and (1,0).
			x = (int)(i / (4 * ceilV) + modH);
			y = (int)(i / 4 % ceilV + modV);
			
			// For example, Size.x 250 and CellSize.x 100 give 2.5 cells, so the last column's
			// right corners move to 2.5 and their UV x moves to the middle of the rect. After
			// scaling and centering, that edge lands at x 125.
			if(floorH != ceilH && x == ceilH){
				modH *= lastH;
			}
			
			vertices[i].x = i / (4 * ceilV) + modH;
			UV[i].x = Mathf.Lerp(offset.xMin,offset.xMax,modH);
			
			if(floorV != ceilV && y == ceilV){
				modV *= lastV;
			}
			
			vertices[i].y = i / 4 % ceilV + modV;
			UV[i].y = Mathf.Lerp(offset.yMin,offset.yMax,modV);
			
			vertices[i].Scale(CellSize); 
			vertices[i] -= new Vector3(Size.x/2 , Size.y/2); 
		}
		vcnt = ceilV * ceilH * 6;
		triangles = new int[vcnt];
		
		for (i = 0; i < triangles.Length ; i++){
			mod = i % 6;
			j = i / 6 * 4;

			// Each quad becomes triangles 0,1,2 and 2,3,0 over its four corners.
			switch(mod){
			case 0:
				triangles[i] = 0 + j;
				break;
			case 1:
				triangles[i] = 1 + j;
				break;	
			case 2:
				triangles[i] = 2 + j;
				break;	
			case 3:
				triangles[i] = 2 + j;
				break;	
			case 4:
				triangles[i] = 3 + j;
				break;	
			case 5:
				triangles[i] = 0 + j;
				break;	
			}
		}
		
		Color[] colors = new Color[vertices.Length];
		for(i = 0 ;i < colors.Length ;i++ ){
			colors[i] = SolidColor;
		}
		
		m.Clear();
		m.vertices = vertices;
		m.colors = colors;
		m.uv = UV;
		//triangles must contain indecies
		m.triangles = triangles;
		m.Optimize();
	}
	
	[ContextMenu("fix all tiles")]
	void fixTiles(){
		object[] os = GameObject.FindSceneObjectsOfType(typeof(TiledMesh));
		foreach(object o in os){
			Debug.Log(o.ToString());
			TiledMesh tm = (TiledMesh)o;
			tm.Fix();
		}
		Debug.Log("found "+os.Length+" objects fixed.");
	}
}
