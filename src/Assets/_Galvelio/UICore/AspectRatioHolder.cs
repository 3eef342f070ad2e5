/*
 * Fits the UI to the second camera's visible width once, in Start. The half-width is
 * orthographicSize times aspect. Buttons and meshes are pulled inward if they overflow it, and
 * edge controls are pinned near it. The camera viewport becomes a centered strip sized to
 * backMesh[0].
 */
using UnityEngine;

public class AspectRatioHolder : MonoBehaviour {

	private static AspectRatioHolder _instance;
	public static AspectRatioHolder Instance{
		get{return _instance;}
	}

	public Camera secondCamera;
	public Transform[] prevButtonTransform;
	public Transform[] nextButtonTransform;
	public QuadMesh[] backMesh;
	public Transform leftTopButtons;
	public Transform rightTopButtons;
	public Transform alphaSliderTransform;

	// Use this for initialization
	void Awake () {
		_instance = this;
	}

	void Start (){

		float ortho = secondCamera.orthographicSize;

		float orthoW = secondCamera.orthographicSize * secondCamera.aspect; 

		float fullScreenH = ortho * 2;
		float fullScreenW = orthoW * 2;

		// This is how far the first next button, with 120 units added, reaches past the edge. For
		// example, a half-width of 400 and x 320 give 40, so each button pair moves 40 inward and
		// each mesh narrows by 80. The prev and mesh arrays must be at least as long as
		// nextButtonTransform.
		int diff = Mathf.RoundToInt(nextButtonTransform[0].localPosition.x + 120 - orthoW);

		if(diff > 0){
			for(int i = 0 ; i < nextButtonTransform.Length ; i++){
				nextButtonTransform[i].localPosition -= new Vector3(diff , 0 ,0);
				prevButtonTransform[i].localPosition += new Vector3(diff , 0 ,0);
				backMesh[i].MeshScale -= new Vector2(diff*2 , 0);
			}
		}

		float ColorPanelW = backMesh[0].MeshScale.x / 2 - 30;

		float colorPanelRatio = ColorPanelW / orthoW;

		float viewportX = (1- colorPanelRatio) / 2;

		leftTopButtons.localPosition = new Vector3(-orthoW + 50 , leftTopButtons.localPosition.y , leftTopButtons.localPosition.z);
		rightTopButtons.localPosition = new Vector3(orthoW - 50 , rightTopButtons.localPosition.y , rightTopButtons.localPosition.z);

		alphaSliderTransform.position = new Vector3(orthoW - 65 , alphaSliderTransform.position.y , alphaSliderTransform.position.z);

		secondCamera.rect = new Rect(viewportX ,0 , colorPanelRatio , 1);
	}
}
