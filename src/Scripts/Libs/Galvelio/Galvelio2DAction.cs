/*
 * Provides the playback core for timed actions: an abstract action interface with events and
 * easing, and a base class that advances a 0..1 flow value every Update. GalvelioFlowAction.Update
 * moves _Flow by deltaTime/_Duration in the current direction and clamps it. It then lets the
 * subclass apply the value through _implUpdate, and FlowBasedActionUpdateCheck decides at either
 * end whether to loop, reverse for ping-pong or stop. PlayFromBegining resets flow, direction and
 * count and enables the component.
 */
using UnityEngine;
using System.Collections;

public struct Bounds2D {
	public Vector2 size;
	public Vector2 center;
	
	/// <summary>
	/// Example: center (0,0) with size (4,2) gives Left -2, Right 2, Top 1 and Down -1.
	/// </summary>
	public float Left { get { return center.x-size.x/2; } }
	public float Right { get { return center.x+size.x/2; } }
	public float Top { get { return center.y+size.y/2; } }
	public float Down { get { return center.y-size.y/2; } }
	
	public Bounds2D(Vector2 center,Vector2 size) {
		this.size=size;
		this.center=center;
	}
}

public abstract class GalvelioActionCare : MonoBehaviour {

	public abstract void PlayFromBegining();
	public abstract void PlayFromBegining(Hashtable data);
	public abstract void Stop();
	public abstract void Resume();
	public abstract bool isPlaying { get; }
	public abstract float Progress { get; }
	public abstract float Duration { get; set; }
	public abstract int MaxPlayCount { get; set; }
	public abstract bool PingPongLoop { get; set; }
	public abstract GalvelioEaseMode EaseMode { get; set; }
	public abstract int CurrentPlayCount { get; }
	
	public delegate void HandleActionEvent(GalvelioActionCare act,GalvelioActionEvent e);
	public event HandleActionEvent OnActionEvent;
	protected void _fire_event(GalvelioActionEvent e) { if (OnActionEvent!=null) OnActionEvent(this,e); }
	
	/// <summary>
	/// Reaching flow 1 counts one play. If plays remain, or _MaxPlayCount is 0 or less, ping-pong
	/// reverses; otherwise flow restarts at 0. Returning to 0 while reversing also counts a play.
	/// Once the count reaches the max, the action stops and disables itself. Example: max 2 with
	/// ping-pong runs 0→1 (count 1, reverse), then 1→0 (count 2, OnEnded).
	/// </summary>
	public static void FlowBasedActionUpdateCheck(GalvelioActionCare act,ref float _Flow,ref int _Direction,ref int _MaxPlayCount,ref bool _PingPong,ref bool _Playing,ref int _PlayCount) {
		if (_Flow==1) {
			_PlayCount++;
			if (_PlayCount<_MaxPlayCount || _MaxPlayCount<=0) {
				if (_PingPong)
					_Direction=-1;
				else {
					_Direction=1;
					_Flow=0;
				}
				
				act._fire_event(GalvelioActionEvent.OnLoopEnded);
			}
			else {
				_Playing=false;
				act.enabled=false;
				act._fire_event(GalvelioActionEvent.OnEnded);
			}
		}
		else if (_Flow==0 && _Direction==-1) {
			_PlayCount++;
			if (_PlayCount<_MaxPlayCount || _MaxPlayCount<=0) {
				_Direction=1;
				act._fire_event(GalvelioActionEvent.OnLoopEnded);
			}
			else {
				_Playing=false;
				act.enabled=false;
				act._fire_event(GalvelioActionEvent.OnEnded);
			}
		}
	}
	
	/// <summary>
	/// Each listed curve maps 0 to 0 and 1 to 1. For CubicInOut, 0.25 gives 4·0.015625 = 0.0625 and
	/// 0.75 gives (−0.125+1)/2+0.5 = 0.9375. Unlisted modes return 0.
	/// </summary>
	public static float GetEaseFlow(float flow,GalvelioEaseMode ease) {
		switch(ease) {
		case GalvelioEaseMode.Linear:
			return flow;
		case GalvelioEaseMode.CubicIn:
			return flow*flow*flow;
		case GalvelioEaseMode.CubicOut:
			return (flow-1)*(flow-1)*(flow-1)+1;
		case GalvelioEaseMode.CubicInOut:
			return flow*2<1?flow*flow*flow*4:((flow-1)*(flow-1)*(flow-1)*8+1)/2+.5f;
		}
		return 0;
	}
}

public abstract class GalvelioFlowAction : GalvelioActionCare {
	/// <summary>
	/// Clamped in Update, so the exact end checks in FlowBasedActionUpdateCheck can match.
	/// </summary>
	protected float _Flow;
	protected float _Duration;
	/// <summary>
	/// 1 plays forward; -1 plays backward during a ping-pong loop.
	/// </summary>
	protected int _Direction;
	protected int _PlayCount=0;
	/// <summary>
	/// Zero or less loops without end.
	/// </summary>
	protected int _MaxPlayCount;
	protected bool _PingPong;
	protected bool _Playing;
	protected GalvelioEaseMode _EaseMode;
	
	public override void PlayFromBegining() {
		_Flow=0;
		_Direction=1;
		_PlayCount=0;
		_implResetParams();
		this.enabled=true;
		_Playing=true;
		
		_fire_event(GalvelioActionEvent.OnPlayFromBegining);
	}
	
	public override void PlayFromBegining(Hashtable data) {
		_Flow=0;
		_Direction=1;
		_PlayCount=0;
		_implResetParams(data);
		this.enabled=true;
		_Playing=true;
		
		_fire_event(GalvelioActionEvent.OnPlayFromBegining);
	}
	
	public override void Stop() { 
		this.enabled=false;
		_Playing=false;
		_fire_event(GalvelioActionEvent.OnStoppped);
	}
	public override void Resume() {
		this.enabled=true;
		_Playing=true;
		_fire_event(GalvelioActionEvent.OnResumed);
	}
	
	protected abstract void _implUpdate();
	protected abstract void _implResetParams();
	protected abstract void _implResetParams(Hashtable data);
	
	/// <summary>
	/// A stopped action disables itself, so Update no longer runs until Resume or PlayFromBegining
	/// enables it.
	/// </summary>
	void Update() {
		if (_Playing==false) {
			this.enabled=false;
			return;
		}
		
		// Example: _Duration 2 at deltaTime 0.5 moves flow 0.25 per frame.
		_Flow+=Time.deltaTime*(1/_Duration)*_Direction;
		_Flow=Mathf.Clamp01(_Flow);
	
		_implUpdate();
	
		
		FlowBasedActionUpdateCheck(this,ref _Flow,ref _Direction,ref _MaxPlayCount,ref _PingPong,ref _Playing,ref _PlayCount);
	}
	
	/// <summary>
	/// Stop and the end-of-play check both clear the enabled flag.
	/// </summary>
	public override bool isPlaying { get { return this.enabled; } }
	public override float Progress { get { return _Flow; } }
	public override float Duration { get { return _Duration; } set { _Duration=value; } }
	public override int MaxPlayCount { get { return _MaxPlayCount; } set { _MaxPlayCount=value; } }
	public override bool PingPongLoop { get { return _PingPong; } set { _PingPong=value; } }
	public override GalvelioEaseMode EaseMode { get { return _EaseMode; } set { _EaseMode=value; } }
	public override int CurrentPlayCount { get { return _PlayCount; } }
}


public struct Line2D {
	public Vector2 Point1;
	public Vector2 Point2;
	
	public Line2D(Vector2 p1,Vector2 p2) { Point1=p1; Point2=p2; }
}
