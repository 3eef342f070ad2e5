/*
 * Base for mesh components that can defer updates while locked. Each Update* call runs its _impl
 * counterpart at once when the mesh is unlocked, or only sets a dirty flag while it is locked.
 * UnlockMesh then replays each pending update once and clears the flags, so a LockMesh/UnlockMesh
 * pair gathers many changes into one rebuild. Subclasses supply the _impl methods and mesh
 * controls.
 */
using UnityEngine;

public abstract class GalvelioMeshCare : MonoBehaviour {
	//meshCareState
	protected bool _isColorDirty=false;
	protected bool _isCoordDirty=false;
	protected bool _isAnchorDirty=false;
	protected bool _isVerticesDirty=false;
	/// <summary>
	/// While true, Update* calls only mark their dirty flag.
	/// </summary>
	protected bool _isMeshLocked=false;
	
	public virtual void UpdateColors() {
		if (!_isMeshLocked) _implUpdateColors();
		else _isColorDirty=true;
	}
	public virtual void UpdateVertices() {
		if (!_isMeshLocked) _implUpdateVertices();
		else _isVerticesDirty=true;
	}
	public virtual void UpdateCoords() {
		if (!_isMeshLocked) _implUpdateCoords();
		else _isCoordDirty=true;
	}
	public virtual void UpdateAnchor() {
		if (!_isMeshLocked) _implUpdateAnchor();
		else _isAnchorDirty=true;
	}
	
	/// <summary>
	/// The flag is set before the hook, so any Update* call made from _implLockMesh is deferred as
	/// well.
	/// </summary>
	public virtual void LockMesh() {
		_isMeshLocked=true;
		_implLockMesh();
	}
	public virtual void UnlockMesh() {
		_isMeshLocked=false;
		// A pending vertex update is replayed through UpdateAnchor.
		if (_isAnchorDirty || _isVerticesDirty)
			UpdateAnchor();
		if (_isColorDirty)
			UpdateColors();
		if (_isCoordDirty)
			UpdateCoords();
		
		// The replays above ran unlocked, so they called the _impl methods directly and set no
		// flags.
		_isAnchorDirty=_isColorDirty=_isVerticesDirty=_isCoordDirty=false;
		_implUnlockMesh();
	}
	
	//control functions
	public abstract void _implUpdateColors();
	public abstract void _implUpdateVertices();
	public abstract void _implUpdateCoords();
	public abstract void _implUpdateAnchor();
	
	public abstract void _implLockMesh();
	public abstract void _implUnlockMesh();
	
	public abstract bool NeedRecreation();
	
	public abstract void Initialize();
	public abstract void Free();
	public abstract bool Visible { get; set; }
	
	public float GetAlpha() { return SolidColor.a; }
	
	/// <summary>
	/// Draws a gizmo sphere of radius 10 at each vertex, offset by pos.
	/// </summary>
	public static void RenderMeshVertices(Vector3[] vertices,Vector3 pos) {
		Gizmos.color=Color.white;
		for(int i=0;i<vertices.Length;i++)
			Gizmos.DrawSphere(vertices[i]+pos,10);
	}
	
	//mesh Controls
	public abstract void SetCoords(int index,Rect texture_rect,float rotation);
	public abstract void SetVertexColors(Color[] colors);
	public abstract Bounds2D MeshLocalBounds { get; }
	public abstract Vector2 MeshScale { get; set; }
	public abstract int VertexCount { get; }
	public abstract Vector2 Offset { get; set; }
	public abstract AnchorPoint Anchor { get; set; }
	
	public abstract void SetUVCoordsSoft(int index,Rect texture_rect,float rotation);
	public abstract void SetVertexColorSoft(Color[] colors);

	
	public abstract void SetAlpha(float alpha);
	public abstract Color SolidColor { get; set; }

}
