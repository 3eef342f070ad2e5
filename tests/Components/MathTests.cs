/*
 * Checks MathHelp's table trigonometry, factorial and combination and its Bezier SplineCurve, plus
 * Triangulator, against values worked by hand. Triangulations are judged by MeshTests.CoveredArea:
 * a unit of area lost or counted twice shows up in the sum.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests.Components
{
	public class MathTests : ComponentTest
	{
		static readonly Vector3[] Square = { new Vector3(0, 0), new Vector3(100, 0), new Vector3(100, 100), new Vector3(0, 100) };

		[Fact]
		public void C10_MathHelp_TableTrigFactorialCombinationSplineAndTriangulator()
		{
			Assert.Equal(1, MathHelp.Sin(Mathf.PI / 2), 1e-4f);
			Assert.Equal(0.5f, MathHelp.Cos(Mathf.PI / 3), 1e-4f);
			Assert.Equal(120, MathHelp.Factorial(5));
			Assert.Equal(10, MathHelp.Combination(5, 2));
			var arch = new[] { new Vector2(0, 0), new Vector2(50, 100), new Vector2(100, 0) };
			// A three-point curve at t = 0.5 weighs the points 1/4, 1/2, 1/4: x = 0.5 * 50 + 0.25
			// * 100 = 50 and y = 0.5 * 100 = 50.
			At(MathHelp.SplineCurve(ref arch, 0.5f), 50, 50);
			var t = new Triangulator(Square).Triangulate();
			// A square splits into two triangles, six indices that cover 100 * 100.
			Assert.Equal(6, t.Length);
			Assert.Equal(10000, MeshTests.CoveredArea(Square, t), 3);
		}

		[Fact]
		public void MathHelp_TableTrigWrapsAnglesAndInterpolates()
		{
			Assert.Equal(-1, MathHelp.Sin(-Mathf.PI / 2), 1e-4f);
			Assert.Equal(0.5f, MathHelp.Cos(2 * Mathf.PI + Mathf.PI / 3), 1e-4f);
			Assert.Equal(-1, MathHelp.Cos(Mathf.PI), 1e-4f);
			// more than a turn below zero
			Assert.Equal(-1, MathHelp.Sin(-450 * Mathf.Deg2Rad), 1e-4f);
			Assert.Equal(0.5f, MathHelp.Cos(-420 * Mathf.Deg2Rad), 1e-4f);
			// Out-of-range angles are wrapped without any log line; -450 degrees is -90 less a
			// full turn.
			Assert.Empty(Host.Log);
			// between two table entries (7.5 degrees apart)
			Assert.Equal(Mathf.Sin(0.3f), MathHelp.Sin(0.3f), 0.003f);
		}

		[Fact]
		public void MathHelp_FactorialOutsideTheTableIsOneAndCubicSplineKeepsItsEnds()
		{
			Assert.Equal(1, MathHelp.Factorial(0));
			// A factorial outside the table gives 1, the same as 0! does.
			Assert.Equal(1, MathHelp.Factorial(50));
			Assert.Equal(1, MathHelp.Factorial(-1));
			Assert.Equal(1, MathHelp.Combination(4, 4));
			Assert.Equal(20, MathHelp.Combination(6, 3));
			var cp = new[] { new Vector2(0, 0), new Vector2(0, 100), new Vector2(100, 100), new Vector2(100, 0) };
			At(MathHelp.SplineCurve(ref cp, 0), 0, 0);
			At(MathHelp.SplineCurve(ref cp, 1), 100, 0);
			// Four points at t = 0.5 weigh 1/8, 3/8, 3/8, 1/8: x = (3 + 1) / 8 * 100 = 50 and y =
			// (3 + 3) / 8 * 100 = 75.
			At(MathHelp.SplineCurve(ref cp, 0.5f), 50, 75);
		}

		[Fact]
		public void Triangulator_TakesEitherWindingAndNeedsThreePoints()
		{
			var clockwise = Square.Reverse().ToArray();
			var t = new Triangulator(clockwise).Triangulate();
			Assert.Equal(6, t.Length);
			Assert.Equal(10000, MeshTests.CoveredArea(clockwise, t), 3);
			Assert.Equal(new[] { 0, 1, 2, 3 }, t.Distinct().OrderBy(i => i));
			// With only two points there is nothing to triangulate.
			Assert.Empty(new Triangulator(Square[..2]).Triangulate());
		}
	}
}
