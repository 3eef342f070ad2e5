// The host's (engine's) part: the game's scene as the Unity editor would hold it, built in code.
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	public static class SceneBuilder
	{
		/// <summary>
		/// With OrthoSize these sizes fix the view: height 2 × 640 = 1280 world units, width 1280 ×
		/// 480 / 800 = 768.
		/// </summary>
		public const int ScreenWidth = 480, ScreenHeight = 800;
		// world units: 1280 high, 768 wide (the scripts' layout numbers are in these units)
		public const float OrthoSize = 640;
		/// <summary>
		/// The panels' rows sit at y = -560 and the top bar at y = 590, both inside the half-height
		/// of 640.
		/// </summary>
		const float PanelY = -560, TopY = 590;

		/// <summary>
		/// Layer numbers are assigned in Build before the scene is built. Obj uses gameplay as its
		/// default layer, so these must be set first.
		/// </summary>
		static int gameplay, menu, secondcam;
		/// <summary>
		/// Parent for prefab objects; it points at the inactive holder created at the start of
		/// BuildScene.
		/// </summary>
		static Transform prefabs;
		/// <summary>
		/// Filled by Languages during BuildScene and copied into Localization at its end, so
		/// Languages only works after BuildScene has created these lists.
		/// </summary>
		static List<GameObject> english, farsi;

		public static void Build(PortalNames portal)
		{
			// The portal is set before the scene is built because BuildScene reads
			// PortalManager.MyPortal to choose the store link prefix.
			PortalManager.MyPortal = portal;
			Host.Platform = RuntimePlatform.Android;
			Host.SetScreen(ScreenWidth, ScreenHeight);
			// Registering the names lets LayerMask.NameToLayer("secondcam") return 10, which
			// Player.CameraOf relies on.
			Host.Layers["gameplay"] = gameplay = 8;
			Host.Layers["menu"] = menu = 9;
			Host.Layers["secondcam"] = secondcam = 10;
			Host.LoadScene(BuildScene);
		}

		// ---------------------------------------------------------------- helpers

		static GameObject Obj(string name, Transform parent, float x, float y, int layer = -1)
		{
			// A negative layer means the object inherits its parent's layer, or gets gameplay when
			// it has no parent. So Obj("X", null, 0, 0) lands on layer 8, and a child of a
			// secondcam object lands on 10. BuildScene passes 0 for its root settings, services
			// and cameras.
			var go = new GameObject(name);
			go.layer = layer >= 0 ? layer : parent != null ? parent.gameObject.layer : gameplay;
			// Parenting happens before localPosition is set, so x and y are relative to the
			// parent.
			go.transform.parent = parent;
			go.transform.localPosition = new Vector3(x, y, 0);
			return go;
		}

		static Texture2D Tex(int size, Color c)
		{
			var t = new Texture2D(size, size);
			for (int y = 0; y < size; y++)
				for (int x = 0; x < size; x++)
					t.SetPixel(x, y, Color.Lerp(c, Color.white, (x + y) % 4 * 0.1f));
			// Apply uploads the SetPixel changes so the texture shows them.
			t.Apply();
			return t;
		}

		static QuadMesh Quad(string name, Transform parent, float x, float y, float w, float h, Color c, Texture2D tex = null,
			AnchorPoint anchor = AnchorPoint.MiddleCenter, int layer = -1)
		{
			var q = Obj(name, parent, x, y, layer).AddComponent<QuadMesh>();
			q.Anchor = anchor;
			// MeshScale takes the size in world units. The whole texture is mapped, and all four
			// corners get colour c.
			q.MeshScale = new Vector2(w, h);
			q.UVCoord = new Rect(0, 0, 1, 1);
			q.SetVertexColors(new[] { c, c, c, c });
			// When no texture is given, a 4 × 4 striped one in colour c is made. The material
			// takes the object's name.
			q.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { mainTexture = tex ?? Tex(4, c), name = name };
			return q;
		}

		static UVASingle Sprite(QuadMesh q)
		{
			var s = q.gameObject.AddComponent<UVASingle>();
			s.MeshCare = q;
			return s;
		}

		static TextMesh Text(string name, Transform parent, float x, float y, string text, float size = 30)
		{
			var t = Obj(name, parent, x, y).AddComponent<TextMesh>();
			t.text = text;
			t.characterSize = size;
			t.anchor = TextAnchor.MiddleCenter;
			return t;
		}

		// text and its shadow; returns { text, shadow }
		static TextMesh[] Texts(string name, Transform parent, float x, float y, string text, float size = 30)
		{
			// The shadow copy sits 2 units right and 2 units down, and its name ends in " Shadow";
			// Player.Show uses that suffix to leave it out.
			return new[] { Text(name, parent, x, y, text, size), Text(name + " Shadow", parent, x + 2, y - 2, text, size) };
		}

		static ColorButton Button(string name, Transform parent, float x, float y, float w, float h, bool secondCam = false,
			bool atDetouch = false, AnchorPoint anchor = AnchorPoint.MiddleCenter)
		{
			// A second-camera button goes on the secondcam layer so the second touch agent, whose
			// culling mask holds only that layer, can reach it. Other buttons inherit their
			// parent's layer.
			var q = Quad(name, parent, x, y, w, h, Color.white, null, anchor, secondCam ? secondcam : -1);
			var go = q.gameObject;
			var col = go.AddComponent<BoxCollider>();
			col.size = new Vector3(w, h, 1);
			// With a MiddleLeft anchor the quad extends to the right of its origin, so the
			// collider centre moves by half the width. A 100-wide item button gets its centre at x
			// = 50.
			col.center = new Vector3(anchor == AnchorPoint.MiddleLeft ? w / 2 : 0, 0, 0);
			var b = go.AddComponent<ColorButton>();
			b.myCollider = col;
			b.myGameObject = go;
			b.myTransform = go.transform;
			b.myMesh = q;
			b.normalColor = Color.white;
			b.selectedColor = new Color(0.85f, 0.85f, 0.85f, 1);
			b.secondCamera = secondCam;
			b.fireEventAtDetouch = atDetouch;
			return b;
		}

		static T Menu<T>(string name, Transform parent, bool usesGameplayLayer = false, bool background = true) where T : MenuBase
		{
			// Menus go on the menu layer unless usesGameplayLayer is set; their children inherit
			// that layer through Obj.
			var go = Obj(name, parent, 0, 0, usesGameplayLayer ? gameplay : menu);
			var m = go.AddComponent<T>();
			m.myGameObject = go;
			m.myTransform = go.transform;
			m.usesGameplayLayer = usesGameplayLayer;
			if (background)
				Quad("Background", go.transform, 0, 0, 640, 1000, new Color(1, 0.85f, 0.9f));
			return m;
		}

		// language groups: the English one and the Farsi one, switched by Localization
		static Transform[] Languages(Transform parent)
		{
			// Index 0 of the result is the English group and index 1 the Farsi one. Callers place
			// each language's texts under the matching group.
			var en = Obj("English", parent, 0, 0);
			var fa = Obj("Farsi", parent, 0, 0);
			english.Add(en);
			farsi.Add(fa);
			return new[] { en.transform, fa.transform };
		}

		static MoveTo Mover(GameObject go)
		{
			var m = go.AddComponent<MoveTo>();
			m.TargetTransform = go.transform;
			return m;
		}

		static MeshScaleTo Scaler(GameObject go, GalvelioMeshCare mesh)
		{
			var s = go.AddComponent<MeshScaleTo>();
			s.TargetMesh = mesh;
			return s;
		}

		// ---------------------------------------------------------------- the face parts

		// FacePart order: local place on the body, size, placeholder colour
		static readonly Vector2[] PartPlace = {
			new Vector2(0, -200), new Vector2(0, 170), new Vector2(0, 205), new Vector2(0, 235), new Vector2(0, 215),
			new Vector2(0, 200), new Vector2(0, 150), new Vector2(0, 260), new Vector2(0, 120), new Vector2(0, 40),
			new Vector2(0, 160), new Vector2(0, 200), new Vector2(-60, -20), new Vector2(0, 380), new Vector2(0, 0) };
		/// <summary>
		/// Indexed like PartPlace by the FacePart value. Widths and heights are in world units, and
		/// index 14 (Skin) matches the 300 × 600 skin mesh.
		/// </summary>
		static readonly Vector2[] PartSize = {
			new Vector2(300, 300), new Vector2(260, 60), new Vector2(160, 30), new Vector2(160, 20), new Vector2(160, 20),
			new Vector2(150, 30), new Vector2(100, 40), new Vector2(320, 320), new Vector2(60, 20), new Vector2(160, 60),
			new Vector2(200, 30), new Vector2(200, 50), new Vector2(40, 40), new Vector2(120, 50), new Vector2(300, 600) };
		// models per part (Tiara and Skin have one)
		static readonly int[] ModelCount = { 3, 2, 2, 2, 2, 3, 2, 3, 2, 2, 2, 2, 2, 1, 1 };

		static Color Hue(float h)
		{
			// Maps a hue in degrees to a fully saturated colour, one 60° sector per branch. For
			// 90: h = 1.5, x = 1 - |1.5 - 1| = 0.5, giving (0.5, 1, 0). Values of 360 or more fall
			// into the last branch.
			h = h / 60f;
			float x = 1 - System.Math.Abs(h % 2 - 1);
			return h < 1 ? new Color(1, x, 0) : h < 2 ? new Color(x, 1, 0) : h < 3 ? new Color(0, 1, x)
				: h < 4 ? new Color(0, x, 1) : h < 5 ? new Color(x, 0, 1) : new Color(1, 0, x);
		}

		// the models of one part, under the source body
		static SourceItem[] Sources(Transform body, int part)
		{
			FacePart p = (FacePart)part;
			// One item per model, sized by ModelCount, so Tiara and Skin get a single entry.
			var items = new SourceItem[ModelCount[part]];
			for (int m = 0; m < items.Length; m++)
			{
				// Each model gets its own hue. For Hairs (part 7), model 1: (329 + 101) % 360 =
				// 70.
				Color c = Hue((part * 47 + m * 101) % 360);
				// Models of one part share a place and are spread 4 units apart in x. Names
				// combine the part's enum name and the model number, such as "Hairs 0".
				var q = Quad(p + " " + m, body, PartPlace[part].x + m * 4, PartPlace[part].y, PartSize[part].x, PartSize[part].y, Color.white, Tex(16, c));
				var s = q.gameObject.AddComponent<SourceItem>();
				s.myTransform = q.transform;
				s.mySprite = Sprite(q);
				s.myMesh = q;
				// Items without sparkles get an empty array rather than null.
				s.sparkleGenerators = new SparkleGenerator[0];
				// Skin keeps three fixed tones as direct colours. Every other part gets three
				// entries that turn the hue by 0, 120 and 240 degrees.
				if (p == FacePart.Skin)
					s.colors = new[] {
						new Colors { color = new Color(1, 0.85f, 0.75f), displayColor = new Color(1, 0.85f, 0.75f) },
						new Colors { color = new Color(0.85f, 0.65f, 0.5f), displayColor = new Color(0.85f, 0.65f, 0.5f) },
						new Colors { color = new Color(0.55f, 0.38f, 0.26f), displayColor = new Color(0.55f, 0.38f, 0.26f) } };
				else
				{
					// identity, then two hue turns; a hair's third colour costs coins
					s.colors = new Colors[3];
					for (int k = 0; k < 3; k++)
						s.colors[k] = new Colors { color = Color.white, H = k * 120, S = 1, V = 1, displayColor = Hue((k * 120 + part * 47) % 360) };
					if (p == FacePart.Hairs && m == 0)
						s.colors[2].price = 1;
				}
				// a locked hair (shown last when sorted) and a locked dress
				if ((p == FacePart.Hairs && m == 1) || (p == FacePart.Dress && m == 2))
					s.price = 1;
				// The first model of Necklace and the first of Lipsticks each get a sparkle
				// generator; Lipsticks uses the tiny particles.
				if ((p == FacePart.Necklace || p == FacePart.Lipsticks) && m == 0)
				{
					var g = Obj("Sparkles", q.transform, 0, 0).AddComponent<SparkleGenerator>();
					g.tinyParticles = p == FacePart.Lipsticks;
					float w = PartSize[part].x / 2, h = PartSize[part].y / 2;
					// The points are the corners of the part's rectangle: Necklace at 160 × 60
					// gives (±80, ±30), and Lipsticks at 60 × 20 gives (±30, ±10).
					g.points = new[] { new Vector3(-w, h), new Vector3(w, h), new Vector3(w, -h), new Vector3(-w, -h) };
					s.sparkleGenerators = new[] { g };
				}
				items[m] = s;
			}
			return items;
		}

		// the destination items of a body in FacePart order (without Skin); own textures when the body is the game's
		static DestinationItem[] Destinations(Transform body, bool ownTextures)
		{
			// The fourteen slots cover FacePart 0 to 13. Skin (14) has its own mesh and no
			// destination item.
			var items = new DestinationItem[14];
			for (int part = 0; part < items.Length; part++)
			{
				FacePart p = (FacePart)part;
				// Without own textures, Blusher is left out and items[10] stays null. Slot does
				// not read index 10.
				if (!ownTextures && p == FacePart.Blusher)
					continue;
				var q = Quad(p.ToString(), body, PartPlace[part].x, PartPlace[part].y, PartSize[part].x, PartSize[part].y, Color.white,
					ownTextures ? Tex(32, Color.clear) : null);
				if (ownTextures)
					q.UVCoord = new Rect(2 / 32f, 2 / 32f, 0.5f, 0.5f);
				var d = q.gameObject.AddComponent<DestinationItem>();
				d.mySprite = Sprite(q);
				d.myTransform = q.transform;
				// The flags depend on the part alone. EyeShadow, Lipsticks and Blusher get the
				// alpha slider; eight parts can be removed; four get the change effect; Eyebrows
				// has its model changing locked.
				d.hasAlphaSlider = p == FacePart.EyeShadow || p == FacePart.Lipsticks || p == FacePart.Blusher;
				d.canRemove = p == FacePart.Earing || p == FacePart.EyeShadow || p == FacePart.Facials || p == FacePart.Necklace
					|| p == FacePart.Blusher || p == FacePart.Sunglasses || p == FacePart.Tatto || p == FacePart.Tiara;
				d.hasChangeEffect = p == FacePart.Dress || p == FacePart.Hairs || p == FacePart.Eyes || p == FacePart.Necklace;
				d.modelChangingIsLocked = p == FacePart.Eyebrows;
				items[part] = d;
			}
			return items;
		}

		static CharacterInfo Character(int hair, int dress, int eye, int shadow, int skin, int necklace, int tiara, int earing, int price)
		{
			// Eyebrows, eyelashes and lipstick are fixed at 0, and facial, sunglasses and tattoo
			// at -1, for every character built here. Only the listed arguments vary.
			return new CharacterInfo {
				hairIndex = hair, dressIndex = dress, eyeIndex = eye, eyebrowsIndex = 0, eyelashesIndex = 0, eyeShadowIndex = shadow,
				skinColorIndex = skin, lipstickIndex = 0, facialIndex = -1, earingIndex = earing, necklacesIndex = necklace,
				sunglassesIndex = -1, tattoIndex = -1, tiaraIndex = tiara, price = price };
		}

		// the character slot (the prefab, and the editor's sample)
		static CharacterSlot Slot(string name, Transform parent)
		{
			// On the gameplay layer, so the button, skin and items created under it through Obj
			// inherit gameplay.
			var go = Obj(name, parent, 0, 0, gameplay);
			var slot = go.AddComponent<CharacterSlot>();
			slot.myTransform = go.transform;
			slot.myGameObject = go;
			// The slot's button covers 420 × 760 and is built with atDetouch set.
			slot.button = Button("Button", go.transform, 0, 0, 420, 760, atDetouch: true);
			slot.skinMesh = Quad("Skin", go.transform, 0, 0, 300, 600, Color.white);
			var d = Destinations(go.transform, false);
			// Index 10 (Blusher) is skipped because Destinations leaves it null when ownTextures
			// is false.
			slot.dressItem = d[0]; slot.earingItem = d[1]; slot.eyeShadowItem = d[2]; slot.eyebrowsItem = d[3]; slot.eyelashesItem = d[4];
			slot.eyeItem = d[5]; slot.facialItem = d[6]; slot.hairItem = d[7]; slot.lipstickItem = d[8]; slot.necklaceItem = d[9];
			slot.sunglassesItem = d[11]; slot.tattoItem = d[12]; slot.tiaraItem = d[13];
			// The lock overlay sits 250 units below the slot's centre. It holds a padlock 60 above
			// the price text and that text's shadow.
			var lockGo = Obj("Lock", go.transform, 0, -250);
			Quad("Padlock", lockGo.transform, 0, 60, 80, 80, Color.gray);
			var price = Texts("Price", lockGo.transform, 0, 0, "");
			slot.priceText = price[0];
			slot.shadowPriceText = price[1];
			slot.lockOverlayGameObject = lockGo;
			return slot;
		}

		static GameObject SparklePrefab(string name, bool tiny)
		{
			// Made under the inactive prefab holder on the gameplay layer. Tiny sparkles are 8
			// units square, the others 20.
			var q = Quad(name, prefabs, 0, 0, tiny ? 8 : 20, tiny ? 8 : 20, Color.white, null, AnchorPoint.MiddleCenter, gameplay);
			var s = q.gameObject.AddComponent<Sparkle>();
			s.myTransform = q.transform;
			s.scaleTo = Scaler(q.gameObject, q);
			s.isTiny = tiny;
			return q.gameObject;
		}

		// ---------------------------------------------------------------- the scene

		static void BuildScene()
		{
			// New lists on each build, so the language groups of an earlier build never reach this
			// scene's Localization.
			english = new List<GameObject>();
			farsi = new List<GameObject>();
			// Everything parented under this holder is inactive in the hierarchy, so no prefab
			// appears in Player's Find, Show or Touchable results.
			var holder = Obj("Prefabs", null, 0, 0, 0);
			holder.SetActive(false);
			prefabs = holder.transform;

			// settings and services
			var settings = Obj("Settings", null, 0, 0, 0);
			var general = settings.AddComponent<GeneralSettings>();
			// The English and Farsi compliment arrays hold three entries each.
			general.complementaryTexts = new[] { "Beautiful!", "Gorgeous!", "Stunning!" };
			general.complementaryTextsFa = new[] { "زیبا!", "محشر!", "فوق‌العاده!" };
			general.sparkleGeneratorSleepTime = 0.2f;
			general.RateRequestTime = 20;
			general.AdShowTime = 20;
			general.SelectionMargin = 5;
			general.priceLevels = new[] { 0, 50, 150, 500 };
			general.ImageFilenameFormat = "MakeUp-{0}.png";
			general.RewardTime = 10;
			general.minRewardChangeNeeded = 5;
			general.maxRewardChangedNeeded = 10;
			general.facebookUrl = "https://www.facebook.com/galvelio.makeup";
			general.twitterUrl = "https://twitter.com/galvelio";
			// The store link prefix depends on PortalManager.MyPortal, which Build sets before
			// this runs.
			general.storeUrl = (PortalManager.MyPortal == PortalNames.Bazaar ? "http://cafebazaar.ir/app/" : "market://details?id=") + PortalManager.BundleIdentifier;
			general.moreGamesUrl = "market://search?q=pub:Galvelio";
			general.AdsHeight = 50;
			general.sharePostText = "My new make-up!";
			general.appLinks = new[] { "https://play.google.com/store/apps/details?id={0}", "http://cafebazaar.ir/app/{0}",
				"https://play.google.com/store/apps/details?id={0}" };
			var coins = settings.AddComponent<CoinsSettings>();
			coins.portals = new[] { PortalNames.Play, PortalNames.Bazaar, PortalNames.PlayBazaar };
			// There are three coin packs. inAppTexts and productIds have four entries, the same
			// count as the Buy Coins slots built below.
			coins.inAppCoins = new[] { 500, 1500, 5000 };
			coins.inAppTexts = new[] { "0.99", "1.99", "4.99", "9.99" };
			coins.facebookCoins = 100;
			coins.rateCoins = 100;
			coins.videoCoins = 30;
			coins.dailyCoins = 50;
			coins.facebookShareCoins = 80;
			coins.twitterShareCoins = 70;
			coins.minReward = 20;
			coins.maxReward = 60;
			coins.GiveAwayTime = 6;
			coins.giveAwayCoinsBeforeBuy = 5;
			// Starting coins. Player.Show prints ItemsInfo.Instance.Coins.
			settings.AddComponent<ItemsInfo>().defaultCoins = 200;
			var loc = settings.AddComponent<Localization>();
			loc.englishFreeCoinsText = new[] { "Like us on Facebook", "Follow us on Twitter", "Watch a video", "Rate us", "Share a picture" };
			loc.farsiFreeCoinsText = new[] { "ما را در فیسبوک لایک کنید", "ما را در توییتر دنبال کنید", "یک ویدیو ببینید", "به ما امتیاز دهید", "یک عکس به اشتراک بگذارید" };
			loc.coinsText = new[] { " Coins", "سکه" };
			loc.dollarText = new[] { "$", "دلار" };
			loc.justText = new[] { "Just", "فقط" };
			loc.unlockAllText = new[] { "Unlock Everything", "باز کردن همه چیز" };
			loc.buyCharacterFarsi = "این شخصیت را می‌خرید؟";
			loc.buyItemFarsi = "این را می‌خرید؟";
			loc.farsiRewardedText = "{0} سکه جایزه گرفتید";
			Obj("Texture Utility", null, 0, 0, 0).AddComponent<TextureUtility>();
			var sfxGo = Obj("SFX", null, 0, 0, 0);
			var sfx = sfxGo.AddComponent<SFXManager>();
			sfx.click = sfxGo.AddComponent<AudioSource>();
			sfx.screenshot = sfxGo.AddComponent<AudioSource>();
			sfx.change = sfxGo.AddComponent<AudioSource>();
			var services = Obj("Services", null, 0, 0, 0);
			services.AddComponent<VideoAds>();
			var iap = services.AddComponent<InAppPurchaseManager>();
			iap.isGamePublished = true;
			iap.productIds = new[] { "coins_500", "coins_1500", "coins_5000", "unlock_everything" };
			var admob = services.AddComponent<AdmobAgent>();
			admob.AdBanners = new[] { new AdmobBanner("Bottom Banner", "ca-app-pub-0000000000000000/0000000000",
				AdmobBannerSize.SmartPortrait, BannerPositionMagnet.BottomCenter) { AutoloadOnStart = true } };
			services.AddComponent<BannerAdManager>().bannerName = "Bottom Banner";

			// cameras: the second one sees the panels' rows (secondcam layer) through a narrower window
			var camGo = Obj("Main Camera", null, 0, 0, 0);
			// Both cameras sit at z = -100 with the same orthographic size. They differ in the
			// layer their touch agent culls.
			camGo.transform.localPosition = new Vector3(0, 0, -100);
			var cam = camGo.AddComponent<Camera>();
			cam.orthographicSize = OrthoSize;
			var camInfo = camGo.AddComponent<CameraInfo>();
			camInfo.cam = cam;
			var touch = camGo.AddComponent<TouchAgent>();
			touch.TouchingCamera = cam;
			// 1 << 8 = 256, so the main agent reaches only gameplay-layer colliders. The second
			// agent below reaches only secondcam ones (1 << 10 = 1024).
			touch.Culling = 1 << gameplay;
			var cam2Go = Obj("Second Camera", null, 0, 0, 0);
			cam2Go.transform.localPosition = new Vector3(0, 0, -100);
			var cam2 = cam2Go.AddComponent<Camera>();
			cam2.orthographicSize = OrthoSize;
			var touch2 = cam2Go.AddComponent<TouchAgent>();
			touch2.TouchingCamera = cam2;
			touch2.Culling = 1 << secondcam;

			// the game: source items (off screen), the destination body, the change effect
			var gcGo = Obj("0-Game Controller", null, 0, 0, 0);
			var gc = gcGo.AddComponent<GameController>();
			gc.doSorting = true;
			// At x = 3000 the source body lies far outside the visible half-width of 384.
			var source = Obj("Source Body", gcGo.transform, 3000, 60, 0);
			gc.sourceBodyTransform = source.transform;
			// One array of models per part, indexed by FacePart value. Each array is handed to the
			// controller field for that part.
			var s = new SourceItem[15][];
			for (int n = 0; n < s.Length; n++)
				s[n] = Sources(source.transform, n);
			gc.sourceDresses = s[0]; gc.sourceEarings = s[1]; gc.sourceEyeShadows = s[2]; gc.sourceEyebrows = s[3]; gc.sourceEyelashes = s[4];
			gc.sourceEyes = s[5]; gc.sourceFacials = s[6]; gc.sourceHairs = s[7]; gc.sourceLips = s[8]; gc.sourceNecklaces = s[9];
			gc.sourceBlushers = s[10]; gc.sourceSunglasses = s[11]; gc.sourceTattos = s[12]; gc.sourceTiaras = s[13]; gc.sourceSkin = s[14];
			// The destination body is a root object on the gameplay layer at y = 60. Its parts use
			// their own textures.
			var body = Obj("Destination Body", null, 0, 60, gameplay);
			gc.destBodyTransform = body.transform;
			gc.destinationBodyGameObject = body;
			gc.destBodyScreenshotPos = new Vector3(0, 120, 0);
			gc.destSkinMesh = Quad("Skin", body.transform, 0, 0, 300, 600, Color.white);
			var d = Destinations(body.transform, true);
			gc.destDresses = d[0]; gc.destEarings = d[1]; gc.destEyeShadow = d[2]; gc.destEyebrow = d[3]; gc.destEyelashes = d[4];
			gc.destEye = d[5]; gc.destFacial = d[6]; gc.destHairs = d[7]; gc.destLip = d[8]; gc.destNecklace = d[9];
			gc.destBlusher = d[10]; gc.destSunglasses = d[11]; gc.destTatto = d[12]; gc.destTiara = d[13];
			// The preview also sits at x = 3000, off screen, on layer 0.
			var preview = Quad("-Preview-", null, 3000, -600, 100, 100, Color.white, Tex(32, Color.clear), AnchorPoint.MiddleCenter, 0);
			gc.preview = Sprite(preview);
			var effectMesh = Quad("Change Effect", null, 0, 0, 100, 100, Color.white, null, AnchorPoint.MiddleCenter, gameplay);
			var effect = effectMesh.gameObject.AddComponent<ChangingEffect>();
			effect.myGameObject = effectMesh.gameObject;
			effect.myTransform = effectMesh.transform;
			effect.mySprite = effectMesh;
			effect.scaleTo = Scaler(effect.myGameObject, effectMesh);
			effect.fadeTo = effect.myGameObject.AddComponent<FadeTo>();
			effect.fadeTo.TargetMesh = effectMesh;
			effect.moveTo = Mover(effect.myGameObject);
			// The change effect grows to 1.5 times its size and fades over 0.6 seconds.
			effect.scaleAmount = 1.5f;
			effect.fadeDuration = 0.6f;
			effect.scaleDuration = 0.6f;
			gc.changingEffect = effect;

			var sparkles = Obj("Sparkles Pool", null, 0, 0, gameplay).AddComponent<SparklesPool>();
			sparkles.poolTransform = sparkles.transform;
			sparkles.sparklePrefab = SparklePrefab("Sparkle", false);
			sparkles.tinySparklePrefab = SparklePrefab("Tiny Sparkle", true);
			// Eight sparkles are pooled.
			sparkles.count = 8;

			// the UI
			var uiGo = Obj("UI", null, 0, 0, gameplay);
			var ui = uiGo.AddComponent<UIManager>();
			var t = uiGo.transform;
			ui.touchAgent = touch;
			ui.secondCameraTouchAgent = touch2;
			ui.mainCameraInfo = camInfo;
			// These are masks rather than layer numbers: 256 for gameplay and 512 for menu.
			ui.gameplayLayer = 1 << gameplay;
			ui.menuLayer = 1 << menu;
			// The black screen covers the whole 768 × 1280 view.
			ui.blackScreenRenderer = Quad("Black Screen", t, 0, 0, 768, 1280, Color.black).GetComponent<MeshRenderer>();
			ui.refreshingGameObject = Obj("Refreshing", t, 0, 0);
			ui.refreshingGameObject.SetActive(false);
			ui.backFrameRenderer = Quad("Back Frame", t, 0, 120, 600, 900, new Color(1, 0.9f, 0.6f)).GetComponent<MeshRenderer>();
			ui.frameGameObject = Quad("Frame", t, 0, 120, 620, 920, new Color(0.8f, 0.6f, 0.2f)).gameObject;

			// top: coins, the store buttons (character select) or the scene's buttons
			var top = Obj("Top", t, 0, TopY);
			ui.allTopGameObject = top;
			var topBack = Quad("Background", top.transform, 0, 0, 384, 100, new Color(0.9f, 0.5f, 0.7f));
			var coinsGo = Obj("Coins", top.transform, 0, 0);
			var coinsMenu = coinsGo.AddComponent<CoinsMenu>();
			coinsMenu.myTransform = coinsGo.transform;
			coinsMenu.text = coinsGo.AddComponent<TextMesh>();
			coinsMenu.text.characterSize = 30;
			coinsMenu.textRenderer = coinsGo.GetComponent<MeshRenderer>();
			coinsMenu.countingSound = coinsGo.AddComponent<AudioSource>();
			coinsMenu.purchaseSound = coinsGo.AddComponent<AudioSource>();
			coinsMenu.countingDuration = 1;
			coinsMenu.minCoins = 100;
			coinsMenu.coinSprite = Quad("Coin", top.transform, -60, 0, 40, 40, Color.yellow);
			var store = Obj("Store Panel", top.transform, 0, 0);
			ui.topPanelStoreGameObject = store;
			// The store buttons sit at x = ±280. The notification count is a child of the
			// free-coins button, 60 right and 30 up.
			ui.freeCoinsButton = Button("FreeCoinsButton", store.transform, -280, 0, 150, 80);
			var noteGo = Obj("Notification", ui.freeCoinsButton.myTransform, 60, 30);
			ui.notification = noteGo.AddComponent<NotificationIndicator>();
			ui.notification.myGameObject = noteGo;
			ui.notification.text = Text("Count", noteGo.transform, 0, 0, "", 24);
			ui.buyCoinsButton = Button("BuyCoinsButton", store.transform, 280, 0, 150, 80);
			var topPanel = Obj("Top Panel", top.transform, 0, 0);
			ui.topPanelGameObject = topPanel;
			// The left and right button groups sit at x = ±334 and are handed to AspectRatioHolder
			// at the end.
			var left = Obj("Left Buttons", topPanel.transform, -334, 0);
			ui.backButton = Button("BackButton", left.transform, 0, 0, 90, 80);
			ui.screenshotButton = Button("ScreenshotButton", left.transform, 100, 0, 90, 80);
			var right = Obj("Right Buttons", topPanel.transform, 334, 0);
			ui.randomButton = Button("RandomButton", right.transform, 0, 0, 90, 80);
			ui.defaultButton = Button("DefaultButton", right.transform, -100, 0, 90, 80);

			// bottom: the parts, models and colours rows (seen by the second camera), the alpha slider, the colour palette
			var bottom = Obj("Bottom", t, 0, 0);
			ui.bottomPanelsGameObject = bottom;
			ui.bottomPanelTransform = bottom.transform;
			var bottomBack = Quad("Background", bottom.transform, 0, PanelY, 384, 140, new Color(0.9f, 0.5f, 0.7f));
			ui.leftPanelTransform = Obj("Left Panel", bottom.transform, -384, 0).transform;
			ui.rightPanelTransform = Obj("Right Panel", bottom.transform, 384, 0).transform;
			// One shared prefab for row items: 100 × 120, left-anchored, on the second camera,
			// under the inactive holder.
			var buttonPrefab = Button("Item Button", prefabs, 0, 0, 100, 120, true, false, AnchorPoint.MiddleLeft).gameObject;
			var rowBacks = new QuadMesh[3];
			var prev = new Transform[3];
			var next = new Transform[3];
			var panels = new Panel[3];
			string[] panelNames = { "Parts Panel", "Models Panel", "Colors Panel" };
			// the rows fill the width (the panels do not scroll); back and palette buttons sit above the row
			for (int i = 0; i < 3; i++)
			{
				// Each panel sits at PanelY. Its content starts at x = -379, half of the 758 view
				// width, so left-anchored buttons fill the row from its left edge.
				var go = Obj(panelNames[i], bottom.transform, 0, PanelY);
				var p = panels[i] = go.AddComponent<Panel>();
				p.myGameObject = go;
				p.spacing = 10;
				p.viewWidth = 758;
				p.buttonPrefab = buttonPrefab;
				rowBacks[i] = Quad("Row", go.transform, 0, 0, 828, 130, new Color(1, 0.8f, 0.9f));
				// Content is put on the secondcam layer explicitly, so children created under it
				// through Obj inherit that layer.
				p.contentTransform = Obj("Content", go.transform, -379, 0, secondcam).transform;
				// prev and next collect each row's end transforms. Panel 0 has a plain Left End,
				// panels 1 and 2 a BackButton. Panel 1 has the PalleteButton on the right, the
				// others a plain Right End.
				prev[i] = i == 0 ? Obj("Left End", go.transform, -264, 0).transform
					: (p.backButton = Button("BackButton", go.transform, -320, 110, 90, 70)).myTransform;
				next[i] = i == 1 ? (p.palleteButton = Button("PalleteButton", go.transform, 320, 110, 90, 70)).myTransform
					: Obj("Right End", go.transform, 264, 0).transform;
				// The Models and Colors panels get a None button at the start of their content.
				if (i > 0)
					p.noneButton = Button("NoneButton", p.contentTransform, 0, 0, 100, 120, true, false, AnchorPoint.MiddleLeft);
			}
			ui.partsPanel = panels[0];
			ui.modelsPanel = panels[1];
			ui.colorsPanel = panels[2];
			panels[0].buttons = new ColorButton[14];
			// The 14 part buttons are 44 wide on a 54 step (44 + spacing 10). The last starts at
			// 13 × 54 = 702 and ends at 746, inside the 758 view width. Their names are the
			// FacePart names, usable as PATH in Player's tap.
			for (int i = 0; i < 14; i++)
				panels[0].buttons[i] = Button(((FacePart)i).ToString(), panels[0].contentTransform, i * 54, 0, 44, 120, true, false, AnchorPoint.MiddleLeft);

			var sliderHolder = Obj("Alpha Slider", bottom.transform, 300, -380);
			// The slider starts at 300 - 280 = 20 in the bottom panel's x, and its bar runs 250
			// units to the right of that point.
			var sliderGo = Obj("Slider", sliderHolder.transform, -280, 0);
			var slider = ui.slider = sliderGo.AddComponent<SlideBar>();
			slider.myGameObject = sliderGo;
			slider.length = 250;
			Quad("Bar", sliderGo.transform, 0, 0, 250, 10, Color.gray, null, AnchorPoint.MiddleLeft);
			slider.colorMesh = Quad("Colour", sliderGo.transform, -40, 0, 40, 40, Color.white);
			var knob = Quad("Knob", sliderGo.transform, 0, 0, 50, 50, Color.white);
			slider.knobTransform = knob.transform;
			slider.knobCollider = knob.gameObject.AddComponent<BoxCollider>();
			// The knob's collider is 60 × 60, larger than the 50 × 50 knob.
			slider.knobCollider.size = new Vector3(60, 60, 1);

			// The palette hangs off the Models panel, 250 right and 110 up, and moves with it.
			var palleteGo = Obj("Color Pallete", panels[1].myGameObject.transform, 250, 110);
			var pallete = ui.colorPallete = palleteGo.AddComponent<ColorPallete>();
			pallete.myGameObject = palleteGo;
			pallete.mainParentTransform = bottom.transform;
			pallete.startDegree = 100;
			pallete.degreeDiff = 20;
			pallete.duration = 0.4f;
			pallete.colorTransforms = new Transform[4];
			for (int i = 0; i < 4; i++)
			{
				var arm = Obj("Arm " + i, palleteGo.transform, 0, 0);
				// Four swatches, each 60 units out along its own arm, coloured at hues 0, 90, 180
				// and 270.
				Quad("Swatch", arm.transform, 60, 0, 30, 30, Hue(i * 90));
				pallete.colorTransforms[i] = arm.transform;
			}

			// The ad strip is 50 high at y = -615, so its lower edge meets the view's bottom at
			// -640.
			var ads = Obj("Ads Place", t, 0, -615);
			ui.adsPlaceGameObject = ads;
			ui.adsPlaces = new[] { Quad("Ad", ads.transform, 0, 0, 384, 50, Color.gray) };
			// The top and bottom backgrounds are passed together as the UI's background meshes.
			ui.backgroundMeshes = new[] { topBack, bottomBack };

			var signGo = Obj("Selection", null, 0, 0, secondcam);
			var sign = ui.selection = signGo.AddComponent<SelectionSign>();
			sign.myTransform = signGo.transform;
			sign.myGameObject = signGo;
			// The back is 6 units taller than the front, leaving a 3-unit border above and below.
			sign.backMesh = Quad("Back", signGo.transform, 0, 0, 100, 126, Color.white);
			sign.frontMesh = Quad("Front", signGo.transform, 0, 0, 100, 120, new Color(1, 0.4f, 0.7f));
			sign.moveTo = Mover(signGo);
			sign.backScaleTo = Scaler(signGo, sign.backMesh);
			sign.frontScaleTo = Scaler(signGo, sign.frontMesh);

			var lockPool = Obj("Lock Pool", null, 0, 0, secondcam).AddComponent<LockPool>();
			lockPool.poolTransform = lockPool.transform;
			// The lock sign prefab sits under the inactive holder on the secondcam layer.
			var lockGo = Obj("Lock Sign", prefabs, 0, 0, secondcam);
			var lockSign = lockGo.AddComponent<LockSign>();
			lockSign.myGameObject = lockGo;
			lockSign.myTransform = lockGo.transform;
			lockSign.overlayMesh = Quad("Overlay", lockGo.transform, 0, 0, 100, 120, new Color(0, 0, 0, 0.5f));
			lockSign.priceText = Text("Price", lockGo.transform, 0, -40, "", 24);
			lockPool.lockSignPrefab = lockGo;

			// message board: comes in from above the screen
			var boardGo = Obj("Message Board", t, 0, TopY + 110, menu);
			// The board starts at TopY + 110 = 700, above the view's top edge at 640. As a
			// menu-layer object, its children inherit that layer.
			var board = ui.messageBoard = boardGo.AddComponent<MessageBoard>();
			board.moveTo = Mover(boardGo);
			Quad("Board", boardGo.transform, 0, 0, 600, 110, new Color(1, 1, 0.8f));
			var lang = Languages(boardGo.transform);
			var l1 = Texts("Line 1", lang[0], 0, 25, "");
			var l2 = Texts("Line 2", lang[0], 0, -25, "");
			var f1 = Texts("Line 1", lang[1], 0, 25, "");
			var f2 = Texts("Line 2", lang[1], 0, -25, "");
			board.line1 = l1[0]; board.line1Shadow = l1[1]; board.line2 = l2[0]; board.line2Shadow = l2[1];
			board.line1Fa = f1[0]; board.line1FaShadow = f1[1]; board.line2Fa = f2[0]; board.line2FaShadow = f2[1];
			board.line1Renderer = l1[0].GetComponent<MeshRenderer>();
			board.shadowL1Renderer = l1[1].GetComponent<MeshRenderer>();
			board.line2Renderer = l2[0].GetComponent<MeshRenderer>();
			board.shadowL2Renderer = l2[1].GetComponent<MeshRenderer>();
			var boardCoin = Quad("Coin", boardGo.transform, 0, -25, 30, 30, Color.yellow);
			board.coinSpriteTransform = boardCoin.transform;
			board.coinRenderer = boardCoin.GetComponent<MeshRenderer>();

			// character select
			var cs = ui.characterSelectMenu = Menu<CharacterSelectMenu>("Character Select", t, true);
			// This menu uses the gameplay layer instead of menu. There are three characters, and
			// only the third carries a price (2).
			cs.info = new[] { Character(0, 0, 0, -1, 0, 0, -1, 0, 0), Character(2, 1, 1, 0, 1, -1, 0, -1, 0), Character(2, 0, 2, 1, 2, 1, -1, 1, 2) };
			var content = Obj("Content", cs.myTransform, 0, 40);
			cs.contentTransform = content.transform;
			cs.contentMoveTo = Mover(content);
			cs.scrollable = cs.myGameObject.AddComponent<Scrollable>();
			cs.scrollable.contentTransform = content.transform;
			cs.dragThreshold = 150;
			var area = Obj("Area", cs.myTransform, 0, 40);
			cs.areaCollider = area.AddComponent<BoxCollider>();
			// The drag area covers the full 768 width and 760 units of height around y = 40.
			cs.areaCollider.size = new Vector3(768, 760, 1);
			// The prefab slot is inactive through the holder; the sample slot is built under the
			// content and then switched off.
			cs.characterPrefab = Slot("Slot", prefabs).gameObject;
			cs.sample = Slot("Sample", content.transform);
			cs.sample.myGameObject.SetActive(false);
			cs.bonusButton = Button("BonusButton", cs.myTransform, -200, -480, 180, 90);
			var bonus = Texts("Bonus Text", cs.bonusButton.myTransform, 0, 0, "", 24);
			cs.collectBonusText = bonus[0];
			cs.collectBonusTextShadow = bonus[1];
			cs.deactiveCoinRenderer = Quad("Deactive Coin", cs.bonusButton.myTransform, -70, 0, 40, 40, Color.gray).GetComponent<MeshRenderer>();
			cs.moreGamesButton = Button("MoreGamesButton", cs.myTransform, 0, -480, 180, 90);
			cs.shopButton = Button("ShopButton", cs.myTransform, 200, -480, 180, 90);
			cs.restorePurchasesButton = Button("RestorePurchasesButton", cs.myTransform, 0, -580, 300, 70);

			// confirm purchase
			var cp = ui.confirmPurchase = Menu<ConfirmPurchaseMenu>("Confirm Purchase", t);
			var title = Texts("Title", cp.myTransform, 0, 180, "");
			cp.title = title[0];
			cp.titleShadow = title[1];
			cp.myMesh = Quad("Icon", cp.myTransform, 0, 60, 100, 100, Color.white);
			cp.colorGameObject = Obj("Colour", cp.myTransform, 50, -20);
			cp.colorTransform = cp.colorGameObject.transform;
			cp.colorMesh = Quad("Swatch", cp.colorTransform, 0, 0, 40, 40, Color.white);
			cp.priceLineTransform = Obj("Price Line", cp.myTransform, 0, -10).transform;
			Quad("Coin", cp.priceLineTransform, -60, -60, 40, 40, Color.yellow);
			cp.priceText = Text("Price", cp.priceLineTransform, 0, -60, "");
			// A second price text offset by (2, -2), like a shadow. Its name ends in "Shadow", so
			// Player.Show skips it.
			cp.price2Text = Text("Price Shadow", cp.priceLineTransform, 2, -62, "");
			cp.okButton = Button("OkButton", cp.myTransform, 130, -200, 200, 90);
			cp.cancelButton = Button("CancelButton", cp.myTransform, -130, -200, 200, 90);

			// buy coins (portals other than Play)
			var bc = ui.buyCoinsMenu = Menu<BuyCoinsMenu>("Buy Coins", t);
			bc.closeButton = Button("CloseButton", bc.myTransform, 270, 450, 70, 70);
			bc.slots = new InAppSlot[4];
			string[] packNames = { "Pack 1", "Pack 2", "Pack 3", "Unlock All" };
			for (int i = 0; i < 4; i++)
			{
				// Four pack buttons at y = 270, 90, -90 and -270. Each has English and Farsi
				// groups of two lines plus their shadows, and lang is reused for each slot.
				var b = Button(packNames[i], bc.myTransform, 0, 270 - i * 180, 560, 150);
				var slot = bc.slots[i] = b.myGameObject.AddComponent<InAppSlot>();
				slot.slotIndex = i;
				slot.colorButton = b;
				lang = Languages(b.myTransform);
				var e1 = Texts("Line 1", lang[0], 0, 25, "");
				var e2 = Texts("Line 2", lang[0], 0, -25, "");
				var g1 = Texts("Line 1", lang[1], 0, 25, "");
				var g2 = Texts("Line 2", lang[1], 0, -25, "");
				slot.line1 = e1[0]; slot.line1Shadow = e1[1]; slot.line2 = e2[0]; slot.line2Shadow = e2[1];
				slot.fline1 = g1[0]; slot.fline1Shadow = g1[1]; slot.fline2 = g2[0]; slot.fline2Shadow = g2[1];
			}

			// free coins: Facebook, video, rate or Twitter (by IsGamePublished), share picture
			var fc = ui.freeCoinsMenu = Menu<FreeCoinsMenu>("Free Coins", t);
			fc.closeButton = Button("CloseButton", fc.myTransform, 270, 450, 70, 70);
			fc.slots = new FreeCoinSlot[4];
			FreeCoinType[] types = { FreeCoinType.Facebook, FreeCoinType.VideoAds, FreeCoinType.Twitter, FreeCoinType.SharePicture };
			string[] offerNames = { "Facebook Offer", "Video Offer", "Rate Or Twitter Offer", "Share Offer" };
			for (int i = 0; i < 4; i++)
			{
				// The offer buttons sit at y = 260, 80, -100 and -280.
				var b = Button(offerNames[i], fc.myTransform, 0, 260 - i * 180, 560, 160);
				var slot = fc.slots[i] = b.myGameObject.AddComponent<FreeCoinSlot>();
				slot.type = types[i];
				slot.button = b;
				var icon = Quad("Icon", b.myTransform, -200, 0, 100, 100, Color.white);
				slot.frames = icon.gameObject.AddComponent<UVASet>();
				slot.frames._MeshCare = icon;
				// Three parallel arrays of 12 entries; the offsets are left at zero.
				slot.frames._TextureCoords = new Rect[12];
				slot.frames._TextureSize = new Vector2[12];
				slot.frames._TextureOffset = new Vector2[12];
				for (int k = 0; k < 12; k++)
				{
					// The 12 icon frames form a 6 × 2 grid of texture rectangles. Frame k starts
					// at x = (k % 6) / 6 and y = (k / 6) × 0.5, so frame 7 is at (1/6, 0.5).
					slot.frames._TextureCoords[k] = new Rect(k % 6 / 6f, k / 6 * 0.5f, 1 / 6f, 0.5f);
					slot.frames._TextureSize[k] = new Vector2(100, 100);
				}
				var done = Quad("Done", b.myTransform, 200, 0, 80, 80, Color.green);
				slot.scaleTo = Scaler(done.gameObject, done);
				// Only the video offer gets the scale animation.
				slot.doesScaleAnimation = types[i] == FreeCoinType.VideoAds;
				slot.iconScaleTo = Scaler(icon.gameObject, icon);
				lang = Languages(b.myTransform);
				slot.lines = new TextMesh[8];
				for (int k = 0; k < 2; k++)
				{
					var name = Texts("Name", lang[k], 0, 30, "");
					var amount = Texts("Coins", lang[k], 0, -30, "");
					// lines holds four texts per language: name, amount, name shadow, amount
					// shadow. English uses indices 0 to 3 and Farsi 4 to 7.
					slot.lines[k * 4] = name[0]; slot.lines[k * 4 + 1] = amount[0];
					slot.lines[k * 4 + 2] = name[1]; slot.lines[k * 4 + 3] = amount[1];
				}
			}

			// rate us
			var ru = ui.rateUsMenu = Menu<RateUsMenu>("Rate Us", t);
			ru.descString = "Rate us and get {0} coins!";
			ru.descFaString = "به ما امتیاز دهید و {0} سکه بگیرید!";
			lang = Languages(ru.myTransform);
			var desc = Texts("Description", lang[0], 0, 100, "");
			var descFa = Texts("Description", lang[1], 0, 100, "");
			ru.descText = desc[0]; ru.descShadowText = desc[1]; ru.descFaText = descFa[0]; ru.descFaShadowText = descFa[1];
			ru.rateButton = Button("RateButton", ru.myTransform, 130, -150, 200, 90);
			ru.cancelButton = Button("CancelButton", ru.myTransform, -130, -150, 200, 90);
			// The Rate Us menu starts inactive.
			ru.myGameObject.SetActive(false);

			// save and share (the screenshot mode)
			var ss = Menu<SaveShareMenu>("Save Share", t, false, false);
			// Save Share is built with no backdrop, on the menu layer.
			ui.saveShareMenu = ss;
			ss.saveLayout = Obj("Save Layout", ss.myTransform, 0, 0);
			// kept clear of the rows' place: a touch that closes a menu reaches the second camera's row in the same frame
			ss.saveButton = Button("SaveButton", ss.saveLayout.transform, 130, -390, 200, 90);
			ss.cancelButton = Button("CancelButton", ss.saveLayout.transform, -130, -390, 200, 90);
			ss.shareLayout = Obj("Share Layout", ss.myTransform, 0, 0);
			// The share layout's Facebook and Twitter buttons take the same y = -390 places as
			// Save and Cancel.
			ss.facebookButton = Button("FacebookButton", ss.shareLayout.transform, -130, -390, 200, 90);
			ss.twitterButton = Button("TwitterButton", ss.shareLayout.transform, 130, -390, 200, 90);
			// The close button sits near the top right corner at (300, 580).
			ss.closeButton = Button("CloseButton", ss.shareLayout.transform, 300, 580, 70, 70);

			// Runs after every Languages call in this method, so every group created above reaches
			// Localization.
			loc.englishTexts = english.ToArray();
			loc.farsiTexts = farsi.ToArray();

			// layout by aspect: the rows' end caps, the top button groups and the alpha slider
			var aspect = Obj("Aspect Ratio Holder", null, 0, 0, 0).AddComponent<AspectRatioHolder>();
			// The aspect holder receives the second camera, the rows' end transforms and
			// backgrounds, the top button groups and the slider holder.
			aspect.secondCamera = cam2;
			aspect.prevButtonTransform = prev;
			aspect.nextButtonTransform = next;
			aspect.backMesh = rowBacks;
			aspect.leftTopButtons = left.transform;
			aspect.rightTopButtons = right.transform;
			aspect.alphaSliderTransform = sliderHolder.transform;
		}
	}
}
