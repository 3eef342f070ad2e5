using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests.Components
{
	// Each component test starts from an empty engine with its own PlayerPrefs folder,
	// and fails when a message the engine called (Awake, Start, Update...) threw.
	public abstract class ComponentTest : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own PlayerPrefs folder.
		/// </summary>
		readonly string dataDir = Directory.CreateTempSubdirectory("ctest").FullName;

		protected ComponentTest()
		{
			Host.Reset();
			Host.PersistentDataPath = dataDir;
			Host.Platform = RuntimePlatform.Android;
			Host.FixedDeltaTime = 1 / 30f;
			Host.SetScreen(480, 800);
		}

		public void Dispose()
		{
			// Read before Reset, and asserted last, so the folder is removed even when the test
			// fails on a thrown message.
			var thrown = Host.Exceptions.ToArray();
			Host.Reset();
			// A folder still in use is left behind rather than hiding the test's outcome.
			try { Directory.Delete(dataDir, true); } catch (IOException) { }
			Assert.Empty(thrown);
		}

		// a new object holding T (and what T requires); Awake runs at once, as in a running game
		protected static T Add<T>(string name = "obj") where T : Component
		{
			return new GameObject(name).AddComponent<T>();
		}

		protected static Mesh MeshOf(Component c)
		{
			return c.GetComponent<MeshFilter>().sharedMesh;
		}

		// a QuadMesh sprite showing `uv` of `tex`, as the scene's items are made
		protected static UVASingle Sprite(string name, Texture2D tex, Rect uv)
		{
			var go = new GameObject(name);
			var quad = go.AddComponent<QuadMesh>();
			quad.UVCoord = uv;
			go.renderer.sharedMaterial = new Material((Shader)null) { mainTexture = tex };
			var sprite = go.AddComponent<UVASingle>();
			sprite.MeshCare = quad;
			return sprite;
		}

		protected static Texture2D Filled(int size, Color c)
		{
			var tex = new Texture2D(size, size);
			tex.SetPixels(Enumerable.Repeat(c, size * size).ToArray());
			return tex;
		}

		// runs the method the editor's context menu `item` runs
		protected static void Menu(object target, string item)
		{
			var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.Single(m => m.GetCustomAttributes<ContextMenu>().Any(a => a.menuItem == item));
			method.Invoke(target, null);
		}

		// asserts points pairwise against x0,y0, x1,y1, ... (the whole array)
		protected static void Pts(Vector3[] actual, params float[] xy)
		{
			// The length check comes first, so a short or long array fails here instead of
			// indexing past xy.
			Assert.Equal(xy.Length / 2, actual.Length);
			for (int i = 0; i < actual.Length; i++) At(actual[i], xy[2 * i], xy[2 * i + 1]);
		}

		protected static void Pts(Vector2[] actual, params float[] xy)
		{
			Pts(actual.Select(v => (Vector3)v).ToArray(), xy);
		}

		protected static void At(Vector3 actual, float x, float y, float tolerance = 0.001f)
		{
			// z is not compared.
			Assert.True(Math.Abs(actual.x - x) <= tolerance && Math.Abs(actual.y - y) <= tolerance,
				"expected (" + x + ", " + y + ") but was (" + actual.x + ", " + actual.y + ")");
		}

		protected static void Same(Color expected, Color actual, float tolerance = 0.002f)
		{
			Assert.True(Math.Abs(expected.r - actual.r) <= tolerance && Math.Abs(expected.g - actual.g) <= tolerance
				&& Math.Abs(expected.b - actual.b) <= tolerance && Math.Abs(expected.a - actual.a) <= tolerance,
				"expected " + expected + " but was " + actual);
		}
	}
}
