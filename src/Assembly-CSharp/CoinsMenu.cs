/*
 * Keeps the player's coin total as a singleton, saves each change to ItemsInfo.Coins at once, and
 * animates the displayed number from the old total to the new one. Update advances that count and
 * also adds free coins at a fixed interval while GiveAwayTime is positive.
 */
using UnityEngine;

public class CoinsMenu : MonoBehaviour {
	private static CoinsMenu _instance;
	
	public Transform myTransform;
	public TextMesh text;
	public Renderer textRenderer;

	public AudioSource countingSound;
	public AudioSource purchaseSound;
	public float countingDuration;
	/// <summary>
	/// Amounts of at least minCoins count for the full countingDuration; smaller amounts count
	/// proportionally faster.
	/// </summary>
	public int minCoins;

	public QuadMesh coinSprite;

	private float giveAwayTime;

	#region properties
	
	private int start;
	private int diff;
	private int target; 
	private int addingAmount;
	private int lastCoins;
	
	private float time;
	private float lastPlayTime;
	private float duration;
	
	private bool counting;
	
	private int coins;

	private int soundPlayedCount;

	private float gTime;

	#endregion
	
	#region static
	
	public static CoinsMenu Instance{
		get{
			return _instance;
		}
	}

	public int Coins{
		get{
			return coins;
		}
	}

	void Awake () {
		_instance = this;
	}

	/// <summary>
	/// Writes the number and shifts the counter by half the difference between the coin sprite
	/// width and the text width.
	/// </summary>
	int DisplayingCoins{
		set{
			text.text = value.ToString();
			float width = textRenderer.bounds.size.x;
			myTransform.localPosition = new Vector3((coinSprite.MeshScale.x - width)/2,myTransform.localPosition.y,myTransform.localPosition.z);
		}
	}

	#endregion

	void Start () {
		DisplayingCoins = coins = ItemsInfo.Instance.Coins;
		giveAwayTime = CoinsSettings.Instance.GiveAwayTime;
	}
	
	public void Add(int amount){
		Add(amount,false);
	}

	/// <summary>
	/// Zero is ignored. The total changes and is saved immediately while the display catches up.
	/// For example, with countingDuration 2 and minCoins 100, adding 25 counts for 0.5 s. Give-away
	/// amounts over 1 play the change sound; because the count is checked before it is incremented,
	/// that happens at most nine times. Other amounts play purchaseSound.
	/// </summary>
	public void Add(int amount, bool giveAway){
		if(amount == 0) return ;

		addingAmount = amount;
		time = 0;
		start = coins;
		diff = amount;
		
		int absAmount = Mathf.Abs(amount);
		if(absAmount >= minCoins){
 			duration = countingDuration;
		}else{
			duration =  countingDuration * (absAmount/(float)minCoins);
		}
		text.text = coins.ToString();
		coins += amount;
		ItemsInfo.Instance.Coins = coins;
		lastPlayTime = lastCoins = -1;
		counting = true;

		if(giveAway){
			if(amount > 1 && soundPlayedCount <= 8){
				soundPlayedCount ++;
				SFXManager.Instance.Change();
			}
		}else{
			purchaseSound.Play();
		}
	}

	void Update () {
		if(counting){
			time += Time.deltaTime;
			
			float p = time /duration;
			if( p >= 1){
				DisplayingCoins = coins;
				counting = false;
			}else{
				// Linear interpolation from the starting total by the elapsed fraction of
				// duration.
				int value = start + (int)( diff * p);
				if(value != lastCoins && Time.time  - lastPlayTime >= 0.05f){
					lastPlayTime = Time.time;
					lastCoins = value;
				}
				DisplayingCoins = value;
			}
		}

		// Adds giveAwayCoinsBeforeBuy coins every giveAwayTime times that amount in seconds,
		// keeping the leftover time; e.g. GiveAwayTime 2 and amount 5 give 5 coins every 10 s.
		if(giveAwayTime > 0){
			gTime += Time.deltaTime;
			if(gTime >= giveAwayTime * CoinsSettings.Instance.giveAwayCoinsBeforeBuy){
				gTime -= giveAwayTime * CoinsSettings.Instance.giveAwayCoinsBeforeBuy;
				Add(CoinsSettings.Instance.giveAwayCoinsBeforeBuy,true);
			}
		}
	}
}
