/// <summary>
/// Admob banner sizes and the screen spots a banner can be anchored to.
/// </summary>
public enum AdmobBannerSize {
	Banner,
	FullBanner,
	MediumRectangle,
	Leaderboard,
	SmartLandscape,
	SmartPortrait
}

public enum BannerPositionMagnet {
	None,
	TopLeft,
	TopCenter,
	TopRight,
	BottomLeft,
	BottomCenter,
	BottomRight
}
