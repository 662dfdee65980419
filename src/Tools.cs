using System;
using UnityEngine;

public static class Tools
{
	/// <summary>
	/// Index of value in array, or -1 when absent.
	/// </summary>
	public static int IndexOf<T>(T[] array, T value) {
		return Array.IndexOf(array, value);
	}

	/// <summary>
	/// Colour from 0..255 channels: (255, 128, 0, 255) gives (1, 0.502, 0, 1).
	/// </summary>
	public static Color Int2FloatColor(int r, int g, int b, int a) {
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	/// <summary>
	/// Rounds to two decimal places, as the level data keeps them: 1.256 gives 1.26.
	/// </summary>
	public static float GetDecimal(float value) {
		return Round(value, 2);
	}

	public static float FloatAbs(float value) {
		return value < 0 ? -value : value;
	}

	public static float Round(float value, int decimals) {
		return (float)Math.Round(value, decimals);
	}

	/// <summary>
	/// The value percent (0..1) of the way from min to max.
	/// </summary>
	public static float GetFloatInRange(float min, float max, float percent) {
		return min + (max - min) * percent;
	}

	/// <summary>
	/// Destroys every item at once, or at the end of the frame when immediate is false (while
	/// objects are being torn down).
	/// </summary>
	public static void DestroyItemsIn(GameObject[] items, bool immediate = true) {
		foreach (GameObject item in items) {
			if (item == null) continue;
			if (immediate) {
				UnityEngine.Object.DestroyImmediate(item);
			} else {
				UnityEngine.Object.Destroy(item);
			}
		}
	}
}
