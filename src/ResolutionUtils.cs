using UnityEngine;

public static class ResolutionUtils
{
    /// <summary>
    /// Used when the device does not report its dpi.
    /// </summary>
    private const float DefaultDpi = 160f;

    public static float CmToPixels(float cm)
    {
        var dpi = Screen.dpi > 0f ? Screen.dpi : DefaultDpi;
        return cm / 2.54f * dpi;
    }
}
