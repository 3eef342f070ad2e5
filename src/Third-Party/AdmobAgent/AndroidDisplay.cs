using UnityEngine;

// the device's display size in pixels
public static class AndroidDisplay {
	public static int WidthPixels { get { return Screen.width; } }
	public static int HeightPixels { get { return Screen.height; } }
}
