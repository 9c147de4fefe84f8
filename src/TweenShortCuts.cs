using DG.Tweening;
using UnityEngine;

public static class TweenShortCuts
{
    /// <summary>
    /// Tweens anchorMin.x to endValue.x and anchorMax.x to endValue.y: (0,1) stretches across the
    /// parent, (1,1) pins to its right edge and (1.5,1.5) puts the view off to the right.
    /// </summary>
    public static Tweener DOAnchorX(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
    {
        return DOTween.To(() => new Vector2(target.anchorMin.x, target.anchorMax.x), x =>
        {
            target.anchorMin = new Vector2(x.x, target.anchorMin.y);
            target.anchorMax = new Vector2(x.y, target.anchorMax.y);
        }, endValue, duration);
    }
}
