/*
 * Turns presses on the InAppSlot buttons into purchase requests: Init tags each slot's button with
 * its slot index and hooks it to slot_OnPressed, which passes that tag to
 * InAppPurchaseManager.BuySlot, and BeforeActivate has every slot refresh its texts.
 */
using UnityEngine;

public class BuyCoinsMenu : MenuBase
{
    public InAppSlot[] slots;

    public string CoinsText
    {
        get { return Localization.Instance.GetCoinsText(); }
    }

    public string DollarText
    {
        get { return Localization.Instance.GetDollarText(); }
    }

    public string JustText
    {
        get { return Localization.Instance.GetJustText(); }
    }

    public string UnlockAllText
    {
        get { return Localization.Instance.GetUnlockAllText(); }
    }

    protected override void Init()
    {
        for (int i = 0; i < slots.Length; i++)
        {
            // The tag is the only link from a pressed button back to its slot; slot_OnPressed
            // reads it back.
            slots[i].colorButton.tag = slots[i].slotIndex;
            slots[i].colorButton.OnPressed += slot_OnPressed;
        }
    }

    protected override void BeforeActivate()
    {
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i].SetTexts();
        }
    }

    void slot_OnPressed(ColorButton button)
    {
        Debug.Log("in-app slot " + button.tag + " clicked");
        InAppPurchaseManager.Instance.BuySlot(button.tag);
    }
}
