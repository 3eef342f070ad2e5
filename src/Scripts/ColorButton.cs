using UnityEngine;
using System.Collections;

public class ColorButton : MonoBehaviour {

	private const float TIME_LIMIT = 0.2f;
	private const float MOVE_LIMIT = 10f;

	private static bool locked;
	private static string except;

	public BoxCollider myCollider;
	public GameObject myGameObject;
	public Transform myTransform;
	public QuadMesh myMesh;
	public Color normalColor;
	public Color selectedColor;
	public int tag;
	public bool secondCamera;
	
	public static void LockAllButtonsExcept(string name){
		locked = true;
		except = name;
	}
	
	public static void UnlockAll(){
		locked = false;
	}
	
	[ContextMenu("Collect Info")]
	void CollectInfo(){
		myCollider = this.collider as BoxCollider;
		
		if(myCollider == null){
			myCollider = this.gameObject.AddComponent<BoxCollider>();
		}
		
		myCollider.isTrigger = true;
		myGameObject = this.gameObject;
		myTransform = this.transform;
		myMesh = this.GetComponent<QuadMesh>();
		normalColor = Color.white;
		selectedColor = new Color(0.85f, 0.85f, 0.85f ,1);
	}
	
	public delegate void buttonPressed(ColorButton button);
	public event buttonPressed OnPressed;

	private bool isLocked;
	public bool IsLocked{
		get{return isLocked;}
	}
	
	/// <summary>
	/// A price above zero locks the button and shows a lock sign. Zero or less only clears the
	/// flag.
	/// </summary>
	public void Lock(int price){
		if(price > 0){
			isLocked = true;
			LockPool.Instance.GetFreeLockSign().Activate(myTransform , myMesh.MeshScale , myMesh.Anchor  ,  price);
		}else{
			isLocked = false;
		}
	}

	public float RightEndX{
		get{
			return myTransform.localPosition.x + myCollider.size.x;
		}
	}

	public bool fireEventAtDetouch;

	public bool IsActive{
		get{
			return myGameObject.activeInHierarchy;
		}
	}
	
	// Use this for initialization
	protected void Start () {

		if(secondCamera){
			// Registers with the touch agent of the camera this button is drawn by.
			UIManager.Instance.secondCameraTouchAgent.RegisterColliderHandler(myCollider , new TouchAgent.HandleColliderTouchEvent(Touched));
		}else{
			UIManager.Instance.touchAgent.RegisterColliderHandler(myCollider , new TouchAgent.HandleColliderTouchEvent(Touched));
		}

		if(myMesh != null){
			myMesh.SolidColor = normalColor;
		}
	}

	private bool touched;
	private float touchTime;
	private Vector2 firstTouchPos;

	void Touched(ref TouchAgent.FingerTracker f , TouchAgent.ColliderTouchEvent e){

		// While the static lock is set, only the button whose name matches the exception reacts.
		if(locked && name != except) return;

		if(fireEventAtDetouch){

			if(e == TouchAgent.ColliderTouchEvent.Touched){
				touched = true;
				if(myMesh != null){
					myMesh.SolidColor = selectedColor;
				}
				touchTime = Time.time;
				firstTouchPos = f.CamSpacePos;
			}
			
			if(touched){
				
				// Holding longer than 0.2 s or moving more than 10 units cancels the press and
				// restores the normal color.
				if(Time.time - touchTime > TIME_LIMIT || (f.CamSpacePos - firstTouchPos).magnitude > MOVE_LIMIT){
					if(myMesh != null){
						myMesh.SolidColor = normalColor;
					}
					touched = false;
					return;
					
				}else if(e == TouchAgent.ColliderTouchEvent.Exited){
					touched = false;
					if(myMesh != null){
						myMesh.SolidColor = normalColor;
					}	
				}

				if(e == TouchAgent.ColliderTouchEvent.Detouched){
					touched = false;

					if(myMesh != null){
						myMesh.SolidColor = normalColor;
					}
				
					if(Time.time - touchTime <= 0.5f){
						if((f.CamSpacePos - firstTouchPos).magnitude < MOVE_LIMIT){
							if(OnPressed !=null ) OnPressed(this);
						}
					}
				}
			}
		}else{
			// Without fireEventAtDetouch the press fires on touch-down. The click sound plays only
			// when someone is subscribed.
			if(e == TouchAgent.ColliderTouchEvent.Touched){
				if(OnPressed != null){
					SFXManager.Instance.Click();
					OnPressed(this);
				}
			}
		}
	}

	bool donot;
	public void DonotAcceptThisTouch(){
		donot = true;
	}

	/// <summary>
	/// After 0.1 s the press is dropped if DonotAcceptThisTouch was called or the UI reports
	/// another touch. Dropping it also disables this component.
	/// </summary>
	IEnumerator CheckForDragAfter(){

		yield return new WaitForSeconds(0.1f);

		if(donot || UIManager.Instance.SomethingTouched){
			Deselected();
			touched = this.enabled = false;
		}else if(OnPressed !=null){
			SFXManager.Instance.Click();
			OnPressed(this);
		}
	}
	
	protected void Selected(){
		if(myMesh != null){
			myMesh.SolidColor = selectedColor;
		}
	}
	
	protected void Deselected(){
		if(myMesh != null){
			myMesh.SolidColor = normalColor;
		}
	}
	
	public void Deactivate(){
		myGameObject.SetActive(false);
	}
	
	public void Activate(){
		Deselected();
		myGameObject.SetActive(true);
	}
	
	public void SetButtonColor(Color c){
		normalColor = c;
		
		// Each channel moves 0.15 up when above 0.15 and down otherwise, so 0.5 becomes 0.65.
		float r = c.r + (c.r > 0.15f ? 0.15f : -0.15f);
		float g = c.g + (c.g > 0.15f ? 0.15f : -0.15f);
		float b = c.b + (c.b > 0.15f ? 0.15f : -0.15f);
		
		selectedColor = new Color(r , g , b , c.a);
		if(myMesh != null){
			myMesh.SolidColor = normalColor;
		}
	}
	
	public void SetIcon(QuadMesh mesh){
		myMesh.GetMeshRenderer().sharedMaterial = mesh.renderer.sharedMaterial;
		myMesh.UVCoord = mesh.UVCoord;
		myMesh.MeshScale = GetScaledSize(mesh.MeshScale , 80);
		// The collider is at least 100 wide and always 120 tall. Its centre is offset by half the
		// mesh width.
		myCollider.size = new Vector3(Mathf.Max (100 ,myMesh.MeshScale.x),120,1);
		myCollider.center = new Vector3(myMesh.MeshScale.x / 2 , 0 , 0); 	
	}

	public void SetColor(Color c){

		// A fully transparent color is replaced by white. Normal and selected are equal, so
		// selection shows no change.
		if(c.a == 0) c = Color.white;

		normalColor = selectedColor = c;

		if(myMesh!=null)myMesh.SolidColor = normalColor;
	}
	
	/// <summary>
	/// Only shrinks: (160,120) at height 80 scales by 2/3 to about (106.7,80). Shorter sizes are
	/// returned unchanged.
	/// </summary>
	public static Vector2 GetScaledSize(Vector2 v , float height){
		if(v.y < height)return v;
		if(v.x == v.y)return new Vector2(height , height);
		float r = height / v.y;
		return v * r;
	}
}
