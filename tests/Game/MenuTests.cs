/*
 * Checks the free-coin offers and the popups on the Play portal by driving the game with Player
 * commands and reading the coins, the links opened and each offer's Done mark. Offers that open a
 * page pay only when the game resumes. The tests therefore tap, then pause and resume, and then
 * repeat this to show that a second payment never comes. Done reads whether an offer's Done mark
 * is visible; the notification count falls as offers are used.
 */
using UnityEngine;
using Xunit;

namespace Tests.Game
{
	// G15, G16, G22 on Play, then the free-coin offers' rules and the popups the escape key closes.
	// The example's scene: facebookCoins = rateCoins = 100, videoCoins = 30; RateRequestTime 20 s; the game is published
	// (the third offer rates on the store); 200 coins at first, 5 more given away each 30 s.
	public class MenuTests : GameTest
	{
		[Fact]
		public void G15_RatingOpensTheStoreAndOnResumeGivesRateCoinsOnce()
		{
			Run("tap Slot 1/Button");
			Pass(20);
			// 20 s of play lets Back bring up Rate Us, and its RateButton opens the store page.
			Run("tap Left Buttons/BackButton", "tap Rate Us/RateButton");
			Assert.Contains("market://details?id=com.galvelio.makeup", Host.OpenedUrls);
			Run("pause", "resume");
			// The resume after the store pays rateCoins: 200 + 100 = 300, and the popup closes.
			Assert.Equal(300, Coins);
			Assert.False(Obj("UI/Rate Us").activeSelf);
			// Rating also uses up the rate offer, so the count falls from 3 to 2.
			Assert.Contains("Notification/Count: 2", Run("show"));
			Run("pause", "resume");
			// A further resume pays nothing.
			Assert.Equal(300, Coins);
		}

		[Fact]
		public void G16_FreeCoinsOffersTheFourAndPaysFacebookOnResumeOnce()
		{
			Run("tap FreeCoinsButton");
			string shown = Run("show");
			foreach (string offer in new[] { "Like us on Facebook", "Watch a video", "Rate us", "Share a picture" })
				Assert.Contains("/English/Name: " + offer, shown);
			Assert.False(Done("Facebook Offer"));
			Run("tap Facebook Offer");
			Assert.Contains("https://www.facebook.com/galvelio.makeup", Host.OpenedUrls);
			Run("pause", "resume");
			// facebookCoins 100 is paid on resume: 200 + 100 = 300.
			Assert.Equal(300, Coins);
			Assert.True(Done("Facebook Offer"));
			Assert.Contains("Notification/Count: 2", Run("show"));
			Run("tap Facebook Offer", "pause", "resume");
			// Tapping the used offer again and resuming pays nothing.
			Assert.Equal(300, Coins);
		}

		[Fact]
		public void G22_EscapeStepsBackFromColoursToCharactersThenAsksToQuit()
		{
			Run("tap Slot 1/Button", "tap Parts Panel/Content/Hairs", "tap Models Panel/PalleteButton");
			Run("key escape");
			Assert.Contains("Models Panel Button 1", Run("show"));
			Run("key escape");
			Assert.Contains("Parts Panel/Content/Hairs", Run("show"));
			Run("key escape");
			Assert.Contains("Content/Slot 1/Button", Run("show"));
			// This reaches slot 3 and opens its purchase confirm; escape closes the confirm
			// without raising the quit alert.
			Run("drag Character Select/Area -200 0", "wait 0.6", "drag Character Select/Area -200 0", "wait 0.6", "tap Slot 3/Button", "key escape");
			Assert.DoesNotContain("alert:", Run("show"));
			Assert.False(UIManager.Instance.confirmPurchase.IsActive);
			Run("key escape");
			// On the character list with no popup open, escape asks to quit.
			Assert.Contains("alert: Quit Game - Are you sure? [NO/YES]", Run("show"));
			Run("alert YES");
			// Answering YES sets Player.Quit.
			Assert.True(Player.Quit);
		}

		// ---------------------------------------------------------------- free-coin offers

		[Fact]
		public void TheVideoPaysEachTimeAndStaysOffered()
		{
			Run("tap FreeCoinsButton", "tap Video Offer", "tap Video Offer");
			// videoCoins 30 is paid on each tap: 200 + 30 + 30 = 260.
			Assert.Equal(260, Coins);
			Assert.False(Done("Video Offer"));
			// The video is never marked done, so the count stays at 3.
			Assert.Contains("Notification/Count: 3", Run("show"));
		}

