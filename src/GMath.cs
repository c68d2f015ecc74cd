using UnityEngine;

/// <summary>
/// Plane geometry on map positions: lengths and angles use x and y only, as z is the draw order.
/// </summary>
public class GMath
{
	static GMath m_instance = new GMath();

	public static GMath Instance
	{
		get { return m_instance; }
	}

	public float GetLength(Vector3 a, Vector3 b)
	{
		return GetLength(a.x, a.y, b.x, b.y);
	}

	public float GetLength(float x1, float y1, float x2, float y2)
	{
		float dx = x2 - x1;
		float dy = y2 - y1;
		return (float)System.Math.Sqrt(dx * dx + dy * dy);
	}

	/// <summary>
	/// Signed angle in radians from a to b, -pi..pi, the same formula as Define.get_angle.
	/// </summary>
	public float GetAngleCGPoints(Vector2 a, Vector2 b)
	{
		return Mathf.Atan2(b.x * a.y - b.y * a.x, b.x * a.x + b.y * a.y);
	}

	public int ToDegree(float radian)
	{
		return (int)System.Math.Round(radian * 180.0 / System.Math.PI);
	}

	public Vector2 Mul2d(Mat22 m, Vector2 v)
	{
		return new Vector2(m.col1.x * v.x + m.col2.x * v.y, m.col1.y * v.x + m.col2.y * v.y);
	}
}
