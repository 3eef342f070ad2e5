/*
 * Each update sets the alpha to the start plus the eased share of the gap; each reset reads the
 * start again and ignores any data.
 */
using System.Collections;

// fades TargetMesh from its alpha at PlayFromBegining to TargetAlpha
public class FadeTo : GalvelioFlowAction {
	public GalvelioMeshCare TargetMesh;
	public float TargetAlpha;
	
	protected float _Start;
	
	protected override void _implUpdate() {
		TargetMesh.SetAlpha(_Start+(TargetAlpha-_Start)*GetEaseFlow(_Flow,_EaseMode));
	}
	
	protected override void _implResetParams() {
		_Start=TargetMesh.GetAlpha();
	}
	
	protected override void _implResetParams(Hashtable data) {
		_implResetParams();
	}
}
