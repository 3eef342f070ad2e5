using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
	// Each game test plays the example's scene from a fresh data folder, with the store answering "not paid" and Twitter's login accepted,
	// and fails when a script threw while the game ran.
	public abstract class GameTest : IDisposable
	{
		/// <summary>
		/// Each test instance gets its own temp folder, so saved data never passes between tests.
		/// </summary>
		protected readonly string Dir = Directory.CreateTempSubdirectory("gtest").FullName;
		protected Player Player { get; private set; }
		protected virtual PortalNames Portal { get { return PortalNames.Play; } }

		protected GameTest()
		{
			// These are set before the Player starts, so startup already sees the store answering
			// "not paid".
			Billing.BillingStore.AnswerPaid(false);
			Prime31.TwitterCombo.RefuseLogin = false;
			Player = new Player(Dir, Portal);
		}

		protected string Run(string command) { return Player.Run(command); }

		// runs the commands in turn; returns all they printed
		protected string Run(params string[] commands) { return string.Concat(commands.Select(Run)); }

		// starts the game again on the same data folder (what was saved stays)
		protected string Restart()
		{
			// Exceptions from the run being discarded fail the test here, before a new Player
			// replaces it.
			Assert.Empty(Host.Exceptions);
			Player = new Player(Dir, Portal);
			return Player.Startup;
		}

		protected static int Coins { get { return ItemsInfo.Instance.Coins; } }

		// game time passes (frames run) without sleeping; `wait` sleeps real time too
		protected static void Pass(float seconds) { Host.Wait(seconds); }

		// the object whose hierarchy path ends with `path` (active or not; the first made)
		protected static GameObject Obj(string path)
		{
			// The match must start at a "/" boundary, so "Slot 1/Button" never matches a longer
			// name ending the same way. First throws when nothing matches.
			return Host.AllObjects.First(go => Path(go.transform) == path || Path(go.transform).EndsWith("/" + path));
		}

		protected static string Text(string path) { return Obj(path).GetComponent<TextMesh>().text; }

		protected static SourceItem Source(FacePart part, int model) { return GameController.Instance.GetSourceItems((int)part)[model]; }

		// the model and colour the body wears on `part`, told by the colour its texture shows; (-1, -1) when it is off
		protected static (int, int) Worn(FacePart part)
		{
			QuadMesh dest = (QuadMesh)GameController.Instance.GetDestinationItem((int)part).mySprite.MeshCare;
			if (!dest.Visible)
				return (-1, -1);
			// the destination's UV starts 2 pixels in; the sources' first pixel is the model's own hue
			Color shown = ((Texture2D)dest.renderer.sharedMaterial.mainTexture).GetPixel(2, 2);
			SourceItem[] models = GameController.Instance.GetSourceItems((int)part);
			for (int m = 0; m < models.Length; m++)
				for (int k = 0; k < models[m].colors.Length; k++)
				{
					// The colour's 3x3 matrix is applied to the model's own hue and clamped to
					// 0..1. A match is a summed RGB difference under 0.05.
					Color c = ((Texture2D)models[m].myMesh.renderer.sharedMaterial.mainTexture).GetPixel(0, 0);
					Matrix3x3 x = models[m].colors[k].matrice;
					var want = new Vector3(x.m00 * c.r + x.m01 * c.g + x.m02 * c.b, x.m10 * c.r + x.m11 * c.g + x.m12 * c.b, x.m20 * c.r + x.m21 * c.g + x.m22 * c.b);
					if (Math.Abs(Mathf.Clamp01(want.x) - shown.r) + Math.Abs(Mathf.Clamp01(want.y) - shown.g) + Math.Abs(Mathf.Clamp01(want.z) - shown.b) < 0.05f)
						return (m, k);
				}
			// (-2, -2) means the item is visible but matches no model and colour.
			return (-2, -2);
		}

		static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

		public void Dispose()
		{
			// Exceptions are copied before Reset clears them. The Empty assert comes last, so
			// Reset and the folder delete still run when it fails; a folder that cannot be deleted
			// is left behind.
			var thrown = Host.Exceptions.ToArray();
			Host.Reset();
			Billing.BillingStore.AnswerPaid(false);
			try { Directory.Delete(Dir, true); } catch (IOException) { }
			Assert.Empty(thrown);
		}
	}
}
