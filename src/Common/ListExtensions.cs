/*
 * Shuffles lists in place. The overload without a Random seeds a System.Random from
 * UnityEngine.Random, so its order follows Unity's random state.
 */
using System.Collections.Generic;

namespace Common
{
    public static class ListExtensions
    {
        public static void Shuffle<T>(this IList<T> list)
        {
            list.Shuffle(new System.Random(UnityEngine.Random.Range(int.MinValue, int.MaxValue)));
        }

        /// <summary>
        /// In-place Fisher-Yates shuffle; the same seed gives the same order.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list, System.Random random)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                // j is drawn from 0 to i inclusive, so an item may stay where it is. Lists of 0 or
                // 1 items are left untouched.
                int j = random.Next(i + 1);
                T item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
        }
    }
}
