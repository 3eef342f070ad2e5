/*
 * Runs the same command-driven checks on the Bazaar and PlayBazaar portals, where the texts come
 * from the Farsi objects and coins can be bought. Purchases depend on BillingStore.AnswerPaid.
 * While it answers unpaid, tapping a pack, Unlock All or restore grants nothing; after
 * AnswerPaid(true) the same taps credit coins or unlock everything. Each class overrides Portal,
 * so the base class builds its Player for that portal.
 */
using Billing;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
	// G17, G23 on Bazaar, then the portal's branches: the hidden Facebook offer, the store pages, Farsi messages.
	// The example's scene: inAppCoins 500, 1500, 5000 and unlock everything; inAppTexts 0.99 ... 9.99.
	public class BazaarTests : GameTest
	{
		/// <summary>
		/// GameTest reads this when it creates the Player in its constructor and again on each
		/// Restart.
		/// </summary>
		protected override PortalNames Portal { get { return PortalNames.Bazaar; } }

		[Fact]
		public void G17_BuyCoinsShowsLocalizedPacksAndGrantsOnlyWhatIsPaid()
		{
			Run("tap BuyCoinsButton");
			string shown = Run("show");
			Assert.Contains("Pack 1/Farsi/Line 1: سکه 500", shown);
			Assert.Contains("Pack 3/Farsi/Line 2: دلار 4.99 فقط", shown);
			Assert.Contains("Unlock All/Farsi/Line 1: باز کردن همه چیز", shown);
			// While the store answers unpaid, pack 2, Unlock All and restore all leave the coins
			// at 200 and everything locked.
			Run("tap Pack 2", "tap Unlock All", "key escape", "tap RestorePurchasesButton");
			Assert.Contains("Store: restore 0 product(s)", Host.Log);
			Assert.Equal(200, Coins);
			Assert.False(ItemsInfo.Instance.IsEverythingUnlocked);
			BillingStore.AnswerPaid(true);
			Run("tap BuyCoinsButton", "tap Pack 2", "tap Unlock All");
			// Pack 2 is 1500 coins: 200 + 1500 = 1700.
			Assert.Equal(1700, Coins);
			Assert.True(ItemsInfo.Instance.IsEverythingUnlocked);
		}

		[Fact]
		public void G23_BazaarShowsTheFarsiObjectsAndTexts()
		{
			Run("tap FreeCoinsButton");
			string shown = Run("show");
			Assert.Contains("Video Offer/Farsi/Name: یک ویدیو ببینید", shown);
			// No English text object is shown on this portal.
			Assert.DoesNotContain("/English/", shown);
			Run("key escape", "tap Slot 1/Button", "tap Parts Panel/Content/Hairs", "tap Models Panel Button 3");
			Assert.Contains("Confirm Purchase/Title: این را می‌خرید؟", Run("show"));
			Run("tap Confirm Purchase/CancelButton", "tap Models Panel/PalleteButton");
			Pass(10);
			// This triggers the reward the same way as G12; the pattern checks that the Farsi line
			// holds a reward of 20 to 50.
			for (int i = 0; i < 10 && BoardLine2 == ""; i++)
				Run("tap Colors Panel Button " + (1 + i % 2));
			Assert.Matches("^[2-5]0 سکه جایزه گرفتید$", BoardLine2);
		}

		[Fact]
		public void RestoreBringsBackUnlockEverythingBoughtBefore()
		{
			BillingStore.AnswerPaid(true);
			Run("tap BuyCoinsButton", "tap Unlock All", "key escape");
			// DeleteAll wipes the saved prefs, so after Restart the unlock is gone until restore
			// asks the store, which still answers paid.
			PlayerPrefs.DeleteAll();
			Restart();
			Assert.False(ItemsInfo.Instance.IsEverythingUnlocked);
			Run("tap RestorePurchasesButton");
			Assert.True(ItemsInfo.Instance.IsEverythingUnlocked);
		}

		[Fact]
		public void TheFacebookOfferIsHiddenTheOthersMoveUpAndOnlyShownOffersAreCounted()
		{
			Run("tap FreeCoinsButton");
			Assert.False(Obj("Free Coins/Facebook Offer").activeSelf);
			Assert.Equal(170, Obj("Free Coins/Video Offer").transform.localPosition.y);
			// With the Facebook offer hidden, the video offer moves up to 170 and the rate offer
			// to -10.
			Assert.Equal(-10, Obj("Free Coins/Rate Or Twitter Offer").transform.localPosition.y);
			// The hidden offer is not counted.
			Assert.Contains("Notification/Count: 2", Run("show"));
		}

		[Fact]
		public void RatingOpensBazaarsPageAndSharesLinkToIt()
		{
			Run("tap Slot 1/Button");
			Pass(20);
			Run("tap Left Buttons/BackButton", "tap Rate Us/RateButton");
			// Rating here opens the Bazaar store page instead of the Play store.
			Assert.Contains("http://cafebazaar.ir/app/com.galvelio.makeup", Host.OpenedUrls);
			Run("pause", "resume", "tap Slot 1/Button", "tap ScreenshotButton", "tap SaveButton", "tap FacebookButton");
			// The Facebook post's text ends with the same Bazaar link.
			Assert.EndsWith("http://cafebazaar.ir/app/com.galvelio.makeup", System.IO.File.ReadAllText(System.IO.Path.Combine(Dir, "outbox", "facebook-1.txt")));
		}

		[Fact]
		public void ShareMessagesShowInFarsiToo()
		{
			Run("tap Slot 1/Button", "tap ScreenshotButton", "tap SaveButton", "tap FacebookButton");
			Pass(4);
			// The second share comes after the first has already paid the reward.
			Run("tap ScreenshotButton", "tap SaveButton", "tap FacebookButton");
			Pass(0.6f);
			Assert.Contains("Message Board/Farsi/Line 2: You already got the coins", Run("show"));
		}

		[Fact]
		public void TooFewCoinsOpenTheBuyCoinsAndEscapeClosesThem()
		{
			PlayerPrefs.SetInt("coins", 10);
			// The coins are set to 10 before Restart, so the game loads with 10 coins.
			Restart();
			// Confirming the 50-coin model with only 10 coins opens Buy Coins instead of buying.
			Run("tap Slot 1/Button", "tap Parts Panel/Content/Hairs", "tap Models Panel Button 3", "tap Confirm Purchase/OkButton");
			Assert.True(Obj("UI/Buy Coins").activeSelf);
			Run("key escape");
			Assert.False(Obj("UI/Buy Coins").activeSelf);
			// Escape closes Buy Coins and leaves the models panel showing.
			Assert.Contains("Models Panel Button 1", Run("show"));
		}

		static string BoardLine2 { get { return Text("Message Board/Farsi/Line 2"); } }
	}

	// PlayBazaar: Farsi like Bazaar, but the Facebook offer stays and rating opens the Play store
	public class PlayBazaarTests : GameTest
	{
		/// <summary>
		/// Farsi texts as on Bazaar, but the store buttons and the Facebook offer stay.
		/// </summary>
		protected override PortalNames Portal { get { return PortalNames.PlayBazaar; } }

		[Fact]
		public void PlayBazaarIsInFarsiSellsCoinsAndRatesOnPlay()
		{
			Run("tap ShopButton");
			Assert.Contains("Pack 1/Farsi/Line 1: سکه 500", Run("show"));
			Run("key escape", "tap FreeCoinsButton");
			Assert.True(Obj("Free Coins/Facebook Offer").activeSelf);
			Run("key escape", "tap Slot 1/Button");
			Pass(20);
			Run("tap Left Buttons/BackButton", "tap Rate Us/RateButton");
			// Comparing the whole list shows that the Play store link was the only page opened.
			Assert.Equal(new[] { "market://details?id=com.galvelio.makeup" }, Host.OpenedUrls);
		}
	}
}
