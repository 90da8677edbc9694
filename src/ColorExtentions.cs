/*
 * Converts a Color to an eight-digit uppercase RRGGBBAA hex string. Each channel is clamped to 0
 * to 1, scaled by 255, truncated to an integer and padded to two digits.
 */
using UnityEngine;

/// <summary>
/// Extend color type for useful method.
/// </summary>
public static class ColorExtentions
{
	/// <summary>
	/// Gets the color in hexa from number value.
	/// </summary>
	/// <returns>The color in hexa.</returns>
	/// <param name="value">The color to convert.</param>
	public static string ToHexa(this Color value)
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		builder.Append(ToHexaFormated(value.r));
		builder.Append(ToHexaFormated(value.g));
		builder.Append(ToHexaFormated(value.b));
		builder.Append(ToHexaFormated(value.a));
		return builder.ToString();

	}

	/// <summary>
	/// Formate a float in hexa value.
	/// </summary>
	/// <param name="value">The value. 0 is black and 1 is white in hexa</param>
	private static string ToHexaFormated(this float value)
	{
		// Truncates rather than rounds: 0.5 times 255 is 127.5, which becomes 127 and then "7F"; 1
		// gives 255, which becomes "FF".
		string result = ((int)(Mathf.Clamp01(value) * 0xFF)).ToString("X");

		// Values under 16 give one digit, so 0.02 gives 5, which is padded to "05". Clamping caps
		// the value at FF, so the result never exceeds two digits.
		if (result.Length != 2)
		{
			result = "0" + result;
		}

		return result;
	}
}
