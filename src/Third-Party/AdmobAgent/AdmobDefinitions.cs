/*
 * Holds one ad banner's settings and turns its magnet choice into a pixel position.
 * CalculatePosition picks a screen size by platform and an ad size from SmartBannerSize or the
 * static BannerSize table. It then sets Position so the banner sits against the chosen top or
 * bottom edge and the left, centre or right side. isActive and isVisible ask AdmobAgent.instance
 * by Name, so Name is the key shared with that agent.
 */
using UnityEngine;

[System.Serializable]
public class AdmobBanner {
	public string Name;
	public Vector2 Position;
	public AdmobBannerSize Size;
	public Vector2 SmartBannerSize;
	public string BannerID;
	public BannerPositionMagnet Magnet;
	public bool AutoloadOnStart;
	public int RefreshRate = 60;
	public bool AutoRefresh = true;

	public AdmobBanner(string name, string bannerid){
		Name 	 = name;
		BannerID = bannerid;

		Size 	 = AdmobBannerSize.Banner;
		Magnet 	 = BannerPositionMagnet.TopCenter;
	}

	public AdmobBanner(string name, string bannerid, AdmobBannerSize size){
		Name 	 = name;
		BannerID = bannerid;
		Size     = size;
		Magnet 	 = BannerPositionMagnet.TopCenter;
	}

	public AdmobBanner(string name, string bannerid, AdmobBannerSize size, Vector2 position){
		Name 	 = name;
		BannerID = bannerid;
		Size     = size;
		Position = position;
		// Magnet None makes CalculatePosition return at once, so the Position given here is kept
		// as is.
		Magnet 	 = BannerPositionMagnet.None;
	}

	public AdmobBanner(string name, string bannerid, AdmobBannerSize size, BannerPositionMagnet magnet){
		Name 	 = name;
		BannerID = bannerid;
		Size     = size;
		Magnet 	 = magnet;
	}

	public string LastErrorMessage{ get; set; }
	public bool isActive{get{ return AdmobAgent.instance.isBannerActive(Name); }}
	public bool isVisible{get{ return AdmobAgent.instance.isBannerVisible(Name); }}

	/// <summary>
	/// ls marks landscape; here it only swaps the iPhone screen width and height. On platforms
	/// other than iPhone or Android SSize stays zero, so bottom and right magnets give negative
	/// coordinates.
	/// </summary>
	public void CalculatePosition(bool ls){
		// iPhone ad size fix
		if (Magnet == BannerPositionMagnet.None)
			return;

		Vector2 SSize = Vector2.zero;

		// We are, check for iPad size
		if (Application.platform == RuntimePlatform.IPhonePlayer){
			if (UnityEngine.SystemInfo.deviceModel.Contains("iPad"))
				SSize = new Vector2(768, 1024);
			else SSize = new Vector2(320, 480);
			
			// Calculate landscape position
			if (ls){
				float swap = SSize.x;
				SSize.x = SSize.y; SSize.y = swap;
			}
		}

		else if (Application.platform == RuntimePlatform.Android) SSize = new Vector2(AndroidDisplay.WidthPixels, AndroidDisplay.HeightPixels);
		// The Android display size is stored in SmartBannerSize on first use and reused on later
		// calls while it stays non-zero.
		if (SmartBannerSize == Vector2.zero && Application.platform == RuntimePlatform.Android) SmartBannerSize = new Vector2(AndroidDisplay.WidthPixels, AndroidDisplay.HeightPixels);

		// Obtain Ad Size
		Vector2 ASize = Vector2.zero;

		// Smart sizes use SmartBannerSize only when it is set. Otherwise BannerSize is used, which
		// returns zero for smart sizes outside iPhone.
		ASize = (Size == AdmobBannerSize.SmartLandscape || Size == AdmobBannerSize.SmartPortrait) && SmartBannerSize != Vector2.zero ? SmartBannerSize : BannerSize(ls, Size);

		// Vertical position
		if (Magnet == BannerPositionMagnet.BottomCenter ||
			Magnet == BannerPositionMagnet.BottomLeft ||
			Magnet == BannerPositionMagnet.BottomRight) {
			// Example: iPhone portrait, BottomCenter, Banner size gives y = 480 - 50 = 430 and x =
			// (320 - 320) / 2 = 0. iPad landscape, BottomRight, Leaderboard gives y = 768 - 90 =
			// 678 and x = 1024 - 728 = 296.
			Position.y = SSize.y - ASize.y;
		}
		else Position.y = 0;

		// Horizontal position
		if (Magnet == BannerPositionMagnet.BottomCenter || 
			Magnet == BannerPositionMagnet.TopCenter)
			Position.x = (SSize.x - ASize.x) / 2;
		else if (Magnet == BannerPositionMagnet.BottomLeft ||
				 Magnet == BannerPositionMagnet.TopLeft){ 
			Position.x = 0;
		}
		else{ 
			// Reached by TopRight, BottomRight and any other non-None magnet value.
			Position.x = SSize.x - ASize.x;
		}

		if (Debug.isDebugBuild)
			Debug.Log("Banner " + Name + " is in position: " + Position);
	}

	public static Vector2 BannerSize(bool ls, AdmobBannerSize size){
		// Obtain Ad Size
		switch (size)
		{
		case AdmobBannerSize.Banner : return new Vector2(320, 50); 
		case AdmobBannerSize.FullBanner : return new Vector2(468, 60); 
		case AdmobBannerSize.MediumRectangle : return new Vector2(300, 250); 
		case AdmobBannerSize.Leaderboard : return new Vector2(728, 90); 

		case AdmobBannerSize.SmartLandscape : 
			if (Application.platform == RuntimePlatform.IPhonePlayer){
				// A deviceModel starting with "iPh" or "iPo" gets the phone-sized smart banner;
				// other iOS models get the wider one.
				if (UnityEngine.SystemInfo.deviceModel.StartsWith("iPh") || UnityEngine.SystemInfo.deviceModel.StartsWith("iPo")) return new Vector2(480, 32);
				else return new Vector2(1024, 90);
			}
			break;

		case AdmobBannerSize.SmartPortrait :
			if (Application.platform == RuntimePlatform.IPhonePlayer){
				if (UnityEngine.SystemInfo.deviceModel.StartsWith("iPh") || UnityEngine.SystemInfo.deviceModel.StartsWith("iPo")) return new Vector2(320, 50);
				else return new Vector2(768, 90);
			}
			break;
		}
		// Smart sizes on Android and every other non-iPhone platform fall through to zero here.
		return Vector2.zero;
	}

}
