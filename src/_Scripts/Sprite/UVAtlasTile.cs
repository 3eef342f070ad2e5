/*
 * Writes atlas rects onto many tiles of one mesh. Each TileCoords entry holds one rect and the
 * tile indices that should show it, and DisplayTileSet applies all entries between LockMesh and
 * UnlockMesh.
 */
using UnityEngine;

[System.Serializable, AddComponentMenu("Galvelio/Sprite/Tiles")]
public class TileCoords {
	public Rect _TextureCoords;
	public string _TexturePath, _TextureGUID;
	public Vector2 _TextureSize;
	public Vector2 _TextureOffset;
	public int[] _Indices;
}

[ExecuteInEditMode]
public class UVATile : MonoBehaviour {
	public GalvelioMeshCare _MeshCare;
	public TileCoords[] _Tiles;
	public Vector2 _AtlasSize = Vector2.one;

	public void DisplayTileSet(){
		_MeshCare.LockMesh();

		// If two entries list the same index, the later entry's rect is the one kept.
		foreach(TileCoords tile in _Tiles)
			for (int i = 0; i < tile._Indices.Length; i++)
				_MeshCare.SetCoords(tile._Indices[i], tile._TextureCoords, 0);

		_MeshCare.UnlockMesh();
	}

	void Awake(){
		if (Application.isEditor)
			_MeshCare = GetComponent<GalvelioMeshCare>();
	}
}
