/*
 * Shows a horizontally scrolling row of character slots, one per entry in info, each drawing a
 * character's appearance with either a lock and price or an open state. Init builds the slots 680
 * local units apart, wires every button and touch handler, and sets the scroll limits. A touch on
 * areaCollider starts a drag. The global touch event then moves the content, and once the drag
 * passes dragThreshold it steps selectedItemIndex by one and tweens to that slot through
 * contentMoveTo. A daily bonus countdown runs beside this. A coroutine refreshes it once a second,
 * and collecting the bonus adds coins through CoinsMenu.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CharacterSelectMenu : MenuBase {

	public GameObject characterPrefab;

	public CharacterInfo[] info;

	public CharacterSlot sample;

	public BoxCollider areaCollider;

	public Transform contentTransform;
	public TextMesh collectBonusText;
	public TextMesh collectBonusTextShadow;
	public Renderer deactiveCoinRenderer;

	public ColorButton bonusButton;
	public ColorButton shopButton;
	public ColorButton moreGamesButton;
	public ColorButton restorePurchasesButton;

	public MoveTo contentMoveTo;
	public float dragThreshold;

	public Scrollable scrollable;

	/// <summary>
	/// Created in Init; each slot's array index equals its info index and its button tag.
	/// </summary>
	private CharacterSlot[] slots;
	/// <summary>
	/// Scroll bounds for contentTransform.x: xMax 0 shows the first slot and xMin shows the last.
	/// </summary>
	private float xMin;
	private float xMax;
	/// <summary>
	/// Horizontal finger movement since the previous Moved event, in camera space.
	/// </summary>
	private float diff;


	/// <summary>
	/// Stays true from a touch on areaCollider until release, a threshold step, or the touch being
	/// claimed elsewhere.
	/// </summary>
	private bool dragging;
	/// <summary>
	/// Decided on the first Moved event of a touch.
	/// </summary>
	private bool isItADrag;
	/// <summary>
	/// touchPos is the last finger position for incremental movement; startPos is where the touch
	/// began, used for the threshold test.
	/// </summary>
	private Vector2 touchPos;
	private Vector2 startPos;
	/// <summary>
	/// Index of the slot the content is currently centred on.
	/// </summary>
	private int selectedItemIndex ;

	[HideInInspector]
	public int editItemIndex;

	[HideInInspector]
	public bool editLayer;

	/// <summary>
	/// Highest slot index found free or purchased, raised by CharacterBought.
	/// </summary>
	private int lastOpenCharacter;

	private bool bonusAvailable;
	/// <summary>
	/// Seconds left until the bonus, counted down by DecreaseTime.
	/// </summary>
	private int seconds;
	private DateTime timeBefore;

	protected override void Init () {

		slots = new CharacterSlot[info.Length];
		sample.myGameObject.SetActive(false);
		for (int i = 0; i < info.Length; i++) {
			slots[i] = ((GameObject)Instantiate(characterPrefab)).GetComponent<CharacterSlot>();
			slots[i].myTransform.parent = contentTransform;
			// Slots sit 680 units apart; the snap in Init and the slot steps depend on this
			// spacing, so change them together.
			slots[i].myTransform.localPosition = new Vector3(i * 680, 0, 0);
			slots[i].myTransform.localScale = Vector3.one;
			slots[i].name = "Slot "+(i+1);

			slots[i].hairIndex = info[i].hairIndex;
			slots[i].dressIndex = info[i].dressIndex;

			slots[i].eyeIndex = info[i].eyeIndex;
			slots[i].eyebrowIndex = info[i].eyebrowsIndex;
			slots[i].eyelashesIndex = info[i].eyelashesIndex;
			slots[i].eyeShadowIndex = info[i].eyeShadowIndex;

			slots[i].skinColorIndex = info[i].skinColorIndex;
			slots[i].lipstickIndex = info[i].lipstickIndex;

			slots[i].facialIndex = info[i].facialIndex;
			slots[i].earingIndex = info[i].earingIndex;
			slots[i].necklaceIndex = info[i].necklacesIndex;
			slots[i].sunglassesIndex = info[i].sunglassesIndex;
			slots[i].tattoIndex = info[i].tattoIndex;
			slots[i].tiaraIndex = info[i].tiaraIndex;

			// The tag carries the slot index back to button_OnPressed.
			slots[i].button.tag = i;
			slots[i].button.OnPressed += button_OnPressed;

			slots[i].SetApperance();
			slots[i].myGameObject.SetActive(true);

			// A purchased character gets price level 0, which SetPrice treats as unlocked;
			// otherwise the info price level applies, and level 0 means free.
			if(ItemsInfo.Instance.IsItemPurchased("character"+i)){
				slots[i].SetPrice(0);
				lastOpenCharacter = i;
			}else{
				slots[i].SetPrice(info[i].price);
				if(info[i].price == 0){
					lastOpenCharacter = i;
				}
			}


		}

	
		bonusButton.OnPressed += bonus_OnPressed;
		shopButton.OnPressed += shop_OnPressed;
		moreGamesButton.OnPressed += moreGames_OnPressed;
		restorePurchasesButton.OnPressed += restorePurchases_OnPressed;
		// Only touches on areaCollider start a drag, but movement and release come from the global
		// touch event.
		UIManager.Instance.touchAgent.RegisterColliderHandler(areaCollider, AreaTouched);
		UIManager.Instance.touchAgent.OnTouchEvent += touchAgent_OnTouchEvent;

		xMax = 0;
		// Shifting left by the last slot's scaled x puts that slot at the origin, e.g. 3 slots at
		// scale 0.5: last x 1360, xMin -680. Needs at least one info entry.
		xMin = -slots[slots.Length-1].myTransform.localPosition.x * contentTransform.localScale.x;

		scrollable.moveArea = new Vector2( xMin , 0);
		scrollable.snap = new Vector2(680 * contentTransform.localScale.x , 0);

		// Slot changes tween once over half a second with a cubic ease-out.
		contentMoveTo.Duration = 0.5f;
		contentMoveTo.EaseMode = GalvelioEaseMode.CubicOut;
		contentMoveTo.MaxPlayCount = 1;
		contentMoveTo.PingPongLoop = false;

		// Opens on the last chosen character, placed without animation through scrollable.
		selectedItemIndex = ItemsInfo.Instance.LastSelectedCharacter;
		GoToSlotImmediately(selectedItemIndex);
	}

	
	void restorePurchases_OnPressed (ColorButton button){
		InAppPurchaseManager.Instance.RestorePurchases();
	}

	void bonus_OnPressed (ColorButton button){
		// Collecting is ignored while the countdown runs; afterwards the wait is re-read from
		// ItemsInfo and a fresh countdown starts.
		if(bonusAvailable){

			ItemsInfo.Instance.BonusCollected();
			CoinsMenu.Instance.Add(CoinsSettings.Instance.dailyCoins);
			seconds = ItemsInfo.Instance.HowManySecondsUntilBonus();
			collectBonusText.text = collectBonusTextShadow.text = GetTimeString(seconds)+Environment.NewLine+"BONUS";

			deactiveCoinRenderer.enabled = true;
			bonusAvailable = false;

			StartCoroutine(DecreaseTime());
		}
	}

	void shop_OnPressed (ColorButton button){
		UIManager.Instance.ShowBuyCoinsMenu();
	}	
	
	void moreGames_OnPressed (ColorButton button){
		Application.OpenURL(GeneralSettings.Instance.moreGamesUrl);
	}

	void button_OnPressed (ColorButton button)
	{
		int slot = button.tag;

		// Locked slots open the purchase dialog; CharacterBought removes the lock later.
		if(slots[slot].Locked){
			UIManager.Instance.confirmPurchase.Activate(slot);
		}else{
			// Loads the character, saves it as the last selection, then hides this menu and
			// activates the scene, in that order.
			GameController.Instance.LoadCharacter(slot,false);

			ItemsInfo.Instance.LastSelectedCharacter = slot;
			Deactivate();
			GameController.Instance.ActivateScene();
		}
	}

	public void CharacterBought(int index){
		// Uses the same "character"+index key that Init checks, so the slot also opens on later
		// runs.
		ItemsInfo.Instance.ItemPurchased("character"+index);
		slots[index].SetPrice(0);
		if(index > lastOpenCharacter){
			lastOpenCharacter = index;
		}
	}


	protected override void BeforeActivate ()
	{
		// Resets the menu's own x to 0 while keeping y and z.
		myTransform.localPosition = new Vector3(0,myTransform.localPosition.y,myTransform.localPosition.z);

		seconds = ItemsInfo.Instance.HowManySecondsUntilBonus();
		// Zero seconds means the bonus is ready: show COLLECT and hide the greyed coin; otherwise
		// show the remaining time.
		if(seconds == 0){
			collectBonusText.text = collectBonusTextShadow.text = "COLLECT"+Environment.NewLine+"BONUS";
			deactiveCoinRenderer.enabled = false;
			bonusAvailable = true;
		}else{
			collectBonusText.text = collectBonusTextShadow.text = GetTimeString(seconds)+Environment.NewLine+"BONUS";
			deactiveCoinRenderer.enabled = true;
			bonusAvailable = false;
		}
	}

	protected override void AfterActivate ()
	{
		sample.myGameObject.SetActive(false);
		// On Android with the Play portal, the shop and restore buttons are hidden and the
		// remaining two buttons are spread to x -100 and 100.
		if( Application.platform == RuntimePlatform.Android && PortalManager.MyPortal == PortalNames.Play){
			restorePurchasesButton.Deactivate();
			shopButton.Deactivate();
			bonusButton.myTransform.localPosition = new Vector3(-100,bonusButton.myTransform.localPosition.y,bonusButton.myTransform.localPosition.z);
			moreGamesButton.myTransform.localPosition = new Vector3(100,moreGamesButton.myTransform.localPosition.y,moreGamesButton.myTransform.localPosition.z);
		}

		// The countdown restarts on every activation while the bonus is not yet available.
		if(!bonusAvailable){
			StartCoroutine(DecreaseTime());
		}


		// Clears drag state and stops any running tween, so nothing carries over from the last
		// visit.
		dragging = false;
		contentMoveTo.Stop();
	}

	/// <summary>
	/// Measures real elapsed time across a one-second wait and subtracts the whole seconds,
	/// truncated; e.g. 1.02 s passed lowers seconds by 1. It starts itself again until seconds
	/// reaches 0 or less, then marks the bonus available.
	/// </summary>
	IEnumerator DecreaseTime(){

		timeBefore = DateTime.Now;
		yield return new WaitForSeconds(1);
		TimeSpan timePassed = DateTime.Now - timeBefore;
		seconds -= (int)timePassed.TotalSeconds;

		collectBonusText.text = collectBonusTextShadow.text = GetTimeString(seconds)+Environment.NewLine+"BONUS";
		
		if(seconds <= 0){
			collectBonusText.text = collectBonusTextShadow.text = "COLLECT"+Environment.NewLine+"BONUS";
			deactiveCoinRenderer.enabled = false;
			bonusAvailable = true;
		}else{
			StartCoroutine(DecreaseTime());
		}

	}

	/// <summary>
	/// Formats as hours:minutes':seconds" with no zero padding, e.g. 3725 gives 1 hour, remainder
	/// 125 gives 2 minutes and 5 seconds, so 1:2':5".
	/// </summary>
	string GetTimeString(int totalTime){
		string word = string.Empty;
		int hours = totalTime / 3600;
		totalTime %= 3600;
		word += hours + ":";
		
		int minutes = totalTime/60;
		totalTime %= 60;
		
		word += minutes + "':";
		word += totalTime + "\"";
		
		return word;
	}
	
	void AreaTouched (ref TouchAgent.FingerTracker f, TouchAgent.ColliderTouchEvent e)
	{
		// Records the start position and stops any tween, so the finger controls the content
		// directly.
		if(e == TouchAgent.ColliderTouchEvent.Touched){
			startPos = touchPos = f.CamSpacePos;
			dragging = true;
			isItADrag = false;
			contentMoveTo.Stop();
			return;
		}
	}

	void touchAgent_OnTouchEvent (ref TouchAgent.FingerTracker f, TouchAgent.TouchEvent e)
	{
		if(dragging){
			switch (e) {
			case TouchAgent.TouchEvent.Moved:

				// On the first move, if another UI element already claimed the touch the drag is
				// dropped. Otherwise the drag claims it, and every slot button is told to ignore
				// it so releasing does not press a slot.
				if(!isItADrag){
					if(UIManager.Instance.SomethingTouched){
						dragging = false;
						return ;
					} 
					isItADrag = true;
					UIManager.Instance.SomethingTouched = true;

					if(slots != null){
						for (int i = 0; i < slots.Length; i++) {
							slots[i].button.DonotAcceptThisTouch();
						}
					}
				}

				// Content follows the finger by the incremental delta, clamped in MoveContent.
				diff = f.CamSpacePos.x - touchPos.x;
				touchPos = f.CamSpacePos;
				MoveContent(diff );
				// Total movement since the touch began; past dragThreshold the drag ends and one
				// slot step is taken. A leftward movement (negative) selects the next slot and a
				// rightward one the previous, bounded by the ends. For example, with threshold
				// 100, a move of -150 on slot 2 of 5 selects 3. Because dragging is cleared, a
				// touch steps at most once.
				float d = f.CamSpacePos.x - startPos.x;
				if(Mathf.Abs(d) > dragThreshold){
					dragging = false;
					if( d < 0){
						if(selectedItemIndex < slots.Length-1){
							selectedItemIndex ++;
							GoToSlot(selectedItemIndex);
						}
					}else{
						if(selectedItemIndex > 0 ){
							selectedItemIndex --;
							GoToSlot(selectedItemIndex);
						}
					}
				}

				break;
			case TouchAgent.TouchEvent.Detouched:

				// A release below the threshold snaps back to the current slot.
				GoToSlot(selectedItemIndex);
				dragging = false;
				break;
			default : break;
			}
		}
	}

	void GoToSlot(int slotIndex){
		// Centres the slot by moving the content to the negative of its x, keeping y and z.
		contentMoveTo.Destination = new Vector3( -slots[slotIndex].myTransform.localPosition.x , contentMoveTo.TargetTransform.localPosition.y, contentMoveTo.TargetTransform.localPosition.z);
		contentMoveTo.PlayFromBegining();
	}

	void GoToSlotImmediately(int slotIndex){
		scrollable.GotoSlot(slotIndex);
	}
	
	void MoveContent(float amount){
		// Scales the finger delta by the content scale and clamps between xMin and xMax, so the
		// row cannot scroll past its first or last slot.
		float tX = contentTransform.localPosition.x + amount * contentTransform.localScale.x;
		
		float clampedX = Mathf.Clamp(tX , xMin , xMax);
		contentTransform.localPosition = new Vector3(clampedX , contentTransform.localPosition.y,contentTransform.localPosition.z );
		
	}


}

/// <summary>
/// Per-character part indices and a price level that indexes GeneralSettings.priceLevels; -1 in an
/// optional part index hides that part in CharacterSlot.
/// </summary>
[System.Serializable]
public class CharacterInfo{
	public int hairIndex;
	public int dressIndex;
	public int eyeIndex;
	public int eyebrowsIndex;
	public int eyelashesIndex;
	public int eyeShadowIndex;
	public int skinColorIndex;
	public int lipstickIndex;
	public int facialIndex;
	public int earingIndex;
	public int necklacesIndex;
	public int sunglassesIndex;
	public int tattoIndex;
	public int tiaraIndex;

	public int price;
}

/// <summary>
/// Draws one character by copying sprite data from the game's source items into its own
/// DestinationItems, and shows or hides its lock overlay.
/// </summary>
public class CharacterSlot : MonoBehaviour{
	public Transform myTransform;
	public ColorButton button;
	public GameObject myGameObject;

	public GameObject lockOverlayGameObject;
	public TextMesh priceText;
	public TextMesh shadowPriceText;

	public int dressIndex;
	public int hairIndex;
	public int eyeIndex;
	public int eyebrowIndex;
	public int eyelashesIndex;
	public int eyeShadowIndex;
	public int skinColorIndex;
	public int lipstickIndex;
	public int facialIndex;
	public int earingIndex;
	public int necklaceIndex;
	public int sunglassesIndex;
	public int tattoIndex;
	public int tiaraIndex;
	public int price;

	public DestinationItem dressItem ;
	public DestinationItem hairItem ;
	public DestinationItem eyeItem ;
	public DestinationItem eyebrowsItem ;
	public DestinationItem eyelashesItem ;
	public DestinationItem eyeShadowItem ;
	public DestinationItem lipstickItem ;
	public DestinationItem facialItem ;
	public DestinationItem earingItem ;
	public DestinationItem necklaceItem ;
	public DestinationItem sunglassesItem ;
	public DestinationItem tattoItem ;
	public DestinationItem tiaraItem ;

	public QuadMesh skinMesh;

	/// <summary>
	/// Changed only through DisplayLock.
	/// </summary>
	private bool locked;

	/// <summary>
	/// Editor context-menu preview that finds the controller and texture utility by scene object
	/// name rather than through singletons. A colour index of -1 copies a sprite unchanged, 0 tints
	/// it with the part's first colour, and optional parts with index -1 are hidden.
	/// </summary>
	[ContextMenu("preview")]
	public void preview(){
		GameController gameController = GameObject.Find("0-Game Controller").GetComponent<GameController>();
		TextureUtility textureUtility = GameObject.Find("Texture Utility").GetComponent<TextureUtility>();
		lockOverlayGameObject.SetActive(false);

		SourceItem[] hairs = gameController.sourceHairs;
		SourceItem[] dresses  = gameController.sourceDresses;
		SourceItem[] eyes  = gameController.sourceEyes;
		SourceItem[] eyebrows  = gameController.sourceEyebrows;
		SourceItem[] eyelashes  = gameController.sourceEyelashes;
		SourceItem[] eyeShadows  = gameController.sourceEyeShadows;
		SourceItem[] skinColors  = gameController.sourceSkin;
		SourceItem[] lipColors  = gameController.sourceLips;
		SourceItem[] facials  = gameController.sourceFacials;
		SourceItem[] earings  = gameController.sourceEarings;
		SourceItem[] necklaces  = gameController.sourceNecklaces;
		SourceItem[] sunglasses  = gameController.sourceSunglasses;
		SourceItem[] tattoes  = gameController.sourceTattos;
		SourceItem[] tiaras  = gameController.sourceTiaras;
	
		
		previewItem(hairs[hairIndex], hairItem, -1, textureUtility);
		previewItem(dresses[dressIndex], dressItem, -1, textureUtility);
		previewItem(eyes[eyeIndex], eyeItem, -1, textureUtility);
		previewItem(eyebrows[eyebrowIndex], eyebrowsItem, 0, textureUtility);
		previewItem(eyelashes[eyelashesIndex], eyelashesItem, 0, textureUtility);
		previewItem(lipColors[lipstickIndex], lipstickItem, -1, textureUtility);
		if(eyeShadowIndex == -1){
			eyeShadowItem.mySprite.MeshCare.Visible = false;
		}else{			
			eyeShadowItem.mySprite.MeshCare.Visible = true;
			previewItem(eyeShadows[eyeShadowIndex], eyeShadowItem, -1, textureUtility);
		}
		
		if(facialIndex == -1){
			facialItem.mySprite.MeshCare.Visible = false;
		}else{			
			facialItem.mySprite.MeshCare.Visible = true;
			previewItem(facials[facialIndex], facialItem, 0, textureUtility);
		}
		
		if(earingIndex == -1){
			earingItem.mySprite.MeshCare.Visible = false;
		}else{			
			earingItem.mySprite.MeshCare.Visible = true;
			previewItem(earings[earingIndex], earingItem, -1, textureUtility);
		}
		if(necklaceIndex == -1){
			necklaceItem.mySprite.MeshCare.Visible = false;
		}else{			
			necklaceItem.mySprite.MeshCare.Visible = true;
			previewItem(necklaces[necklaceIndex], necklaceItem, -1, textureUtility);
		}
		if(sunglassesIndex == -1){
			sunglassesItem.mySprite.MeshCare.Visible = false;
		}else{			
			sunglassesItem.mySprite.MeshCare.Visible = true;
			previewItem(sunglasses[sunglassesIndex], sunglassesItem, -1, textureUtility);
		}


		if(tattoIndex == -1){
			tattoItem.mySprite.MeshCare.Visible = false;
		}else{			
			tattoItem.mySprite.MeshCare.Visible = true;
			previewItem(tattoes[tattoIndex], tattoItem, 0, textureUtility);
		}

		if(tiaraIndex == -1){
			tiaraItem.mySprite.MeshCare.Visible = false;
		}else{			
			tiaraItem.mySprite.MeshCare.Visible = true;
			previewItem(tiaras[tiaraIndex], tiaraItem, -1, textureUtility);
		}
		
		// Skin colours all come from the first skin source item, picked by skinColorIndex.
		skinMesh.SolidColor = skinColors[0].colors[skinColorIndex].color;
		
		
	}

	/// <summary>
	/// With colorIndex -1 the sprite is copied as is. Otherwise a 3x3 colour matrix is built from
	/// the colour's H (degrees), S and V and passed with the copy. For example, S 0 zeroes VSU and
	/// VSW, so every row becomes V times (0.299, 0.587, 0.114), which is grey scaled by V. With H
	/// 0, S 1 and V 1 the matrix is nearly the identity.
	/// </summary>
	void previewItem(SourceItem s, DestinationItem d, int colorIndex, TextureUtility textureUtility){
		if(colorIndex == -1){
			
			d.myTransform.localPosition = s.myTransform.localPosition;
			textureUtility.Copy(s.mySprite, d.mySprite);
		}else{
			
			float H = s.colors[colorIndex].H;
			float S = s.colors[colorIndex].S;
			float V = s.colors[colorIndex].V;
			
			Matrix3x3 colorMatrix = new Matrix3x3();
			float VSU = V*S*Mathf.Cos( H*Mathf.PI/180 );
			float VSW = V*S*Mathf.Sin( H*Mathf.PI/180 );
			
			colorMatrix.m00 = ( 0.299f * V + 0.701f * VSU + 0.168f * VSW );
			colorMatrix.m01 = ( 0.587f * V - 0.587f * VSU + 0.330f * VSW );
			colorMatrix.m02 = ( 0.114f * V - 0.114f * VSU - 0.497f * VSW );
			colorMatrix.m10 = ( 0.299f * V - 0.299f * VSU - 0.328f * VSW );
			colorMatrix.m11 = ( 0.587f * V + 0.413f * VSU + 0.035f * VSW );
			colorMatrix.m12 = ( 0.114f * V - 0.114f * VSU + 0.292f * VSW );
			colorMatrix.m20 = ( 0.299f * V - 0.300f * VSU + 1.250f * VSW );
			colorMatrix.m21 = ( 0.587f * V - 0.588f * VSU - 1.050f * VSW );
			colorMatrix.m22 = ( 0.114f * V + 0.886f * VSU - 0.203f * VSW );
			
			d.myTransform.localPosition = s.myTransform.localPosition;
			
			textureUtility.Copy(s.mySprite, d.mySprite, s.colors[colorIndex].color, s.colors[colorIndex].H, s.colors[colorIndex].S, s.colors[colorIndex].V, colorMatrix);
		}
	}

	void Start () {	
		
	}

	/// <summary>
	/// The argument is a price level; the displayed price is looked up in priceLevels, and a level
	/// of 0 or less unlocks the slot.
	/// </summary>
	public void SetPrice(int price){

		this.price = GeneralSettings.Instance.priceLevels[price];

		if(price <= 0){
			DisplayLock(false);

		}else{
			shadowPriceText.text = priceText.text = this.price+"";
			DisplayLock(true);
		}
	}

	public bool Locked{
		get{
			return locked;
		}
	}

	public void DisplayLock(bool locked){
		this.locked = locked;
		lockOverlayGameObject.SetActive(locked);

	}

	/// <summary>
	/// Each time the slot is enabled, the overlay is set again from locked at the end of that
	/// frame.
	/// </summary>
	void OnEnable() {
		StartCoroutine(SetLockEnableInNextFrame());
	}

	IEnumerator SetLockEnableInNextFrame(){
		yield return new WaitForEndOfFrame();
		lockOverlayGameObject.SetActive(locked);
	}

	/// <summary>
	/// Copies all thirteen parts, takes the skin colour from the first skin source item, then
	/// forces fixed tints: black for eyebrows, eyelashes, tattoo and facial, and white for the
	/// necklace. These override the white that CopySprite sets.
	/// </summary>
	public void SetApperance(){
	

		CopySprite(FacePart.Dress,dressIndex,dressItem );
		CopySprite(FacePart.Hairs,hairIndex,hairItem );
		CopySprite(FacePart.Eyes,eyeIndex,eyeItem );
		CopySprite(FacePart.Eyebrows,eyebrowIndex,eyebrowsItem );
		CopySprite(FacePart.Eyelashes,eyelashesIndex,eyelashesItem );
		CopySprite(FacePart.EyeShadow,eyeShadowIndex,eyeShadowItem );
		CopySprite(FacePart.Lipsticks,lipstickIndex,lipstickItem );
		CopySprite(FacePart.Facials,facialIndex,facialItem );
		CopySprite(FacePart.Earing,earingIndex,earingItem );
		CopySprite(FacePart.Necklace,necklaceIndex,necklaceItem );
		CopySprite(FacePart.Sunglasses,sunglassesIndex,sunglassesItem );
		CopySprite(FacePart.Tatto,tattoIndex,tattoItem );
		CopySprite(FacePart.Tiara,tiaraIndex,tiaraItem );

		SourceItem s = GameController.Instance.GetSourceItems((int) FacePart.SkinColor)[0];

		skinMesh.SolidColor = s.colors[skinColorIndex].color;
		eyebrowsItem.mySprite.MeshCare.SolidColor = Color.black;
		eyelashesItem.mySprite.MeshCare.SolidColor = Color.black;
		tattoItem.mySprite.MeshCare.SolidColor = Color.black;
		facialItem.mySprite.MeshCare.SolidColor = Color.black;
		necklaceItem.mySprite.MeshCare.SolidColor = Color.white;
	}

	/// <summary>
	/// Index -1 hides the part. Otherwise it copies the source's position, shared material, UVs and
	/// scale and resets the tint to white. Both meshes are cast to QuadMesh.
	/// </summary>
	void CopySprite(FacePart f , int index, DestinationItem d){
		if(index == -1){
			d.mySprite.MeshCare.Visible = false;
			return;
		}
		d.mySprite.MeshCare.Visible = true;

		SourceItem s = GameController.Instance.GetSourceItems((int) f)[index];
		
		d.myTransform.localPosition = s.myTransform.localPosition;
		
		QuadMesh q = ((QuadMesh)d.mySprite.MeshCare);
		q.GetMeshRenderer().sharedMaterial = s.renderer.sharedMaterial;
		q.SolidColor = Color.white;
		QuadMesh qs = ((QuadMesh)s.mySprite.MeshCare);
		q.UVCoord = qs.UVCoord;
		q.MeshScale = qs.MeshScale;

	}
}
