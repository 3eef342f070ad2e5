/*
 * Fans a set of color transforms open and folds them shut by rotating them about z. Closed means
 * every transform is at 90 degrees, and open places transform i at startDegree + i * degreeDiff.
 * Open and Close record the current angles in startDegrees and start an eased animation. Update
 * advances that animation over duration and snaps to the final pose at the end. isOpen flips when
 * an animation starts, not when it ends.
 */
using UnityEngine;

public class ColorPallete : MonoBehaviour {

	public GameObject myGameObject;
	public Transform[] colorTransforms;
	private ColorPalleteAnimation currentAnimation;
	private float[] startDegrees;

	public bool IsOpen{
		get{return isOpen;}
	}

	public float startDegree;
	public float degreeDiff;

	public float duration;
	private bool animating;
	private float time;

	public Transform mainParentTransform;

	private bool reOpen;
	private bool isOpen;

	[ContextMenu("collect")]
	private void collect(){
		Transform[] all = this.GetComponentsInChildren<Transform>();
		// Index 0 of GetComponentsInChildren is this object's own Transform, so it is skipped.
		colorTransforms = new Transform[all.Length -1];
		for(int i = 1; i < all.Length; i++){
			colorTransforms[i-1] = all[i];
		}
	}

	// Use this for initialization
	void Start () {
		ShowClosed();
	}

	public void Activate(){
		myGameObject.SetActive(true);
	}
		
	public void BeIndependent(){
		this.transform.parent = mainParentTransform;
	}

	public void ShowClosed(){
		for(int i = 0 ; i < colorTransforms.Length; i++){
			colorTransforms[i].localRotation = Quaternion.AngleAxis(90 , Vector3.forward);
		}
		isOpen = false;
	}

	public void ShowOpen(){
		for(int i = 0 ; i < colorTransforms.Length; i++){
			colorTransforms[i].localRotation = Quaternion.AngleAxis(startDegree + i * degreeDiff, Vector3.forward);
		}
		isOpen = true;
	}

	[ContextMenu("open")]
	public void Open(){
		// Opening an open palette first closes it, and Update calls Open again when the close
		// finishes.
		if(isOpen){
			reOpen = true;
			Close();
		}else{
			startDegrees = new float[colorTransforms.Length];
			for(int i = 0; i < colorTransforms.Length; i++){
				startDegrees[i] = colorTransforms[i].localRotation.eulerAngles.z;
			}
			currentAnimation = ColorPalleteAnimation.Openning;
			time = 0;
			animating = true;
			isOpen = true;
		}
	}

	public void Close(){
		startDegrees = new float[colorTransforms.Length];
		for(int i = 0; i < colorTransforms.Length; i++){
			startDegrees[i] = colorTransforms[i].localRotation.eulerAngles.z;
		}
		currentAnimation = ColorPalleteAnimation.Closing;
		time = 0;
		animating = true;
		isOpen = false;
		
	}

	// Update is called once per frame
	void Update () {
		if(animating){
			time += Time.deltaTime;

			// A close that leads into a reopen runs in half the time. reOpen is cleared before the
			// reopen, so the reopen itself takes the full duration.
			float d = reOpen ? duration / 2 : duration;

			float flow = time / d;

			flow = GalvelioActionCare.GetEaseFlow(flow , GalvelioEaseMode.CubicInOut);

			if(flow >= 1){
				animating = false;

				if(currentAnimation == ColorPalleteAnimation.Closing){
					if(reOpen){
						reOpen = false;
						Open();
					}else{
						ShowClosed();
					}
				}else{
					ShowOpen();
				}
			}else{
				for(int i = 0 ; i < colorTransforms.Length; i++){

					float endDegree = 0;
					if(currentAnimation == ColorPalleteAnimation.Openning){
						endDegree = i *degreeDiff + startDegree;
					}else{
						endDegree = 90;
					}

					// Lerps from the angle recorded at the start, so an interrupted animation
					// continues from the current pose.
					float degree = startDegrees[i] + (endDegree - startDegrees[i]) * flow;
					colorTransforms[i].localRotation = Quaternion.AngleAxis(degree , Vector3.forward);
				}
			}
		}
	}
}
