/*
 * Exercises taking, saving and sharing the screenshot through Player commands. It checks where the
 * body stands, the files written to the data folder and its outbox, the messages and the rewards.
 * Save() opens slot 1, takes the screenshot and saves it, so each share test starts from the share
 * layout. Each share writes numbered text and image files to the outbox, and only the first
 * successful share pays. Failures are forced by making the outbox path a file, deleting the
 * screenshot or refusing the Twitter login.
 */
using System;
using System.IO;
using System.Reflection;
using Prime31;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
	// G18-G21, G24, G25: the screenshot, saving and sharing it, and the ads' room; then the share's branches.
	// The example's scene: the body stands at (0, 60) (110 with the ad's 50), at (0, 120) scaled 0.7 for the screenshot;
	// images are named MakeUp-N.png; a first share pays facebookShareCoins = 80 (a Twitter share twitterShareCoins = 70)
	// on the message board; 200 coins at first.
	public class SharingTests : GameTest
	{
		/// <summary>
		/// Each post's text, followed by the link, is compared against these values.
		/// </summary>
		const string Post = "My new make-up!";
		const string PlayLink = "https://play.google.com/store/apps/details?id=com.galvelio.makeup";

		[Fact]
		public void G18_ScreenshotFramesTheBodySaveWritesItToTheGalleryAndCancelReturns()
		{
			Run("tap Slot 1/Button", "tap ScreenshotButton");
			// The screenshot view moves the body to (0, 120) and scales it to 0.7.
			Assert.Equal(new Vector3(0, 120, 0), Body.localPosition);
			Assert.Equal(0.7f, Body.localScale.x, 3);
			Assert.True(Obj("UI/Frame").activeSelf);
			Run("tap Save Layout/CancelButton");
			Assert.Contains("Parts Panel/Content/Hairs", Run("show"));
			// Cancel returns the body to 110, which is 60 plus the ad's 50.
			Assert.Equal(new Vector3(0, 110, 0), Body.localPosition);
			Run("tap ScreenshotButton", "tap SaveButton");
			Assert.True(File.Exists(Path.Combine(Dir, FacebookComboUI.screenshotFilename)));
			Assert.True(File.Exists(Path.Combine(Dir, "MakeUp-1.png")));
			// Saving writes the screenshot file plus the numbered image in the data folder and a
			// copy in the gallery.
			Assert.True(File.Exists(Path.Combine(Dir, "gallery", "MakeUp-1.png")));
			string shown = Run("show");
			Assert.Contains("Share Layout/FacebookButton", shown);
			// The share layout replaces the save layout.
			Assert.DoesNotContain("SaveButton", shown);
		}

		[Fact]
		public void G19_TheFirstFacebookShareIsPostedAndRewarded()
		{
			Save();
			Run("tap FacebookButton");
			// The post is the text, a newline, then the Play link.
			Assert.Equal(Post + Environment.NewLine + PlayLink, File.ReadAllText(Outbox("facebook-1.txt")));
			// The posted image is byte for byte the saved screenshot.
			Assert.Equal(File.ReadAllBytes(Path.Combine(Dir, FacebookComboUI.screenshotFilename)), File.ReadAllBytes(Outbox("facebook-1.png")));
			Pass(0.6f);
			string shown = Run("show");
			Assert.Contains("Message Board/English/Line 1: Sharing is caring!", shown);
			Assert.Contains("Message Board/English/Line 2: You are rewarded 80", shown);
			Assert.Contains("Parts Panel/Content/Hairs", shown);
			// facebookShareCoins 80: 200 + 80 = 280.
			Assert.Equal(280, Coins);
			// The first share also uses up the free-coin offer for sharing a picture.
			Assert.False(ItemsInfo.Instance.FreeCoinIsAvailable(FreeCoinType.SharePicture));
		}

		[Fact]
		public void G20_TwitterLogsInFirstThenPostsTheTextAndImageAndRewards()
		{
			// With Twitter logged out, the tap must log in before it can post.
			LogOutOfTwitter();
			Save();
			string printed = Run("tap TwitterButton");
			// Both lines are printed, and the login line comes before the posted line.
			Assert.True(printed.IndexOf("Twitter: logged in") >= 0 && printed.IndexOf("Twitter: logged in") < printed.IndexOf("Twitter: posted"));
			Assert.Equal(Post + Environment.NewLine + PlayLink, File.ReadAllText(Outbox("twitter-1.txt")));
			Assert.True(File.Exists(Outbox("twitter-1.png")));
			Pass(0.6f);
			Assert.Contains("Message Board/English/Line 2: You are rewarded 70", Run("show"));
			// twitterShareCoins 70: 200 + 70 = 270.
			Assert.Equal(270, Coins);
		}

		[Fact]
		public void G21_EmailAttachesTheLastSavedImage()
		{
			Save();
			// Closing the share layout and saving again writes MakeUp-2.png.
			Run("tap Share Layout/CloseButton", "tap ScreenshotButton", "tap SaveButton");
			UIManager.Instance.ShareScreenshotByEmail();
			string draft = File.ReadAllText(Outbox("email-1.txt"));
			// The email draft attaches the newest image, MakeUp-2.
			Assert.Contains("Attachment: " + Dir + "/MakeUp-2.png", draft);
			Assert.True(File.Exists(Outbox("email-1-MakeUp-2.png")));
		}

		[Fact]
		public void G24_RemovingAdsIsSavedAndTakesPanelsAndBodyToTheNoAdPlace()
		{
			Run("tap Slot 1/Button");
			UIManager.Instance.RemoveAd();
			// RemoveAd drops the bottom panel to 0 and puts the body at 60.
			Assert.Equal(0, Obj("UI/Bottom").transform.localPosition.y);
			Assert.Equal(60, Body.localPosition.y);
			Run("tap ScreenshotButton", "tap Save Layout/CancelButton");
			// After a screenshot is cancelled, the body returns to 60, not to 110.
			Assert.Equal(60, Body.localPosition.y);
			Restart();
			Run("tap Slot 1/Button");
			// The ad-free layout survives Restart, so the removal was saved.
			Assert.Equal(0, Obj("UI/Bottom").transform.localPosition.y);
		}

		[Fact]
		public void G25_TheBannerIsHiddenWhileTheScreenshotIsTakenAndShownAfter()
		{
			Save();
			int hidden = Host.Log.IndexOf("Banner Bottom Banner hidden");
			// InRange proves the hide was logged at all and before the capture; the show comes
			// after the capture.
			Assert.InRange(hidden, 0, Host.Log.IndexOf("actually screenshot"));
			Assert.True(Host.Log.IndexOf("Banner Bottom Banner shown") > Host.Log.IndexOf("actually screenshot"));
		}

		// ---------------------------------------------------------------- the share's branches

		[Fact]
		public void LaterSharesArePostedButSayTheCoinsWereGiven()
		{
			LogOutOfTwitter();
			Save();
			// The first share takes the reward, so every later share pays nothing.
			Run("tap FacebookButton");
			Pass(0.6f);
			foreach (string button in new[] { "FacebookButton", "TwitterButton" })
			{
				Run("tap ScreenshotButton", "tap SaveButton", "tap " + button);
				Pass(0.6f);
				string shown = Run("show");
				Assert.Contains("Line 1: Thanks for sharing", shown);
				Assert.Contains("Line 2: You already got the coins", shown);
			}
			// Only the first share's 80 was added: 280.
			Assert.Equal(280, Coins);
			// Later shares are still posted, numbered per network.
			Assert.True(File.Exists(Outbox("facebook-2.txt")) && File.Exists(Outbox("twitter-1.txt")));
			Run("tap ScreenshotButton", "tap SaveButton");
			// The earlier Twitter login is remembered, so this post does not log in again.
			Assert.DoesNotContain("logged in", Run("tap TwitterButton"));
		}

		[Fact]
		public void FailedSharesSaySoGiveNothingAndReturnToTheScene()
		{
			Save();
			// A file named outbox stops the outbox folder from being made, so the Facebook post
			// fails.
			File.WriteAllText(Path.Combine(Dir, "outbox"), "not a folder");
			Run("tap FacebookButton");
			Pass(0.6f);
			Assert.Contains("Line 1: Share failed!", Run("show"));
			Pass(4);
			Run("tap ScreenshotButton", "tap SaveButton");
			// Without the screenshot file, the Twitter share fails.
			File.Delete(Path.Combine(Dir, FacebookComboUI.screenshotFilename));
			Run("tap TwitterButton");
			Pass(0.6f);
			string shown = Run("show");
			Assert.Contains("Line 1: Twitter Share failed!", shown);
			Pass(4);
			LogOutOfTwitter();
			// The next Twitter tap has to log in, and the login is refused.
			TwitterCombo.RefuseLogin = true;
			Run("tap ScreenshotButton", "tap SaveButton", "tap TwitterButton");
			Pass(0.6f);
			shown = Run("show");
			Assert.Contains("Line 1: Login to twitter failed!", shown);
			Assert.Contains("Parts Panel/Content/Hairs", shown);
			Assert.Equal(200, Coins);
			Assert.True(ItemsInfo.Instance.FreeCoinIsAvailable(FreeCoinType.SharePicture));
			// After all three failures, no coins have been paid, the share offer is still
			// available and no progress dialog is left open.
			Assert.False(EtceteraAndroid.ProgressDialogShown);
		}

		[Fact]
		public void AMissingScreenshotIsLoggedAndTheShareLayoutStaysUsable()
		{
			Save();
			File.Delete(Path.Combine(Dir, FacebookComboUI.screenshotFilename));
			Run("tap FacebookButton");
			// The missing file is only logged, and no progress dialog is left open.
			Assert.Contains(Host.Log, line => line.StartsWith("there is no screenshot avaialable at path: "));
			Assert.False(EtceteraAndroid.ProgressDialogShown);
			Run("tap Share Layout/CloseButton");
			Assert.Contains("Parts Panel/Content/Hairs", Run("show"));
		}

		[Fact]
		public void AfterTheEmailComposerTheGameCanBeTouchedAgain()
		{
			Save();
			UIManager.Instance.ShareScreenshotByEmail();
			Run("pause", "resume");
			// Resuming after the email composer closes the progress dialog, so the game takes
			// touches again.
			Assert.False(EtceteraAndroid.ProgressDialogShown);
			Run("tap Share Layout/CloseButton");
			Assert.Contains("Parts Panel/Content/Hairs", Run("show"));
		}

		void Save() { Run("tap Slot 1/Button", "tap ScreenshotButton", "tap SaveButton"); }

		string Outbox(string name) { return Path.Combine(Dir, "outbox", name); }

		static Transform Body { get { return GameController.Instance.destBodyTransform; } }

		// as on a phone where the player has not logged in to Twitter
		static void LogOutOfTwitter()
		{
			// This sets TwitterCombo's private static loggedIn field to false through reflection.
			typeof(TwitterCombo).GetField("loggedIn", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		}
	}
}
