/*
 * Each update moves both axes of MeshScale by the same eased share; each reset reads the start
 * again and ignores any data.
 */
using UnityEngine;
using System.Collections;

// scales TargetMesh from its MeshScale at PlayFromBegining to TargetScale
public class MeshScaleTo : GalvelioFlowAction {
	public GalvelioMeshCare TargetMesh;
	public Vector2 TargetScale;
	
	protected Vector2 _Start;
	
	protected override void _implUpdate() {
		// e.g. start (1, 1), target (2, 3) and eased flow 0.5 give (1.5, 2).
		TargetMesh.MeshScale=_Start+(TargetScale-_Start)*GetEaseFlow(_Flow,_EaseMode);
	}
	
	protected override void _implResetParams() {
		_Start=TargetMesh.MeshScale;
	}
	
	protected override void _implResetParams(Hashtable data) {
		_implResetParams();
	}
}
