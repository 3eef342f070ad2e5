// Stands in for the ad network SDK's AdManager (interstitials and rewarded videos).
using UnityEngine;

public class AdManager
{
    public static readonly AdManager Instance = new AdManager();

    private bool interstitialReady;

    public bool IsInterstitalReady()
    {
        return interstitialReady;
    }

    public void RequestInterstital()
    {
        interstitialReady = true;
        Debug.Log("Interstitial requested");
    }

    public void DisplayInterstital()
    {
        if (!interstitialReady)
            return;
        interstitialReady = false;
        Debug.Log("Interstitial shown");
    }

    public bool IsVideoAvailable()
    {
        return true;
    }

    // the video plays to its end at once and the SDK calls back
    public void DisplayVideoAd(int id)
    {
        Debug.Log("Video ad shown: " + id);
        VideoAds.Instance.AdDone(id);
    }
}
