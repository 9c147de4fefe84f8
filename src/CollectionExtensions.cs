using System.Collections.Generic;

/// <summary>
/// Index helpers for lists and arrays.
/// </summary>
public static class CollectionExtensions
{
    /// <summary>
    /// Wraps the index around the list, negatives included: with 3 items, -1 gives the last and 4
    /// the second. An empty list gives default(T).
    /// </summary>
    public static T ElementAtCycled<T>(this IList<T> list, int index)
    {
        if (list.Count == 0)
            return default(T);
        return list[((index % list.Count) + list.Count) % list.Count];
    }

    public static T PickElement<T>(this T[] array)
    {
        return array[UnityEngine.Random.Range(0, array.Length)];
    }
}
