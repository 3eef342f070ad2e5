/*
 * Keeps player progress in PlayerPrefs: coins, last character, per-item purchase flags, an
 * unlock-everything flag, free-coin claims, the daily bonus timestamp, ad removal and a screenshot
 * counter. The lock and price queries look up a price in GameController's source items and build
 * the purchase key with UIManager.GetItemID. They treat the unlock-all flag, a price of zero or an
 * index of -1 as unlocked. Free-coin availability combines the stored flags with VideoAds and the
 * current portal. Everything here survives restarts except boughtAnything, which lives only for
 * the current run.
 */
using System;
using System.Collections;
using UnityEngine;

public class ItemsInfo : MonoBehaviour
{
	private static ItemsInfo _instance = null;
	public static ItemsInfo Instance
	{
		get
		{
			return _instance;
		}
	}
	
    public int defaultCoins;

	void Awake()
	{
		_instance = this;
	}
	
	/// <summary>
	/// Reads character 0 when nothing has been stored yet.
	/// </summary>
	public int LastSelectedCharacter 
	{
		get 
		{
			return PlayerPrefs.GetInt("lastCh", 0); 
		}
		set 
		{
			PlayerPrefs.SetInt("lastCh", value);
		}
	}

    /// <summary>
    /// Falls back to the inspector's defaultCoins until the first write, so changing defaultCoins
    /// changes the balance of any player who has never stored coins.
    /// </summary>
    public int Coins 
	{
		get 
		{
            return PlayerPrefs.GetInt("coins", defaultCoins); 
		}
		set 
		{
            PlayerPrefs.SetInt("coins", value);
		}
	}

    System.Collections.BitArray bitArray;
    bool boughtAnything = false;


    /// <summary>
    /// The item ID itself is the PlayerPrefs key; an absent key reads as 0, so an item counts as
    /// unpurchased until ItemPurchased writes 1.
    /// </summary>
    public bool IsItemPurchased(string itemID)
    {
        return PlayerPrefs.GetInt(itemID) == 1 ? true : false;
    }

    public void ItemPurchased(string itemID)
    {
        PlayerPrefs.SetInt(itemID, 1);
        boughtAnything = true;
    }

    public bool IsEverythingUnlocked
    {
        get
        {
            return PlayerPrefs.GetInt("ETU", 0) == 1;
        }
    }

    public void EverythingUnlocked()
    {
        PlayerPrefs.SetInt("ETU", 1);
    }

	/// <summary>
	/// Returns false (unlocked) for index -1, for indices past the source arrays and for a free
	/// color; otherwise the color is locked while its purchase flag is not 1.
	/// </summary>
	public bool IsColorLocked(int partIndex, int modelIndex, int colorIndex)
	{
		if(IsEverythingUnlocked) return false; //everythign unlocked

		var sources = GameController.Instance.GetSourceItems(partIndex);
		if(modelIndex==-1 || colorIndex==-1 || modelIndex>=sources.Length || colorIndex>=sources[modelIndex].colors.Length) return false;
		float currentPrice = sources[modelIndex].colors[colorIndex].price;
		if(currentPrice==0)
			return false;

		return !IsItemPurchased(UIManager.Instance.GetItemID(partIndex, modelIndex,colorIndex));
	}

    /// <summary>
    /// Same checks as IsColorLocked, but while locked it returns the price truncated to int,
    /// otherwise 0; for example, an unpurchased price of 49.9 gives 49.
    /// </summary>
    public int GetColorPriceIfLocked(int partIndex, int modelIndex, int colorIndex)
    {
        if (IsEverythingUnlocked) return 0; //everythign unlocked

        var sources = GameController.Instance.GetSourceItems(partIndex);
        if (modelIndex == -1 || colorIndex == -1 || modelIndex >= sources.Length || colorIndex >= sources[modelIndex].colors.Length) return 0;
        float currentPrice = sources[modelIndex].colors[colorIndex].price;
        if (currentPrice == 0)
            return 0;

        return !IsItemPurchased(UIManager.Instance.GetItemID(partIndex, modelIndex, colorIndex)) ? (int)currentPrice : 0;
    }

    /// <summary>
    /// Only -1 is treated as unlocked here; any other modelIndex must be valid for
    /// GetSourceItems(partIndex). The purchase key uses the two-argument GetItemID, so it is stored
    /// per model.
    /// </summary>
    public bool IsModelLocked(int partIndex, int modelIndex)
    {
        if (IsEverythingUnlocked) return false; //everythign unlocked

        if (modelIndex == -1) return false;
        float currentPrice = GameController.Instance.GetSourceItems(partIndex)[modelIndex].price;
        if (currentPrice == 0)
            return false;

        return !IsItemPurchased(UIManager.Instance.GetItemID(partIndex, modelIndex));
    }

    /// <summary>
    /// Same checks as IsModelLocked, returning the truncated price while locked and 0 otherwise.
    /// </summary>
    public int GetModelPriceIfLocked(int partIndex, int modelIndex)
    {
        if (IsEverythingUnlocked) return 0; //everythign unlocked

        if (modelIndex == -1) return 0;
        float currentPrice = GameController.Instance.GetSourceItems(partIndex)[modelIndex].price;
        if (currentPrice == 0)
            return 0;

        return !IsItemPurchased(UIManager.Instance.GetItemID(partIndex, modelIndex)) ? (int)currentPrice : 0;
    }

