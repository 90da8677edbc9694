/*
 * Small float and colour helpers: linear range remapping, decimal truncation and RGB inversion.
 */
using UnityEngine;

public static class MathsExtentions 
{
    /// <summary>
    /// Map float value from range 1 to another one.
    /// </summary>
    /// <param name="value"></param>
    /// <param name="from1"></param>
    /// <param name="to1"></param>
    /// <param name="from2"></param>
    /// <param name="to2"></param>
    /// <returns></returns>
    public static float Remap(this float value, float from1, float to1, float from2, float to2)
    {
        // The mapping is linear and unclamped. For example, 5 in 0..10 maps to 5/10*100+0 = 50 in
        // 0..100, and 15 maps to 150.
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }

    public static float Truncate(this float f, int decimals)
    {
        float multiplier = Mathf.Pow(10, decimals);
        f *= multiplier;
        // The int cast drops toward zero. For example, 3.14159 with 2 decimals becomes 314 and
        // then 3.14, and -1.239 becomes -1.23.
        int i = (int)f;
        return i / multiplier;
    }

    public static Color Inverse(this Color color)
    {
        // Alpha is kept unchanged.
        return new Color(1f - color.r, 1f - color.g, 1f - color.b,color.a);
    }

}
