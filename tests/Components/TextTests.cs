using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests.Components
{
	public class TextTests : ComponentTest
	{
		// glyphs A-D: 10x20 quads, 12 apart, in the top half of the atlas; space 5, tab 20, line 25
		static Text2D MakeText()
		{
			var font = Add<Font2D>("font");
			font.Characters = "ABCD".Select((ch, i) => new GalvelioFontCharacter
			{
				Character = ch, Size = new Vector2(10, 20), Advance = 12, UVCoord = new Rect(i * 0.25f, 0, 0.25f, 1)
			}).ToArray();
			font.AtlasRect = new Rect(0, 0.5f, 1, 0.5f);
			font.SpaceDistance = 5;
			font.TabDistance = 20;
			font.NewLineDistance = 25;
			var go = new GameObject("text");
			go.AddComponent<QuadSetMesh>();
			var text = go.AddComponent<Text2D>();
			text.TargetFont = font;
			text.Anchor = TextAnchor.UpperLeft;
			return text;
		}

		// the bottom-left corner of each glyph's quad; with the upper-left anchor the first line's tops are at y 0
		static Vector3[] Glyphs(Text2D text)
		{
			// Four vertices per glyph quad, the first of each being its bottom-left corner.
			return MeshOf(text).vertices.Where((v, i) => i % 4 == 0).ToArray();
		}

		[Fact]
		public void C8_Text2D_LaysTextIntoGlyphQuadsLineByLine()
		{
			var text = MakeText();
			text.Text = "AB\nC";
			// B sits at A's advance, 12. C's line starts 25 lower, so its bottom is at -45.
			Pts(Glyphs(text), 0, -20, 12, -20, 0, -45);
			var mesh = MeshOf(text);
			// The newline makes no quad: 3 glyphs times 2 triangles times 3 indices.
			Assert.Equal(18, mesh.triangles.Length);
			// B's uv rect (0.25, 0, 0.25, 1) is mapped into the atlas rect, so y runs from 0.5 to
			// 1.
			Pts(mesh.uv[4..8], 0.25f, 0.5f, 0.25f, 1, 0.5f, 1, 0.5f, 0.5f);
			text.SolidColor = Color.red;
			Assert.Equal(Enumerable.Repeat(Color.red, 12), MeshOf(text).colors);
		}

		[Fact]
		public void Text2D_NoneCharacterAndWordWrap()
		{
			var text = MakeText();
			text.WordWrapWidth = 40;
			text.Text = "AB CD";
			// Without a wrap mode the width is ignored. The space adds 5 after B's advance,
			// putting C at 29 and D at 41.
			Pts(Glyphs(text), 0, -20, 12, -20, 29, -20, 41, -20);
			// D would end at 51: it alone goes down
			text.WordWrap = Text2DWrapMode.CharacterWrap;
			Pts(Glyphs(text), 0, -20, 12, -20, 29, -20, 0, -45);
			// the whole word CD goes down
			text.WordWrap = Text2DWrapMode.WordWrap;
			Pts(Glyphs(text), 0, -20, 12, -20, 0, -45, 12, -45);
			// B 8 wide, advance 10, space 6: "AB" breaks at the space and, right aligned, ends at 22 as "CA" does
			var chars = text.TargetFont.Characters;
			chars[1].Size = new Vector2(8, 20); chars[1].Advance = 10;
			text.TargetFont.SpaceDistance = 6;
			text.WordWrapWidth = 25;
			text.Alignment = TextAlignment.Right;
			text.Text = "AB CA";
			// C would end at 28 + 10 = 38, past the width of 25. Lines are aligned to the longest
			// line's glyph edge, 22, not to the wrap width.
			Pts(Glyphs(text), 2, -20, 14, -20, 0, -45, 12, -45);
		}

		[Fact]
		public void Text2D_CentreAndRightAlignShortLinesToTheLongest()
		{
			var text = MakeText();
			text.Text = "AB\nC";
			text.Alignment = TextAlignment.Center;
			// "AB" measures 22 to B's right edge, not its 24 advance; C is 10 wide, so centring
			// puts it at (22 - 10) / 2 = 6 and right alignment at 12.
			Pts(Glyphs(text), 0, -20, 12, -20, 6, -45);
			text.Alignment = TextAlignment.Right;
			Pts(Glyphs(text), 0, -20, 12, -20, 12, -45);
			// advances A 10, B 8, C 10, space 6: "A" and the wrapped "BC" both end at 18
			var chars = text.TargetFont.Characters;
			chars[0].Advance = 10; chars[1].Advance = 8; chars[2].Advance = 10;
			text.TargetFont.SpaceDistance = 6;
			text.WordWrap = Text2DWrapMode.WordWrap;
			text.WordWrapWidth = 30;
			text.Text = "A BC";
			// B would start at 16 and C would end at 34, past 30, so "BC" wraps. The right
			// alignment set above still holds, so A moves to 18 - 10 = 8.
			Pts(Glyphs(text), 8, -20, 0, -45, 8, -45);
		}

		[Fact]
		public void Text2D_SizeScalesGlyphsAndStringWidth()
		{
			var text = MakeText();
			text.Size = 2;
			text.Text = "A";
			Pts(MeshOf(text).vertices, 0, -40, 0, 0, 20, 0, 20, -40);
			// advances 12, space 5 and tab 20, all doubled
			Assert.Equal(146, text.GetStringWidth("AB C\tD"));
			// the character distance too: "AB" measures up to where the next glyph is laid
			text.CharacterDistanceMultiplyer = 1.5f;
			text.Text = "ABA";
			Assert.Equal(Glyphs(text)[2].x, text.GetStringWidth("AB"), 3);
		}
	}
}
