/*
 * Shows a single atlas rect on a sprite mesh and scales the mesh relative to that texture's size.
 * SurfaceScale reads the ratio from the x axis only and writes it to both axes. The two context
 * menu commands apply the stored size or rect on demand.
 */
using UnityEngine;

[AddComponentMenu("Galvelio/Sprite/Single Frame"), ExecuteInEditMode]
public class UVASingle : MonoBehaviour {
	public GalvelioMeshCare MeshCare;

	public string
		_TexturePath,
		_TextureGUID;
	public Vector2
		_TextureSize = Vector2.one,
		_AtlasSize = Vector2.one,
		_TextureOffset = Vector2.zero;

	public Rect
		_TextureCoords = new Rect(0.0f, 0.0f, 1.0f, 1.0f);

	public float SurfaceScale{
		get{
			// Example: mesh scale x of 128 over texture width 64 gives 2. A zero texture width
			// gives an infinite or NaN result.
			return MeshCare.MeshScale.x / _TextureSize.x;
		}
		set{
			 MeshCare.MeshScale = _TextureSize * value;
		}
	}

	void Awake () {
		if (Application.isEditor)
			MeshCare = GetComponent<GalvelioMeshCare>();
	}

	[ContextMenu("Scale As Texture")]
	public void SetScaleAsTexture(){
		MeshCare.MeshScale = _TextureSize;
	}

	[ContextMenu("Coords As Texture")]
	public void  DisplayTexture () {
		MeshCare.SetCoords(0, _TextureCoords, 0f);
	}
}
