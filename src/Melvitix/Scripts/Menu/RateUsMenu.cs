/*
 * Menu offering coins for rating the app. Init fills the description texts with the configured
 * reward and wires the buttons. The rate button opens the store page matching PortalManager's
 * portal, and the reward is granted when the app next resumes. The requested flag links these two
 * steps and is cleared on each activation.
 */
using UnityEngine;

public class RateUsMenu : MenuBase
{
    public ColorButton rateButton;
    public ColorButton cancelButton;

    public TextMesh descText;
    public TextMesh descShadowText;
    public TextMesh descFaText;
    public TextMesh descFaShadowText;

    public string descString;
    public string descFaString;

    protected override void Init()
    {
        rateButton.OnPressed += rateButton_OnPressed;
        cancelButton.OnPressed += cancelButton_OnPressed;

        // descString and descFaString are format strings whose {0} receives the coin reward.
        string text = string.Format(descString, CoinsSettings.Instance.rateCoins);
        descShadowText.text = text;
        descText.text = text;
        text = string.Format(descFaString, CoinsSettings.Instance.rateCoins);
        descFaShadowText.text = text;
        descFaText.text = text;
    }

    void cancelButton_OnPressed(ColorButton button)
    {
        Close();
    }

    bool requested;

    void rateButton_OnPressed(ColorButton button)
    {
        // Set even when the portal matches neither branch, so the next resume still pays the
        // reward.
        requested = true;

        if (PortalManager.MyPortal == PortalNames.Play || PortalManager.MyPortal == PortalNames.PlayBazaar)
            Application.OpenURL("market://details?id=" + PortalManager.BundleIdentifier);
        else if (PortalManager.MyPortal == PortalNames.Bazaar)
            Application.OpenURL("http://cafebazaar.ir/app/" + PortalManager.BundleIdentifier);
    }

    protected override void BeforeActivate()
    {
        requested = false;
    }

    /// <summary>
    /// Resuming after a rate request grants the coins, marks the rate reward used, refreshes
    /// notification badges and closes the menu.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (!paused && requested)
        {
            CoinsMenu.Instance.Add(CoinsSettings.Instance.rateCoins);
            ItemsInfo.Instance.FreeCoinsUsed(FreeCoinType.RateOnStore);
            UIManager.Instance.RefreshNotifications();
            Close();
        }
    }
}
