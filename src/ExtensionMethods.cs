/*
 * Linear remap between ranges. Example: 5 mapped from 0–10 to 0–100 gives 50.
 */
using UnityEngine;

public static class ExtensionMethods
{
    public static float Remap(this float value, float from1, float to1, float from2, float to2)
    {
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }
}
