/*
 * Checks the sprite UV components and the flow-action timing rules. Each test builds a quad or
 * quad-set mesh, sets texture rectangles, sizes, offsets, frames or play options, and asserts the
 * resulting vertices, UVs, mesh scale and raised events. The timed tests set Host.FixedDeltaTime
 * first, so each Host.Step advances a known amount of time and positions or frames can be traced
 * step by step.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests.Components
{
	public class SpriteTests : ComponentTest
	{
		[Fact]
		public void C9_UVASingle_ShowsItsCoordsAtTheTexturesScale()
		{
			var quad = Add<QuadMesh>("sprite");
			var single = quad.gameObject.AddComponent<UVASingle>();
			single.MeshCare = quad;
			single._TextureSize = new Vector2(64, 32);
			single._TextureCoords = new Rect(0.5f, 0, 0.5f, 0.25f);
			// The 64x32 texture size becomes the mesh size, so the corners sit at ±32 in x and ±16
			// in y.
			single.SetScaleAsTexture();
			single.DisplayTexture();
			Pts(MeshOf(quad).vertices, -32, -16, -32, 16, 32, 16, 32, -16);
			// UVs run bottom-left, top-left, top-right, bottom-right: the rect (0.5, 0, 0.5, 0.25)
			// gives x from 0.5 to 1 and y from 0 to 0.25.
			Pts(MeshOf(quad).uv, 0.5f, 0, 0.5f, 0.25f, 1, 0.25f, 1, 0);
			single.SurfaceScale = 2;
			// A SurfaceScale of 2 doubles the 64x32 texture size to 128x64.
			At(quad.MeshScale, 128, 64);
			Assert.Equal(2, single.SurfaceScale);
		}

		[Fact]
		public void UVASet_ShowsAFrameWithItsSizeAndOffsetAndIgnoresMissingOnes()
		{
			var quad = Add<QuadMesh>("frames");
			quad.Anchor = AnchorPoint.Offset;
			var set = quad.gameObject.AddComponent<UVASet>();
			set._TextureCoords = new[] { new Rect(0, 0, 0.5f, 0.5f), new Rect(0.5f, 0.5f, 0.5f, 0.5f) };
			set._TextureSize = new[] { new Vector2(10, 10), new Vector2(20, 40) };
			set._TextureOffset = new[] { Vector2.zero, new Vector2(5, 10) };
			set.CurrentFrame = 1;
			// Frame 1 is 20x40 with offset (5, 10) and the Offset anchor, so x runs from -5 to 15
			// and y from -10 to 30.
			Pts(MeshOf(quad).vertices, -5, -10, -5, 30, 15, 30, 15, -10);
			Pts(MeshOf(quad).uv, 0.5f, 0.5f, 0.5f, 1, 1, 1, 1, 0.5f);
			// Only frames 0 and 1 exist, so asking for frame 2 leaves frame 1 shown.
			set.CurrentFrame = 2;
			Assert.Equal(1, set.CurrentFrame);
			set.FrameScaleValue = 2;
			// A FrameScaleValue of 2 doubles frame 1's 20x40 to 40x80.
			At(quad.MeshScale, 40, 80);
			// on a one-quad set the frame goes to its only quad
			var one = Add<QuadSetMesh>("one");
			one.Quads = new[] { new QuadSetMesh.QSQuad(new Vector2(1, 1)) };
			var frames = one.gameObject.AddComponent<UVASet>();
			frames._TextureCoords = set._TextureCoords;
			frames._TextureSize = set._TextureSize;
			frames._TextureOffset = set._TextureOffset;
			frames.CurrentFrame = 1;
			Pts(MeshOf(one).uv, 0.5f, 0.5f, 0.5f, 1, 1, 1, 1, 0.5f);
		}

		[Fact]
		public void UVATile_GivesEachTileItsQuads()
		{
			var quads = Add<QuadSetMesh>("tiles");
			quads.QuadSetWrap = QuadSetUVWrapMode.QuadSet;
			// Three 10x10 quads at x 0, 10 and 20. Each quad's four UVs are checked in order
			// below.
			quads.Quads = new[] { new QuadSetMesh.QSQuad(new Vector2(10, 10)), new QuadSetMesh.QSQuad(new Vector2(10, 10), new Vector2(10, 0)),
				new QuadSetMesh.QSQuad(new Vector2(10, 10), new Vector2(20, 0)) };
			var tile = quads.gameObject.AddComponent<UVATile>();
			tile._MeshCare = quads;
			// Tile 0 lists quads 0 and 2, and tile 1 lists quad 1, so quads 0 and 2 share the
			// first rectangle.
			tile._Tiles = new[]
			{
				new TileCoords { _TextureCoords = new Rect(0, 0, 0.5f, 0.5f), _Indices = new[] { 0, 2 } },
				new TileCoords { _TextureCoords = new Rect(0.5f, 0.5f, 0.5f, 0.5f), _Indices = new[] { 1 } }
			};
			tile.DisplayTileSet();
			var uv = MeshOf(quads).uv;
			Pts(uv[..4], 0, 0, 0, 0.5f, 0.5f, 0.5f, 0.5f, 0);
			Pts(uv[4..8], 0.5f, 0.5f, 0.5f, 1, 1, 1, 1, 0.5f);
			Pts(uv[8..], 0, 0, 0, 0.5f, 0.5f, 0.5f, 0.5f, 0);
		}

		[Fact]
		public void UVAAnim_PlaysItsFramesOverTimeThenEnds()
		{
			Host.FixedDeltaTime = 0.1f;
			var frames = new[] { new Rect(0, 0, 0.25f, 1), new Rect(0.25f, 0, 0.25f, 1), new Rect(0.5f, 0, 0.25f, 1) };
			var events = new List<GalvelioActionEvent>();
			QuadMesh quad = null;
			UVAAnim anim = null;
			Host.LoadScene(() =>
			{
				quad = new GameObject("anim").AddComponent<QuadMesh>();
				anim = quad.gameObject.AddComponent<UVAAnim>();
				anim.MeshCare = quad;
				anim.AutoPlayOnStart = true;
				anim.ScaleFactor = new Vector2(2, 2);
				anim.Animations = new[] { new UVAnimDef {
					_TextureGUID = new string[3], _TextureCoord = frames,
					_TextureSize = new[] { new Vector2(10, 10), new Vector2(20, 20), new Vector2(30, 30) },
					_TextureOffset = new Vector2[3], _FrameEndTime = new[] { 0.15f, 0.25f, 0.4f } } };
				anim.OnActionEvent += (a, e) => events.Add(e);
			});
			// 0.4 s long, 0.1 s a frame: at 0.1, 0.2, 0.3 s it shows frames 0, 1, 2
			for (int f = 0; f < 3; f++)
			{
				Host.Step();
				Assert.Equal(frames[f], quad.UVCoord);
				At(quad.MeshScale, 20 * (f + 1), 20 * (f + 1));
			}
			// Waiting 0.2 s more passes the 0.4 s end, so the animation stops and keeps its last
			// frame.
			Host.Wait(0.2f);
			Assert.False(anim.isPlaying);
			Assert.Equal(frames[2], quad.UVCoord);
			Assert.Equal(new[] { GalvelioActionEvent.OnPlayFromBegining, GalvelioActionEvent.OnEnded }, events);
			// ping-pong: after its end it plays back to the first frame
			anim.PingPongLoop = true;
			// With ping-pong, the two plays are the forward run and the run back, so it ends on
			// frame 0.
			anim.MaxPlayCount = 2;
			anim.PlayFromBegining();
			Host.Wait(1);
			Assert.Equal(frames[0], quad.UVCoord);
		}

		// --- the flow-action rules (GalvelioFlowAction), through the game's MoveTo ---

		// moves 0 -> 100 in x over 0.5 s, at 0.125 s a frame: a quarter of the way each frame
		static MoveTo Mover(int maxPlays, bool pingPong, GalvelioEaseMode ease, List<GalvelioActionEvent> events)
		{
			// 0.125 s a step over 0.5 s makes four steps a run.
			Host.FixedDeltaTime = 0.125f;
			var move = Add<MoveTo>("mover");
			move.TargetTransform = new GameObject("target").transform;
			move.Destination = new Vector3(100, 0, 0);
			move.Duration = 0.5f;
			move.MaxPlayCount = maxPlays;
			move.PingPongLoop = pingPong;
			move.EaseMode = ease;
			move.OnActionEvent += (a, e) => events.Add(e);
			move.PlayFromBegining();
			return move;
		}

		/// <summary>
		/// Steps once per frame and records the target's x after each step.
		/// </summary>
		static float[] Xs(MoveTo move, int frames)
		{
			var xs = new float[frames];
			for (int i = 0; i < frames; i++) { Host.Step(); xs[i] = move.TargetTransform.localPosition.x; }
			return xs;
		}

		[Fact]
		public void FlowAction_PingPongGoesThereAndBackThenEnds()
		{
			var events = new List<GalvelioActionEvent>();
			var move = Mover(2, true, GalvelioEaseMode.Linear, events);
			// Linear: 25, 50, 75 and 100 forward, then 75 down to 0 back. The ninth step stays at
			// 0 because both plays are done, and one OnLoopEnded falls between them.
			Assert.Equal(new float[] { 25, 50, 75, 100, 75, 50, 25, 0, 0 }, Xs(move, 9));
			Assert.False(move.isPlaying);
			Assert.Equal(new[] { GalvelioActionEvent.OnPlayFromBegining, GalvelioActionEvent.OnLoopEnded, GalvelioActionEvent.OnEnded }, events);
		}

		[Fact]
		public void FlowAction_EndlessLoopRestartsEasedAndStopsAndResumes()
		{
			var events = new List<GalvelioActionEvent>();
			var move = Mover(0, false, GalvelioEaseMode.CubicIn, events);
			// CubicIn gives 100·t³: 0.25³·100 = 1.5625, 0.5³·100 = 12.5 and 0.75³·100 = 42.1875.
			// With MaxPlayCount 0, each loop restarts from the start without end.
			Assert.Equal(new[] { 1.5625f, 12.5f, 42.1875f, 100, 1.5625f, 12.5f, 42.1875f, 100 }, Xs(move, 8));
			Assert.True(move.isPlaying);
			move.Stop();
			// While stopped, a step leaves x where it was, at 100.
			Assert.Equal(new float[] { 100 }, Xs(move, 1));
			move.Resume();
			// Resume continues with the next loop's first step.
			Assert.Equal(new[] { 1.5625f }, Xs(move, 1));
			Assert.Equal(new[] { GalvelioActionEvent.OnPlayFromBegining, GalvelioActionEvent.OnLoopEnded, GalvelioActionEvent.OnLoopEnded,
				GalvelioActionEvent.OnStoppped, GalvelioActionEvent.OnResumed }, events);
			// CubicOut at 0.25 gives 1 − 0.75³ = 0.578125.
			Assert.Equal(0.578125f, GalvelioActionCare.GetEaseFlow(0.25f, GalvelioEaseMode.CubicOut));
			// CubicInOut at 0.25 gives 4·0.25³ = 0.0625, and at 0.75 it gives 1 − 4·0.25³ =
			// 0.9375.
			Assert.Equal(0.0625f, GalvelioActionCare.GetEaseFlow(0.25f, GalvelioEaseMode.CubicInOut));
			Assert.Equal(0.9375f, GalvelioActionCare.GetEaseFlow(0.75f, GalvelioEaseMode.CubicInOut));
		}
	}
}
