/*
 * Starts purchases and restores through BillingStore and grants what they bring. A paid slot below
 * 3 adds that slot's CoinsSettings inAppCoins to CoinsMenu, and slot 3 unlocks every item through
 * ItemsInfo. productIds and inAppCoins share slot numbers.
 */
using UnityEngine;
using Billing;

public class InAppPurchaseManager : MonoBehaviour
{
	// the in-app slots: three coin packs, then unlock everything
	private const int UNLOCK_ALL_SLOT = 3;

	private static InAppPurchaseManager _instance;

	public static InAppPurchaseManager Instance {
		get {
			return _instance;
		}
	}

	public bool isGamePublished;
	// the store's product id of each in-app slot
	public string[] productIds;

	void Awake ()
	{
		_instance = this;
	}

	public bool IsGamePublished()
	{
		return isGamePublished;
	}

	public void BuySlot(int slot)
	{
		BillingStore.Purchase(productIds[slot], (productId, paid) => {
			if (!paid) {
				Debug.Log("Purchase of " + productId + " was not paid, nothing granted");
				return;
			}
			if (slot == UNLOCK_ALL_SLOT) {
				ItemsInfo.Instance.EverythingUnlocked();
			} else {
				CoinsMenu.Instance.Add(CoinsSettings.Instance.inAppCoins[slot]);
			}
		});
	}

	public void RestorePurchases()
	{
		BillingStore.Restore(bought => {
			for (int i = 0; i < bought.Length; i++) {
				// On restore only the unlock-all product is granted; restored coin products add no
				// coins.
				if (bought[i] == productIds[UNLOCK_ALL_SLOT]) {
					Debug.Log("Restored " + bought[i]);
					ItemsInfo.Instance.EverythingUnlocked();
				}
			}
		});
	}
}
