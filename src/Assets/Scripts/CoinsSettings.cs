/*
 * Holds coin rewards and in-app offers for a list of portals. In Awake an instance becomes the
 * static Instance only if that list contains the current portal; otherwise it disables itself. If
 * several match, the last one to awake wins, and if none match, Instance stays null.
 */
using UnityEngine;

public class CoinsSettings : MonoBehaviour
{
	private static CoinsSettings _instance = null;
	public static CoinsSettings Instance
	{
		get
		{
			return _instance;
		}
	}
	
	void Awake()
	{
		for(int i=0; i<portals.Length; i++)
		{
			if(portals[i]==PortalManager.MyPortal)
			{
				_instance = this;
				enabled=true;
				return;
			}
		}
		enabled=false;
	}

	public PortalNames[] portals;

    public int[] inAppCoins;
    public string[] inAppTexts;

    public int facebookCoins;
    public int rateCoins;
    public int videoCoins;
    public int dailyCoins;
    public int facebookShareCoins;
    public int twitterShareCoins;
    public int emailShareCoins;
    public int minReward;
    public int maxReward;

    public float GiveAwayTime;

    public int giveAwayCoinsBeforeBuy;
}
