/// <summary>
/// A serializable 3x3 matrix kept as nine float fields, by row and column.
/// </summary>
[System.Serializable]
public struct Matrix3x3
{
	public float m00, m01, m02;
	public float m10, m11, m12;
	public float m20, m21, m22;
}
