using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
	// G26-G28: sparkles, animations and touches; then touch culling under menus, the slot button's release limits
	// and the flow actions' ping-pong. The example's scene: the first character wears necklace 0 (sparkles, 160 x 60 at
	// (0, 40) on the body) and lipstick 0 (tiny sparkles); the palette's arms open to 100 + 20 i degrees in 0.4 s;
	// the change effect grows 1.5 times, rises 50 and fades in 0.6 s; one screen pixel is 1.6 world units.
	public class TouchTests : GameTest
	{
		[Fact]
		public void G26_WornItemsSparkleOnTheirOutlineAndStopForTheScreenshotAndCharacterSelect()
		{
			Run("tap Slot 1/Button");
			Pass(1);
			Transform[] big = Sparkles().Where(s => !s.name.StartsWith("Tiny")).ToArray();
			Assert.NotEmpty(big);
			Assert.Contains(Sparkles(), s => s.name.StartsWith("Tiny"));
			foreach (Transform s in big)
			{
				// The necklace is 160 × 60 at (0, 40) on a body at y 110, so sparkles lie within x
				// ±80 and y 150 ± 30, with 0.01 tolerance.
				Assert.InRange(s.position.x, -80.01f, 80.01f);
				Assert.InRange(s.position.y, 110 + 40 - 30.01f, 110 + 40 + 30.01f);
			}
			// the outline's last edge, the bottom, sparkles too
			Assert.Contains(Enumerable.Range(0, 40).SelectMany(i => { Pass(0.2f); return Sparkles().ToList(); }),
				s => !s.name.StartsWith("Tiny") && s.position.y < 120.01f && s.position.x < 79.99f);
			Run("tap ScreenshotButton");
			Pass(1);
			// The screenshot stops the sparkles, Cancel starts them again, and character select
			// stops them.
			Assert.Empty(Sparkles());
			Run("tap Save Layout/CancelButton");
			Pass(1);
			Assert.NotEmpty(Sparkles());
			Run("tap Left Buttons/BackButton");
			Pass(1);
			Assert.Empty(Sparkles());
		}

		[Fact]
		public void G27_PaletteOpensAndClosesTheSignMovesAndTheChangeEffectGrowsRisesAndFades()
		{
			Run("tap Slot 1/Button", "tap Parts Panel/Content/Hairs");
			Pass(0.5f);
			// Arm 3 opens to 100 + 20 × 3 = 160 in 0.4 s; 0.5 s is waited.
			Assert.Equal(160, ArmAngle(3), 1);
			Transform sign = UIManager.Instance.selection.myTransform;
			float from = sign.position.x, to = Obj("Models Panel Button 2").GetComponent<Collider>().bounds.center.x;
			Run("tap Models Panel Button 2");
			QuadMesh effect = Obj("Change Effect").GetComponent<QuadMesh>();
			Assert.True(effect.Visible);
			// One unit of margin proves the sign is still moving, not already at its start or end.
			Assert.InRange(sign.position.x, from + 1, to - 1);
			Pass(0.3f);
			// 0.3 s into the 0.6 s fade, the alpha is neither 0 nor 1.
			Assert.InRange(effect.GetAlpha(), 0.01f, 0.99f);
			Pass(0.4f);
			Assert.Equal(to, sign.position.x, 1);
			Assert.False(effect.Visible);
			Assert.Equal(new Vector2(480, 480), effect.MeshScale);
			// The effect ends 50 above where it started, as the header's rise of 50 says.
			Assert.Equal(60 + 50 + 260 + 50, effect.transform.localPosition.y, 1);
			Run("tap Models Panel/BackButton");
			Pass(0.5f);
			// Closed arms rest at 90.
			Assert.Equal(90, ArmAngle(3), 1);
		}

		[Fact]
		public void G28_ButtonsFireOnTouchOrOnReleaseAndMenusSwitchTheTouchLayer()
		{
			// The bonus button fires on touch down, before the finger lifts.
			Host.TouchDown(At("BonusButton"));
			Host.Step(2);
			Assert.Equal(250, Coins);
			Host.TouchUp();
			Host.Step(2);
			// The slot button fires only on release.
			Host.TouchDown(At("Slot 1/Button"));
			Host.Step(2);
			Assert.False(Obj("Destination Body").activeSelf);
			Host.TouchUp();
			Host.Step(2);
			Assert.True(Obj("Destination Body").activeSelf);
			Run("tap DefaultButton");
			// The reset's alert keeps the gameplay touch layer; the screenshot menu switches to
			// the menu layer.
			Assert.Equal(UIManager.Instance.gameplayLayer, UIManager.Instance.touchAgent.Culling);
			Run("tap ScreenshotButton");
			Assert.Equal(UIManager.Instance.menuLayer, UIManager.Instance.touchAgent.Culling);
			// The second camera touches only the "menu" layer.
			Assert.Equal(1 << LayerMask.NameToLayer("menu"), (int)UIManager.Instance.secondCameraTouchAgent.Culling);
			// off the phone the mouse is the finger: held still after a move it is stationary again
			Host.Platform = RuntimePlatform.WindowsPlayer;
			var seen = new List<TouchAgent.TouchEvent>();
			UIManager.Instance.touchAgent.OnTouchEvent += (ref TouchAgent.FingerTracker f, TouchAgent.TouchEvent e) => seen.Add(e);
			Host.TouchDown(new Vector2(240, 400));
			Host.Step();
			Host.TouchMove(new Vector2(250, 400));
			// Two steps after the move: the first reports Moved, the second Stationary.
			Host.Step(2);
			Host.TouchUp();
			Host.Step();
			Assert.Equal(new[] { TouchAgent.TouchEvent.Touched, TouchAgent.TouchEvent.Moved, TouchAgent.TouchEvent.Stationary, TouchAgent.TouchEvent.Detouched }, seen);
		}

		// ---------------------------------------------------------------- touch rules

		[Fact]
		public void GameplayButtonsCannotBeTouchedUnderAMenu()
		{
			Run("tap FreeCoinsButton");
			// While Free Coins is open, the gameplay bonus button refuses touches.
			Assert.Contains("cannot be touched now", Run("tap BonusButton"));
			Assert.Equal(200, Coins);
			Run("key escape", "tap Slot 1/Button", "tap Parts Panel/Content/Hairs", "tap Models Panel Button 3");
			// While the purchase popup is open, another model cannot be tapped; after Cancel it
			// can.
			Run("tap Models Panel Button 2");
			Assert.Equal((0, 0), Worn(FacePart.Hairs));
			Run("tap Confirm Purchase/CancelButton", "tap Models Panel Button 2");
			Assert.Equal((2, 0), Worn(FacePart.Hairs));
		}

		[Fact]
		public void TheSlotButtonIgnoresALongPressAndAMovedTouch()
		{
			Vector2 at = At("Slot 1/Button");
			// A 0.3 s hold and an 8 px move are ignored, while 0.1 s with a 4 px move opens the
			// slot, so the limits lie between these values.
			Press(at, 0.3f, Vector2.zero);
			Press(at, 0.1f, new Vector2(8, 0));
			Assert.False(Obj("Destination Body").activeSelf);
			Press(at, 0.1f, new Vector2(4, 0));
			Assert.True(Obj("Destination Body").activeSelf);
		}

		// ---------------------------------------------------------------- flow actions' ping-pong

		[Fact]
		public void PingPongActionsLoopUntilTheirCountThenEnd()
		{
			Run("tap FreeCoinsButton");
			QuadMesh icon = Obj("Video Offer/Icon").GetComponent<QuadMesh>();
			var sizes = new List<float>();
			for (int i = 0; i < 60; i++, Host.Step())
				sizes.Add(icon.MeshScale.x);
			// the video offer's icon grows 100 -> 120 and shrinks back each second, without end
			int peak = sizes.IndexOf(sizes.Take(20).Max());
			Assert.Equal(120, sizes[peak], 0);
			Assert.True(sizes[peak + 1] > 115);
			// Shrinking back to 100 and then growing to 120 again shows the action keeps looping.
			Assert.Equal(100, sizes.Skip(20).Take(20).Min(), 0);
			Assert.Equal(120, sizes.Skip(40).Max(), 0);
			// a fresh sparkle grows and shrinks once, then hides (two plays)
			Run("key escape", "tap Slot 1/Button");
			List<Transform> old = Sparkles().ToList();
			Transform fresh = null;
			for (int i = 0; i < 30 && fresh == null; i++, Host.Step())
				fresh = Sparkles().FirstOrDefault(s => !old.Contains(s) && !s.name.StartsWith("Tiny"));
			QuadMesh sparkle = fresh.GetComponent<QuadMesh>();
			float grown = 0;
			for (int i = 0; i < 40 && sparkle.Visible; i++, Host.Step())
				grown = Mathf.Max(grown, sparkle.MeshScale.x);
			Assert.False(sparkle.Visible);
			// Grown past 10 and ended under 1 and hidden means it played forward once and back
			// once.
			Assert.True(grown > 10);
			Assert.True(sparkle.MeshScale.x < 1);
		}

		static IEnumerable<Transform> Sparkles()
		{
			// Only active, visible sparkles are counted.
			return Host.AllObjects.Where(go => System.Text.RegularExpressions.Regex.IsMatch(go.name, "^(Tiny )?Sparkles [0-9]+$") && go.activeInHierarchy && go.GetComponent<QuadMesh>().Visible)
				.Select(go => go.transform).ToList();
		}

		static float ArmAngle(int arm) { return UIManager.Instance.colorPallete.colorTransforms[arm].localRotation.eulerAngles.z; }

		static Vector2 At(string path)
		{
			// The collider's centre is projected through the camera that touches are tested
			// against.
			return UIManager.Instance.touchAgent.TouchingCamera.WorldToScreenPoint(Obj(path).GetComponent<Collider>().bounds.center);
		}

		// a finger held `seconds` at `at`, moved by `by` pixels before it lifts
		static void Press(Vector2 at, float seconds, Vector2 by)
		{
			Host.TouchDown(at);
			// Wait runs frames for the held time. The two steps after the lift let the release be
			// handled.
			Host.Wait(seconds);
			Host.TouchMove(at + by);
			Host.Step();
			Host.TouchUp();
			Host.Step(2);
		}
	}
}
