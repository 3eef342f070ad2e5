/*
 * Tests the procedural mesh components: quad, quad set, arc, grid, custom polygon, spline strip
 * and tiled cells. Each test sets properties, reads the mesh back from the MeshFilter and compares
 * vertices, triangles, UVs and colours with values worked by hand. Reading the mesh again after
 * each setter shows that a set rebuilds it, and in the lock test one Mesh object read before
 * UnlockMesh shows the new data afterwards, so it is rebuilt in place. CoveredArea is shared with
 * MathTests to check triangulations by their area.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests.Components
{
	public class MeshTests : ComponentTest
	{
		static QuadSetMesh.QSQuad Q(float w, float h, float x = 0, float y = 0)
		{
			// x and y are the quad's lower-left corner: Q(30, 10, 10, 5) spans x 10..40 and y
			// 5..15.
			return new QuadSetMesh.QSQuad(new Vector2(w, h), new Vector2(x, y));
		}

		// --- C1 QuadMesh ---

		[Fact]
		public void C1_QuadMesh_BuildsAQuadFromSizeUVColourAlphaAndVisibility()
		{
			var quad = Add<QuadMesh>();
			quad.MeshScale = new Vector2(200, 100);
			quad.UVCoord = new Rect(0, 0, 0.5f, 0.25f);
			var mesh = MeshOf(quad);
			// The vertex order is bottom left, top left, top right, bottom right, around the
			// centre: 200x100 gives ±100, ±50.
			Pts(mesh.vertices, -100, -50, -100, 50, 100, 50, 100, -50);
			At(quad.MeshLocalBounds.center, 0, 0);
			Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, mesh.triangles);
			// The UVs follow the same vertex order over the rect (0, 0)..(0.5, 0.25).
			Pts(mesh.uv, 0, 0, 0, 0.25f, 0.5f, 0.25f, 0.5f, 0);
			quad.SolidColor = Color.red;
			quad.SetAlpha(0.5f);
			Assert.All(mesh.colors, c => Same(new Color(1, 0, 0, 0.5f), c));
			quad.Visible = false;
			Assert.False(quad.GetComponent<MeshRenderer>().enabled);
		}

		[Fact]
		public void QuadMesh_AnchorPicksColumnRowOrOffset()
		{
			var quad = Add<QuadMesh>();
			quad.MeshScale = new Vector2(200, 100);
			quad.Anchor = AnchorPoint.TopLeft;
			// With TopLeft the top-left corner sits on the origin, so bottom-left vertex 0 is at
			// (0, -100).
			At(MeshOf(quad).vertices[0], 0, -100);
			quad.Anchor = AnchorPoint.MiddleRight;
			At(MeshOf(quad).vertices[0], -200, -50);
			quad.Anchor = AnchorPoint.BottomCenter;
			At(MeshOf(quad).vertices[0], -100, 0);
			quad.Anchor = AnchorPoint.Offset;
			quad.Offset = new Vector2(30, 20);
			// With Offset the point (30, 20) in from the bottom-left corner sits on the origin.
			At(MeshOf(quad).vertices[0], -30, -20);
		}

		[Fact]
		public void QuadMesh_EachWrapModeFlipsTheUVRect()
		{
			var quad = Add<QuadMesh>();
			quad.UVCoord = new Rect(0.1f, 0.2f, 0.3f, 0.4f);
			Pts(MeshOf(quad).uv, 0.1f, 0.2f, 0.1f, 0.6f, 0.4f, 0.6f, 0.4f, 0.2f);
			quad.UVWrap = CoordsWrapMode.FlipVertically;
			// FlipVertically swaps the rect's u ends (0.1 and 0.4), while FlipHorizontally below
			// swaps its v ends.
			Pts(MeshOf(quad).uv, 0.4f, 0.2f, 0.4f, 0.6f, 0.1f, 0.6f, 0.1f, 0.2f);
			quad.UVWrap = CoordsWrapMode.FlipHorizontally;
			Pts(MeshOf(quad).uv, 0.1f, 0.6f, 0.1f, 0.2f, 0.4f, 0.2f, 0.4f, 0.6f);
			quad.UVWrap = CoordsWrapMode.FlipBoth;
			Pts(MeshOf(quad).uv, 0.4f, 0.6f, 0.4f, 0.2f, 0.1f, 0.2f, 0.1f, 0.6f);
		}

		[Fact]
		public void QuadMesh_ColourModesSpreadTheColours()
		{
			var quad = Add<QuadMesh>();
			var r = Color.red; var g = Color.green; var b = Color.blue; var y = Color.yellow;
			quad.SetIndividualColor(new[] { r, g, b, y });
			// In the default mode only the first of the four colours is used.
			Assert.Equal(new[] { r, r, r, r }, MeshOf(quad).colors);
			quad.ColorMode = QuadMeshColor.GradientHorizontal;
			// The horizontal gradient gives the left vertices 0 and 1 the first colour and the
			// right ones the second; the vertical gradient gives the top vertices 1 and 2 the
			// first colour.
			Assert.Equal(new[] { r, r, g, g }, MeshOf(quad).colors);
			quad.ColorMode = QuadMeshColor.GradientVertical;
			Assert.Equal(new[] { g, r, r, g }, MeshOf(quad).colors);
			quad.ColorMode = QuadMeshColor.Individual;
			Assert.Equal(new[] { r, g, b, y }, MeshOf(quad).colors);
			quad.SetVertexColors(new[] { y, y, y, y });
			Assert.Equal(new[] { y, y, y, y }, MeshOf(quad).colors);
		}

		// --- C2 QuadSetMesh ---

		[Fact]
		public void C2_QuadSetMesh_LaysQuadsAroundTheirBoundsAndAnchor()
		{
			var set = Add<QuadSetMesh>();
			set.Quads = new[] { Q(10, 20), Q(30, 10, 10, 5) };
			var mesh = MeshOf(set);
			// bounds: x 0..40, y 0..20, centred on the object
			At(set.MeshLocalBounds.center, 20, 10);
			// The bounds run x 0..40 and y 0..20; every vertex moves by -(20, 10), so the second
			// quad's 10..40 by 5..15 becomes -10..20 by -5..5.
			At(set.MeshLocalBounds.size, 40, 20);
			Pts(mesh.vertices, -20, -10, -20, 10, -10, 10, -10, -10, -10, -5, -10, 5, 20, 5, 20, -5);
			// Each quad adds its own two triangles, with indices offset by 4.
			Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 4, 5, 6, 4, 6, 7 }, mesh.triangles);
			set.Anchor = AnchorPoint.TopLeft;
			// TopLeft moves the bounds' top-left (0, 20) to the origin: a shift of (0, -20).
			Pts(MeshOf(set).vertices, 0, -20, 0, 0, 10, 0, 10, -20, 10, -15, 10, -5, 40, -5, 40, -15);
			// a set with no quads yet reads white and takes an alpha
			var empty = Add<QuadSetMesh>("empty");
			// An empty set must neither throw on SetAlpha nor on reading its colour; Dispose would
			// fail the test on an exception from an engine message.
			Assert.Equal(Color.white, empty.SolidColor);
			empty.SetAlpha(0.5f);
		}

		[Fact]
		public void QuadSetMesh_AnchorPinsABoundsCornerOrTheOffset()
		{
			var set = Add<QuadSetMesh>();
			set.Quads = new[] { Q(10, 20), Q(30, 10, 10, 5) };
			set.Anchor = AnchorPoint.BottomRight;
			// BottomRight moves (40, 0) to the origin, so the bottom-left of the first quad lands
			// at -40, 0 and the top right of the second, (40, 15), lands at (0, 15).
			At(MeshOf(set).vertices[0], -40, 0);
			At(MeshOf(set).vertices[6], 0, 15);
			set.Anchor = AnchorPoint.Offset;
			// Centre (20, 10) plus (8, 4) is (28, 14), so every vertex moves by -(28, 14).
			set.Offset = new Vector2(8, 4);
			// the point Offset away from the bounds' centre lands on the origin
			At(MeshOf(set).vertices[0], -28, -14);
			// at MeshScale 2 the top right corner of the doubled quad still lands on the origin
			set.Quads = new[] { Q(40, 20) };
			// 40x20 doubled is 80x40, hanging left and down from the origin.
			set.Anchor = AnchorPoint.TopRight;
			set.MeshScale = new Vector2(2, 2);
			Pts(MeshOf(set).vertices, -80, -40, -80, 0, 0, 0, 0, -40);
			// Setting the quads again gives the same vertices, so the scale is not applied on top
			// of itself.
			set.Quads = new[] { Q(40, 20) };
			Pts(MeshOf(set).vertices, -80, -40, -80, 0, 0, 0, 0, -40);
		}

		[Fact]
		public void QuadSetMesh_UVModesMirrorRepeatStretchOrTakeEachRect()
		{
			var set = Add<QuadSetMesh>();
			set.Quads = new[] { Q(10, 20), Q(30, 10, 10, 5) };
			set.UVCoords = new[] { new Rect(0, 0, 0.5f, 0.5f), new Rect(0.5f, 0.5f, 0.25f, 0.25f) };
			set.QuadSetWrap = QuadSetUVWrapMode.Repeate;
			// Repeate gives every quad the first rect whole.
			Pts(MeshOf(set).uv, 0, 0, 0, 0.5f, 0.5f, 0.5f, 0.5f, 0, 0, 0, 0, 0.5f, 0.5f, 0.5f, 0.5f, 0);
			set.QuadSetWrap = QuadSetUVWrapMode.Mirror;
			// Mirror gives the second quad the first rect with both u and v reversed.
			Pts(MeshOf(set).uv[4..], 0.5f, 0.5f, 0.5f, 0, 0, 0, 0, 0.5f);
			set.QuadSetWrap = QuadSetUVWrapMode.QuadSet;
			Pts(MeshOf(set).uv[4..], 0.5f, 0.5f, 0.5f, 0.75f, 0.75f, 0.75f, 0.75f, 0.5f);
			set.UVWrap = CoordsWrapMode.FlipVertically;
			// In QuadSet mode each quad takes its own rect, and FlipVertically swaps the first
			// quad's u ends.
			Pts(MeshOf(set).uv[..4], 0.5f, 0, 0.5f, 0.5f, 0, 0.5f, 0, 0);
			// the first rect spread over the bounds (x 0..40, y 0..20): each vertex takes the UV of its place
			set.UVWrap = CoordsWrapMode.None;
			// Second-quad corner (10, 5) gives u = 10 / 40 * 0.5 = 0.125 and v = 5 / 20 * 0.5 =
			// 0.125; corner (40, 15) gives 0.5 and 0.375.
			set.QuadSetWrap = QuadSetUVWrapMode.Strech;
			Pts(MeshOf(set).uv, 0, 0, 0, 0.5f, 0.125f, 0.5f, 0.125f, 0,
				0.125f, 0.125f, 0.125f, 0.375f, 0.5f, 0.375f, 0.5f, 0.125f);
		}

		[Fact]
		public void QuadSetMesh_ChangesWhileLockedWaitForUnlock()
		{
			var set = Add<QuadSetMesh>();
			set.QuadSetWrap = QuadSetUVWrapMode.QuadSet;
			set.Quads = new[] { Q(10, 20), Q(30, 10, 10, 5) };
			set.UVCoords = new[] { new Rect(0, 0, 0.5f, 0.5f), new Rect(0, 0, 0.5f, 0.5f) };
			// Until UnlockMesh the mesh keeps the old two quads, 8 vertices and 8 UVs.
			set.LockMesh();
			set.Quads = new[] { Q(10, 10) };
			set.Anchor = AnchorPoint.TopLeft;
			set.UVCoords = new[] { new Rect(0, 0, 1, 1) };
			var mesh = MeshOf(set);
			Assert.Equal(8, mesh.vertices.Length);
			Assert.Equal(8, mesh.uv.Length);
			// Unlocking applies all three changes together: one 10x10 quad at TopLeft, the full UV
			// rect and six indices.
			set.UnlockMesh();
			Pts(mesh.vertices, 0, -10, 0, 0, 10, 0, 10, -10);
			Pts(mesh.uv, 0, 0, 0, 1, 1, 1, 1, 0);
			Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, mesh.triangles);
		}

		// --- C3 ArcMesh ---

		[Fact]
		public void C3_ArcMesh_FullCircleFanIsClosedAndTexturedByPlace()
		{
			var arc = Add<ArcMesh>();
			arc.ArcQuality = 14; // 24 segments of 15 degrees, clockwise from +x
			arc.UVCoord = new Rect(0, 0, 1, 1);
			var mesh = MeshOf(arc);
			var v = mesh.vertices;
			// The vertices are the centre plus 25 rim points, since the full turn repeats its
			// starting point at 360 degrees.
			Assert.Equal(26, v.Length);
			At(v[0], 0, 0);
			// The default radius is 50. Vertex 7 is 6 steps of 15 degrees clockwise from +x, at
			// (0, -50).
			At(v[1], 50, 0, 0.01f);
			At(v[7], 0, -50, 0.01f);
			At(v[13], -50, 0, 0.01f);
			At(v[19], 0, 50, 0.01f);
			var t = mesh.triangles;
			// 24 segment triangles plus the closing triangle 0, 25, 1 make 25 triangles, 75
			// indices.
			Assert.Equal(75, t.Length);
			Assert.Equal(new[] { 0, 1, 2 }, t[..3]);
			Assert.Equal(new[] { 0, 25, 1 }, t[^3..]);
			var uv = mesh.uv;
			for (int i = 0; i < v.Length; i++)
				At(uv[i], 0.5f + v[i].x / 100, 0.5f + v[i].y / 100, 0.01f);
			arc.SetCoords(0, new Rect(0, 0, 0.5f, 0.5f), 0);
			// The new rect scales that place: vertex 1 at (50, 0) gives u = 0.5 * (0.5 + 0.5) =
			// 0.5 and v = 0.5 * 0.5 = 0.25.
			At(MeshOf(arc).uv[1], 0.5f, 0.25f, 0.01f);
			At(arc.MeshLocalBounds.center, 0, 0);
			// an alpha set after the colour was read stays on every vertex
			Same(Color.white, arc.SolidColor);
			arc.SetAlpha(0.5f);
			Assert.Equal(26, MeshOf(arc).colors.Length);
			Assert.All(MeshOf(arc).colors, c => Same(new Color(1, 1, 1, 0.5f), c));
		}

		[Fact]
		public void ArcMesh_PartialArcStaysOpenAndFollowsOffsetAngleAndAnchor()
		{
			var arc = Add<ArcMesh>();
			arc.ArcQuality = 14;
			// A half turn keeps the same number of rim points, so each step is 7.5 degrees: vertex
			// 13 is at 90 degrees and vertex 25 at 180.
			arc.ArcAngleRadians = Mathf.PI;
			var mesh = MeshOf(arc);
			At(mesh.vertices[13], 0, -50, 0.01f);
			At(mesh.vertices[25], -50, 0, 0.01f);
			// 24 triangles and no closing one, since the arc stays open.
			Assert.Equal(72, mesh.triangles.Length);
			Assert.Equal(new[] { 0, 24, 25 }, mesh.triangles[^3..]);
			arc.ArcAngleOffset = Mathf.PI / 2;
			// An offset of a quarter turn starts the arc at +y, and clockwise it ends at -y.
			At(MeshOf(arc).vertices[1], 0, 50, 0.01f);
			At(MeshOf(arc).vertices[25], 0, -50, 0.01f);
			arc.Anchor = AnchorPoint.TopLeft;
			// TopLeft puts the circle's 100x100 box at the origin, so the centre is at (50, -50).
			At(MeshOf(arc).vertices[0], 50, -50);
		}

		// --- C4 GridMesh ---

		[Fact]
		public void C4_GridMesh_RowsByColumnsOfVerticesIndicesAndUVs()
		{
			var grid = Add<GridMesh>();
			grid.Rows = 2;
			grid.Columns = 3;
			grid.MeshScale = new Vector2(300, 200);
			grid.UVCoord = new Rect(0, 0, 1, 1);
			var mesh = MeshOf(grid);
			// 2 rows by 3 columns gives 3 x 4 = 12 vertices, row by row.
			Assert.Equal(12, mesh.vertices.Length);
			At(mesh.vertices[0], -150, -100);
			// Vertex 6 is row 1, column 2: x = -150 + 2 * 100 = 50 and y = -100 + 100 = 0.
			At(mesh.vertices[6], 50, 0);
			At(mesh.vertices[11], 150, 100);
			var t = mesh.triangles;
			Assert.Equal(36, t.Length);
			// Each cell adds six indices. Row length is 4, so the first cell reaches vertices 4
			// and 5 above it, and the last cell starts at vertex 6.
			Assert.Equal(new[] { 0, 4, 5, 0, 5, 1 }, t[..6]);
			Assert.Equal(new[] { 6, 10, 11, 6, 11, 7 }, t[30..]);
			At(mesh.uv[6], 2 / 3f, 0.5f);
			At(mesh.uv[11], 1, 1);
			grid.Anchor = AnchorPoint.TopLeft;
			At(MeshOf(grid).vertices[0], 0, -200);
			// TopLeft puts the grid at x 0..300 and y -200..0, centred at (150, -100).
			At(grid.MeshLocalBounds.center, 150, -100);
		}

		[Fact]
		public void GridMesh_WrapModesRepeatTheRectAcrossCells()
		{
			var grid = Add<GridMesh>();
			grid.Rows = 2;
			grid.Columns = 3;
			grid.UVCoord = new Rect(0, 0, 1, 1);
			grid.GridWrap = GridMeshWrapMode.RepeateX;
			// In the middle row, RepeateX runs u 0, 1, 0, 1 across the cells while v stays
			// stretched at 0.5.
			Pts(MeshOf(grid).uv[4..8], 0, 0.5f, 1, 0.5f, 0, 0.5f, 1, 0.5f);
			grid.GridWrap = GridMeshWrapMode.RepeateY;
			// RepeateY gives rows v 0, 1, 0 while u stays stretched.
			Pts(MeshOf(grid).uv[4..8], 0, 1, 1 / 3f, 1, 2 / 3f, 1, 1, 1);
			Pts(MeshOf(grid).uv[8..], 0, 0, 1 / 3f, 0, 2 / 3f, 0, 1, 0);
			grid.GridWrap = GridMeshWrapMode.RepeateBoth;
			Pts(MeshOf(grid).uv[4..8], 0, 1, 1, 1, 0, 1, 1, 1);
			grid.GridWrap = GridMeshWrapMode.Strech;
			grid.UVWrap = CoordsWrapMode.FlipVertically;
			// Stretched with FlipVertically, the bottom row's u runs 1, 2/3, 1/3, 0.
			Pts(MeshOf(grid).uv[..4], 1, 0, 2 / 3f, 0, 1 / 3f, 0, 0, 0);
		}

		// --- C5 CustomMesh ---

		[Fact]
		public void C5_CustomMesh_ConvexPolygonFanBoundsAndUVs()
		{
			var custom = Add<CustomMesh>();
			custom.Anchor = AnchorPoint.BottomLeft;
			custom.Vertices = new[] { new Vector3(100, 50), new Vector3(100, 150), new Vector3(300, 150), new Vector3(300, 50) };
			custom.UVCoord = new Rect(0, 0, 1, 1);
			var mesh = MeshOf(custom);
			// BottomLeft leaves the points where they are given.
			Pts(mesh.vertices, 100, 50, 100, 150, 300, 150, 300, 50);
			// The convex default fans triangles out from vertex 0.
			Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, mesh.triangles);
			At(custom.MeshLocalBounds.center, 200, 100);
			At(custom.MeshLocalBounds.size, 200, 100);
			// The UVs span the bounds: x 100..300 and y 50..150 map to 0..1.
			Pts(mesh.uv, 0, 0, 0, 1, 1, 1, 1, 0);
			// the anchor moves the polygon by a part of its size: half of it for the middle centre
			custom.Anchor = AnchorPoint.MiddleCenter;
			// The shift is half the size, (100, 50), so the bounds' centre ends at (100, 50), not
			// at the origin.
			Pts(MeshOf(custom).vertices, 0, 0, 0, 100, 200, 100, 200, 0);
			// at MeshScale 2 the part is of the doubled size, and the UVs still span the rect
			custom.Vertices = new[] { new Vector3(0, 0), new Vector3(0, 60), new Vector3(60, 60), new Vector3(20, 30), new Vector3(60, 0) };
			custom.MeshScale = new Vector2(2, 2);
			custom.UVCoord = new Rect(0, 0, 1, 1);
			// The 60x60 polygon doubled is 120x120 and moves by half of that, 60: (20, 30) becomes
			// (40, 60) - 60 = (-20, 0).
			Pts(MeshOf(custom).vertices, -60, -60, -60, 60, 60, 60, -20, 0, 60, -60);
			// The UV of (20, 30) is its place in the 60x60 bounds: 1/3, 0.5.
			Pts(MeshOf(custom).uv, 0, 0, 0, 1, 1, 1, 1 / 3f, 0.5f, 1, 0);
			// fewer points take the place of the old ones, with their own triangles and UVs
			custom.Vertices = new[] { new Vector3(0, 0), new Vector3(0, 60), new Vector3(60, 60), new Vector3(60, 0) };
			Pts(MeshOf(custom).vertices, -60, -60, -60, 60, 60, 60, 60, -60);
			Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, MeshOf(custom).triangles);
			Pts(MeshOf(custom).uv, 0, 0, 0, 1, 1, 1, 1, 0);
			// a mesh with no points yet takes a UV rect and the convex flag
			var blank = Add<CustomMesh>("blank");
			blank.UVCoord = new Rect(0, 0, 1, 1);
			blank.ConvexMesh = false;
		}

		[Fact]
		public void CustomMesh_ConcavePolygonIsTriangulatedNotFanned()
		{
			// a square with a notch cut down to (50,30) from its top edge: area 6500
			var points = new[] { new Vector3(0, 0), new Vector3(100, 0), new Vector3(100, 100), new Vector3(50, 30), new Vector3(0, 100) };
			// The square's 10000 less the notch triangle (0, 100), (50, 30), (100, 100), with base
			// 100 and height 70, leaves 10000 - 3500 = 6500.
			var custom = Add<CustomMesh>();
			custom.Vertices = points;
			// With the convex flag on, even this concave polygon is fanned from vertex 0.
			Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 0, 3, 4 }, MeshOf(custom).triangles);
			custom.ConvexMesh = false;
			var t = MeshOf(custom).triangles;
			Assert.Equal(9, t.Length);
			Assert.Equal(6500, CoveredArea(points, t), 3);
		}

		// the sum of the triangles' unsigned areas: equals the polygon's area only when they tile it
		internal static float CoveredArea(Vector3[] p, int[] t)
		{
			float sum = 0;
			for (int i = 0; i < t.Length; i += 3)
			{
				Vector3 a = p[t[i]], b = p[t[i + 1]], c = p[t[i + 2]];
				// Half the cross product of two edges is the triangle's area; the sign follows the
				// winding, so it is dropped.
				sum += Math.Abs((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)) / 2;
			}
			return sum;
		}

		// --- C6 SplineMesh ---

		static readonly Vector2[] Arch = { new Vector2(0, 0), new Vector2(50, 100), new Vector2(100, 0) };

		[Fact]
		public void C6_SplineMesh_StrokesTheBezierCurveIntoAStrip()
		{
			var spline = Add<SplineMesh>();
			spline.SplinePoints = (Vector2[])Arch.Clone();
			Assert.Equal(72, MeshOf(spline).triangles.Length); // the points alone build the default strip
			spline.Quality = 2; // 4 segments: curve points at t = 0, .25, .5, .75, 1
			var mesh = MeshOf(spline);
			var v = mesh.vertices;
			// 4 segments give 5 curve points, and each is stroked to a top and a bottom vertex.
			Assert.Equal(10, v.Length);
			// stroke 10: each curve point +-5 along its normal; the top of the arch is (50,50)
			At(v[2], 50, 55);
			// Vertices 0..4 are the top edge and 5..9 the bottom.
			At(v[7], 50, 45);
			// The offset is square to the chord to the next curve point, (25, 37.5): (-3, 2) / √13
			// * 5 = (-4.1603, 2.7735).
			At(v[0], -4.1603f, 2.7735f);
			At(v[5], 4.1603f, -2.7735f);
			At(v[4], 104.1603f, 2.7735f);
			var t = mesh.triangles;
			Assert.Equal(24, t.Length);
			// Each segment i makes top i, i+1 and bottom i+1, i as two triangles.
			Assert.Equal(new[] { 0, 1, 6, 6, 5, 0 }, t[..6]);
			Assert.Equal(new[] { 3, 4, 9, 9, 8, 3 }, t[18..]);
			// The bounds are the curve points' (y 0..50), not the stroked edges', whose y runs
			// about -2.8..55.
			At(spline.MeshLocalBounds.center, 50, 25);
			// a copy holds the points and builds the same strip when it wakes
			var copy = ((GameObject)UnityEngine.Object.Instantiate(spline.gameObject)).GetComponent<SplineMesh>();
			Assert.Equal(v, MeshOf(copy).vertices);
			Assert.Equal(t, MeshOf(copy).triangles);
			// a straight stretch keeps its width at every point
			spline.SplinePoints = new[] { new Vector2(0, 0), new Vector2(40, 0), new Vector2(80, 0) };
			// The curve points fall evenly at x 0, 20, 40, 60, 80, and width 8 gives ±4.
			spline.StrokeWidth = 8;
			Pts(MeshOf(spline).vertices, 0, 4, 20, 4, 40, 4, 60, 4, 80, 4, 0, -4, 20, -4, 40, -4, 60, -4, 80, -4);
		}

		[Fact]
		public void SplineMesh_DefaultQualityStripJoinsItsTwoEdges()
		{
			var spline = Add<SplineMesh>();
			spline.SplinePoints = (Vector2[])Arch.Clone();
			spline.Quality = 10; // the default: 12 segments, 13 curve points, 26 strip vertices
			var mesh = MeshOf(spline);
			Assert.Equal(26, mesh.vertices.Length);
			Assert.Equal(72, mesh.triangles.Length);
			// The bottom edge starts at index 13, after the 13 top vertices.
			Assert.Equal(new[] { 0, 1, 14, 14, 13, 0 }, mesh.triangles[..6]);
			// No index reaches past the 26 vertices.
			Assert.All(mesh.triangles, i => Assert.InRange(i, 0, 25));
		}

		// --- C7 TiledMesh ---

		[Fact]
		public void C7_TiledMesh_TilesTheCellOverItsSizeAtStart()
		{
			TiledMesh tiles = null;
			Host.LoadScene(() =>
			{
				tiles = new GameObject("tiles").AddComponent<TiledMesh>();
				tiles.Size = new Vector2(250, 100);
				tiles.CellSize = new Vector2(100, 100);
				// The offset rect is the UV of a whole 100 wide cell.
				tiles.offset = new Rect(0, 0, 0.5f, 1);
				tiles.SolidColor = Color.red;
			});
			// The tiles are built when the component starts, which needs a frame.
			Host.Step();
			var mesh = MeshOf(tiles);
			// 250 / 100 gives two whole cells and a half cell: 3 cells of 4 vertices.
			Assert.Equal(12, mesh.vertices.Length);
			Pts(mesh.vertices[..4], -125, -50, -125, 50, -25, 50, -25, -50);
			// two and a half cells: the last one is cut, and so is its UV
			Pts(mesh.vertices[8..], 75, -50, 75, 50, 125, 50, 125, -50);
			// The half cell takes half of the rect's 0.5 u width: 0..0.25.
			Pts(mesh.uv[8..], 0, 0, 0, 1, 0.25f, 1, 0.25f, 0);
			Assert.Equal(18, mesh.triangles.Length);
			// The tiles wind their triangles 0, 1, 2, 2, 3, 0, not QuadMesh's 0, 2, 3.
			Assert.Equal(new[] { 0, 1, 2, 2, 3, 0 }, mesh.triangles[..6]);
			// The colour set before start is spread to every vertex.
			Assert.All(mesh.colors, c => Assert.Equal(Color.red, c));
		}
	}
}
