/*
 * Shows one frame at a time from a set of atlas frames on a sprite mesh. DisplayTexture writes the
 * chosen frame's rect into MeshCare, and optionally the frame's size times the scale value and the
 * frame's offset. The flag and scale setters re-apply the current frame so a change shows at once.
 */
using UnityEngine;

[AddComponentMenu("Galvelio/Sprite/Frame Sets"), ExecuteInEditMode]
public class UVASet : MonoBehaviour {

	public GalvelioMeshCare _MeshCare;

	public string[]
		_TexturePath,
		_TextureGUID;

	public Vector2
		_AtlasSize = Vector2.one;

	public Vector2[]
		_TextureSize,
		_TextureOffset;

	public Rect[]
		_TextureCoords;

	[SerializeField]
	protected int
		_CurrentFrame;

	[SerializeField]
	protected bool
		_AutoSetOffsets = true,
		_AutoScaleTextures = true;

	[SerializeField]
	protected float
		_AutoScaleValue = 1f;

	/// <summary>
	/// Fetched lazily, so the first access works even if the field was never assigned.
	/// </summary>
	public GalvelioMeshCare MeshCare { get {
			if (_MeshCare == null)
				_MeshCare = GetComponent<GalvelioMeshCare>();
			return _MeshCare;
		} }

	public void DisplayTexture(int index){
		// Only _TextureCoords is checked, so _TextureSize and _TextureOffset must be at least as
		// long. An invalid index changes nothing, including _CurrentFrame.
		if (_TextureCoords != null && index >= 0 && index < _TextureCoords.Length) {
			_CurrentFrame = index;
			MeshCare.LockMesh();
			MeshCare.SetCoords(0, _TextureCoords[ _CurrentFrame ], 0);

			if (_AutoScaleTextures)
				MeshCare.MeshScale = _TextureSize[ index ] * _AutoScaleValue;

			if (_AutoSetOffsets)
				MeshCare.Offset = _TextureOffset[ index ];

			MeshCare.UnlockMesh();
		}
	}

	void Awake(){
		if (Application.isEditor)
			_MeshCare = GetComponent<GalvelioMeshCare>();
	}

	#region Properties
	public int CurrentFrame{ 
		get { 
			return _CurrentFrame; 
		} 
		set { 
			DisplayTexture(value); 
		} 
	}

	public bool AutoSetFrameScale{
		get{
			return _AutoScaleTextures;
		}
		set{
			_AutoScaleTextures = value;
			// Assigning the frame to itself re-runs DisplayTexture with the new flag.
			CurrentFrame = CurrentFrame;
		}
	}

	public bool AutoSetFrameOffset{
		get{
			return _AutoSetOffsets;
		}
		set{
			_AutoSetOffsets = value;
			CurrentFrame = CurrentFrame;
		}
	}

	public float FrameScaleValue{
		get{
			return _AutoScaleValue;
		}
		set{
			_AutoScaleValue = value;
			CurrentFrame = CurrentFrame;
		}
	}

	public int FramesCount{ get { return _TextureCoords == null ? 0 : _TextureCoords.Length; } }
	#endregion
}
