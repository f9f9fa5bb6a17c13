/*
 * Shuffles any IList in place with a Fisher–Yates pass, drawing from one shared System.Random.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Levels.Helpers
{
    public static class ExtensionMethods
    {
        private static readonly System.Random Rng = new System.Random();

        public static void Shuffle<T>(this IList<T> list)
        {
            var n = list.Count;
            while (n > 1)
            {
                n--;
                // Next(n + 1) gives 0 to n inclusive, so the element at n may swap with itself.
                int k = Rng.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
    }
}
