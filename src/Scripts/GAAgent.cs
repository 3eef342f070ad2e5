/*
 * Sends analytics calls: page views, events, session timeout, manual session start and
 * uncaught-exception tracking. Each public method forwards to one private static helper inside a
 * try that discards any exception, so failures are silent to callers.
 */
using UnityEngine;
using System;

public class GAAgent : MonoBehaviour
{
	public string TrackingID;
	
	private static GAAgent reference;
	
	private static void _galvelio_gaagent_init(string id)
	{
	}
	
	private static void _galvelio_gaagent_trackevent(string cat, string act, string label, int val)
	{
	}
	
	private static void _galvelio_gaagent_trackview(string page)
	{
	}
	
	private static void _galvelio_gaagent_setsessiontimeout(float val)
	{
	}
	
	private static void _galvelio_gaagent_startsession()
	{
	}
	
	private static void _galvelio_gaagent_trackuncougthexceptions(bool state)
	{
	}
	
	public static GAAgent instance
	{
		get {
			return reference;
		}
	}
	
	void Awake ()
	{
		// There is no duplicate check and no DontDestroyOnLoad here; each Awake overwrites
		// reference, so the last instance to wake wins.
		reference = this;
		
		try {
			// Initialisation uses TrackingID as set in the inspector before Awake runs.
			_galvelio_gaagent_init(TrackingID);
		} catch(Exception) { }
	}
	
	public void TrackPageView(string pagename)
	{
		try {
			_galvelio_gaagent_trackview(pagename);
		} catch(Exception) { }
	}
	
	public void TrackEvent(string cat, string act, string label, int val)
	{
		try {
			_galvelio_gaagent_trackevent(cat, act, label, val);
		} catch(Exception) { }
	}
	
	public void SetSessionTimeOut(float timeout)
	{
		try {
			_galvelio_gaagent_setsessiontimeout(timeout);
		} catch(Exception) { }
	}
	
	public void ManualStartSession()
	{
		try {
			_galvelio_gaagent_startsession();
		} catch(Exception) { }
	}
	
	public void SetUncaughtExceptionsTracking(bool enabled)
	{
		try {
			_galvelio_gaagent_trackuncougthexceptions(enabled);
		} catch(Exception) { }
	}
}
