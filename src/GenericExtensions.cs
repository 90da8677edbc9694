/*
 * Random list helpers. Shuffle reorders in place with a Fisher–Yates pass driven by one shared
 * System.Random, and GetRandom picks one element with Unity's generator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GenericExtensions
{
    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public static T GetRandom<T>(this IList<T> list)
    {
        // The integer Range excludes its upper bound, so indexes run 0..Count-1; an empty list
        // throws.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }
    static System.Random rng = new System.Random();
}