		[Fact]
		public void TheRateOfferPaysOnceAndARatedGameIsNotAskedAgain()
		{
			Run("tap FreeCoinsButton", "tap Rate Or Twitter Offer");
			Assert.Contains("market://details?id=com.galvelio.makeup", Host.OpenedUrls);
			Run("pause", "resume", "tap Rate Or Twitter Offer", "pause", "resume");
			// The second tap and resume add nothing: 300 coins.
			Assert.Equal(300, Coins);
			Assert.True(Done("Rate Or Twitter Offer"));
			// Escape closes Free Coins first, so the slot can then be opened.
			Run("key escape", "tap Slot 1/Button");
			Pass(20);
			Run("tap Left Buttons/BackButton");
			// The game is already rated, so 20 s of play and Back no longer bring up Rate Us.
			Assert.False(Obj("UI/Rate Us").activeSelf);
		}

		[Fact]
		public void CancellingRateUsClosesItWithoutCoins()
		{
			Run("tap Slot 1/Button");
			Pass(20);
			Run("tap Left Buttons/BackButton", "tap Rate Us/CancelButton", "pause", "resume");
			Assert.False(Obj("UI/Rate Us").activeSelf);
			Assert.Equal(200, Coins);
			// Cancel opens no page at all.
			Assert.Empty(Host.OpenedUrls);
		}

		[Fact]
		public void AnUnpublishedGameOffersTwitterInsteadOfRatingOnce()
		{
			// The flag is cleared before the popup opens, so the third offer is built with the
			// Twitter label.
			InAppPurchaseManager.Instance.isGamePublished = false;
			Run("tap FreeCoinsButton");
			Assert.Contains("Rate Or Twitter Offer/English/Name: Follow us on Twitter", Run("show"));
			Run("tap Rate Or Twitter Offer");
			Assert.Contains("https://twitter.com/galvelio", Host.OpenedUrls);
			Run("pause", "resume", "tap Rate Or Twitter Offer", "pause", "resume");
			// As with rating, only the first resume pays: 300.
			Assert.Equal(300, Coins);
			Assert.True(Done("Rate Or Twitter Offer"));
			Assert.Contains("Notification/Count: 2", Run("show"));
		}

		[Fact]
		public void TheShareOfferShowsUsedAfterASharedPictureAndCannotBeTapped()
		{
			Run("tap FreeCoinsButton");
			Assert.False(Done("Share Offer"));
			Assert.DoesNotContain("Free Coins/Share Offer\n", Run("show"));
			// Saving a screenshot and sharing it on Facebook uses the share offer, which is then
			// marked done.
			Run("key escape", "tap Slot 1/Button", "tap ScreenshotButton", "tap SaveButton", "tap FacebookButton");
			Run("key escape", "tap FreeCoinsButton");
			Assert.True(Done("Share Offer"));
		}

		// ---------------------------------------------------------------- escape closes the popup first

		[Fact]
		public void EscapeClosesTheOpenPopupBeforeAnythingElse()
		{
			// Escape closes Free Coins first.
			Run("tap FreeCoinsButton", "key escape");
			Assert.False(Obj("UI/Free Coins").activeSelf);
			Run("tap Slot 1/Button", "tap Parts Panel/Content/Hairs", "tap Models Panel Button 3", "key escape");
			// Escape closes the confirm and stays on the models panel.
			Assert.False(Obj("UI/Confirm Purchase").activeSelf);
			Assert.Contains("Models Panel Button 1", Run("show"));
			Run("tap Left Buttons/ScreenshotButton", "key escape");
			// Escape closes the screenshot layout and returns to the parts panel.
			Assert.False(Obj("UI/Save Share").activeSelf);
			Assert.Contains("Parts Panel/Content/Hairs", Run("show"));
			Pass(20);
			Run("tap Left Buttons/BackButton", "key escape");
			Assert.False(Obj("UI/Rate Us").activeSelf);
			// Closing Rate Us with escape raises no alert, so the key does not also reach the quit
			// question.
			Assert.Null(Prime31.EtceteraAndroid.PendingAlert);
			Run("key escape", "alert NO");
			// The next escape asks to quit; answering NO keeps the game running.
			Assert.False(Player.Quit);
		}

		[Fact]
		public void PlayHasNoStoreButtons()
		{
			string shown = Run("show");
			Assert.DoesNotContain("BuyCoinsButton", shown);
			Assert.DoesNotContain("ShopButton", shown);
			// None of the three buy, shop or restore buttons appears on this portal.
			Assert.DoesNotContain("RestorePurchasesButton", shown);
		}

		static bool Done(string offer)
		{
			// An offer counts as done when its Done quad is visible.
			return Obj("Free Coins/" + offer + "/Done").GetComponent<QuadMesh>().Visible;
		}
	}
}
