/*
 * Drives the game through text commands given to Run (taps, drags, "show" and alert answers) and
 * checks the coins, the pair Worn returns for a face part, and saved PlayerPrefs. Restart reloads
 * the game, so the steps after it show what was kept.
 */
using UnityEngine;
using Xunit;

namespace Tests.Game
{
	// The rules G4-G11 rest on: locks and prices, saved looks per character, removable parts, the panels' way,
	// the alpha slider's place, random and reset.
	public class AppearanceRulesTests : GameTest
	{
		[Fact]
		public void Locks_ABoughtModelIsWornAndStaysUnlockedAfterARestart()
		{
			// Models Panel Button 3 is locked, so tapping it opens the purchase confirmation
			// priced at 50 with no colour line.
			Run("tap Slot 1/Button", "tap Parts Panel/Content/Hairs", "tap Models Panel Button 3");
			Assert.Contains("Confirm Purchase/Price Line/Price: 50", Run("show"));
			Assert.False(Obj("Confirm Purchase/Colour").activeSelf);
			Run("tap Confirm Purchase/OkButton");
			// The starting 200 coins less the price of 50 leaves 150.
			Assert.Equal(150, Coins);
			Assert.Equal((1, 0), Worn(FacePart.Hairs));
			Restart();
			Run("tap Slot 1/Button");
			Assert.Equal((1, 0), Worn(FacePart.Hairs));
			Run("tap Parts Panel/Content/Hairs");
			Assert.DoesNotContain("(locked)", Run("show"));
		}

		[Fact]
		public void Locks_CancelOrTooFewCoinsBuyNothingAndTooFewOpenFreeCoins()
		{
			// Cancelling buys nothing, so the coins stay at 200.
			Run("tap Slot 1/Button", "tap Parts Panel/Content/Hairs", "tap Models Panel Button 3", "tap Confirm Purchase/CancelButton");
			Assert.Equal(200, Coins);
			// 40 coins is below the price of 50. Restart loads the changed amount.
			PlayerPrefs.SetInt("coins", 40);
			Restart();
			Run("tap Slot 1/Button", "tap Parts Panel/Content/Hairs", "tap Models Panel Button 3", "tap Confirm Purchase/OkButton");
			// Confirming without enough coins opens Free Coins instead, and nothing is bought or
			// worn.
			Assert.Contains("Free Coins/CloseButton", Run("show"));
			Assert.Equal(40, Coins);
			Assert.Equal((0, 0), Worn(FacePart.Hairs));
			Assert.False(ItemsInfo.Instance.IsItemPurchased("Hairs1"));
		}

		[Fact]
		public void Locks_EverythingUnlockedShowsNoLocksAndTakesNoCoins()
		{
			// With everything unlocked, neither the models nor the colours show locks, and wearing
			// model 3 takes no coins.
			ItemsInfo.Instance.EverythingUnlocked();
			Run("tap Slot 1/Button", "tap Parts Panel/Content/Hairs");
			Assert.DoesNotContain("(locked)", Run("show"));
			Run("tap Models Panel Button 3");
			Assert.Equal((1, 0), Worn(FacePart.Hairs));
			Run("tap Models Panel/PalleteButton");
			Assert.DoesNotContain("(locked)", Run("show"));
			Assert.Equal(200, Coins);
		}

		[Fact]
		public void Saved_TwoCharactersKeepTheirOwnLooksAcrossARestart()
		{
			Run("tap Slot 1/Button", "tap Parts Panel/Content/Hairs", "tap Models Panel Button 2", "tap Left Buttons/BackButton");
			// Dragging the character selection left reaches slot 2, and dragging right later
			// returns to slot 1.
			Run("drag Character Select/Area -200 0");
			Pass(0.6f);
			Run("tap Slot 2/Button");
			// The second character starts with its own hairs, not the first character's change.
			Assert.Equal((2, 0), Worn(FacePart.Hairs));
			Run("tap Parts Panel/Content/Hairs", "tap Models Panel Button 1");
			Restart();
			Run("tap Slot 2/Button");
			// After the restart, each character keeps its own saved hairs.
			Assert.Equal((0, 0), Worn(FacePart.Hairs));
			Run("tap Left Buttons/BackButton", "drag Character Select/Area 200 0");
			Pass(0.6f);
			Run("tap Slot 1/Button");
			Assert.Equal((2, 0), Worn(FacePart.Hairs));
		}

