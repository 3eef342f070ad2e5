using UnityEngine;

public class VideoAds : MonoBehaviour
{
    private static VideoAds _instance;
    public static VideoAds Instance
    {
        get
        {
            return _instance;
        }
    }
    void Awake()
    {
        // Instance stays null until this Awake runs, so scripts reading it earlier get null; a
        // later VideoAds replaces it.
        _instance = this;
    }

    public bool Removed
    {
        get
        {
            // An unset key reads as 35, so ads count as not removed until the setter stores 76.
            return PlayerPrefs.GetInt("ads", 35) == 76;
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("ads", 76);
            }
            else
            {
                // Integer Random.Range excludes 75, so this stores 0 to 74, never 76, which keeps
                // Removed false.
                PlayerPrefs.SetInt("ads", Random.Range(0, 75));
            }
        }
    }

    public bool IsAdAvailable()
    {
        return AdManager.Instance.IsVideoAvailable();
    }

    [ContextMenu("ad is available")]
    public void AdAvailabliltyChanged()
    {
        UIManager.Instance.RefreshNotifications();
    }

    public void ShowAd(bool giveAwayCoins)
    {
        // Coin ads request id 0, the id AdDone rewards with coins.
        AdManager.Instance.DisplayVideoAd(giveAwayCoins ? 0 : 1);
    }

    public void AdDone(int id)
    {
        // Any id other than 0 only refreshes notifications.
        if (id == 0)
        {
            CoinsMenu.Instance.Add(CoinsSettings.Instance.videoCoins);
            UIManager.Instance.freeCoinsMenu.Examine();
        }
        else
        {
            UIManager.Instance.RefreshNotifications();
        }
    }
}
