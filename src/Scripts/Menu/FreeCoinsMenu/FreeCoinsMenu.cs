/*
 * Menu listing free-coin offers. Init picks the third slot's type and wires every slot's OnClick;
 * on the Bazaar portal it also hides the first slot and moves the other two. Each activation
 * re-examines all slots. A click records the slot and starts the matching external action. When
 * the app resumes, ApplicationGotFocus grants coins for Facebook, Twitter or RateOnStore if that
 * reward is still available, then marks it used and refreshes notifications.
 */
using UnityEngine;

public class FreeCoinsMenu : MenuBase
{
    public FreeCoinSlot[] slots;

    protected override void Init()
    {
        // if the game is published
        if (InAppPurchaseManager.Instance.IsGamePublished())
        {
            // Assigned before the slots are examined, so slot 2 shows the chosen type from the
            // first activation.
            slots[2].type = FreeCoinType.RateOnStore;
        }
        else
        {
            slots[2].type = FreeCoinType.Twitter;
        }

        for (int i = 0; i < slots.Length; i++)
        {
            slots[i].Init();
            slots[i].OnClick += FreeCoinsMenu_OnClick;
        }
        
        if(PortalManager.MyPortal == PortalNames.Bazaar)
        {
            // Relies on at least three slots; the two that remain are moved to y 170 and y -10.
            slots[0].gameObject.SetActive(false);

            Transform s = slots[1].transform;
            s.localPosition = new Vector3(s.localPosition.x, 170, s.localPosition.z);

            s = slots[2].transform;
            s.localPosition = new Vector3(s.localPosition.x, -10, s.localPosition.z);
        }
    }

    protected override void AfterActivate()
    {
        // to examine if the slots are available
        Examine();
    }

    public void Examine()
    {
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i].Examine();
        }
    }

    bool requested;
    FreeCoinSlot requestedSlot;

    void FreeCoinsMenu_OnClick(FreeCoinSlot slot)
    {
        // requested stays set until the next resume, when the reward check happens.
        requestedSlot = slot;
        requested = true;
        Debug.Log("slot=" + slot.name + ", type=" + slot.type + " clicked");
        switch (slot.type)
        {
            case FreeCoinType.Facebook:
                Application.OpenURL(GeneralSettings.Instance.facebookUrl);
                break;
            case FreeCoinType.Twitter:
                Application.OpenURL(GeneralSettings.Instance.twitterUrl);
                break;
            case FreeCoinType.VideoAds:
                // VideoAds and SharePicture are only started here; ApplicationGotFocus pays no
                // coins for them, though it still marks them used when available.
                UIManager.Instance.AdWatchedVolunteerly();
                VideoAds.Instance.ShowAd(true);
                break;
            case FreeCoinType.RateOnStore:
                Application.OpenURL(GeneralSettings.Instance.storeUrl);
                break;
            case FreeCoinType.SharePicture:
                UIManager.Instance.CameraAnimation();
                break;
        }
    }

    protected override void ApplicationGotFocus()
    {
        Debug.Log("requested=" + requested + ", available=" + (requestedSlot != null && ItemsInfo.Instance.FreeCoinIsAvailable(requestedSlot.type)));
        if (requested)
        {
            // Cleared before the availability check, so one resume handles one click; a reward
            // already used is not granted again.
            requested = false;

            if (!ItemsInfo.Instance.FreeCoinIsAvailable(requestedSlot.type))
                return;

            switch (requestedSlot.type)
            {
                case FreeCoinType.Facebook:
                    CoinsMenu.Instance.Add(CoinsSettings.Instance.facebookCoins);
                    requestedSlot.Animate();
                    break;
                case FreeCoinType.Twitter:
                case FreeCoinType.RateOnStore:
                    CoinsMenu.Instance.Add(CoinsSettings.Instance.rateCoins);
                    requestedSlot.Animate();
                    break;
            }

            ItemsInfo.Instance.FreeCoinsUsed(requestedSlot.type);

            UIManager.Instance.RefreshNotifications();
        }
    }
}
