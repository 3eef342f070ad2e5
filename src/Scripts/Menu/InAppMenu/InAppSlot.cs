/*
 * Fills one purchase slot's two text lines from buyCoinsMenu strings and CoinsSettings values
 * indexed by slotIndex. Each line has plain, shadow and f-prefixed copies. Slots 0 to 2 show a
 * coin amount and slot 3 the unlock-all label, while the second line shows the price with its word
 * order switched for Farsi.
 */
using UnityEngine;

public class InAppSlot : MonoBehaviour
{
    public TextMesh line1;
    public TextMesh line2;
    public TextMesh line1Shadow;
    public TextMesh line2Shadow;

    public TextMesh fline1;
    public TextMesh fline2;
    public TextMesh fline1Shadow;
    public TextMesh fline2Shadow;

    public int slotIndex;

    public ColorButton colorButton;

    public void SetTexts()
    {
        switch (slotIndex)
        {
            case 0:
            case 1:
            case 2:
				if(Localization.Instance.FarsiLanguage)
				{
                    // Farsi puts the label before the amount with a space; English appends the
                    // label directly, e.g. amount 500 with label "Coins" gives "500Coins".
                    string t = UIManager.Instance.buyCoinsMenu.CoinsText + " " + CoinsSettings.Instance.inAppCoins[slotIndex];
	                line1Shadow.text = line1.text = fline1Shadow.text = fline1.text = t;
				}
				else
				{
                    string t = CoinsSettings.Instance.inAppCoins[slotIndex] + UIManager.Instance.buyCoinsMenu.CoinsText;
	                line1Shadow.text = line1.text = fline1Shadow.text = fline1.text = t;
				}
                break;
            case 3:
				{
					string t = UIManager.Instance.buyCoinsMenu.UnlockAllText;
	                line1Shadow.text = line1.text = fline1Shadow.text = fline1.text = t;
				}
                break;
        }

		// Farsi reads DollarText, price, JustText; English reads JustText, price, DollarText, each
		// separated by spaces.
		if(Localization.Instance.FarsiLanguage)
		{
            // Farsi Language
			string t = UIManager.Instance.buyCoinsMenu.DollarText + " " + CoinsSettings.Instance.inAppTexts[slotIndex] + " " + UIManager.Instance.buyCoinsMenu.JustText;
            line2Shadow.text = line2.text = fline2Shadow.text = fline2.text = t;
		}
		else
		{
            // English Language
			string t = UIManager.Instance.buyCoinsMenu.JustText + " " + CoinsSettings.Instance.inAppTexts[slotIndex] + " " + UIManager.Instance.buyCoinsMenu.DollarText;
            line2Shadow.text = line2.text = fline2Shadow.text = fline2.text = t;
		}
    }
}
