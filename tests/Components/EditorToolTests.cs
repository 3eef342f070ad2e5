/*
 * Runs the context-menu methods of the editor on scene scripts through the Menu helper, which
 * finds a method by its exact menu label and invokes it. Most scenes are built inside
 * Host.LoadScene from sprites that show a rect of a solid-colour texture made by Filled. The tests
 * then read pixels, transforms, colours, colliders and active flags to see what each menu changed.
 * The order of the menu calls matters: "Collect info" comes before any menu that uses the fields
 * it fills.
 */
using UnityEngine;
using Xunit;

namespace Tests.Components
{
	// the editor's menus on these scripts, run by calling what the menu calls
	public class EditorToolTests : ComponentTest
	{
		static Texture2D TextureOf(UVASingle sprite)
		{
			// mainTexture is typed as Texture; the Sprite helper gets a Texture2D from Filled, so
			// the cast holds for sprites built here.
			return (Texture2D)sprite.renderer.sharedMaterial.mainTexture;
		}

		// inside a scene being built: a 4x4 item of one colour, whose first colour choice is `choice`
		static SourceItem Item(Color look, Color choice)
		{
			// The full-rect UV shows the whole 4x4 texture.
			var sprite = Sprite("item", Filled(4, look), new Rect(0, 0, 1, 1));
			var item = sprite.gameObject.AddComponent<SourceItem>();
			// With a single entry, colour index 0 is valid and index 1 is out of range, which the
			// end of the first test relies on.
			item.colors = new[] { new Colors { color = choice } };
			return item;
		}

		[Fact]
		public void C16_SourceItemPreviewCopiesTheItemOntoPreviewInItsColour()
		{
			var look = new Color(0.8f, 0.4f, 0.2f, 1);
			SourceItem item = null;
			UVASingle preview = null;
			Host.LoadScene(() =>
			{
				item = Item(look, Color.red);
				item.transform.position = new Vector3(10, 20, 5);
				// An 8x8 black texture with the UV rect 0.25..0.75 shows only its middle pixels
				// 2..5 in each direction.
				preview = Sprite("-Preview-", Filled(8, Color.black), new Rect(0.25f, 0.25f, 0.5f, 0.5f));
				new GameObject("Texture Utility").AddComponent<TextureUtility>();
			});
			// Collect info fills mySprite, which the next two lines read.
			Menu(item, "Collect info");
			item.mySprite.MeshCare.MeshScale = new Vector2(40, 40);
			item.mySprite.MeshCare.Anchor = AnchorPoint.TopLeft;
			// get colors fills each entry's displayColor from its color.
			Menu(item, "get colors");
			Assert.Equal(Color.red, item.colors[0].displayColor);
			item._preview(0);
			var tex = TextureOf(preview);
			// Pixel (3,3) lies inside the shown middle block and takes the item's look, while
			// (7,7) lies outside it and stays black.
			Same(look, tex.GetPixel(3, 3));
			Same(Color.black, tex.GetPixel(7, 7));
			// x and y follow the item, and z ends at -5 where the item's was 5.
			Assert.Equal(new Vector3(10, 20, -5), preview.transform.position);
			At(preview.MeshCare.MeshScale, 40, 40);
			Assert.Equal(AnchorPoint.TopLeft, preview.MeshCare.Anchor);
			Assert.Equal(Color.red, preview.MeshCare.SolidColor);
			// the trial colour being edited: value 1, saturation 0 turns the item grey by luminance
			item.vt = 1;
			item.temp = Color.blue;
			// _previewTemp uses the trial values vt and temp instead of a colour entry.
			item._previewTemp();
			Assert.Equal(new Vector3(10, 20, -5), preview.transform.position);
			// Luminance with the weights 0.299, 0.587 and 0.114 gives 0.2392 + 0.2348 + 0.0228 =
			// 0.4968; the looser 0.005 tolerance allows for colour rounding.
			float grey = 0.299f * 0.8f + 0.587f * 0.4f + 0.114f * 0.2f;
			Same(new Color(grey, grey, grey, 1), tex.GetPixel(3, 3), 0.005f);
			Assert.Equal(Color.blue, preview.MeshCare.SolidColor);
			item._preview(1);
			// The out-of-range index is logged instead of thrown, since a throw here would fail
			// the test.
			Assert.Contains("Index out of range", Host.Log);
		}

