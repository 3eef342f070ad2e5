/*
 * Singleton that plays the click, screenshot and change AudioSources on request. The last instance
 * to run Awake becomes Instance.
 */
using UnityEngine;

public class SFXManager : MonoBehaviour
{
	private static SFXManager _instance;

	void Awake()
	{
		_instance = this;
	}

	public static SFXManager Instance { get { return _instance; } }

	public AudioSource click;
	public AudioSource screenshot;
	public AudioSource change;

	public void Click()
	{
		click.Play();
	}

    public void Screenshot()
    {
        screenshot.Play();
    }

	public void Change()
	{
		change.Play();
	}
}
