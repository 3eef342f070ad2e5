/*
 * Manages a set of configured ad banners through one persistent instance. On Awake the first
 * instance survives scene loads, then every entry in AdBanners is given a position from its magnet
 * and isLandscape, created with its size and refresh rate, given its auto-refresh setting, and
 * enabled if AutoloadOnStart is set. The public setters look a banner up by Name through
 * findBanner before forwarding to a private static helper, and some of them also update the
 * banner's stored Position and Magnet. Incoming events arrive as JSON in Droid_AdmobBannerEvent,
 * which routes them through the two static event methods to subscribers of onAdmobBannerEvent. A
 * failed load is retried 20 seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdmobAgent : MonoBehaviour
{
	/// <summary>
	/// The banner argument is the entry from AdBanners whose Name matched, and the event is cast
	/// from an integer id.
	/// </summary>
	public delegate void HandleAdmobBannerEvent(AdmobBanner banner, AdmobBannerEvent ev);
	/// <summary>
	/// Raised only for banner names that findBanner resolves; events for unknown names are dropped.
	/// </summary>
	public event HandleAdmobBannerEvent onAdmobBannerEvent;
	
	/// <summary>
	/// Set by the first Awake and read by instance and by the static event routers, which
	/// dereference it directly, so an Awake must have run before any event arrives.
	/// </summary>
	private static AdmobAgent _reference;
	private AndroidJavaObject admob;
	
	public bool UseCoreLocation = false;
	/// <summary>
	/// Read by CalculatePosition both for the initial layout and for later magnet-based moves.
	/// </summary>
	public bool isLandscape = false;
	/// <summary>
	/// Name is the lookup key for every public method; with duplicate names findBanner always
	/// returns the first match.
	/// </summary>
	public AdmobBanner[] AdBanners;

	void Awake ()
	{		
		// Only the first instance is kept across scene loads; a later one logs a warning in debug
		// builds and has this component destroyed.
		if(_reference == null) {
			DontDestroyOnLoad(gameObject);
			_reference = this;
		} else {
			if(Debug.isDebugBuild) {
				Debug.LogWarning("Singleton classes can only have 1 instances.", this);
			}
			DestroyObject(this);
		}
		
		admob = new AndroidJavaObject("com.galvelio.AdmobAgent");
		
		//Init Admob
		__initGalvelioAdmob();
		
		// Banners without AutoloadOnStart are created here but only enabled later, through
		// SetBannerStatus(name, true).
		for(int i = 0; i < AdBanners.Length; i++) {
			AdBanners[i].CalculatePosition(isLandscape);
			// Size is an enum passed as its integer value, and Position comes from the
			// CalculatePosition call just above.
			__createBanner(AdBanners[i].Name, AdBanners[i].BannerID, AdBanners[i].Position.x, AdBanners[i].Position.y, (int)AdBanners[i].Size, AdBanners[i].RefreshRate);
			__setAutoRefresh(AdBanners[i].Name, AdBanners[i].AutoRefresh);			
			if(AdBanners[i].AutoloadOnStart) {
				__setEnabled(AdBanners[i].Name,true);
			}
		}
	}
	
	void Start()
	{
		// Start runs after every Awake, so the GPS location request follows banner creation.
		SetRequestLocationWithGPS();
	}
	
	public static AdmobAgent instance
	{
		get {
			return _reference;
		}
	}

	public string Gender {
		get; private set;
	}
	
	public string Birthday {
		get; private set;
	}
	
	public string Location {
		get; private set;
	}
	
	private static void __initGalvelioAdmob()
	{
	}
	
	
	private static void __createBanner(string name, string id, float x, float y, int size, int rate)
	{
	}
	
	private static void __setEnabled(string banner,bool status)
	{
	}
	
	private static void __setAutoRefresh(string banner,bool status)
	{
	}
	
	private static void __setVisible(string banner,bool status)
	{
	}
	
	private static void __setPosition(string banner,int x,int y)
	{
	}
	
	private static void __setGender(int gender)
	{
	}
	
	private static void __setBirthday(string birthday)
	{
	}
	
	private static void __setLocationWithDescription(string location)
	{
	}
	
	private static void __setLocation(float lat, float lon, float acc)
	{
	}
	
	private static void __refreshAllActiveBanners()
	{
	}
	
	private static bool __isVisible(string name)
	{
		return false;
	}

	private static bool __isActive(string name)
	{
		return false;
	}
	
	private static void __setLocationWithGPS()
	{
	}
	
	/// <summary>
	/// An unknown name only logs a warning in debug builds, inside findBanner; the other setters
	/// follow the same pattern.
	/// </summary>
	public void SetBannerVisible(string name, bool visible)
	{	
		AdmobBanner banner = findBanner(name);
		if(banner!=null) {
			__setVisible(name, visible);		
		}
	}
	
	/// <summary>
	/// Unlike the setters, this and isBannerActive skip findBanner and pass the name straight
	/// through.
	/// </summary>
	public bool isBannerVisible(string name)
	{
		return __isVisible(name);
	}

	public bool isBannerActive(string name)
	{
		return __isActive(name);
	}
	
	public void SetBannerAutoRefresh(string name,bool status)
	{	
		AdmobBanner banner = findBanner(name);
		if(banner!=null) {
			__setAutoRefresh(name,status);		
		}
	}
	
	public void SetBannerStatus(string name, bool active)
	{	
		AdmobBanner banner = findBanner(name);
		if(banner!=null) {
			__setEnabled(banner.Name, active);
		}
	}

	/// <summary>
	/// Stores the explicit coordinates and sets Magnet to None, so the recorded position no longer
	/// comes from CalculatePosition.
	/// </summary>
	public void SetBannerPosition(string name, int x, int y)
	{	
		AdmobBanner banner = findBanner(name);
		if(banner!=null) {
			banner.Position = new Vector2(x,y);
			banner.Magnet = BannerPositionMagnet.None;
			__setPosition(name,x,y);
			
			if(Debug.isDebugBuild) {
				Debug.Log("Setting Banner: " + name + " to position: " + banner.Position);
			}
		}
	}
	
	/// <summary>
	/// The magnet is stored first because CalculatePosition reads it. The float result is then
	/// truncated to int, so 12.7 is sent as 12.
	/// </summary>
	public void SetBannerPosition(string name, BannerPositionMagnet magnet)
	{
		AdmobBanner banner = findBanner(name);
		if(banner!=null) {
			banner.Magnet = magnet;
			banner.CalculatePosition(isLandscape);
			
			__setPosition(name,(int)banner.Position.x,(int)banner.Position.y);
			
			if(Debug.isDebugBuild) {
				Debug.Log("Setting Banner: " + name+ " to position: " + banner.Position);
			}
		}
	}
	
	/// <summary>
	/// Gets the banner position
	/// </summary>
	/// <param name='name'>
	/// Banner Name.
	/// </param>
	public Vector2 GetBannerPosition(string name)
	{
		AdmobBanner banner = findBanner(name);
		if(banner!=null) {
			return banner.Position;
		}
		
		// (-1,-1) is the marker for a name that matched no banner.
		return new Vector2(-1,-1);
	}
	

	public AdmobBannerSize GetBannerSize(string name)
	{
		AdmobBanner banner = findBanner(name);
		if(banner!=null) {
			return banner.Size;
		}
		
		// An unknown name returns AdmobBannerSize.Banner, which callers cannot tell apart from a
		// real banner of that size.
		return AdmobBannerSize.Banner;
	}
	
	/// <summary>
	/// Linear scan using exact, case-sensitive string equality; returns null when nothing matches.
	/// </summary>
	private AdmobBanner findBanner(string name)
	{		
		foreach(AdmobBanner banner in AdBanners) {
			if(banner.Name == name) return banner;
		}
		
		if(Debug.isDebugBuild) {
			Debug.LogWarning("Banner: " + name + " could not be found!");
		}
		
		return null;
	}
	
	public void RefreshAllActiveBanners()
	{
		__refreshAllActiveBanners();
	}

	public void SetRequestOptions(string birthday, string gender)
	{
		Birthday = birthday;
		__setBirthday(birthday);
		
		
		// Only these exact spellings are recognised: "male" or "Male" maps to 10 and "female" or
		// "Female" maps to 20. Anything else, including null or "MALE", maps to 0 and stores the
		// literal "Uknown".
		if( (gender == "male") || (gender == "Male") ) {
			Gender = gender;
			__setGender(10);
		}else if( (gender == "female") || (gender == "Female") ) {
			Gender = gender;
			__setGender(20);
		}else {
			Gender = "Uknown";
			__setGender(0);
		}
		
		
		if(Debug.isDebugBuild) {
			Debug.Log("set: " + birthday + " <> " + gender);
		}
	}
	
	public void SetRequestOptions(string birthday, string gender, string location)
	{
		// Birthday and gender are applied before the location description is stored.
		SetRequestOptions(birthday, gender);
		Location = location;
		__setLocationWithDescription(location);
	}
	
	public void SetRequestLocationWithGPS()
	{
		__setLocationWithGPS();
	}
	
	/// <summary>
	/// Also called for every non-failure event from Droid_AdmobBannerEvent. It does nothing when
	/// there are no subscribers, and eventid is cast without a range check.
	/// </summary>
	private static void iOS_AdmobBannerEvent(string banner, int eventid)
	{
		if(_reference.onAdmobBannerEvent!=null) {
			AdmobBanner bnr = _reference.findBanner(banner);
			if(bnr!=null) {
				_reference.onAdmobBannerEvent(bnr, (AdmobBannerEvent)eventid);
			}
		}
	}
	
	private static void iOS_AdmobBannerError(string banner, string error)
	{
		// LastErrorMessage is written only when a subscriber exists, so with no subscribers the
		// error text is not kept on the banner.
		if(_reference.onAdmobBannerEvent!=null) {
			AdmobBanner bnr = _reference.findBanner(banner);
			if(bnr!=null) {
				bnr.LastErrorMessage = error;
				_reference.onAdmobBannerEvent(bnr, AdmobBannerEvent.FaildReceiveAd);
			}
		}
	}
	
	/// <summary>
	/// Expects a JSON object with "Banner" and "Event", plus "Error" on failure and
	/// "BannerWidth"/"BannerHeight" on DidReceiveAd.
	/// </summary>
	private void Droid_AdmobBannerEvent(string json_data)
	{
		if(Debug.isDebugBuild) {
			Debug.Log("Droid Banner Event: " + json_data);
		}
		
		Hashtable table = (Hashtable)MiniJSON.JsonDecode (json_data);	
		
		// If decoding gives null, the whole event is ignored.
		if(table!=null) {
			try {
				// A missing "Banner" key becomes "UNKNOWN", which reaches subscribers only if a
				// configured banner has that exact name.
				string _banner = table.Contains("Banner")?table["Banner"].ToString():"UNKNOWN";
				
				// A missing "Event" key is treated as a failed ad load.
				int _event = (table.Contains("Event")?int.Parse(table["Event"].ToString()):(int)AdmobBannerEvent.FaildReceiveAd);
				
				if(Debug.isDebugBuild) {
					Debug.Log("Event: " + (AdmobBannerEvent)_event + " for banner: " + _banner);
				}
				
				if(_event == (int)AdmobBannerEvent.FaildReceiveAd) {
					string _error = table.Contains("Error")?table["Error"].ToString():"UNKNOWN";
					iOS_AdmobBannerError(_banner, _error);
					// The retry is scheduled even when no one is subscribed and even when the
					// banner name is unknown.
					StartCoroutine(waitAndRequestForNewAdvertise(_banner, 20f));
				}
				else {
					if(_event == (int)AdmobBannerEvent.DidReceiveAd) {
						// The size is parsed only for the debug log. If either key is missing,
						// parsing throws into the catch below and the event is not forwarded.
						int width = int.Parse(table["BannerWidth"].ToString());
						int height = int.Parse(table["BannerHeight"].ToString());
						
						if(Debug.isDebugBuild) {
							Debug.Log("Banner Received With Size: " + width + " : " + height);
						}
					}
					
					iOS_AdmobBannerEvent(_banner, _event);
				}
				
			} catch(System.Exception ex) {
				if(Debug.isDebugBuild) {
					Debug.Log("Exp: " + ex.Message + " :: " + ex.StackTrace);
				}
			}
		}
		
		
	}
	
	private IEnumerator waitAndRequestForNewAdvertise(string banner, float wait){
		yield return new WaitForSeconds(wait);
		AdmobBanner bnr = findBanner(banner);
		// After the delay, the banner is re-enabled only if it still resolves by name and its
		// isActive flag is true.
		if(bnr != null && bnr.isActive) {
			SetBannerStatus(bnr.Name, true);
		}
	}	
}