		[Fact]
		public void Removable_NoneTakesOffOnlyPartsThatCanBeRemoved()
		{
			Run("tap Slot 1/Button", "tap Parts Panel/Content/Earing", "tap Models Panel/PalleteButton");
			Run("tap Colors Panel/Content/NoneButton");
			// (-1, -1) means the part is off, and -1 is also saved under the first character's
			// key.
			Assert.Equal((-1, -1), Worn(FacePart.Earing));
			Assert.Equal(-1, PlayerPrefs.GetInt("character0-model1"));
			Run("tap Colors Panel/BackButton", "tap Models Panel/BackButton", "tap Parts Panel/Content/Hairs");
			// Hairs can't be removed, so their colours offer no None button.
			Assert.DoesNotContain("NoneButton", Run("show"));
		}

		[Fact]
		public void Panels_APartWithOneModelOrLockedModelsOpensItsColoursAndBackReturnsToParts()
		{
			// The Tiara opens its colours directly, without a models panel.
			Run("tap Slot 1/Button", "tap Parts Panel/Content/Tiara");
			string shown = Run("show");
			Assert.Contains("Colors Panel Button 1", shown);
			Assert.DoesNotContain("Models Panel Button", shown);
			// the first character wears no tiara: opening it puts the first free colour on
			Assert.Equal((0, 0), Worn(FacePart.Tiara));
			Run("tap Colors Panel/BackButton", "tap Parts Panel/Content/Eyebrows");
			shown = Run("show");
			Assert.Contains("Colors Panel Button 1", shown);
			Assert.DoesNotContain("Models Panel Button", shown);
		}

		[Fact]
		public void AlphaSlider_ShownOnlyForAWornPartWithOneAndKeptWhenItsModelChanges()
		{
			Run("tap Slot 1/Button", "tap Parts Panel/Content/Hairs");
			Assert.DoesNotContain("Knob", Run("show"));
			// the first character wears no eye shadow
			Run("tap Models Panel/BackButton", "tap Parts Panel/Content/EyeShadow");
			Assert.DoesNotContain("Knob", Run("show"));
			Run("tap Models Panel Button 1");
			Assert.Contains("Alpha Slider/Slider/Knob", Run("show"));
			// This drag puts the alpha at 0.5, and picking another model keeps that alpha.
			Run("drag Alpha Slider/Slider/Knob -78.125 0", "tap Models Panel Button 2");
			Assert.Equal((1, 0), Worn(FacePart.EyeShadow));
			Assert.Equal(0.5f, GameController.Instance.GetDestinationItem((int)FacePart.EyeShadow).mySprite.MeshCare.SolidColor.a, 2);
		}

		[Fact]
		public void Random_LeavesPartsNotWornOffAndReturnsToTheParts()
		{
			Run("tap Slot 1/Button", "tap Parts Panel/Content/Eyes");
			for (int i = 0; i < 3; i++)
			{
				// Each of three random tries leaves these six parts off and returns to the parts
				// panel.
				Run("tap RandomButton");
				foreach (FacePart off in new[] { FacePart.EyeShadow, FacePart.Facials, FacePart.Blusher, FacePart.Sunglasses, FacePart.Tatto, FacePart.Tiara })
					Assert.Equal((-1, -1), Worn(off));
			}
			Assert.Contains("Parts Panel/Content/Eyes", Run("show"));
		}

		[Fact]
		public void Random_WearsABoughtColour()
		{
			// A fixed seed makes the eight random tries repeatable, so the bought third colour,
			// (0, 2), is among them.
			UnityEngine.Random.InitState(3);
			Run("tap Slot 1/Button", "tap Parts Panel/Content/Hairs", "tap Models Panel/PalleteButton", "tap Colors Panel Button 3", "tap Confirm Purchase/OkButton");
			var hairs = new System.Collections.Generic.HashSet<(int, int)>();
			for (int i = 0; i < 8; i++)
			{
				Run("tap RandomButton");
				hairs.Add(Worn(FacePart.Hairs));
			}
			Assert.Contains((0, 2), hairs);
		}

		[Fact]
		public void Reset_NoKeepsTheChangedLook()
		{
			// Answering NO to the reset keeps the changed hairs, both now and after a restart.
			Run("tap Slot 1/Button", "tap Parts Panel/Content/Hairs", "tap Models Panel Button 2", "tap DefaultButton", "alert NO");
			Assert.Equal((2, 0), Worn(FacePart.Hairs));
			Restart();
			Run("tap Slot 1/Button");
			Assert.Equal((2, 0), Worn(FacePart.Hairs));
		}
	}
}
