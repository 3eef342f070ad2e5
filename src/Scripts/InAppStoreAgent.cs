/*
 * Declares an in-app store interface: product bundle ids, start-up flags for initialising and
 * restoring, a per-product detail record, and one callback signature shared by the init, purchase
 * and restore requests.
 */
using UnityEngine;
using System.Collections.Generic;

public class InAppStoreAgent : MonoBehaviour
{
	public string[] BundleIDs;
	public bool InitStoreOnStart = true;
	public bool RestoreTransactionsOnStart = true;
	
	/// <summary>
	/// Every store request reports back through this one signature, an event plus a string payload.
	/// </summary>
	public delegate void HandleInAppStoreEvent(InAppStoreEvent ev, string data);
	
	public struct ProductDetailes
	{
		public string Title;
		public string Description;
		public string PriceTag;
		public string BundleID;
	}
	
	private static InAppStoreAgent _reference;
	
	public static InAppStoreAgent instance {
		get {
			return _reference;
		}
	}
		
	void Awake ()
	{
		_reference = null;
	}
	
	public Dictionary<string, ProductDetailes> Products {
		get {
			return null;
		}
	}
	
	void Start ()
	{
		if(InitStoreOnStart) {
			
		}
	}
	
	public bool isStoreReady { 
		get {
			return false;
		}
	}
	
	public bool isEventSuccessPurchase(InAppStoreEvent e)
	{
		// Both a new purchase and a restored one count as a successful purchase; every other event
		// returns false.
		return ((e == InAppStoreEvent.OnPurchaseRestored) || (e == InAppStoreEvent.OnPurchaseSuccess));
	}
	
	public void InitStore(HandleInAppStoreEvent handle)
	{
	}
	
	public void PurchaseProduct(string bundle, HandleInAppStoreEvent handle)
	{
	}
	
	public void RestoreTransactions(HandleInAppStoreEvent handle)
	{
	}
}
