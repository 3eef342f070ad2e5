/*
 * Holds inspector-set tuning values, texts and links, and exposes them through a static Instance
 * that Awake assigns, so other scripts must not read Instance before this object has awoken.
 * GetAppLink chooses a format string by the current portal and fills in the bundle identifier.
 */
using System;
using UnityEngine;

public class GeneralSettings : MonoBehaviour
{
	private static GeneralSettings _instance = null;
	public static GeneralSettings Instance
	{
		get
		{
			return _instance;
		}
	}
	void Awake()
	{
		_instance = this;
	}
	
	public string[] complementaryTexts;
	public string[] complementaryTextsFa;
	
	public float TapTime;
	public float TapDistanceAllowed;
	
	public int DragExtraPixels;
	public float DragSlideAmount;
	
	public float sparkleGeneratorSleepTime;

    public float RateRequestTime = 0;
    public float AdShowTime = 0;

    public float SelectionMargin;


    public int[] priceLevels;

    public string ImageFilenameFormat;


    public float RewardTime;

    public int minRewardChangeNeeded;
    public int maxRewardChangedNeeded;

    public string facebookUrl;
    public string twitterUrl;
    public string storeUrl;
    public string moreGamesUrl;

	public int AdsHeight = 0;

    public string sharePostText;

    public string[] appLinks;
	public string GetAppLink()
	{
		// appLinks is indexed by the numeric PortalNames value of the current portal, so it needs
		// an entry at that index; the format's {0} receives the bundle identifier.
		return String.Format(appLinks[(int)PortalManager.MyPortal], PortalManager.BundleIdentifier);
	}
}
