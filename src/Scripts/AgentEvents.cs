// events the native plug-ins send to InAppStoreAgent, FacebookAgent and SwarmAgent
public enum InAppStoreEvent {
	OnPurchaseSuccess,
	OnPurchaseRestored
}

public enum FacebookAgentEvent {
	UserInfoGrabbed
}

public enum SwarmEvent {
	LoggedIn,
	LoggedOut,
	LoginCanceled,
	GotLeaderboards,
	SubmitScoreSuccess,
	SubmitAchievementSuccess,
	CloudResult
}
