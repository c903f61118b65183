/*
 * Snaps a value to its whole number, to that number plus the fractional part of p, or to the next
 * whole number.
 */
using UnityEngine;

public static class FloatExtensions
{
    public static float RoundToPoint(this float value, float p)
    {
        float minValue = Mathf.Floor(value);
        float midValue = p - Mathf.Floor(p);
        float maxValue = minValue + midValue;

        if (value > maxValue)
        {
            // Example with p 0.5: 2.3 gives 2.5, 2.1 gives 2, and 2.8 gives 3.
            return value > maxValue + (1 - midValue) / 2 ? minValue + 1 : minValue + midValue;
        }

        if (value < maxValue)
            return value < maxValue - midValue / 2 ? minValue : minValue + midValue;
        
        return value;

    }
}
