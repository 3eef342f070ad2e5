/*
 * Sends social login, user-info and story-share requests, each paired with a one-shot callback.
 * Every public request stores its callback in handles under a fresh integer id from makeHandler
 * and passes that id along. The reply arrives as JSON in Droid_FacebookAgentEvent, which extracts
 * the event id, handle id and data and passes them to iOS_FacebookAgentEvent. That method caches
 * the user's fields on UserInfoGrabbed, invokes the stored callback, and removes the entry, so
 * each callback fires at most once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FacebookAgent : MonoBehaviour
{
	public delegate void HandleFacebookAgentEvent(FacebookAgentEvent e, string data);
	
	public string[] Permissions;
	
	public string AndroidFacebookAppID;
	
	private AndroidJavaObject facebook;
	
	private static FacebookAgent _reference;
	
	/// <summary>
	/// Pending callbacks keyed by request id. A null callback may be stored; it is skipped when the
	/// reply comes.
	/// </summary>
	private Dictionary<int, HandleFacebookAgentEvent> handles = new Dictionary<int, HandleFacebookAgentEvent>();
	/// <summary>
	/// Starts at 0 and only increases, so request ids are 0, 1, 2 and so on.
	/// </summary>
	private int handle_indexer;

	
	public static FacebookAgent instance {
		get {
			return _reference;
		}
	}

	void Awake() {

		// Only the first instance creates and initialises the Java-side object and survives scene
		// loads; duplicates log a warning and destroy this component.
		if(_reference == null) {
			facebook = new AndroidJavaObject("com.galvelio.FacebookAgent");
			facebook.Call("initFacebookAgent",AndroidFacebookAppID,this.gameObject.name);
			DontDestroyOnLoad(gameObject);
			_reference = this;
		} else {
			Debug.LogWarning("Singleton classes can only have 1 instances.", this);
			DestroyObject(this);
		}
	}
	
	
	
	private static void __grabUserInfo(int hid)
	{
	}
	
	private static void __openSession(int hid, string jsonpermissions)
	{
	}
	
	private static void __closeSession(int hid)
	{
	}
	
	private static bool __isSessionOpen()
	{
		return false;
	}
	
	private static int __getSessionState()
	{
		return 0;
	}

	private static void __shareStory(int hid, string jsonparams)
	{
	}
	
	private static void __tryOpenningSession(int hid)
	{
	}
	
	public void OpenSession(HandleFacebookAgentEvent handle)
	{
		// Permissions are sent as a JSON array string.
		ArrayList array = new ArrayList(Permissions);
		__openSession(makeHandler(handle), MiniJSON.JsonEncode(array));
	}
	
	public void CloseSession(HandleFacebookAgentEvent handle)
	{
		__closeSession(makeHandler(handle));
	}
	
	public void GrabUserInfo(HandleFacebookAgentEvent handle)
	{
		__grabUserInfo(makeHandler(handle));		
	}

	public void ShareStory(string title, string link, string picture_url, string caption, string description, HandleFacebookAgentEvent handle)
	{
		// The story is sent as a JSON object with the keys name, link, picture, caption and
		// description.
		Hashtable table = new Hashtable();
		
		table["name"] = title;
		table["link"] = link;
		table["picture"] = picture_url;
		table["caption"] = caption;
		table["description"] = description;
		
		__shareStory(makeHandler(handle), MiniJSON.JsonEncode(table));
	}
	
	public void TryOpenningSession(HandleFacebookAgentEvent handle)
	{
		__tryOpenningSession(makeHandler(handle));		
	}
	
	public bool isSessionOpen {
		get {
			return __isSessionOpen();
		}
	}
	
	public string Name {
		get; private set;
	}
	
	public string Location {
		get; private set;
	}
	
	public string Birthday {
		get; private set;
	}
	
	public string Gender {
		get; private set;
	}
	
	private void OnApplicationPause(bool pause)
	{
	}
	
	private int makeHandler(HandleFacebookAgentEvent handle)
	{
		handles.Add(handle_indexer, handle);
		handle_indexer++;
		// Returns the id that was just used: with the indexer at 0, the callback is stored under
		// 0, the indexer moves to 1, and 0 is returned.
		return (handle_indexer - 1);
	}
	
	private static void iOS_FacebookAgentEvent(int hid, int eid, string data)
	{
		// A reply for an unknown or already-answered id is dropped, with a log line in debug
		// builds.
		if(_reference.handles.ContainsKey(hid)) {
			
			if(eid == (int)FacebookAgentEvent.UserInfoGrabbed) {
				Hashtable table = (Hashtable)MiniJSON.JsonDecode (data);
				_reference.Name = table.ContainsKey("name")?table["name"].ToString():string.Empty;
				// "location" is expected to be a nested object, and its "name" value is cached.
				_reference.Location = table.ContainsKey("location")?((Hashtable)table["location"])["name"].ToString():string.Empty;
				_reference.Birthday = table.ContainsKey("birthday")?table["birthday"].ToString():string.Empty;
				_reference.Gender = table.ContainsKey("gender")?table["gender"].ToString():string.Empty;
				
				if(Debug.isDebugBuild) {
					Debug.Log("Facebook Agent User: " + _reference.Name + " , " + _reference.Location + " , " + _reference.Birthday + " , " + _reference.Gender);
				}
			}
			
			HandleFacebookAgentEvent handle = _reference.handles[hid];
			
			if(handle!=null) {
				handle((FacebookAgentEvent)eid, data);
			}
			
			_reference.handles.Remove(hid);
		} else {
			if(Debug.isDebugBuild) {
				Debug.Log("Facebook Handle with ID: " + hid + " could not be found!");
			}
		}
	}
	
	private void Droid_FacebookAgentEvent(string jsondata)
	{
		if(Debug.isDebugBuild) {
			Debug.Log("Android Facebook Event: " + jsondata);
		}
		
		Hashtable table = (Hashtable)MiniJSON.JsonDecode (jsondata);
	
		// "ID" and "HandleID" are required and must parse as integers; "Data" defaults to empty.
		int eid = int.Parse(table["ID"].ToString());		
		int hid = int.Parse(table["HandleID"].ToString());
		string data = (table.Contains("Data")?table["Data"].ToString(): string.Empty);
		
		iOS_FacebookAgentEvent(hid, eid, data);
	}
		
}