    /// <summary>
    /// Counts the offers still claimable, at most 3. Facebook is never counted on the Bazaar
    /// portal, video is counted whenever an ad is available, and the third slot is rating if
    /// IsGamePublished returns true, otherwise Twitter, never both.
    /// </summary>
    public int HowManyFreeCoinsRemained()
    {
        int left = 0;
        if (PortalManager.MyPortal != PortalNames.Bazaar && FreeCoinIsAvailable(FreeCoinType.Facebook))
            left++;
        if (FreeCoinIsAvailable(FreeCoinType.VideoAds))
            left++;
        if (InAppPurchaseManager.Instance.IsGamePublished())
        {
            if (FreeCoinIsAvailable(FreeCoinType.RateOnStore))
                left++;
        }
        else
        {
            if (FreeCoinIsAvailable(FreeCoinType.Twitter))
                left++;
        }
        return left;
    }

    /// <summary>
    /// One-shot offers keep 0/1 flags under short keys, and video availability comes from VideoAds.
    /// RateOnStore compares the stored rated version with the bundle version parsed as a float, so
    /// it reopens after a version bump, for example 1.2 stored against 1.3 current. SharePicture
    /// and any unlisted value share the sharefb flag.
    /// </summary>
    public bool FreeCoinIsAvailable(FreeCoinType type)
    {
        switch (type)
        {
            case FreeCoinType.Facebook:
                return PlayerPrefs.GetInt("fb", 0) == 0;
            case FreeCoinType.Twitter:
                return PlayerPrefs.GetInt("tw", 0) == 0;
            case FreeCoinType.VideoAds:
                return VideoAds.Instance.IsAdAvailable();
            case FreeCoinType.RateOnStore:
                return PlayerPrefs.GetFloat("ratedVersion", 0) < float.Parse(PortalManager.BundleVersion) ;
            case FreeCoinType.SharePicture:
            default:
                return PlayerPrefs.GetInt("sharefb", 0) == 0;
        }
    }

    /// <summary>
    /// Marks an offer as claimed so that FreeCoinIsAvailable returns false for it. VideoAds records
    /// nothing, and RateOnStore stores the current version instead of a flag.
    /// </summary>
    public void FreeCoinsUsed(FreeCoinType type)
    {
        Debug.Log(type + " true");
        switch (type)
        {
            case FreeCoinType.Facebook:
                 PlayerPrefs.SetInt("fb", 1);
                break;
            case FreeCoinType.SharePicture:
                PlayerPrefs.SetInt("sharefb", 1);
                break;
            case FreeCoinType.Twitter:
                PlayerPrefs.SetInt("tw", 1);
                break;
            case FreeCoinType.VideoAds:
                break;
            case FreeCoinType.RateOnStore:
                PlayerPrefs.SetFloat("ratedVersion", float.Parse(PortalManager.BundleVersion));
                break;
        }
    }

    /// <summary>
    /// The stored value is DateTime.Now ticks as a string, and -1 means no bonus was ever
    /// collected, so the bonus is due now. A tick is 100 ns, hence the division by 10,000,000. A
    /// negative gap re-stamps the time and restarts the full 86,400-second wait. For example, a
    /// collection 20 hours ago leaves 86400 - 72000 = 14400 seconds.
    /// </summary>
    public int HowManySecondsUntilBonus()
    {
        long curr = DateTime.Now.Ticks;
        long lastCheckTime = long.Parse(PlayerPrefs.GetString("lastplaydate", "-1"));
        if (lastCheckTime == -1)
        {
            return 0;
        }
        long diff = curr - lastCheckTime;
        int diffInSeconds = (int)(diff / 10000000L);
        if (diffInSeconds < 0)
        {
            BonusCollected();
            return (60 * 60 * 24);
        }
        if (diffInSeconds >= (60 * 60 * 24))
        {
            return 0;
        }
        return (60 * 60 * 24) - diffInSeconds;
    }

    /// <summary>
    /// Stamps the current local time, which starts the next 24-hour countdown in
    /// HowManySecondsUntilBonus.
    /// </summary>
    public void BonusCollected()
    {
        PlayerPrefs.SetString("lastplaydate", DateTime.Now.Ticks.ToString());
    }

    /// <summary>
    /// True once the player has rated for the current bundle version.
    /// </summary>
    public bool IsRated
    {
        get
        {
            return !FreeCoinIsAvailable(FreeCoinType.RateOnStore);
        }
    }

    public bool IsAdsRemoved
    {
        get
        {
            return PlayerPrefs.GetInt("_ads", 0) == 0 ? false : true;
        }
    }

    public void RemoveAds()
    {
        PlayerPrefs.SetInt("_ads", 1);
    }

    /// <summary>
    /// Formats the current counter without advancing it, giving the name most recently returned by
    /// GetImageFileName.
    /// </summary>
    public string GetLastImageFileName()
    {
        int ImageCounter = PlayerPrefs.GetInt("ImageCounter", 0);
        return String.Format(GeneralSettings.Instance.ImageFilenameFormat, ImageCounter);
    }

    /// <summary>
    /// Increments and saves the counter before formatting, so the first call with no stored counter
    /// yields index 1.
    /// </summary>
    public string GetImageFileName()
    {
        int ImageCounter = PlayerPrefs.GetInt("ImageCounter", 0);
        ImageCounter++;
        PlayerPrefs.SetInt("ImageCounter", ImageCounter);
        return String.Format(GeneralSettings.Instance.ImageFilenameFormat, ImageCounter);
    }

    public bool BoughtAnything
    {
        get
        { return boughtAnything; }
    }
}
