public enum GalvelioEaseMode {
	Linear,
	CubicIn,
	CubicOut,
	CubicInOut
}

public enum GalvelioActionEvent {
	OnPlayFromBegining,
	OnLoopEnded,
	OnEnded,
	OnStoppped,
	OnResumed
}

// what an animation does when it has played MaxPlayCount times
public enum AnimationEndAct {
}
