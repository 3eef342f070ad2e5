using System;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
	// The rules G3, G12-G14 rest on: the bonus's 24 hours from the saved "lastplaydate", the reward's change count
	// and RewardTime, the counter's duration, and when going back asks to rate or shows an ad.
	public class CoinsRulesTests : GameTest
	{
		[Fact]
		public void Bonus_Comes24HoursAfterTheSavedDateAndAFutureDateStartsAgain()
		{
			SaveLastPlay(DateTime.Now.AddHours(-24).AddSeconds(-1));
			Assert.Contains("Bonus Text: COLLECT | BONUS", Run("show"));
			// About one hour is left. The pattern accepts either side of the second boundary.
			SaveLastPlay(DateTime.Now.AddHours(-23).AddSeconds(-0.5));
			Assert.Matches("Bonus Text: (1:0':0|0:59':59)\" \\| BONUS", Run("show"));
			// a date to come (the clock was put back) counts as collected now
			SaveLastPlay(DateTime.Now.AddHours(1));
			Assert.Contains("Bonus Text: 24:0':0\" | BONUS", Run("show"));
			// The future date is overwritten with the current time.
			Assert.InRange(long.Parse(PlayerPrefs.GetString("lastplaydate")), DateTime.Now.AddSeconds(-5).Ticks, DateTime.Now.Ticks);
			Run("tap BonusButton");
			// With 24 hours left the button gives nothing.
			Assert.Equal(200, Coins);
		}

		[Fact]
		public void Reward_WaitsForRewardTimeHoweverManyChangesAndThenForTheNext()
		{
			Run("tap Slot 1/Button", "tap Parts Panel/Content/Hairs", "tap Models Panel/PalleteButton");
			for (int i = 0; i < 9; i++)
				Run("tap Colors Panel Button " + (1 + i % 2));
			// Changes made before RewardTime give no reward, however many there are.
			Assert.Equal("", BoardLine2);
			Pass(10);
			Run("tap Colors Panel Button 2");
			Assert.StartsWith("You are rewarded ", BoardLine2);
			int rewarded = int.Parse(BoardLine2.Substring("You are rewarded ".Length));
			// Nine more changes must not give a second reward.
			for (int i = 0; i < 9; i++)
				Run("tap Colors Panel Button " + (1 + i % 2));
			Pass(1);
			Assert.Equal(200 + rewarded, Coins);
		}

		[Fact]
		public void Counter_CountsABigChangeForTheWholeCountingDuration()
		{
			Run("drag Character Select/Area -200 0", "wait 0.6", "drag Character Select/Area -200 0", "wait 0.6");
			// Slot 3 costs 150, taking 200 coins down to 50.
			Run("tap Slot 3/Button", "tap Confirm Purchase/OkButton");
			// 150 coins >= minCoins: one second; 50 coins took half of it (G13)
			Pass(0.6f);
			// Still counting, so strictly between 200 and 50.
			Assert.InRange(int.Parse(CoinsText), 51, 199);
			Pass(0.5f);
			Assert.Equal("50", CoinsText);
		}

		[Fact]
		public void Back_AsksToRateOnlyAfterRateRequestTimeAndUntilRated()
		{
			Run("tap Slot 1/Button", "tap Left Buttons/BackButton");
			Assert.DoesNotContain("Rate Us", Run("show"));
			// Leaving this soon shows no interstitial ad either.
			Assert.DoesNotContain(Host.Log, line => line.StartsWith("Interstitial"));
			Run("tap Slot 1/Button");
			Pass(20);
			// Rating gives 100 coins. Pause and resume stand for leaving the app and coming back.
			Run("tap Left Buttons/BackButton", "tap Rate Us/RateButton", "pause", "resume");
			Assert.Equal(300, Coins);
			Run("tap Slot 1/Button");
			Pass(20);
			Run("tap Left Buttons/BackButton");
			Assert.DoesNotContain("Rate Us", Run("show"));
		}

		void SaveLastPlay(DateTime when)
		{
			PlayerPrefs.SetString("lastplaydate", when.Ticks.ToString());
			Restart();
		}

		static string BoardLine2 { get { return Text("Message Board/English/Line 2"); } }

		static string CoinsText { get { return Text("UI/Top/Coins"); } }
	}
}
