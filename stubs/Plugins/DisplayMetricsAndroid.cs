// Stand-in for the DisplayMetricsAndroid plugin: the screen size in pixels, taken from Screen.
using UnityEngine;

public static class DisplayMetricsAndroid
{
	public static int WidthPixels
	{
		get { return Screen.width; }
	}

	public static int HeightPixels
	{
		get { return Screen.height; }
	}
}
