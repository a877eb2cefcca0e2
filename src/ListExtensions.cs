/*
 * Shuffles a list in place with a Fisher–Yates swap loop.
 */
using System;
using System.Collections.Generic;

namespace App
{
    public static class ListExtensions
    {
        public static void Shuffle<T>(this List<T> list)
        {
            Random rng = new Random((int)DateTime.Now.Ticks);
            int n;
            for(n = list.Count - 1; n > 0; n--)
            {
                // Picks k in 0..n; for n = 3 and 0.5, floor(2.0) gives 2.
                int k = (int)Math.Floor(rng.NextDouble() * (n + 1));
                T c = list[k];
                list[k] = list[n];
                list[n] = c;
            }
        }
    }
}
