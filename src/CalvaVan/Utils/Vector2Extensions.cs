using UnityEngine;
using CalvaVan;
using System;

namespace CalvaVan.Utils
{
    public static class Vector2Extensions
    {
        /// <summary>
        /// Linear interpolation between <paramref name="v.x"/> and <paramref name="v.y"/>. The returned value can be positive or negative.
        /// </summary>
        public static float Progress(this Vector2 v, float progress)
        {
            // A progress outside 0 to 1 extrapolates. For example, v=(2,4) with progress 1.5 gives
            // 5.
            return (1f - progress) * v.x + progress * v.y;
        }

        /// <summary>
        /// Linear interpolation between (<paramref name="v.x"/>, <paramref name="t.x"/>) and (<paramref name="v.y"/>, <paramref name="t.y"/>).
        /// </summary>
        public static Vector2 Progress(this Vector2 v, Vector2 t, float progress)
        {
            // The result pairs v.x with t.x as one range and v.y with t.y as the other.
            return new Vector2(new Vector2(v.x, t.x).Progress(progress), new Vector2(v.y, t.y).Progress(progress));
        }

        /// <summary>
        /// Gets a random value between -<paramref name="v"/> and <paramref name="v"/>
        /// </summary>
        public static float RandomRange(this float v)
        {
            return UnityEngine.Random.Range(-v, v);
        }

        public static float RandomRange(this Vector2 v)
        {
            // The float overload of Random.Range includes both ends, so v.y can be returned.
            return UnityEngine.Random.Range(v.x, v.y);
        }
    }
}
