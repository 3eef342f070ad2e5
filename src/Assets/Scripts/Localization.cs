/*
 * Switches the UI between English and Farsi by toggling paired GameObjects, and returns
 * language-specific strings. englishTexts and farsiTexts are parallel arrays in which index i of
 * one is the counterpart of index i of the other, so both need the same length. Start picks Farsi
 * on the Bazaar portals and English elsewhere. Context-menu commands build the Farsi copies, give
 * them their font and material, export their texts and preview either language in the editor.
 */
using System;
using System.IO;
using UnityEngine;

public class Localization : MonoBehaviour
{
	private static Localization _instance = null;
	public static Localization Instance
	{
		get
		{
			return _instance;
		}
	}
	void Awake()
	{
		_instance = this;
	}
	
	public GameObject[] englishTexts;
	public GameObject[] farsiTexts;
	
	public Font font;
	public Material material;

	public string[] englishFreeCoinsText;
	public string[] farsiFreeCoinsText;

	bool farsiLanguage = false;
	
	public string[] coinsText;
	public string[] dollarText;
	public string[] justText;
	public string[] unlockAllText;
	public string buyCharacterFarsi;
	public string buyItemFarsi;

	public string farsiRewardedText;

	/// <summary>
	/// Replaces farsiTexts with clones of each English object under the same parent and copies
	/// characterSize pairwise. This relies on the clone and the original listing their TextMesh
	/// children in the same order.
	/// </summary>
	[ContextMenu("create")]
	void create()
	{
		farsiTexts = new GameObject[englishTexts.Length];
		for (int i=0; i<englishTexts.Length; i++) {
			var go = (GameObject)GameObject.Instantiate (englishTexts [i].gameObject, englishTexts [i].transform.position, englishTexts [i].transform.rotation);
			go.transform.parent = englishTexts [i].transform.parent;
			farsiTexts [i] = go;
			var t1 = englishTexts [i].GetComponentsInChildren<TextMesh> ();
			var t2 = go.GetComponentsInChildren<TextMesh> ();
			for (int j=0; j<t2.Length; j++) {
				t2 [j].characterSize = t1 [j].characterSize;
			}
			
		}
	}
	
	/// <summary>
	/// Passing true includes inactive children, so hidden Farsi texts also receive the font and
	/// material.
	/// </summary>
	[ContextMenu("set font")]
	void setfont()
	{
		for (int i=0; i<farsiTexts.Length; i++) {
			var t2 = farsiTexts [i].GetComponentsInChildren<TextMesh> (true);
			for (int j=0; j<t2.Length; j++) {
				t2 [j].font = font;
				t2 [j].renderer.material = material;
			}
		}
	}
	
	/// <summary>
	/// Writes every Farsi TextMesh text, inactive ones included, one per line to a fixed file path,
	/// then logs how many lines it wrote.
	/// </summary>
	[ContextMenu("export")]
	void export()
	{
		StreamWriter file = new StreamWriter ("D:\\1.txt");
		int count = 0;
		for (int i=0; i<farsiTexts.Length; i++) {
			var t2 = farsiTexts [i].GetComponentsInChildren<TextMesh> (true);
			for (int j=0; j<t2.Length; j++) {
				count++;
				file.WriteLine (t2 [j].text);
			}
		}
		file.Close ();
		Debug.Log ("Done, count=" + count);
	}
	
	/// <summary>
	/// Editor preview only; unlike SetLanguage, it leaves farsiLanguage unchanged, so the string
	/// getters keep the old language.
	/// </summary>
	[ContextMenu("farsi")]
	void farsi()
	{
		for (int i=0; i<englishTexts.Length; i++) {
			englishTexts [i].SetActive (false);
			farsiTexts [i].SetActive (true);
		}
	}
	
	[ContextMenu("english")]
	void english()
	{
		for (int i=0; i<englishTexts.Length; i++) {
			englishTexts [i].SetActive (true);
			farsiTexts [i].SetActive (false);
		}
	}

	public bool FarsiLanguage {
		get {
			return farsiLanguage;
		}
	}
	
	public void SetLanguage(bool farsi)
	{
		farsiLanguage = farsi;
		for (int i=0; i<englishTexts.Length; i++) {
			englishTexts [i].SetActive (!farsi);
			farsiTexts [i].SetActive (farsi);
		}
	}
	
	void Start()
	{
		if (PortalManager.MyPortal == PortalNames.Bazaar || PortalManager.MyPortal == PortalNames.PlayBazaar) {
			SetLanguage (true);
		} else {
			SetLanguage (false);
		}
	}

	/// <summary>
	/// The FreeCoinType value indexes both text arrays, so their entries must follow the enum's
	/// order.
	/// </summary>
	public string GetFreeCoins (FreeCoinType type)
	{
		if (farsiLanguage) {
			return farsiFreeCoinsText [(int)type];
		} else {
			return englishFreeCoinsText [(int)type];
		}
	}
	
	/// <summary>
	/// These arrays hold two entries: index 0 is English and index 1 is Farsi.
	/// </summary>
	public string GetCoinsText()
	{
		return farsiLanguage ? coinsText[1] : coinsText[0];
	}
	
	public string GetDollarText()
	{
		return farsiLanguage ? dollarText[1] : dollarText[0];
	}

	public string GetJustText()
	{
		return farsiLanguage ? justText[1] : justText[0];
	}

	public string GetUnlockAllText()
	{
		return farsiLanguage ? unlockAllText[1] : unlockAllText[0];
	}

	public string BuyCharacterText()
	{
		if (FarsiLanguage) {
			return buyCharacterFarsi;
		} else {
			return "are you sure you want to" + System.Environment.NewLine + "buy this character?";
		}
	}

	public string BuyItemText()
	{
		if (FarsiLanguage) {
			return buyItemFarsi;
		} else {
			return "do you want to buy this item?";
		}
	}

	/// <summary>
	/// Random.Range with int arguments excludes the upper bound, so the chosen index is always
	/// within the array.
	/// </summary>
	public string GetComplementaryText()
	{
		if (FarsiLanguage) {
			return GeneralSettings.Instance.complementaryTextsFa[UnityEngine.Random.Range(0, GeneralSettings.Instance.complementaryTextsFa.Length)];
		} else {
			return GeneralSettings.Instance.complementaryTexts[UnityEngine.Random.Range(0, GeneralSettings.Instance.complementaryTexts.Length)];
		}
	}

	/// <summary>
	/// farsiRewardedText is a format string whose {0} receives the coin count.
	/// </summary>
	internal string GetRewardedText(int coins)
	{
		if (FarsiLanguage) {
			return String.Format(farsiRewardedText, coins);
		} else {	
			return "You are rewarded " + coins;
		}
	}
}
