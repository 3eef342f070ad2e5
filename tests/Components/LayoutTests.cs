/*
 * Checks where layout components put things for a given screen size and camera. CameraInfo's
 * bounds, AspectRatioHolder's fitting of buttons, back panel and second camera, MenuFrame's
 * corners and lines, and TouchAgent's layer filtering are each checked against numbers worked out
 * by hand. Place and Quad build bare transforms and sized quads, and Host.Step runs a frame where
 * a component does its work after the scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests.Components
{
	public class LayoutTests : ComponentTest
	{
		static Transform Place(string name, float x, float y)
		{
			var t = new GameObject(name).transform;
			t.localPosition = new Vector3(x, y, 0);
			return t;
		}

		static QuadMesh Quad(string name, float w, float h)
		{
			var quad = Add<QuadMesh>(name);
			quad.MeshScale = new Vector2(w, h);
			return quad;
		}

		[Fact]
		public void C11_CameraInfo_BoundsFromOrthographicSizeAndAspect()
		{
			// 800x480 gives an aspect of 5/3, so orthographic size 240 spans 480 high and 800
			// wide.
			Host.SetScreen(800, 480);
			CameraInfo info = null;
			Host.LoadScene(() =>
			{
				var cam = new GameObject("cam").AddComponent<Camera>();
				cam.orthographicSize = 240;
				cam.transform.position = new Vector3(10, 20, -10);
				info = new GameObject("info").AddComponent<CameraInfo>();
				info.cam = cam;
			});
			Rect b = info.Bounds;
			// The camera's centre (10, 20) minus the half sizes 400 and 240 gives -390, -220.
			At(new Vector2(b.x, b.y), -390, -220, 0.01f);
			At(new Vector2(b.width, b.height), 800, 480, 0.01f);
		}

		static AspectRatioHolder Holder(int screenWidth)
		{
			Host.SetScreen(screenWidth, 480);
			AspectRatioHolder holder = null;
			Host.LoadScene(() =>
			{
				holder = new GameObject("holder").AddComponent<AspectRatioHolder>();
				holder.secondCamera = new GameObject("cam2").AddComponent<Camera>();
				holder.secondCamera.orthographicSize = 240;
				holder.nextButtonTransform = new[] { Place("next", 330, 0) };
				holder.prevButtonTransform = new[] { Place("prev", -330, 0) };
				var back = new GameObject("back").AddComponent<QuadMesh>();
				back.MeshScale = new Vector2(700, 100);
				holder.backMesh = new[] { back };
				holder.leftTopButtons = Place("left", 0, 30);
				holder.rightTopButtons = Place("right", 0, 30);
				holder.alphaSliderTransform = Place("slider", 0, -100);
			});
			// The holder's layout is read only after one frame has run.
			Host.Step();
			return holder;
		}

		[Fact]
		public void AspectRatioHolder_PullsButtonsInOnNarrowScreensAndSizesTheSecondCamera()
		{
			// half width 400: the next button (330 + 120) is 50 out, so both arrows move in 50 and the back loses 100
			var holder = Holder(800);
			At(holder.nextButtonTransform[0].localPosition, 280, 0);
			At(holder.prevButtonTransform[0].localPosition, -280, 0);
			At(holder.backMesh[0].MeshScale, 600, 100);
			// The top buttons sit 50 in from the half width: 400 - 50 = 350.
			At(holder.leftTopButtons.localPosition, -350, 30, 0.01f);
			At(holder.rightTopButtons.localPosition, 350, 30, 0.01f);
			At(holder.alphaSliderTransform.position, 335, -100, 0.01f);
			// the colour panel (600 / 2 - 30 = 270 of 400) centred
			Rect r = holder.secondCamera.rect;
			At(new Vector2(r.x, r.width), 0.1625f, 0.675f);
			// half width 500 leaves the arrows and the back as they are
			Host.Reset();
			holder = Holder(1000);
			At(holder.nextButtonTransform[0].localPosition, 330, 0);
			At(holder.backMesh[0].MeshScale, 700, 100);
			At(holder.leftTopButtons.localPosition, -450, 30, 0.01f);
			r = holder.secondCamera.rect;
			// The back keeps 700, so the panel is 700 / 2 - 30 = 320 of 500 = 0.64 wide, and x =
			// (1 - 0.64) / 2 = 0.18.
			At(new Vector2(r.x, r.width), 0.18f, 0.64f);
		}

		[Fact]
		public void MenuFrame_SetSizePlacesCornersAndStretchesLines()
		{
			var frame = Add<MenuFrame>("frame");
			frame.topLeftCorner = Place("tl", 0, 0);
			frame.topRightCorner = Place("tr", 0, 0);
			frame.bottomLeftCorner = Place("bl", 0, 0);
			frame.bottomRightCorner = Place("br", 0, 0);
			// bottomRightCorner's z of 3 must survive SetSize, as the exact check below shows.
			frame.bottomRightCorner.localPosition = new Vector3(0, 0, 3);
			frame.topLine = Quad("top", 50, 8);
			frame.bottomLine = Quad("bottom", 50, 6);
			frame.rightLine = Quad("right", 8, 50);
			frame.leftLine = Quad("left", 8, 50);
			frame.back = Quad("back", 1, 1);
			frame.cornerSprite = Quad("corner", 20, 20);
			frame.SetSize(300, 200);
			// Corners go to half the size plus half the 20 wide corner sprite: 150 + 10 = 160 and
			// 100 + 10 = 110.
			At(frame.topLeftCorner.localPosition, -160, 110);
			At(frame.topRightCorner.localPosition, 160, 110);
			At(frame.bottomLeftCorner.localPosition, -160, -110);
			Assert.Equal(new Vector3(160, -110, 3), frame.bottomRightCorner.localPosition);
			// Lines stretch to the size less one corner sprite (300 - 20 and 200 - 20) and keep
			// their own thickness.
			At(frame.topLine.MeshScale, 280, 8);
			At(frame.bottomLine.MeshScale, 280, 6);
			At(frame.rightLine.MeshScale, 8, 180);
			At(frame.leftLine.MeshScale, 8, 180);
			// The back is the size less half a corner sprite: 300 - 10 by 200 - 10.
			At(frame.back.MeshScale, 290, 190);
		}

		[Fact]
		public void TouchAgent_ReportsOnlyCollidersOnLayersItCulls()
		{
			Host.SetScreen(800, 480);
			TouchAgent agent = null;
			BoxCollider menu = null, game = null;
			Host.LoadScene(() =>
			{
				var cam = new GameObject("cam").AddComponent<Camera>();
				cam.orthographicSize = 240;
				agent = new GameObject("touch").AddComponent<TouchAgent>();
				agent.TouchingCamera = cam;
				// Only layer 8 is culled at first.
				agent.Culling = 1 << 8;
				menu = new GameObject("menu") { layer = 8 }.AddComponent<BoxCollider>();
				game = new GameObject("game") { layer = 9 }.AddComponent<BoxCollider>();
				// Both colliders are the same 100x100 box at the origin, under the centre of the
				// screen, so only the layer filter tells them apart.
				menu.size = game.size = new Vector3(100, 100, 1);
			});
			var seen = new List<string>();
			agent.RegisterColliderHandler(menu, (ref TouchAgent.FingerTracker f, TouchAgent.ColliderTouchEvent e) => seen.Add("menu " + e));
			agent.RegisterColliderHandler(game, (ref TouchAgent.FingerTracker f, TouchAgent.ColliderTouchEvent e) => seen.Add("game " + e));
			void Tap()
			{
				// A tap is a touch down and a touch up on separate frames, giving Touched and then
				// Detouched.
				Host.TouchDown(new Vector2(400, 240));
				Host.Step();
				Host.TouchUp();
				Host.Step();
			}
			Tap();
			// Only layer 9 is left on, so the second tap reaches the game collider and not the
			// menu.
			agent.TurnOffExcept(9);
			Tap();
			// With layer 9 off too, the third tap reaches nothing.
			agent.TurnLayerOff(9);
			Tap();
			Assert.False(agent.isLayerOn(9));
			Assert.Equal(new[] { "menu Touched", "menu Detouched", "game Touched", "game Detouched" }, seen);
		}
	}
}
