// (value % 3): 0 left, 1 center, 2 right; value < 20 top, < 30 middle, else bottom
public enum AnchorPoint
{
	/// <summary>
	/// 12 to 14 leave remainders 0, 1 and 2, so they read as left, center and right.
	/// </summary>
	TopLeft = 12, TopCenter = 13, TopRight = 14,
	MiddleLeft = 21, MiddleCenter = 22, MiddleRight = 23,
	BottomLeft = 30, BottomCenter = 31, BottomRight = 32,
	/// <summary>
	/// Offset is 0, which by the rules would read as top-left, so LockSign.CenterOf checks it first
	/// and returns the zero vector.
	/// </summary>
	Offset = 0
}

public enum CoordsWrapMode
{
	None, FlipVertically, FlipHorizontally, FlipBoth
}

public enum QuadMeshColor
{
	Solid, GradientHorizontal, GradientVertical, Individual
}

public enum QuadSetUVWrapMode
{
	Strech, Repeate, Mirror, QuadSet
}

public enum GridMeshWrapMode
{
	Strech, RepeateX, RepeateY, RepeateBoth
}
