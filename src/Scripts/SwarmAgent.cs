/*
 * Connects to an online leaderboard and achievement service. Public methods forward to private
 * static helpers, with AppID and AppSecret used at init. Events arrive as JSON in
 * Droid_OnlineBoards_Event, which maps the "Event" value to SwarmEvent and raises OnSwarmEvent;
 * submit successes carry the board or achievement id as data, and the other handled events carry
 * an empty string. Each Awake overwrites the static reference.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SwarmAgent : MonoBehaviour
{
	public delegate void HandleSwarmEvent(SwarmEvent ev, string data);
	public event HandleSwarmEvent OnSwarmEvent;
	
	private static SwarmAgent reference;
	
	public int AppID;
	public string AppSecret;
	/// <summary>
	/// Together with isEnabled(), decides whether Start logs in automatically.
	/// </summary>
	public bool AutoLoginIfEnabled = true;
	
	public static SwarmAgent main
	{
		get {
			return reference;
		}
	}
	
	private static void __initSwarm(int appid, string secret)
	{
	}
	
	private static void __showDashboard()
	{
	}
	
	private static void __showLeaderboards()
	{
	}
	
	private static void __showAchievements()
	{
	}
	
	private static void __submitScore(int score, int boardid)
	{
	}
	
	private static bool __isLoggedIn()
	{
		return false;
	}
	
	private static bool __isEnabled()
	{
		return false;
	}
	
	private static void __setWindowActive(bool state)
	{
	}
	
	private static void __submitAchievement(int achid)
	{
	}
	
	void Awake ()
	{
		reference = this;
	}
	
	void OnApplicationPause(bool pause)
	{
	}
	
	// Timout to acctive swarm
	IEnumerator Start()
	{
		// Waiting for a fixed update defers the check past Start's own frame. initSwarm runs only
		// when both AutoLoginIfEnabled and isEnabled() are true.
		yield return new WaitForFixedUpdate();
		
		if(AutoLoginIfEnabled && isEnabled()) {
			initSwarm();
		}
	}
	
	public bool isEnabled()
	{
		return __isEnabled();
	}
	
	public bool isLoggedIn()
	{
		return __isLoggedIn();
	}
	
	public void initSwarm()
	{
		__initSwarm(AppID, AppSecret);
	}
	
	public void SubmitScore(int score, int boardid)
	{
		__submitScore(score,boardid);
	}
	
	public void SubmitAchievement(int swarmachid)
	{
		__submitAchievement(swarmachid);
	}
	
	public void ShowDashboard()
	{
		__showDashboard();
	}
	
	public void ShowLeaderboards()
	{
		__showLeaderboards();
	}
	
	public void ShowAchievements()
	{
		__showAchievements();
	}
	
	private void Droid_OnlineBoards_Event(string args)
	{
		if(Debug.isDebugBuild) {
			Debug.Log("OnlineBoards: " + args);
		}
		
		Hashtable table = (Hashtable)MiniJSON.JsonDecode (args);
		
		// "Event" is required and must parse as an integer; the cast is unchecked, and values not
		// listed in the switch are ignored.
		SwarmEvent e = (SwarmEvent)(int.Parse(table["Event"].ToString()));
		
		switch(e) {
			
		case SwarmEvent.CloudResult:
			if(OnSwarmEvent!=null) {
				OnSwarmEvent(e, string.Empty);
			}
		break;
			
		case SwarmEvent.SubmitScoreSuccess:
			// "ID" is required for this event and for achievement success, and is forwarded as
			// text.
			string boardid = table["ID"].ToString();
			
			if(OnSwarmEvent!=null) {
				OnSwarmEvent(e, boardid);
			}
		break;
			
		case SwarmEvent.SubmitAchievementSuccess:
			string achid = table["ID"].ToString();
			
			if(OnSwarmEvent!=null) {
				OnSwarmEvent(e, achid);
			}
		break;
			
		// These events pass no data, only the event itself.
		case SwarmEvent.LoggedIn:
		case SwarmEvent.LoggedOut:
		case SwarmEvent.LoginCanceled:
		case SwarmEvent.GotLeaderboards:
			if(OnSwarmEvent!=null) {
				OnSwarmEvent(e, string.Empty);
			}
		break;
		}
	}
}
