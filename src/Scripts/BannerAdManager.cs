/*
 * A scene singleton, set in Awake, that shows or hides the banner named bannerName through
 * AdmobAgent and logs each change.
 */
using UnityEngine;

public class BannerAdManager : MonoBehaviour
{
	private static BannerAdManager _instance;

	public static BannerAdManager Instance {
		get {
			return _instance;
		}
	}

	// one of AdmobAgent's AdBanners
	public string bannerName;

	void Awake ()
	{
		_instance = this;
	}

	public void EnableAd()
	{
		Debug.Log("Banner " + bannerName + " shown");
		AdmobAgent.instance.SetBannerVisible(bannerName, true);
	}

	public void DisableAd()
	{
		Debug.Log("Banner " + bannerName + " hidden");
		AdmobAgent.instance.SetBannerVisible(bannerName, false);
	}
}
