using UnityEngine;

/// <summary>
/// A 2x2 matrix held as two columns.
/// </summary>
public class Mat22
{
	public Vector2 col1 = new Vector2(1.0f, 0.0f);
	public Vector2 col2 = new Vector2(0.0f, 1.0f);

	/// <summary>
	/// Makes this the rotation by angle radians, counter-clockwise.
	/// </summary>
	public void Set(float angle)
	{
		float c = (float)System.Math.Cos(angle);
		float s = (float)System.Math.Sin(angle);
		col1 = new Vector2(c, s);
		col2 = new Vector2(-s, c);
	}
}
