/*
 * Plays the game through the Player's text commands and checks the printed hierarchy, the coins,
 * the worn items and the saved prefs for each of the first fourteen jobs. Each test starts from
 * the fresh data folder that GameTest creates, so the coins begin at 200 and slot 1 is on screen.
 * Restart reopens the same folder, so anything still there afterwards proves it was saved. Worn
 * identifies a model and colour by the colour its texture shows. Pass runs game frames without
 * sleeping, while the wait command also sleeps real time.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
	// G1-G14: the game's jobs from the character select menu to the make-up scene and back, played by commands.
	// The example's scene: slots 1, 2 free, slot 3 costs priceLevels[2] = 150; 200 coins at first; dailyCoins 50;
	// the hair model 1 and the hair model 0's third colour cost priceLevels[1] = 50 (sorted last).
	public class GameJobs01to14Tests : GameTest
	{
		[Fact]
		public void G01_StartShowsDressedSlotsPricesCoinsBonusAndFreeOffers()
		{
			string shown = Run("show");
			Assert.Contains("UI/Top/Coins: 200", shown);
			Assert.Contains("BonusButton/Bonus Text: COLLECT | BONUS", shown);
			// A fresh start on this portal counts three offers; the count drops as offers are used
			// (see MenuTests).
			Assert.Contains("FreeCoinsButton/Notification/Count: 3", shown);
			Assert.Contains("Content/Slot 1/Button", shown);
			// each slot wears its character's defaults (the second one's hair is model 2)
			Assert.Same(Source(FacePart.Hairs, 2).renderer.sharedMaterial, Obj("Slot 2/Hairs").renderer.sharedMaterial);
			Assert.False(Obj("Slot 2/Lock").activeSelf);
			Assert.True(Obj("Slot 3/Lock").activeSelf);
			// The lock's price label shows priceLevels[2], and slot 2's lock is off because that
			// slot is free.
			Assert.Equal("150", Text("Slot 3/Lock/Price"));
		}

		[Fact]
		public void G02_DragMovesToTheNextOrPreviousSlotAndStartShowsTheLastOpened()
		{
			// A 200-pixel drag to the left moves to the next slot, and a drag to the right moves
			// back; Pass(0.6f) runs frames so the move settles before show reads the hierarchy.
			Run("drag Character Select/Area -200 0");
			Pass(0.6f);
			Assert.Contains("Content/Slot 2/Button", Run("show"));
			Run("drag Character Select/Area 200 0");
			Pass(0.6f);
			Assert.Contains("Content/Slot 1/Button", Run("show"));
			Run("drag Character Select/Area -200 0");
			Pass(0.6f);
			// Opening slot 2 records it as the last one opened, so after Restart the list starts
			// on slot 2 and slot 1 is not shown.
			Run("tap Slot 2/Button");
			Restart();
			string shown = Run("show");
			Assert.Contains("Content/Slot 2/Button", shown);
			Assert.DoesNotContain("Content/Slot 1/Button", shown);
		}

		[Fact]
		public void G03_DailyBonusAddsCoinsOnceAndCountsDownEachSecond()
		{
			Run("tap BonusButton");
			// dailyCoins 50 is added once: 200 + 50 = 250.
			Assert.Equal(250, Coins);
			Assert.Contains("Bonus Text: 24:0':0\" | BONUS", Run("show"));
			// the countdown reads the real clock: the tap's frames took no real time, so its first tick may count 0 s
			Run("wait 2");
			Assert.Matches("Bonus Text: 23:59':\\d+\" \\| BONUS", Run("show"));
			// A second tap while the countdown runs pays nothing, so the coins stay at 250.
			Run("tap BonusButton");
			Assert.Equal(250, Coins);
		}

		[Fact]
		public void G04_OpeningASlotShowsItsLookTheScenesPanelsAndRoomForTheAd()
		{
			Run("tap Slot 1/Button");
			string shown = Run("show");
			Assert.Contains("Parts Panel/Content/Hairs", shown);
			Assert.Contains("Left Buttons/BackButton", shown);
			// The BonusButton is gone because opening a slot leaves the character select screen.
			Assert.DoesNotContain("BonusButton", shown);
			Assert.True(Obj("Destination Body").activeSelf);
			// Slot 1 wears hair model 0 with colour 0 by default and no eye shadow; Worn reports
			// (-1, -1) when the destination quad is hidden.
			Assert.Equal((0, 0), Worn(FacePart.Hairs));
			Assert.Equal((-1, -1), Worn(FacePart.EyeShadow));
			Assert.True(Obj("UI/Ads Place").activeSelf);
			// With the ad's place active, the bottom panel sits 50 units up; G24 shows it at 0
			// once ads are removed.
			Assert.Equal(50, Obj("UI/Bottom").transform.localPosition.y);
		}

		[Fact]
		public void G05_BuyingALockedSlotTakesItsPriceAndUnlocksItForGood()
		{
			// Two left drags, each followed by a real 0.6 s wait, reach slot 3, the locked one.
			Run("drag Character Select/Area -200 0", "wait 0.6", "drag Character Select/Area -200 0", "wait 0.6");
			Run("tap Slot 3/Button");
			string shown = Run("show");
			Assert.Contains("Confirm Purchase/Title: are you sure you want to | buy this character?", shown);
			Assert.Contains("Confirm Purchase/Price Line/Price: 150", shown);
			Run("tap Confirm Purchase/OkButton");
			// 200 - 150 = 50 coins remain after the purchase.
			Assert.Equal(50, Coins);
			Restart();
			// The lock stays off after Restart, so the unlock was written to the data folder.
			Assert.False(Obj("Slot 3/Lock").activeSelf);
		}

		[Fact]
		public void G06_AFreeModelIsPutOnWithItsFirstColourAndSaved()
		{
			Run("tap Slot 1/Button", "tap Parts Panel/Content/Hairs");
			string shown = Run("show");
			// sorted by price: the locked hair (model 1) comes last, with its price
			Assert.Contains("Models Panel Button 3 (locked)", shown);
			Assert.Contains("Models Panel Button 3/Lock 1/Price: 50", shown);
			// The buttons are sorted by price, so button 1 is model 0, button 2 is model 2 and
			// button 3 is the priced model 1; tapping button 2 therefore wears (2, 0).
			Run("tap Models Panel Button 2");
			Assert.Equal((2, 0), Worn(FacePart.Hairs));
			Assert.True(Obj("Change Effect").GetComponent<QuadMesh>().Visible);
			// The saved model value for character 0's hair becomes 2, which is what Restart would
			// load.
			Assert.Equal(2, PlayerPrefs.GetInt("character0-model7"));
		}

		[Fact]
		public void G07_AColourRecoloursTheItemIsSavedAndBackReturnsToModels()
		{
			Run("tap Slot 1/Button", "tap Parts Panel/Content/Hairs", "tap Models Panel/PalleteButton");
			Assert.Contains("Colors Panel Button 3 (locked)", Run("show"));
			// Button 2 is colour index 1, so the hair becomes (0, 1) and the saved colour value is
			// 1.
			Run("tap Colors Panel Button 2");
			Assert.Equal((0, 1), Worn(FacePart.Hairs));
			Assert.Equal(1, PlayerPrefs.GetInt("character0-color7"));
			Run("tap Colors Panel/BackButton");
			Assert.Contains("Models Panel Button 1", Run("show"));
		}

		[Fact]
		public void G08_ALockedColourAsksWithSwatchAndPriceThenOkBuysAndWearsIt()
		{
			// the palette after a refused model opens the worn model's colours
			Run("tap Slot 1/Button", "tap Parts Panel/Content/Hairs", "tap Models Panel Button 3", "tap Confirm Purchase/CancelButton");
			// After the cancel, model 0 is still worn, so Colors Panel Button 3 is model 0's third
			// colour, the one priced at 50.
			Run("tap Models Panel/PalleteButton", "tap Colors Panel Button 3");
			Assert.Contains("Confirm Purchase/Price Line/Price: 50", Run("show"));
			// A colour purchase shows a swatch of the colour in the confirm box alongside the
			// price.
			Assert.True(Obj("Confirm Purchase/Colour").activeSelf);
			Run("tap Confirm Purchase/OkButton");
			// 200 - 50 = 150.
			Assert.Equal(150, Coins);
			Assert.Equal((0, 2), Worn(FacePart.Hairs));
			// Only the colour was bought; the hair model 1 item stays unbought.
			Assert.False(ItemsInfo.Instance.IsItemPurchased("Hairs1"));
			// Once bought, the third colour is no longer locked, so no button in the panel carries
			// the locked mark.
			Assert.DoesNotContain("(locked)", Run("show"));
		}

		[Fact]
		public void G09_TheAlphaSliderFadesTheItemAndItsTinySparklesAndIsRestored()
		{
			Run("tap Slot 1/Button", "tap Parts Panel/Content/Lipsticks");
			// the knob stands at 1; 250 units to the left is 0 (1.6 units a pixel)
			Run("drag Alpha Slider/Slider/Knob -78.125 0");
			Assert.Equal(0.5f, LipAlpha, 2);
			// the sparkles shown while dragging have gone; those shown now came after
			Pass(1.5f);
			var sparkles = Host.AllObjects.Where(go => go.name.StartsWith("Tiny Sparkles ")).Select(go => go.GetComponent<QuadMesh>()).Where(q => q.Visible);
			Assert.NotEmpty(sparkles);
			// Every sparkle still visible carries the item's new alpha of 0.5.
			Assert.All(sparkles, q => Assert.Equal(0.5f, q.SolidColor.a, 2));
			Restart();
			Run("tap Slot 1/Button");
			// The alpha survives Restart, so it was saved with the character.
			Assert.Equal(0.5f, LipAlpha, 2);
		}

		[Fact]
		public void G10_RandomKeepsHairDressModelsSkinAndBrowColourAndWearsNoLockedColour()
		{
			// A fixed seed makes RandomButton pick the same sequence on every run, so the check on
			// distinct eyes cannot fail by chance.
			UnityEngine.Random.InitState(10);
			// Choosing eyebrow colour index 1 first lets the loop check that Random keeps it.
			Run("tap Slot 1/Button", "tap Parts Panel/Content/Eyebrows", "tap Colors Panel Button 2");
			var eyes = new System.Collections.Generic.HashSet<(int, int)>();
			for (int i = 0; i < 8; i++)
			{
				Run("tap RandomButton");
				// the hair model 0's third colour is locked
				Assert.Contains(Worn(FacePart.Hairs), new[] { (0, 0), (0, 1) });
				Assert.Equal(0, Worn(FacePart.Dress).Item1);
				Assert.Equal(1, Worn(FacePart.Eyebrows).Item2);
				// The skin keeps model 0's first colour, compared on the skin mesh's solid colour.
				Assert.Equal(Source(FacePart.Skin, 0).colors[0].color, GameController.Instance.destSkinMesh.SolidColor);
				eyes.Add(Worn(FacePart.Eyes));
			}
			// More than two distinct eye pairs over eight taps show that Random does change the
			// eyes.
			Assert.True(eyes.Count > 2);
		}

		[Fact]
		public void G11_ResetAsksAndYesRestoresAndSavesTheDefaults()
		{
			Run("tap Slot 1/Button", "tap Parts Panel/Content/Hairs", "tap Models Panel Button 2");
			Run("tap DefaultButton");
			// The show output lists a pending alert with its title, its text and its buttons.
			Assert.Contains("alert: Reset - Are you sure you want to reset your character? [NO/YES]", Run("show"));
			Run("alert YES");
			Assert.Equal((0, 0), Worn(FacePart.Hairs));
			// The reset also saves model 0 as the hair value.
			Assert.Equal(0, PlayerPrefs.GetInt("character0-model7"));
		}

		[Fact]
		public void G12_FiveToNineChangesAfterRewardTimeBringTheBoardAndItsCoins()
		{
			Run("tap Slot 1/Button", "tap Parts Panel/Content/Hairs", "tap Models Panel/PalleteButton");
			// Ten seconds of game time pass before the changes are counted, so the reward time has
			// gone by.
			Pass(10);
			int changes = 0;
			while (BoardLine2 == "" && changes < 10)
				Run("tap Colors Panel Button " + (1 + ++changes % 2));
			Assert.InRange(changes, 5, 9);
			int reward = int.Parse(BoardLine2.Substring("You are rewarded ".Length));
			Assert.Contains(reward, new[] { 20, 30, 40, 50 });
			Pass(0.6f);
			string shown = Run("show");
			Assert.Contains("Message Board/English/Line 2: You are rewarded " + reward, shown);
			Assert.Matches("Line 1: (Beautiful|Gorgeous|Stunning)!", shown);
			// The reward is already added to the coins: for example, 200 + 30 = 230.
			Assert.Equal(200 + reward, Coins);
		}

		[Fact]
		public void G13_TheCounterCountsToTheNewTotalAndCoinsAreGivenAway()
		{
			Run("tap BonusButton");
			int counted = int.Parse(Text("UI/Top/Coins"));
			// Right after the tap, the label shows a value between the old and new totals, so it
			// counts up rather than jumping to the new total.
			Assert.InRange(counted, 201, 249);
			Pass(0.5f);
			// After 0.5 s the counter has reached the new total of 250.
			Assert.Contains("UI/Top/Coins: 250", Run("show"));
			// GiveAwayTime 6 s a coin, given 5 at a time: 30 s of play since the start
			Pass(30);
			// 250 + 5 = 255 coins, and the label shows the same value with no extra wait.
			Assert.Equal(255, Coins);
			Assert.Contains("UI/Top/Coins: 255", Run("show"));
		}

		[Fact]
		public void G14_BackReturnsToSlotsAsksToRateAndShowsAnInterstitial()
		{
			Run("tap Slot 1/Button");
			// 20 s of play reaches RateRequestTime, so Back brings up Rate Us.
			Pass(20);
			Run("tap Left Buttons/BackButton");
			string shown = Run("show");
			Assert.Contains("BonusButton/Bonus Text: COLLECT | BONUS", shown);
			Assert.Contains("Rate Us/English/Description: Rate us and get 100 coins!", shown);
			Assert.False(Obj("Destination Body").activeSelf);
			// The first Back only requests an interstitial; after another 20 s of play, the second
			// Back shows it.
			Assert.Contains("Interstitial requested", Host.Log);
			Run("tap Rate Us/CancelButton", "tap Slot 1/Button");
			Pass(20);
			Run("tap Left Buttons/BackButton");
			Assert.Contains("Interstitial shown", Host.Log);
		}

		static float LipAlpha
		{
			// The lipstick's alpha is read from the solid colour of its destination mesh.
			get { return GameController.Instance.GetDestinationItem((int)FacePart.Lipsticks).mySprite.MeshCare.SolidColor.a; }
		}

		static string BoardLine2 { get { return Text("Message Board/English/Line 2"); } }
	}
}
