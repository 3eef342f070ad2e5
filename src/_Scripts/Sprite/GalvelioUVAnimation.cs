/*
 * Plays frame animations on a sprite mesh by advancing a normalized flow value and copying the
 * matching frame's texture rect, size and offset into MeshCare. A Play call sets the current
 * animation, flow, direction and play count, and enables the component. Update then moves flow by
 * deltaTime over the current animation's Duration and maps it through the ease mode to a frame
 * index. It hands looping, ping-pong and stopping to FlowBasedActionUpdateCheck, which gets the
 * state by reference. Once playback has stopped, the next Update disables the component.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Galvelio/Sprite/Animation"), ExecuteInEditMode]
public class UVAAnim : GalvelioActionCare {

	public GalvelioMeshCare MeshCare;
	public UVAnimDef[] Animations;
	public int DefaultAnim;
	public bool AutoPlayOnStart;
	public Vector2 ScaleFactor;

	protected float _Flow;
	protected int _Direction;
	protected int _PlayCount;
	protected bool _Playing;
	protected int _CurrentAnimIndex;

	public static readonly string
		KeyTargetAnimation = "Trgtnmtn";

	void Awake(){
		// In a built player the serialized MeshCare reference is used as set; only the editor
		// refetches it from this object.
		if (Application.isEditor)
			MeshCare = GetComponent<GalvelioMeshCare>();
	}

	void Start(){
		if (AutoPlayOnStart)
			PlayFromBegining(DefaultAnim);
	}

	public void PlayFromBegining(int anim_index){
		PlayFromPosition(anim_index, 0f);
	}

	public void PlayFromBegining(string anim_name){
		// Every animation with a matching name is started in turn, so the last match wins. No
		// match leaves playback unchanged.
		for (int i = 0; i < Animations.Length; i++)
			if (Animations[i].Name == anim_name)
				PlayFromBegining(i);
	}

	public void PlayFromPosition(int anim_index, float position){
		PlayFromPostionDirection(anim_index, position, 1);
	}

	public void PlayFromPostionDirection(int anim_index, float position, int direction){
		_CurrentAnimIndex = anim_index;
		_Flow 			  = Mathf.Clamp01(position);
		// Mathf.Sign returns 1 for zero, so a direction of 0 plays forward and -3 plays backward
		// at normal speed.
		_Direction 		  = (int)Mathf.Sign(direction);
		_PlayCount 		  = 0;
		_Playing 		  = true;
		enabled 		  = true;

		_fire_event(GalvelioActionEvent.OnPlayFromBegining);
	}

	public void Refresh(){
		Update();
	}

	void Update(){
		if (!_Playing){
			enabled = false;
			return;
		}

		// Example: a Duration of 2 s with deltaTime 0.02 moves flow by 0.01 per frame. A Duration
		// of 0 gives an infinite step, which the clamp turns into 0 or 1.
		_Flow += Time.deltaTime * (1 / CurrentAnimation.Duration) * _Direction;
		_Flow = Mathf.Clamp01(_Flow);

		MeshCare.LockMesh();

		int frameIndex = CurrentAnimation.GetFrameIndex(GetEaseFlow(_Flow, EaseMode));
		MeshCare.SetCoords(0, CurrentAnimation._TextureCoord[frameIndex], 0);
		// Frame size and offset are scaled per axis by ScaleFactor. The offset is negated before
		// it is written.
		MeshCare.MeshScale = new Vector2(CurrentAnimation._TextureSize[frameIndex].x * ScaleFactor.x, CurrentAnimation._TextureSize[frameIndex].y * ScaleFactor.y);
		MeshCare.Offset    = new Vector2(-CurrentAnimation._TextureOffset[frameIndex].x * ScaleFactor.x, -CurrentAnimation._TextureOffset[frameIndex].y * ScaleFactor.y);

		MeshCare.UnlockMesh();

		// Passed by reference, so the helper can change flow, direction, the play count and
		// _Playing. It can also change the current animation's own play-count and ping-pong
		// fields.
		FlowBasedActionUpdateCheck(this, ref _Flow, ref _Direction, ref CurrentAnimation._MaxPlayCount, 
								   ref CurrentAnimation._PingPong, ref _Playing, ref _PlayCount);
	}

	#region GalvelioActionCare members
	public override void PlayFromBegining (){
		PlayFromBegining(DefaultAnim);
	}

	public override void PlayFromBegining (Hashtable data){
		// data must contain KeyTargetAnimation; its string form is matched against animation
		// names.
		PlayFromBegining(data[KeyTargetAnimation].ToString());
	}

	/// <summary>
	/// _Flow is kept, so Resume continues from the same point.
	/// </summary>
	public override void Stop(){
		enabled 	= false;
		_Playing 	= false;
		_fire_event(GalvelioActionEvent.OnStoppped);
	}

	public override void Resume(){
		enabled 	= true;
		_Playing 	= true;
		_fire_event(GalvelioActionEvent.OnResumed);
	}

	public override bool isPlaying{
		get{
			return _Playing;
		}
	}

	public override float Progress{
		get{
			return _Flow;
		}
	}

	public override float Duration{
		get{
			return CurrentAnimation.Duration;
		}
		set{
			 // Setting the duration rewrites the animation's Speed through UVAnimDef.Duration.
			 CurrentAnimation.Duration = value;
		}
	}

	public override int MaxPlayCount{
		get{
			return CurrentAnimation._MaxPlayCount;
		}
		set{
			CurrentAnimation._MaxPlayCount = value;
		}
	}

	public override bool PingPongLoop{
		get{
			return CurrentAnimation._PingPong;
		}
		set{
			CurrentAnimation._PingPong = value;
		}
	}

	public override GalvelioEaseMode EaseMode{
		get{
			return CurrentAnimation._EaseMode;
		}
		set{
			CurrentAnimation._EaseMode = value;
		}
	}

	public override int CurrentPlayCount{
		get{
			return _PlayCount;
		}
	}
	#endregion

	public float Flow{get { return _Flow; }}
	/// <summary>
	/// _CurrentAnimIndex is not range-checked, so an index outside Animations throws here and in
	/// every caller.
	/// </summary>
	public UVAnimDef CurrentAnimation{get { return Animations[_CurrentAnimIndex]; }}
}
