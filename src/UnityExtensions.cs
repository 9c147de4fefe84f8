using UnityEngine;

/// <summary>
/// Small helpers on transforms, vectors and animators.
/// </summary>
public static class UnityExtensions
{
    /// <summary>
    /// Destroys every child GameObject; Destroy is deferred, so the children stay until the end of
    /// the frame.
    /// </summary>
    public static void DestroyAllChildren(this Transform transform)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
            Object.Destroy(transform.GetChild(i).gameObject);
    }

    public static void SetLocalPositionY(this Transform transform, float y)
    {
        var position = transform.localPosition;
        position.y = y;
        transform.localPosition = position;
    }

    public static void SetLocalPositionZ(this Transform transform, float z)
    {
        var position = transform.localPosition;
        position.z = z;
        transform.localPosition = position;
    }

    public static void SetPositionY(this RectTransform transform, float y)
    {
        transform.anchoredPosition = new Vector2(transform.anchoredPosition.x, y);
    }

    /// <summary>
    /// Rounds each component to the nearest multiple of step.
    /// </summary>
    public static Vector3 SnapTo(this Vector3 v, float step)
    {
        return new Vector3(Mathf.Round(v.x / step) * step, Mathf.Round(v.y / step) * step, Mathf.Round(v.z / step) * step);
    }

    /// <summary>
    /// True when the base layer's current state has the given full path hash.
    /// </summary>
    public static bool IsInState(this Animator animator, int fullPathHash)
    {
        return animator.GetCurrentAnimatorStateInfo(0).fullPathHash == fullPathHash;
    }
}
