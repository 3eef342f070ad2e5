/*
 * Runs the menu layer of a character make-up editor. Start wires panel, button, slider, menu,
 * touch, native-alert and social-share events, then moves selections through three levels (parts,
 * models, colors) held in partIndex, modelIndex, sourceItems and destItem. Selections are passed
 * to GameController, purchases go through the confirm menu and the coin balance, and a random coin
 * reward can follow a countdown of changes. Screenshots are written under the persistent data path
 * and shared to the gallery, Facebook, Twitter or email while touch is locked behind a progress
 * dialog. Update maps the Escape key onto whichever menu or panel is open.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class UIManager : MonoBehaviour 
{
    /// <summary>
    /// Assigned in Awake, so Instance returns null to any caller that runs before this object has
    /// awoken, and it points to the most recently awoken manager.
    /// </summary>
    private static UIManager _instance;

    /// <summary>
    /// The three panels form the part, model and color levels; ActivatePanel shows one level and
    /// hides the other two.
    /// </summary>
    public Panel partsPanel;
    public Panel modelsPanel;
    public Panel colorsPanel;
    public SlideBar slider;

    /// <summary>
    /// Enabled at the start of Start and disabled only after the end-of-frame wait and panel
    /// placement, so the layout work is hidden behind it.
    /// </summary>
    public Renderer blackScreenRenderer;
    public GameObject refreshingGameObject;

    public GameObject bottomPanelsGameObject;
    public GameObject allTopGameObject;
    public GameObject topPanelGameObject;
    public GameObject topPanelStoreGameObject;
    public GameObject adsPlaceGameObject;
    public Transform leftPanelTransform;
    public Transform rightPanelTransform;
    public Transform bottomPanelTransform;

    /// <summary>
    /// Disabled by _LockEverything during shares; Update ignores Escape while it is disabled, and
    /// its detouch events clear somethingTouched.
    /// </summary>
    public TouchAgent touchAgent;
    public TouchAgent secondCameraTouchAgent;
    public CameraInfo mainCameraInfo;

    public ColorButton backButton;
    public ColorButton screenshotButton;
    public ColorButton buyCoinsButton;
    public ColorButton freeCoinsButton;
    public ColorButton defaultButton;
    public ColorButton randomButton;
    public NotificationIndicator notification;
    public QuadMesh[] backgroundMeshes;

    public MessageBoard messageBoard;
    public CharacterSelectMenu characterSelectMenu;
    public ConfirmPurchaseMenu confirmPurchase;
    public BuyCoinsMenu buyCoinsMenu;
    public FreeCoinsMenu freeCoinsMenu;
    public RateUsMenu rateUsMenu;
    public MenuBase saveShareMenu;

    public LayerMask gameplayLayer;
    public LayerMask menuLayer;

    public SelectionSign selection;

    public GameObject frameGameObject;
    public Renderer backFrameRenderer;
    public QuadMesh[] adsPlaces;

    public ColorPallete colorPallete;

    /// <summary>
    /// Exposed through SomethingTouched for other scripts to set; touchAgent_OnTouchEvent clears it
    /// when a finger is lifted.
    /// </summary>
    private bool somethingTouched = false;
    private bool giveAwayDailyReward = false;

    /// <summary>
    /// partIndex is the tag of the chosen parts button and is cast to FacePart; modelIndex is the
    /// current model and can be -1 when no model is selected.
    /// </summary>
    private int partIndex, modelIndex;
    /// <summary>
    /// Counts down the element changes left before a coin reward is allowed; ElementChanged
    /// decrements it and refills it from GeneralSettings.
    /// </summary>
    private int rewardRemainingChanges;

    /// <summary>
    /// Reloaded from GameController each time a part is chosen. The model, color and slider
    /// handlers index into them, so they rely on a part having been selected first.
    /// </summary>
    private SourceItem[] sourceItems;
    private DestinationItem destItem;
    /// <summary>
    /// Captured once in Start and used as the base in TakeUIUpByPixels, so repeated calls set an
    /// absolute offset instead of adding up.
    /// </summary>
    private Vector3 destBodyDefaultPos;
    /// <summary>
    /// ActivatePanel moves currentPanel into lastPanel only when the panel changes, so lastPanel
    /// always holds the level that was shown before the current one.
    /// </summary>
    private Panels lastPanel, currentPanel;
    
    /// <summary>
    /// These timestamps are in Time.time seconds and throttle rate requests, interstitial ads and
    /// rewards. Because they start at 0, the first of each also waits until that many seconds after
    /// startup.
    /// </summary>
    private float lastRateRequestTime = 0f;
    private float lastAdShowTime = 0f;

	/// <summary>
	/// Set to the ItemsInfo file name inside saveScreenshotToSDCard; the lambda in
	/// SaveScreenshotToDisk uses a parameter of the same name that receives the full path instead.
	/// </summary>
	private string screenshotPath;

    private float lastRewardTime = 0f;

    /// <summary>
    /// Records which native alert is open, so alertButtonClickedEvent can tell the quit question
    /// from the reset question; it goes back to none after any click.
    /// </summary>
    private messageType _curMessage = messageType.none;

    public static UIManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Hides the popup menus before any Start runs, so they open closed whatever state they were
    /// saved with in the scene.
    /// </summary>
    void Awake () 
    {
        _instance = this;
        
        characterSelectMenu.myGameObject.SetActive(false);
        confirmPurchase.myGameObject.SetActive(false);
        buyCoinsMenu.myGameObject.SetActive(false);
        freeCoinsMenu.myGameObject.SetActive(false);
        saveShareMenu.myGameObject.SetActive(false);
    }

    public bool SomethingTouched
    {
        get { return somethingTouched; }
        set { somethingTouched = value; }
    }

    /// <summary>
    /// Runs as a coroutine. Event wiring and ad-place scaling happen in the first frame; after
    /// WaitForEndOfFrame the pallete is detached, the side panels are pinned to the camera edges,
    /// the black screen is removed and the character select menu opens. The touch handler is
    /// attached last.
    /// </summary>
    private IEnumerator Start () 
    {
        EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;

        TwitterCombo.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");

        TwitterManager.loginSucceededEvent += twitterLoginSucceeded;
        TwitterManager.loginFailedEvent += twitterLoginFailed;

        TwitterManager.requestDidFinishEvent += TwitterManager_requestDidFinishEvent;
        TwitterManager.requestDidFailEvent += TwitterManager_requestDidFailEvent;

        FacebookManager.loginFailedEvent += FBFailed;
        FacebookManager.dialogFailedEvent += FBFailed;
        FacebookManager.reauthorizationFailedEvent += FBFailed;
        FacebookManager.shareDialogFailedEvent += FBFailed;
        
        // On the Play portal, coin buying is replaced by free coins (ShowBuyCoinsMenu routes there
        // as well), so the buy button is switched off.
        if (PortalManager.MyPortal == PortalNames.Play)
        {
            buyCoinsButton.Deactivate();
        }
        frameGameObject.SetActive(false);
        backFrameRenderer.enabled = false;
        blackScreenRenderer.enabled = true;
        AspectRatioHolder.Instance.secondCamera.enabled = false;
        partsPanel.OnSelected += partPanel_OnSelected;
        modelsPanel.OnSelected += modelsPanel_OnSelected;
        colorsPanel.OnSelected += colorsPanel_OnSelected;
        confirmPurchase.OnClosed += confirmPurchase_OnClosed;
        modelsPanel.OnBack += modelsPanel_OnBack;
        colorsPanel.OnBack += colorsPanel_OnBack;
        SetBottomPanelsEnabled(true);

        screenshotButton.OnPressed += screenshotButton_OnPressed;
        backButton.OnPressed += backButton_OnPressed;
        buyCoinsButton.OnPressed += buyCoins_OnPressed;
        freeCoinsButton.OnPressed += freeCoins_OnPressed;
        defaultButton.OnPressed += defaultButton_OnPressed;
        randomButton.OnPressed += randomButton_OnPressed;

        slider.OnReleased += slider_OnReleased;
        // Stretches each ad place to the camera's half width on x and keeps its y scale.
        for (int i = 0; i < adsPlaces.Length; i++)
        {
            adsPlaces[i].MeshScale = new Vector2(mainCameraInfo.HalfWidth, adsPlaces[i].MeshScale.y);
        }
        yield return new WaitForEndOfFrame();
        colorPallete.BeIndependent();

        
        // The integer overload of Random.Range excludes its upper bound, so the first countdown is
        // 5 to 9 changes.
        rewardRemainingChanges = UnityEngine.Random.Range(5, 10);

        // Pins the left and right panels to the camera's horizontal bounds so they sit at the
        // screen edges at any aspect ratio.
        leftPanelTransform.localPosition = new Vector3(mainCameraInfo.Bounds.xMin, leftPanelTransform.localPosition.y,
                                                       leftPanelTransform.localPosition.z);
        rightPanelTransform.localPosition = new Vector3(mainCameraInfo.Bounds.xMax, rightPanelTransform.localPosition.y,
                                                        rightPanelTransform.localPosition.z);
        for (int i = 0; i < backgroundMeshes.Length; i++)
        {
            backgroundMeshes[i].MeshScale = new Vector2(mainCameraInfo.HalfWidth, backgroundMeshes[i].MeshScale.y);
        }
        partsPanel.Init();

        buyCoinsMenu.OnClosed += buyCoinsMenu_OnClosed;
        freeCoinsMenu.OnClosed += buyCoinsMenu_OnClosed;

        saveShareMenu.OnClosed += saveShareMenu_OnClosed;
        slider.OnValueChange += slider_OnValueChange;

        slider.Deactivate();
        currentPanel = lastPanel = Panels.Parts;
        // Read after the frame wait and before any TakeUIUpByPixels call, so it holds the
        // unshifted position.
        destBodyDefaultPos = GameController.Instance.destBodyTransform.localPosition;
        blackScreenRenderer.enabled = false;
        AspectRatioHolder.Instance.secondCamera.enabled = true;

        // The bottom panels were enabled earlier in setup and are hidden again here, so the scene
        // opens on character select with only the store top bar showing.
        SetBottomPanelsEnabled(false);
        topPanelGameObject.SetActive(false);
        topPanelStoreGameObject.SetActive(true);
        RefreshNotifications();


        characterSelectMenu.Activate();

        touchAgent.OnTouchEvent += touchAgent_OnTouchEvent;
    }

    /// <summary>
    /// Releases the input lock and closes the share menu, so a failed login does not leave the
    /// progress dialog on screen.
    /// </summary>
    private void twitterLoginFailed(string obj)
    {
        messageBoard.ShowMessage("Login to twitter failed!", string.Empty);

        _UnlockEverything();
        saveShareMenu.Close();
    }

    /// <summary>
    /// The login is started by ShareScreenshotInTwitter when the user is not logged in; the post
    /// goes ahead only if the share menu is still open.
    /// </summary>
    private void twitterLoginSucceeded(string obj)
    {
        if (saveShareMenu.IsActive)
        {
            _ShareOnTwitter();
        }
    }

    /// <summary>
    /// Only detouch matters here; other touch events are ignored.
    /// </summary>
    private void touchAgent_OnTouchEvent(ref TouchAgent.FingerTracker f, TouchAgent.TouchEvent e)
    {
        if (e == TouchAgent.TouchEvent.Detouched)
        {
            somethingTouched = false;
        }
    }

    /// <summary>
    /// Applies a random look and returns to the parts level, because an open models or colors panel
    /// could show a selection that no longer matches.
    /// </summary>
    private void randomButton_OnPressed(ColorButton button)
    {
        GameController.Instance.RandomAppearance();
        ActivatePanel(Panels.Parts);
    }

    /// <summary>
    /// The answer arrives later in alertButtonClickedEvent through _curMessage; only the button
    /// labelled "YES" triggers the reset.
    /// </summary>
    private void defaultButton_OnPressed(ColorButton button)
    {
        _curMessage = messageType.reset;
        EtceteraAndroid.showAlert("Reset", "Are you sure you want to reset your character?", "NO", "YES");
    }
  
    /// <summary>
    /// Reverses ActivateSaveShareMenu and PrepareScreenshotMode: it restores sparkles, body
    /// position, the top and ad areas and the pallete, and hides the frame.
    /// </summary>
    private void saveShareMenu_OnClosed(MenuBase menu)
    {
        GameController.Instance.SetAllSparkleGeneratorsActivity(true);
        GameController.Instance.SetDestinationBodyToDefaultPosition();
       
        ActivatePanel(Panels.Parts);
        adsPlaceGameObject.SetActive(true);
        allTopGameObject.SetActive(true);
        RefreshNotifications();
        Debug.Log("Color pallete activate");
        colorPallete.Activate();
        frameGameObject.SetActive(false);
        backFrameRenderer.enabled = false;

        // Repeats the Play-portal rule from Start, here limited to Android, because the screens
        // shown again may include the buy button.
        if (Application.platform == RuntimePlatform.Android && PortalManager.MyPortal == PortalNames.Play)
        {
            buyCoinsButton.Deactivate();
        }
    }

    public void SetTouchEnable(bool enabled)
    {
        touchAgent.enabled = enabled;
        secondCameraTouchAgent.enabled = enabled;
    }
     
    /// <summary>
    /// Sets an absolute offset from the defaults. For example, 100 puts the bottom panel at y=100
    /// and the body at destBodyDefaultPos.y+100, and 0 puts both back.
    /// </summary>
    public void TakeUIUpByPixels(int pixels)
    {
        bottomPanelTransform.localPosition = new Vector3(bottomPanelTransform.localPosition.x, pixels, bottomPanelTransform.localPosition.z);
        GameController.Instance.destBodyTransform.localPosition = new Vector3(destBodyDefaultPos.x, destBodyDefaultPos.y + pixels,
                                                                              destBodyDefaultPos.z);
    }

    /// <summary>
    /// Only asks the message board to present the amount; this method does not change the coin
    /// balance itself.
    /// </summary>
    public void Reward(int coins)
    {
        messageBoard.Activate(coins);
    }

    /// <summary>
    /// Builds the model and color panels up to their maximum sizes and hides them until a part is
    /// chosen.
    /// </summary>
    public void CreateButtons(int maxItems, int maxColors)
    {
        partsPanel.SetButtons();
        modelsPanel.CreateButtons(maxItems);
        colorsPanel.CreateButtons(maxColors);
        modelsPanel.Deactivate();
        colorsPanel.Deactivate();
    }

    /// <summary>
    /// Adds the daily coins from CoinsSettings, then returns to character select.
    /// </summary>
    private void dailyRewardMenu_OnClosed(MenuBase menu)
    {
        CoinsMenu.Instance.Add(CoinsSettings.Instance.dailyCoins);
        characterSelectMenu.Activate();
    }
    
    private void buyCoinsMenu_OnClosed(MenuBase menu)
    {
    }

    /// <summary>
    /// The badge shows how many free-coin offers remain; an open free-coins menu is re-examined so
    /// it matches the badge.
    /// </summary>
    public void RefreshNotifications()
    {
        notification.SetNumber(ItemsInfo.Instance.HowManyFreeCoinsRemained());
        if (freeCoinsMenu.IsActive)
        {
            freeCoinsMenu.Examine();
        }
    }

    private void buyCoins_OnPressed(ColorButton button)
    {
        ShowBuyCoinsMenu();
    }

    private void freeCoins_OnPressed(ColorButton button)
    {
        freeCoinsMenu.Activate();
    }

    /// <summary>
    /// Leaves the editor for character select. A rate request and an interstitial ad may follow,
    /// each limited by its own interval from GeneralSettings.
    /// </summary>
    private void backButton_OnPressed(ColorButton button)
    {
        SetBottomPanelsEnabled(false);
        topPanelGameObject.SetActive(false);
        topPanelStoreGameObject.SetActive(true);
        GameController.Instance.DeactivateBody();
        slider.Deactivate();
        characterSelectMenu.Activate();
        GameController.Instance.SetAllSparkleGeneratorsActivity(false);
        
        if (!ItemsInfo.Instance.IsRated)
        {
            if (Time.time - lastRateRequestTime >= GeneralSettings.Instance.RateRequestTime)
            {
                lastRateRequestTime = Time.time;
                rateUsMenu.Activate();
            }
        }

        // An interstitial is shown only if one is ready, but a new one is requested each time the
        // interval has passed. lastAdShowTime moves only when an ad is shown, so a later back
        // press can show the ad that was loaded.
        if (Time.time - lastAdShowTime >= GeneralSettings.Instance.AdShowTime)
        {
            if (AdManager.Instance.IsInterstitalReady())
            {
                lastAdShowTime = Time.time;
                AdManager.Instance.DisplayInterstital();
            }
            AdManager.Instance.RequestInterstital();
        }
    }

    /// <summary>
    /// Treats an ad the user chose to watch as a shown interstitial, which restarts the
    /// interstitial interval.
    /// </summary>
    public void AdWatchedVolunteerly()
    {
        lastAdShowTime = Time.time;
    }

    /// <summary>
    /// Reads the whole screen into an RGB24 texture, encodes it as PNG, writes it under
    /// persistentDataPath with the name from ItemsInfo and passes the full path to
    /// completionHandler.
    /// </summary>
    private IEnumerator saveScreenshotToSDCard(Action<string> completionHandler)
    {
        // we should only read the screen buffer after rendering is complete
        yield return new WaitForEndOfFrame();
        Debug.Log("actually screenshot");

        // create the texture
        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        // ReadPixels copies from the current render target, which is why it has to run after the
        // end-of-frame wait.
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);

        // convert to PNG
        var bytes = tex.EncodeToPNG();

        // The PNG bytes are already encoded, so the texture is no longer needed and is destroyed
        // to free its memory.
        UnityEngine.Object.Destroy( tex );

        // write to a filepath
        screenshotPath = ItemsInfo.Instance.GetImageFileName();

        // Path.Combine inserts the platform's directory separator between the data folder and the
        // file name.
        string path = Path.Combine(Application.persistentDataPath, screenshotPath);
        File.WriteAllBytes(path, bytes);

        completionHandler(path);
    }

    /// <summary>
    /// Editor context-menu entry that runs the Twitter success handler with a non-null argument, so
    /// the success branch runs.
    /// </summary>
    [ContextMenu("Twitter successfull")]
    private void twitsucc()
    {
        TwitterManager_requestDidFinishEvent("a");
    }

    /// <summary>
    /// Any non-null result counts as success. The share-picture free coin is granted only while
    /// ItemsInfo reports it available, otherwise a thanks message is shown. Either way the lock is
    /// released and the share menu closes.
    /// </summary>
    private void TwitterManager_requestDidFinishEvent(object obj)
    {
        if (obj != null)
        {
            
            if (ItemsInfo.Instance.FreeCoinIsAvailable(FreeCoinType.SharePicture))
            {
                ItemsInfo.Instance.FreeCoinsUsed(FreeCoinType.SharePicture);
                messageBoard.ActivateForShare(CoinsSettings.Instance.twitterShareCoins);
            }
            else
            {
                messageBoard.ShowMessage("Thanks for sharing", "You already got the coins");
            }
        }

        _UnlockEverything();
        saveShareMenu.Close();
    }

    [ContextMenu("Twitter Failed")]
    private void twitfail()
    {
        TwitterManager_requestDidFailEvent("a");
    }

    /// <summary>
    /// A null result skips the message, but the lock is still released and the menu closed.
    /// </summary>
    private void TwitterManager_requestDidFailEvent(object obj)
    {
        if (obj != null)
        {
            messageBoard.ShowMessage("Twitter Share failed!", string.Empty);
        }
        _UnlockEverything();
        saveShareMenu.Close();
    }

    /// <summary>
    /// Passing a null error takes the success branch of completionHandlerFacebook; fbfailed passes
    /// a non-null error to take the failure branch.
    /// </summary>
    [ContextMenu("Facebook Share Successful")]
    private void fbsucc()
    {
        completionHandlerFacebook(null, null);
    }

    [ContextMenu("Facebook Share Failed")]
    private void fbfailed()
    {
        completionHandlerFacebook("asd", null);
    }

    /// <summary>
    /// A non-null error string means failure; result is ignored. Like the Twitter handlers, it ends
    /// by unlocking and closing the share menu.
    /// </summary>
    private void completionHandlerFacebook(string error, object result)
    {
        if (error != null)
        {
            messageBoard.ShowMessage("Share failed!", string.Empty);
            Debug.LogError(error);
        }
        else 
        {
            if (ItemsInfo.Instance.FreeCoinIsAvailable(FreeCoinType.SharePicture))
            {
                ItemsInfo.Instance.FreeCoinsUsed(FreeCoinType.SharePicture);
                messageBoard.ActivateForShare(CoinsSettings.Instance.facebookShareCoins);
            }
            else
            {
                messageBoard.ShowMessage("Thanks for sharing", "You already got the coins");
            }
        }
        _UnlockEverything();
        saveShareMenu.Close();
    }

    /// <summary>
    /// Subscribed in Start to the Facebook login, dialog, reauthorization and share-dialog failure
    /// events.
    /// </summary>
    private void FBFailed(P31Error obj)
    {
        messageBoard.ShowMessage("Share failed!", string.Empty);
        _UnlockEverything();
        saveShareMenu.Close();
    }


    /// <summary>
    /// Switches the three panels, the ad place and the pallete together, because they make up the
    /// bottom editing area.
    /// </summary>
    private void SetBottomPanelsEnabled(bool enabled)
    {
        partsPanel.myGameObject.SetActive(enabled);
        modelsPanel.myGameObject.SetActive(enabled);
        colorsPanel.myGameObject.SetActive(enabled);
        adsPlaceGameObject.SetActive(enabled);
        colorPallete.myGameObject.SetActive(enabled);
    }

    /// <summary>
    /// Hides all editing UI and the banner so the capture shows only the character and the frame;
    /// BackToSaveShareMenu undoes it.
    /// </summary>
    public void PrepareScreenshotMode()
    {
        SetBottomPanelsEnabled(false);
        allTopGameObject.SetActive(false);
        saveShareMenu.Deactivate();
        GameController.Instance.SetDestinationBodyToDefaultPosition();
        backFrameRenderer.enabled = true;
        frameGameObject.SetActive(true);
        BannerAdManager.Instance.DisableAd();
    }

    /// <summary>
    /// Returns from capture mode to the share menu, with the body at the screenshot position and
    /// the banner back on.
    /// </summary>
    public void BackToSaveShareMenu()
    {
        saveShareMenu.Activate();
        GameController.Instance.SetDestinationBodyToScreenshotPosition();
        backFrameRenderer.enabled = true;
        frameGameObject.SetActive(true);
        BannerAdManager.Instance.EnableAd();
    }

    private void screenshotButton_OnPressed(ColorButton button)
    {
        SFXManager.Instance.Screenshot();
        ActivateSaveShareMenu();
        slider.Deactivate();

        Debug.Log("Screenshot");
    }

    /// <summary>
    /// Enters the share screen: stops sparkles, moves the body to the screenshot position, hides
    /// the editing UI and shows the frame.
    /// </summary>
    private void ActivateSaveShareMenu()
    {
        GameController.Instance.SetAllSparkleGeneratorsActivity(false);
        GameController.Instance.SetDestinationBodyToScreenshotPosition();
        allTopGameObject.SetActive(false);
        SetBottomPanelsEnabled(false);
        frameGameObject.SetActive(true);
        backFrameRenderer.enabled = true;
        saveShareMenu.Activate();
    }

	/// <summary>
	/// Makes two captures. CaptureScreenshot writes FacebookComboUI.screenshotFilename, which the
	/// Facebook and Twitter share methods later look for under persistentDataPath. The coroutine
	/// writes a second PNG named by ItemsInfo, which goes to the gallery. PrepareScreenshotMode
	/// runs first so the UI is hidden in the captured frame.
	/// </summary>
	public void SaveScreenshotToDisk()
	{
        PrepareScreenshotMode();
		Application.CaptureScreenshot( FacebookComboUI.screenshotFilename );
		StartCoroutine( saveScreenshotToSDCard( ( screenshotPath ) => {
		    
		    // Runs after the coroutine has written the file, then restores the share menu through
		    // BackToSaveShareMenu.
		    EtceteraAndroid.saveImageToGallery( screenshotPath, "MakeUp Screenshot" );
            BackToSaveShareMenu();
		} ) );
	}	

	/// <summary>
	/// The post is the share text, a newline, then the app link.
	/// </summary>
	private string _GetSharePost()
	{
		return GeneralSettings.Instance.sharePostText + Environment.NewLine + GeneralSettings.Instance.GetAppLink();
	}

	/// <summary>
	/// Disables the main touch agent, which also stops Update's Escape handling, and shows a
	/// progress dialog. The share completion and failure handlers release both through
	/// _UnlockEverything.
	/// </summary>
	private void _LockEverything()
	{
		touchAgent.enabled = false;
		EtceteraAndroid.showProgressDialog( string.Empty, string.Empty );
	}

	private void _UnlockEverything()
	{
		touchAgent.enabled = true;
		EtceteraAndroid.hideProgressDialog();
	}

    /// <summary>
    /// Locks input first. If the screenshot file is missing it unlocks and returns; otherwise the
    /// file bytes are posted, and completionHandlerFacebook unlocks later.
    /// </summary>
    public void ShareScreenshotInFacebook()
	{
		_LockEverything();
		string path = Application.persistentDataPath + "/" + FacebookComboUI.screenshotFilename;
		if( !File.Exists( path ) )
		{
			Debug.LogError( "there is no screenshot avaialable at path: " + path );
			_UnlockEverything();
			return;
		}

		byte[] imageBytes = File.ReadAllBytes( path );
		Facebook.instance.postImage( imageBytes, _GetSharePost(), completionHandlerFacebook );
		Debug.Log("shared in facebook");
	}

	/// <summary>
	/// If the user is not logged in, a login dialog opens and twitterLoginSucceeded continues the
	/// share. The log line runs in both cases.
	/// </summary>
	public void ShareScreenshotInTwitter()
	{
		bool isLoggedIn = TwitterCombo.isLoggedIn();
        if (isLoggedIn)
        {
            _ShareOnTwitter();
        }
        else
        {
            TwitterCombo.showLoginDialog();
        }
		Debug.Log("shared in twitter");
	}

	/// <summary>
	/// Attaches the last image named by ItemsInfo (the gallery PNG), not the share file. The lock
	/// is released right after the composer call returns.
	/// </summary>
	public void ShareScreenshotByEmail()
	{
		_LockEverything();
		string path = Application.persistentDataPath + "/" + ItemsInfo.Instance.GetLastImageFileName();
		EtceteraAndroid.showEmailComposer( "yourfriend@mail.example", "Check out this amazing Selena Make Up App", "Hey, <br/> click <a href='http://somelink.example'>here</a> for a present", true, path );
		_UnlockEverything();
	}

    /// <summary>
    /// Stays locked until the Twitter request finish or fail event calls _UnlockEverything.
    /// </summary>
    private void _ShareOnTwitter()
    {
        _LockEverything();
        string path = Application.persistentDataPath + "/" + FacebookComboUI.screenshotFilename;
        TwitterCombo.postStatusUpdate( _GetSharePost(), path );
    }


    #region confirm purchase
    
    /// <summary>
    /// Acts only when the menu closed with Bought. If coins cover the price, the price is deducted;
    /// otherwise the buy-coins menu opens and nothing is charged (price 200 with 150 coins charges
    /// nothing). CharacterIndex other than -1 means a character, ColorIndex -1 means a model, and
    /// anything else means a color.
    /// </summary>
    private void confirmPurchase_OnClosed(MenuBase menu)
    {
        if (confirmPurchase.Bought)
        {
            if (CoinsMenu.Instance.Coins >= confirmPurchase.Price)
            {
                CoinsMenu.Instance.Add(-confirmPurchase.Price);
                if (confirmPurchase.CharacterIndex != -1)
                {
                    characterSelectMenu.CharacterBought(confirmPurchase.CharacterIndex);
                }
                else if (confirmPurchase.ColorIndex == -1)
                {
                    // Records the model ID, applies color 0 of the bought model and reopens the
                    // models panel so the new state shows.
                    ItemsInfo.Instance.ItemPurchased(GetItemID(confirmPurchase.PartIndex, confirmPurchase.ModelIndex));
                    GameController.Instance.ItemSelected((FacePart)confirmPurchase.PartIndex, confirmPurchase.ModelIndex, 0, true);
                    ActivatePanel(Panels.Models);
                }
                else
                {
                    // Records the model-plus-color ID, applies that color and rebuilds the colors
                    // panel so the lock icon disappears.
                    ItemsInfo.Instance.ItemPurchased(GetItemID(confirmPurchase.PartIndex, confirmPurchase.ModelIndex, confirmPurchase.ColorIndex));
                    GameController.Instance.ItemSelected((FacePart)confirmPurchase.PartIndex, confirmPurchase.ModelIndex, confirmPurchase.ColorIndex, true);
                    BringColorsMenu(modelIndex);
                }
            }
            else
            {
                ShowBuyCoinsMenu();
            }
        }
    }
    #endregion

    /// <summary>
    /// Commits the alpha through GameController only when the slider is released; while dragging,
    /// slider_OnValueChange changes only the visuals.
    /// </summary>
    private void slider_OnReleased(float newValue)
    {
        GameController.Instance.ItemAlphaChanged(partIndex);
    }

    /// <summary>
    /// Live preview: sets the sparkle alpha of the currently selected source model and the alpha of
    /// the destination item.
    /// </summary>
    private void slider_OnValueChange(float newValue)
    {
        sourceItems[GameController.Instance.GetSelectedModelIndex(partIndex)].SetSparklesAlpha(newValue);
        destItem.SetAlpha(newValue);
    }

    /// <summary>
    /// Records the panel history, then shows one level and hides the others.
    /// </summary>
    private void ActivatePanel(Panels panel)
    {
        if (panel != currentPanel)
        {
            lastPanel = currentPanel;
            currentPanel = panel;
        }

        switch (panel)
        {
            case Panels.Parts:
                colorsPanel.Deactivate();
                modelsPanel.Deactivate();
                modelsPanel.CloseCollorPallete();
                slider.Deactivate();
                colorPallete.Close();
                partsPanel.Activate(false);
                selection.Deactivate();
                partsPanel.SetContentPlace(partIndex);
                break;
            case Panels.Models:
                colorsPanel.Deactivate();
                partsPanel.Deactivate();
                RefreshModelsPanel();
                modelsPanel.Activate(destItem.canRemove);
                // This local shadows the field; it holds GameController's selected model, which is
                // -1 when none. The color strip opens only when that model has more than one
                // color.
                int modelIndex = GameController.Instance.GetSelectedModelIndex(partIndex);
                modelsPanel.SetSelected(modelIndex);
                modelsPanel.SetContentPlace(modelIndex);
                if (modelIndex != -1 && sourceItems[modelIndex].colors.Length > 1)
                {
                    modelsPanel.OpenColorPallete();
                }
                else
                {
                    modelsPanel.CloseCollorPallete();
                }
                CheckForAlphaSlider();
                break;
            case Panels.Colors:
                partsPanel.Deactivate();
                modelsPanel.Deactivate();
                modelsPanel.CloseCollorPallete();
                CheckForAlphaSlider();
                colorsPanel.Activate(destItem.canRemove);
                // The colors panel highlights and scrolls to the color GameController has selected
                // for the part.
                int colorIndex = GameController.Instance.GetSelectedColorIndex(partIndex);
                colorsPanel.SetSelected(colorIndex);
                colorsPanel.SetContentPlace(colorIndex);
                break;
        }
    }

    /// <summary>
    /// The slider is shown only when a model and a color are selected and the destination item
    /// allows alpha. It starts at the sprite's current alpha and is tinted with the selected
    /// color's display color.
    /// </summary>
    private void CheckForAlphaSlider()
    {
        int modelIndex = GameController.Instance.GetSelectedModelIndex(partIndex);
        int colorIndex = GameController.Instance.GetSelectedColorIndex(partIndex);
        if (modelIndex != -1 && colorIndex != -1 && destItem.hasAlphaSlider)
        {
            SourceItem currentItem = sourceItems[modelIndex];
            slider.Activate(partIndex, destItem.mySprite.MeshCare.SolidColor.a, currentItem.colors[colorIndex].displayColor);
        }
        else
        {

            slider.Deactivate();
        }
    }

    private void modelsPanel_OnBack(ColorButton button)
    {
        ActivatePanel(Panels.Parts);
    }

    /// <summary>
    /// Returns to the level shown before colors: the models panel if colors were opened from there,
    /// or the parts panel if the part went straight to colors.
    /// </summary>
    private void colorsPanel_OnBack(ColorButton button)
    {
        ActivatePanel(lastPanel);
    }

    /// <summary>
    /// Loads the part's items. A part with a single model, or one whose model changing is locked,
    /// skips the models level and opens colors directly.
    /// </summary>
    private void partPanel_OnSelected(ColorButton button)
    {
        partIndex = button.tag;
        sourceItems = GameController.Instance.GetSourceItems(partIndex);
        destItem = GameController.Instance.GetDestinationItem(partIndex);

        partsPanel.Deactivate();

        if (sourceItems.Length == 1 || destItem.modelChangingIsLocked)
        {
            if (sourceItems.Length == 1)
            {
                modelIndex = 0;
                // With the only model not yet selected, the first unlocked color is applied so the
                // colors panel opens with a selection.
                if (GameController.Instance.GetSelectedModelIndex(partIndex) == -1)
                {
                    this.SelectFirstAvailableColor(modelIndex);
                }
            }
            else
            {
                modelIndex = GameController.Instance.GetSelectedModelIndex(partIndex);
            }
            BringColorsMenu(modelIndex);
        }
        else
        {
            modelIndex = GameController.Instance.GetSelectedModelIndex(partIndex);
            ActivatePanel(Panels.Models);
        }
    }

    /// <summary>
    /// A locked model opens the purchase menu. A different unlocked model gets its first unlocked
    /// color and counts as a change toward the reward. Tapping the current model again opens its
    /// colors when it has more than one.
    /// </summary>
    private void modelsPanel_OnSelected(ColorButton button)
    {
        modelIndex = button.tag;
        if (button.IsLocked)
        {
            confirmPurchase.Activate(partIndex, modelIndex);
            Debug.Log("locked, purchase");
        }
        else
        {
            if (modelIndex != GameController.Instance.GetSelectedModelIndex(partIndex))
            {
                this.SelectFirstAvailableColor(modelIndex);
                modelsPanel.SetSelected(modelIndex);

                if (modelIndex != -1 && sourceItems[modelIndex].colors.Length > 1)
                {
                    modelsPanel.OpenColorPallete();
                }
                else
                {
                    modelsPanel.CloseCollorPallete();
                }
                ElementChanged();
                CheckForAlphaSlider();
            }
            else
            {
                if (modelIndex != -1 && sourceItems[modelIndex].colors.Length > 1)
                {
                    BringColorsMenu(modelIndex);
                }
            }
        }
    }

    public void ShowColorsMenu()
    {
        modelIndex = GameController.Instance.GetSelectedModelIndex(partIndex);
        BringColorsMenu(modelIndex);
    }

    /// <summary>
    /// Tag -1 removes the item by passing -1 for both model and color; other tags apply that color
    /// to the current modelIndex.
    /// </summary>
    private void colorsPanel_OnSelected(ColorButton button)
    {
        if (button.IsLocked)
        {
            confirmPurchase.Activate(partIndex, modelIndex, button.tag);
            Debug.Log("color locked, purchase");
        }
        else
        {
            colorsPanel.SetSelected(button.tag);
            if (button.tag == -1)
            {
                GameController.Instance.ItemSelected((FacePart)partIndex, -1, -1, true);
            }
            else
            {
                GameController.Instance.ItemSelected((FacePart)partIndex, modelIndex, button.tag, true);
            }
            ElementChanged();
            CheckForAlphaSlider();
        }
    }
    
    
    /// <summary>
    /// Picks the first color, in array order, that ItemsInfo does not report as locked; the color
    /// is -1 when none is free or modelIndex is -1. Example: colors 0 and 1 locked and 2 free gives
    /// 2.
    /// </summary>
    private void SelectFirstAvailableColor(int modelIndex)
    {
        int firstAvailableColorIndex = -1;
        if (modelIndex != -1)
        {
            for (int i = 0; i < sourceItems[modelIndex].colors.Length; i++)
            {
                if (ItemsInfo.Instance.IsColorLocked(partIndex, modelIndex, i) == false)
                {
                    firstAvailableColorIndex = i;
                    break;
                }
            }
        }
        GameController.Instance.ItemSelected((FacePart)partIndex, modelIndex, firstAvailableColorIndex, true);
    }
    
    /// <summary>
    /// A reward needs both the countdown at zero or below and RewardTime elapsed since the last
    /// reward. While only the interval blocks it, the countdown keeps going negative, so the first
    /// change after the interval pays out. The amount is rounded down to a multiple of 10, so 47
    /// becomes 40.
    /// </summary>
    private void ElementChanged()
    {
        rewardRemainingChanges--;
        if (rewardRemainingChanges <= 0 && Time.time - lastRewardTime >= GeneralSettings.Instance.RewardTime)
        {
            lastRewardTime = Time.time;
            rewardRemainingChanges = UnityEngine.Random.Range(GeneralSettings.Instance.minRewardChangeNeeded,
                                                              GeneralSettings.Instance.maxRewardChangedNeeded);
            int reward = UnityEngine.Random.Range(CoinsSettings.Instance.minReward, CoinsSettings.Instance.maxReward);
            reward -= reward % 10;

            Reward(reward);
        }
    }


    /// <summary>
    /// Frees pooled lock icons before the color buttons are rebuilt. index chooses the source item,
    /// while the modelIndex field is what the panel receives as the model.
    /// </summary>
    private void BringColorsMenu(int index)
    {
        LockPool.Instance.FreeAll();
        colorsPanel.AddColors(sourceItems[index], destItem, partIndex, modelIndex);
        ActivatePanel(Panels.Colors);
    }

    /// <summary>
    /// Rebuilds the model icons. Black icons are used for the listed parts and white for all
    /// others.
    /// </summary>
    private void RefreshModelsPanel()
    {
        LockPool.Instance.FreeAll();
        modelsPanel.ClearIcons();
        FacePart part = (FacePart)partIndex;
        Color iconColor = part == FacePart.Eyebrows || part == FacePart.Tatto || part == FacePart.Eyelashes || part == FacePart.Facials
                          ? Color.black
                          : Color.white;

        // priceSorter starts in identity order; when sorting is on, the SortArray result is used
        // as the list of item indices in display order.
        int[] pricesAsIndex = new int[sourceItems.Length];
        int[] priceSorter = new int[sourceItems.Length];

        for (int i = 0; i < sourceItems.Length; i++)
        {
            pricesAsIndex[i] = sourceItems[i].price;
            priceSorter[i] = i;
        }

        if (GameController.Instance.doSorting)
        {
            priceSorter = Panel.SortArray(pricesAsIndex, useFentelioAlg: GameController.Instance.doSortingFentelioAlg);
        }

        for (int i = 0; i < sourceItems.Length; i++)
        {
            int indexAfterSort = priceSorter[i];
            int unLockPrice = ItemsInfo.Instance.GetModelPriceIfLocked(partIndex, indexAfterSort);
            if (sourceItems[indexAfterSort].iconMesh != null)
            {
                // Uses the icon mesh when present and falls back to the model mesh. The original
                // index is passed along, so selection handlers receive unsorted indices.
                modelsPanel.AddIcon(sourceItems[indexAfterSort].iconMesh, unLockPrice, iconColor, indexAfterSort);
            }
            else
            {
                modelsPanel.AddIcon(sourceItems[indexAfterSort].myMesh, unLockPrice, iconColor, indexAfterSort);
            }
        }
    }

    /// <summary>
    /// The enum name is followed by the model number, so part Eyebrows with model 3 gives
    /// "Eyebrows3"; the color overload gives "Eyebrows3-2" for color 2.
    /// </summary>
    public string GetItemID(int partIndex, int modelIndex)
    {
        FacePart part = (FacePart)partIndex;
        return part + modelIndex.ToString();
    }

    public string GetItemID(int partIndex, int modelIndex, int colorIndex)
    {
        FacePart part = (FacePart)partIndex;
        return part + modelIndex.ToString() + "-" + colorIndex;
    }

    /// <summary>
    /// Records the removal, then moves the UI back to zero offset since no banner space is needed.
    /// </summary>
    public void RemoveAd()
    {
        ItemsInfo.Instance.RemoveAds();
        TakeUIUpByPixels(0);
    }

    /// <summary>
    /// Switches from character select into the editor. The UI is raised by AdsHeight unless ads
    /// were removed.
    /// </summary>
    public void ActivateScene()
    {
        partsPanel.Activate(false);
        colorPallete.myGameObject.SetActive(true);
        adsPlaceGameObject.SetActive(true);
        topPanelGameObject.SetActive(true);
        topPanelStoreGameObject.SetActive(false);

        ActivatePanel(Panels.Parts);

        if (!ItemsInfo.Instance.IsAdsRemoved)
        {
            TakeUIUpByPixels(GeneralSettings.Instance.AdsHeight);
        }
    }

    /// <summary>
    /// On the Play portal, free coins take the place of the buy-coins menu.
    /// </summary>
    public void ShowBuyCoinsMenu()
    {
        if (PortalManager.MyPortal == PortalNames.Play)
        {
            freeCoinsMenu.Activate();
        }
        else
        {
            buyCoinsMenu.Activate();
        }
    }

    /// <summary>
    /// Escape closes popups first. In the editor it then closes the share menu, steps back from
    /// colors or models, or returns to character select; in character select it closes the rate
    /// menu or asks to quit. Nothing happens while touch is locked.
    /// </summary>
    private void Update()
    {
        if (touchAgent.enabled == true)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (freeCoinsMenu.IsActive)
                {
                    freeCoinsMenu.Close();
                }
                else if (buyCoinsMenu.IsActive)
                {
                    buyCoinsMenu.Close();
                }
                else if (confirmPurchase.IsActive)
                {
                    confirmPurchase.Close();
                }
                else if (characterSelectMenu.IsActive == false)
                {
                    
                    if (saveShareMenu.IsActive)
                    {
                        saveShareMenu.Close();
                    }
                    else if (confirmPurchase.IsActive)
                    {
                        confirmPurchase.Close();
                    }                   
                    else if (colorsPanel.myGameObject.active)
                    {
                        colorsPanel_OnBack(null);
                    }
                    else if (modelsPanel.myGameObject.active)
                    {
                        modelsPanel_OnBack(null);
                    }
                    else
                    {
                        backButton_OnPressed(null);
                    }
                }
                else
                {
                    if (rateUsMenu.IsActive)
                    {
                        rateUsMenu.Close();
                    }
                    else
                    {
                        AskToQuit();
                    }
                }
            }
        }
    }

    /// <summary>
    /// The answer is handled later in alertButtonClickedEvent, which reads _curMessage to know that
    /// this was the quit question.
    /// </summary>
    public void AskToQuit()
    {
        EtceteraAndroid.showAlert("Quit Game", "Are you sure?", "NO", "YES");
        _curMessage = messageType.quit;
    }

    /// <summary>
    /// Compares the clicked label with "YES", the positive button label given in both the quit and
    /// reset alerts.
    /// </summary>
    private void alertButtonClickedEvent(string positiveButton)
    {
        switch (_curMessage)
        {
                case messageType.quit:
                if (positiveButton == "YES")
                {
                    Application.Quit();
                }
                break;
                case messageType.reset:
                
                if (positiveButton == "YES")
                {
                    GameController.Instance.DefaultAppearance();
                    ActivatePanel(Panels.Parts);
                }
                break;
        }
        _curMessage = messageType.none;
    }

    public void CameraAnimation()
    {
    }
}

#region admob banners



/// <summary>
/// Banner ad event codes with explicit values from 1 to 6.
/// </summary>
public enum AdmobBannerEvent
{
    FaildReceiveAd = 1,
    DidReceiveAd = 2,
    WillPresentScreen = 3,
    WillDismissScreen = 4,
    DidDismissScreen = 5,
    WillLeaveApplication = 6
}
#endregion
