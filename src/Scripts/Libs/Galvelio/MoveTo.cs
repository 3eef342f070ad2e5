using UnityEngine;
using System.Collections;

// moves TargetTransform from where it is at PlayFromBegining to Destination (local space)
public class MoveTo : GalvelioFlowAction {
	public Transform TargetTransform;
	public Vector3 Destination;
	
	protected Vector3 _Start;
	
	protected override void _implUpdate() {
		TargetTransform.localPosition=_Start+(Destination-_Start)*GetEaseFlow(_Flow,_EaseMode);
	}
	
	protected override void _implResetParams() {
		_Start=TargetTransform.localPosition;
	}
	
	protected override void _implResetParams(Hashtable data) {
		_implResetParams();
	}
}
