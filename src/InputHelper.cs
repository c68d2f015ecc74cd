using UnityEngine;

/// <summary>
/// The touch as the game reads it: the first mouse button stands for the finger.
/// </summary>
public class InputHelper
{
	public static bool IsPressed
	{
		get { return Input.GetMouseButtonDown(0); }
	}

	public static bool IsPress
	{
		get { return Input.GetMouseButton(0); }
	}

	public static Vector3 TouchPos
	{
		get { return Input.mousePosition; }
	}
}
