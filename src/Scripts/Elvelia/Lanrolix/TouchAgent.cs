/*
 * Turns touches, or left-mouse input in the editor and on platforms other than Android and iPhone,
 * into per-finger tracker events every LateUpdate. It sends these to OnTouchEvent listeners and to
 * handlers registered per collider. Each frame all trackers are first marked Free, each live touch
 * is matched to a tracker by finger id and marked Touched, and any tracker still Free but holding
 * an id is sent Detouched. Collider handlers are found by raycasting through the finger's world
 * position and looking the hit collider up in the registered list.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchAgent : MonoBehaviour {
	/// <summary>
	/// Layer mask used by every raycast; the layer helpers at the end of the class edit it.
	/// </summary>
	public LayerMask Culling;
	public Camera TouchingCamera;
	/// <summary>
	/// Fixes the tracker array size in Awake and caps how many touches are read per frame.
	/// </summary>
	public int MaxTouches=4;

	/// <summary>
	/// One slot per finger; a slot with TouchID -1 is unused and can be claimed by a new touch.
	/// </summary>
	FingerTracker[] Trackers;
	public event HandleTouchEvent OnTouchEvent;
	/// <summary>
	/// Parallel to ColliderHandlers: the handler for TouchableColliders[i] is ColliderHandlers[i],
	/// so both lists must change together.
	/// </summary>
	List<Collider> TouchableColliders=new List<Collider>();
	List<HandleColliderTouchEvent> ColliderHandlers=new List<HandleColliderTouchEvent>();
	
	/// <summary>
	/// Listeners get the tracker by ref, so any change they make is written back into the tracker
	/// array.
	/// </summary>
	public delegate void HandleTouchEvent(ref FingerTracker f,TouchEvent e);
	public enum TouchEvent {
		Touched=0,
		Detouched=1,
		Moved=2,
		Stationary=3
	}
	
	public struct FingerTracker {
		public TrackerState State;
		public int TouchID;
		public Vector2 AbsolutePos;
		public Vector2 CamSpacePos;
		public Vector2 DeltaPos;
		public int CollidersTouched { get { return ActiveColliders==null ? 0: ActiveColliders.Count; } }
		public float DeltaTime;
		public int TapCount;
		/// <summary>
		/// Registered colliders under the finger as of the last raycast, compared with the next
		/// raycast to tell Entered, Exited and continued contact apart.
		/// </summary>
		public List<Collider> ActiveColliders;
		/// <summary>
		/// Filled during UpdateCollidersList and swapped in as the new ActiveColliders.
		/// </summary>
		List<Collider> ProcessedColliders;
		
		List<Collider> killedColliders;
		
		public static void Create(ref FingerTracker tracker) {
			tracker.ActiveColliders=new List<Collider>();
			tracker.ProcessedColliders=new List<Collider>();
			tracker.State=TrackerState.Free;
			tracker.TouchID=-1;
			tracker.ActiveColliders=new List<Collider>();
			tracker.ProcessedColliders=new List<Collider>();
		}

		public void FindNewTouchColliders(int layermask,ref List<Collider> colliders,ref List<HandleColliderTouchEvent> handlers) {
			int index=-1;
			// Casts from z -1000 along +z for 2000 units at the finger's world x,y, so colliders
			// between z -1000 and 1000 under that point can be hit.
			RaycastHit[] hits=Physics.RaycastAll(new Vector3(CamSpacePos.x,CamSpacePos.y,-1000),Vector3.forward,2000,layermask);
			ActiveColliders=new List<Collider>(hits.Length);
			ProcessedColliders=new List<Collider>(hits.Length);
			
			for(int i=0;i<hits.Length;i++) {
				// Unregistered colliders are skipped; the matching index picks the handler. For a
				// collider registered twice, IndexOf finds the first entry, so only that handler
				// runs.
				index=colliders.IndexOf(hits[i].collider);
				if (index>=0) {
					ActiveColliders.Add(hits[i].collider);
					handlers[index](ref this,ColliderTouchEvent.Touched);
				}
			}
		}
		
		/// <summary>
		/// A collider hit now and also active before gets e (Moved or Stationary). One hit only now
		/// gets Entered, and one only in the old list gets Exited. Example: active {A,B} and hits
		/// {B,C} give B e, C Entered and A Exited, and the active set becomes {B,C}.
		/// </summary>
		public void UpdateCollidersList(int layermask,ref List<Collider> colliders,ref List<HandleColliderTouchEvent> handlers,ColliderTouchEvent e) {
			int index=-1;
			
			RaycastHit[] hits=Physics.RaycastAll(new Vector3(CamSpacePos.x,CamSpacePos.y,-1000),Vector3.forward,2000,layermask);
			for(int i=0;i<hits.Length;i++) {
				index=colliders.IndexOf(hits[i].collider);
				if (index>=0) {
					if (ActiveColliders==null)
						Debug.Log("active null");
					if (ActiveColliders!=null && ActiveColliders.Contains(hits[i].collider)) {
						handlers[index](ref this,e);
						// Removing it leaves only colliders no longer under the finger for the
						// Exited pass below.
						ActiveColliders.Remove(hits[i].collider);
						ProcessedColliders.Add(hits[i].collider);
					}
					else {
						handlers[index](ref this,ColliderTouchEvent.Entered);
						if (ProcessedColliders==null) {
							Debug.Log("processed null");
							ProcessedColliders=new List<Collider>();
						}
						ProcessedColliders.Add(hits[i].collider);
					}
				}
			}
			
			foreach(Collider c in ActiveColliders) {
				index=colliders.IndexOf(c);
				if (index>=0) {
					handlers[index](ref this,ColliderTouchEvent.Exited);
				}
				else
					Debug.LogError("No Handler found for already registered Collier: "+c+"\nDid you Unregistered a Handler during Collider Callbakcs!?");
			}
			
			// This frame's hits become the active set, and a fresh scratch list is made for the
			// next call.
			ActiveColliders=ProcessedColliders;
			ProcessedColliders=new List<Collider>();
		}
		
		/// <summary>
		/// Sends Detouched to every active collider, then returns the slot to Free with TouchID -1
		/// so GetTrackerIndexForTouch can give it to a new finger.
		/// </summary>
		public void KillTracker(int layermask,ref List<Collider> colliders,ref List<HandleColliderTouchEvent> handlers) {
			int index=-1;
			if (ActiveColliders!=null) {
				foreach(Collider c in ActiveColliders) {
					index=colliders.IndexOf(c);
					if (index>=0) {
						handlers[index](ref this,ColliderTouchEvent.Detouched);
					}
					else
						Debug.LogError("No Handler found for already registered Collier: "+c+"\nDid you Unregistered a Handler during Collider Callbakcs!?");
				}
				State=TrackerState.Free;
				ActiveColliders.Clear();
				ProcessedColliders.Clear();
				TouchID=-1;
			}
		}
	}
	
	public enum TrackerState {
		Free=0,
		Touched
	}

	public enum ColliderTouchEvent {
		Entered=0,
		Exited,
		Touched,
		Detouched,
		Moved,
		Stationary
	}
	
	public delegate void HandleColliderTouchEvent(ref FingerTracker f,ColliderTouchEvent e);
	
	/// <summary>
	/// Reset on mouse down, so the first simulated DeltaPos is zero.
	/// </summary>
	Vector3 _LastMouseSimPos=Vector3.zero;
	// Use this for initialization
	void Awake () {
		if (TouchingCamera==null) {
			Debug.LogError("Touching Camera cannot be null");
		}
		
		Trackers=new FingerTracker[MaxTouches];
		for(int i=0;i<MaxTouches;i++) {
			FingerTracker.Create(ref Trackers[i]);
		}
	}

	public void RegisterColliderHandler(Collider c,HandleColliderTouchEvent e) {
		TouchableColliders.Add(c);
		ColliderHandlers.Add(e);
	}

	/// <summary>
	/// Removes only the first entry for c, at the same index in both lists, so they stay aligned.
	/// </summary>
	public void UnregisterCollider(Collider c) {
		int i=TouchableColliders.IndexOf(c);
		if (i>=0) {
			TouchableColliders.RemoveAt(i);
			ColliderHandlers.RemoveAt(i);
		}
	}

	/// <summary>
	/// Slots that a live touch marks Touched again survive; the rest are detouched at the end of
	/// LateUpdate.
	/// </summary>
	void FreeAllTrackers() {
		for(int i=0;i<Trackers.Length;i++)
			Trackers[i].State=TrackerState.Free;
	}

	//returns true if existed
	//false if created
	bool GetTrackerIndexForTouch(int touchID,out int tracker_index) {
		// Returns the slot whose TouchID matches. Otherwise the last slot with TouchID -1 is
		// claimed and false is returned. Example: ids {-1,5,-1,7} and touch 9 claim slot 2.
		tracker_index=-1;
		for(int i=0;i<Trackers.Length;i++) {
			if (Trackers[i].TouchID==touchID) {
				tracker_index=i;
				return true;
			}
			else if (Trackers[i].TouchID==-1) {
				tracker_index=i;
			}
		}

		Trackers[tracker_index].TouchID=touchID;
		return false;
	}

	void MakeTrackerAlive(int trackers_id,ref Touch touch) {
		Trackers[trackers_id].DeltaPos=touch.deltaPosition;
		Trackers[trackers_id].DeltaTime=touch.deltaTime;
		Trackers[trackers_id].TapCount=touch.tapCount;
		Trackers[trackers_id].AbsolutePos=touch.position;
		Trackers[trackers_id].State=TrackerState.Touched;
	}

	void MakeTrackerAliveFromMouse(int trackers_id) {
		Trackers[trackers_id].DeltaPos=(Vector2)(Input.mousePosition-_LastMouseSimPos);
		_LastMouseSimPos=Input.mousePosition;
		Trackers[trackers_id].DeltaTime=Time.deltaTime;
		Trackers[trackers_id].TapCount=1;
		Trackers[trackers_id].AbsolutePos=Input.mousePosition;
		Trackers[trackers_id].State=TrackerState.Touched;
	}


	void MakeTouchCallbacks(int tracker_index,TouchEvent e) {
		// AbsolutePos becomes a Vector3 with z 0; only the x and y of the world point are kept for
		// raycasting.
		Trackers[tracker_index].CamSpacePos=(Vector2)TouchingCamera.ScreenToWorldPoint(Trackers[tracker_index].AbsolutePos);
		var viewport=TouchingCamera.WorldToViewportPoint(Trackers[tracker_index].CamSpacePos);
		// A finger outside the viewport is treated as lifted and its tracker is killed. If that
		// finger stays down, the next frame picks it up again as a new Touched touch.
		if (viewport.x>1 || viewport.x<0 || viewport.y >1 || viewport.y<0) {
			e=TouchEvent.Detouched;
			MakeColliderTouchCallbacks(tracker_index,e);
			if (OnTouchEvent!=null)
				OnTouchEvent(ref Trackers[tracker_index],e);
		}
		else {
			MakeColliderTouchCallbacks(tracker_index,e);
			if (OnTouchEvent!=null)
				OnTouchEvent(ref Trackers[tracker_index],e);
		}
	}

	/// <summary>
	/// Touched starts a fresh collider set, Moved and Stationary update it, and Detouched ends it.
	/// </summary>
	void MakeColliderTouchCallbacks(int tracker_index,TouchEvent e) {
		switch(e) {
		case TouchEvent.Touched:
			Trackers[tracker_index].FindNewTouchColliders((int)Culling,ref TouchableColliders,ref ColliderHandlers);
			break;
		case TouchEvent.Stationary:
			Trackers[tracker_index].UpdateCollidersList((int)Culling,ref TouchableColliders,ref ColliderHandlers,ColliderTouchEvent.Stationary);
			break;
		case TouchEvent.Moved:
			Trackers[tracker_index].UpdateCollidersList((int)Culling,ref TouchableColliders,ref ColliderHandlers,ColliderTouchEvent.Moved);
			break;
		case TouchEvent.Detouched:
			Trackers[tracker_index].KillTracker((int)Culling,ref TouchableColliders,ref ColliderHandlers);
			break;
		}
	}

	void UpdateOnTouch(ref Touch touch_data) {
		int idx=-1;
		bool exists=GetTrackerIndexForTouch(touch_data.fingerId,out idx);

		MakeTrackerAlive(idx,ref touch_data);
		if (exists) {
			// Only an exactly zero delta counts as Stationary.
			if (Trackers[idx].DeltaPos==Vector2.zero)
				MakeTouchCallbacks(idx,TouchEvent.Stationary);
			else
				MakeTouchCallbacks(idx,TouchEvent.Moved);
		}
		else
			MakeTouchCallbacks(idx,TouchEvent.Touched);
	}

	void UpdateOnTouchSimulation() {
		int idx=-1;
		// The mouse acts as a single finger with touch id 0.
		bool exists=GetTrackerIndexForTouch(0,out idx);

		MakeTrackerAliveFromMouse(idx);
		if (exists) {
			if (Trackers[idx].DeltaPos==Vector2.zero)
				MakeTouchCallbacks(idx,TouchEvent.Stationary);
			else
				MakeTouchCallbacks(idx,TouchEvent.Moved);
		}
		else
			MakeTouchCallbacks(idx,TouchEvent.Touched);
	}

	void LateUpdate () {
		FreeAllTrackers();
		if (Application.isEditor || !isTouchPlatform()) {
			// On the press frame the last position is reset before the simulation reads it.
			if (Input.GetMouseButtonDown(0))
				_LastMouseSimPos=Input.mousePosition;
			if (Input.GetMouseButton(0))
				UpdateOnTouchSimulation();
		}
		else {
			Touch[] touches=Input.touches;
			// Touches beyond the first MaxTouches get no tracker.
			for(int i=0;i<Mathf.Min(touches.Length,MaxTouches);i++) {
				UpdateOnTouch(ref touches[i]);
			}
		}

		for(int i=0;i<Trackers.Length;i++) {
			// Still Free but holding an id means no live touch claimed this slot this frame.
			if (Trackers[i].State==TrackerState.Free && Trackers[i].TouchID>=0)
				MakeTouchCallbacks(i,TouchEvent.Detouched);
		}
	}

	public void UnregisterAllColliders() {
		TouchableColliders.Clear();
		ColliderHandlers.Clear();
	}
	bool isTouchPlatform() {
		return Application.platform==RuntimePlatform.Android || Application.platform==RuntimePlatform.IPhonePlayer;
	}
	public void ClearOnTouchEvent() {
		OnTouchEvent=null;
	}

	public bool isLayerOn(int l) {
		// Tests bit l of Culling; layer 3 checks mask bit 8.
		int layerBit=1<<l;
		int m=(int)Culling;
		return ((m&layerBit)!=0);
	}
	public void TurnLayerOff(int l) {
		// l&0x1f keeps the shift within the 32 mask bits. Example: Culling 6 (layers 1 and 2) with
		// l 2 gives 2.
		Culling=(int)Culling & (~(1<<(l&0x1f)));
	}
	public void TurnLayerOn(int l) {
		Culling=(int)Culling | (1<<(l&0x1f));
	}
	public void TurnOnAllLayers() {
		// -1 has every bit set, so every layer is hit.
		Culling=-1;
	}

	public void TurnOffExcept(int l) {
		Culling=(1<<(l));
	}
}