		[Fact]
		public void CharacterSlotPreviewDressesTheSlotFromTheGameControllersItems()
		{
			var look = new Color(0.2f, 0.6f, 1, 1);
			SourceItem item = null;
			CharacterSlot slot = null;
			DestinationItem shown = null, hidden = null;
			Host.LoadScene(() =>
			{
				item = Item(look, Color.green);
				item.transform.localPosition = new Vector3(3, 4, 0);
				var items = new[] { item };
				// Every source list holds the same one item, so any category at index 0 resolves
				// to it.
				var game = new GameObject("0-Game Controller").AddComponent<GameController>();
				game.sourceDresses = game.sourceHairs = game.sourceEyes = game.sourceFacials = game.sourceEyebrows = game.sourceLips = items;
				game.sourceEarings = game.sourceEyeShadows = game.sourceEyelashes = game.sourceNecklaces = game.sourceSunglasses = items;
				game.sourceTattos = game.sourceTiaras = game.sourceSkin = items;
				new GameObject("Texture Utility").AddComponent<TextureUtility>();
				shown = Sprite("shown", Filled(8, Color.black), new Rect(0.25f, 0.25f, 0.5f, 0.5f)).gameObject.AddComponent<DestinationItem>();
				hidden = Sprite("hidden", Filled(8, Color.black), new Rect(0, 0, 0.5f, 0.5f)).gameObject.AddComponent<DestinationItem>();
				slot = new GameObject("slot").AddComponent<CharacterSlot>();
				// The slots given index -1 below are the ones expected to end hidden; the others
				// keep the index they start with.
				slot.dressItem = slot.hairItem = slot.eyeItem = slot.eyebrowsItem = slot.eyelashesItem = slot.lipstickItem = shown;
				slot.eyeShadowItem = slot.facialItem = slot.earingItem = slot.necklaceItem = slot.sunglassesItem = hidden;
				slot.tattoItem = slot.tiaraItem = hidden;
				slot.eyeShadowIndex = slot.facialIndex = slot.earingIndex = slot.necklaceIndex = slot.sunglassesIndex = -1;
				slot.tattoIndex = slot.tiaraIndex = -1;
				slot.skinMesh = new GameObject("skin").AddComponent<QuadMesh>();
				slot.lockOverlayGameObject = new GameObject("lock");
			});
			// The item and both destinations have Collect info run before the slot's preview uses
			// them.
			Menu(item, "Collect info");
			Menu(shown, "Collect info");
			Menu(hidden, "Collect info");
			Menu(slot, "preview");
			Assert.False(slot.lockOverlayGameObject.activeSelf);
			Same(look, TextureOf(shown.mySprite).GetPixel(3, 3));
			// The shown destination takes the item's local position (3, 4, 0).
			Assert.Equal(new Vector3(3, 4, 0), shown.transform.localPosition);
			Assert.False(hidden.mySprite.MeshCare.Visible);
			// The skin colour is the item's first colour choice, green, because sourceSkin holds
			// that item too.
			Assert.Equal(Color.green, slot.skinMesh.SolidColor);
		}

		[Fact]
		public void ColorButtonCollectInfoMakesATriggerColliderOnce()
		{
			var quad = Add<QuadMesh>("button");
			var button = quad.gameObject.AddComponent<ColorButton>();
			// The label is "Collect Info" with a capital I; Menu matches the string exactly.
			Menu(button, "Collect Info");
			Assert.Same(quad, button.myMesh);
			Assert.Same(quad.gameObject, button.myGameObject);
			Assert.Same(quad.GetComponent<BoxCollider>(), button.myCollider);
			Assert.True(button.myCollider.isTrigger);
			Assert.Equal(new Color(0.85f, 0.85f, 0.85f, 1), button.selectedColor);
			Menu(button, "Collect Info");
			// Running the menu a second time adds no second BoxCollider.
			Assert.Single(quad.gameObject.GetComponents<BoxCollider>());
		}

		[Fact]
		public void HelperHelpGivesEachItemTheSparkleGeneratorsUnderIt()
		{
			SourceItem item = null;
			SparkleGenerator sparkles = null;
			Helper helper = null;
			Host.LoadScene(() =>
			{
				var root = new GameObject("items");
				item = new GameObject("hair").AddComponent<SourceItem>();
				item.colors = new Colors[0];
				item.transform.parent = root.transform;
				sparkles = new GameObject("sparkles").AddComponent<SparkleGenerator>();
				// The hierarchy is root, then item, then sparkles, so the generator is a child of
				// the item.
				sparkles.transform.parent = item.transform;
				helper = new GameObject("helper").AddComponent<Helper>();
				helper.go = root;
			});
			Menu(helper, "help");
			Assert.Equal(new[] { sparkles }, item.sparkleGenerators);
		}

		[Fact]
		public void TiledMeshFixAllTilesFixesEveryTiledMeshFromItsQuad()
		{
			var quad = Add<QuadMesh>("cell");
			// The cell shows u 0.25..0.75 and v 0..0.5 of the texture.
			quad.UVCoord = new Rect(0.25f, 0, 0.5f, 0.5f);
			quad.MeshScale = new Vector2(50, 50);
			var material = new Material((Shader)null);
			quad.renderer.sharedMaterial = material;
			var a = Add<TiledMesh>("a");
			var b = Add<TiledMesh>("b");
			a.Size = b.Size = new Vector2(100, 100);
			a.mesh = b.mesh = quad;
			// This third TiledMesh has no quad, so it logs "Mesh is null" but still counts in the
			// three objects reported at the end.
			Add<TiledMesh>("no quad");
			Menu(a, "fix all tiles");
			foreach (var tiles in new[] { a, b })
			{
				Assert.Equal(quad.UVCoord, tiles.offset);
				Assert.Same(material, tiles.renderer.sharedMaterial);
				var mesh = MeshOf(tiles);
				// 100x100 of 50x50 cells gives 2x2 cells of 4 vertices each, 16 in all.
				Assert.Equal(16, mesh.vertices.Length);
				// Vertex 2 is the top right of the first cell (x and y -50..0), and its UV (0.75,
				// 0.5) is the top right of the cell's UV rect.
				At(mesh.vertices[2], 0, 0);
				At(mesh.uv[2], 0.75f, 0.5f);
			}
			Assert.Contains("Mesh is null", Host.Log);
			Assert.Contains("found 3 objects fixed.", Host.Log);
		}

		[Fact]
		public void LocalizationFarsiAndEnglishMenusSwapTheTexts()
		{
			var loc = Add<Localization>("Localization");
			GameObject english = new GameObject("english"), farsi = new GameObject("farsi");
			loc.englishTexts = new[] { english };
			loc.farsiTexts = new[] { farsi };
			// farsi starts inactive, so each menu's effect shows on both objects.
			farsi.SetActive(false);
			Menu(loc, "farsi");
			Assert.False(english.activeSelf);
			Assert.True(farsi.activeSelf);
			Menu(loc, "english");
			Assert.True(english.activeSelf);
			Assert.False(farsi.activeSelf);
		}
	}
}
