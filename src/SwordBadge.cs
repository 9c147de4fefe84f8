/*
 * Colours a sword badge's shield from the sword's HTML colour string, and sets the XP progress
 * fill when a progress image is assigned.
 */
using Common;
using Common.Content;
using Temple;
using UnityEngine;
using UnityEngine.UI;

public class SwordBadge : MonoBehaviour
{
    [SerializeField] private Image _shieldImage;
    [SerializeField] private Image _progress;

    public void Init(Sword sword, int xp)
    {
        // default(Color), which is transparent black, is passed as the second argument.
        Color color = ColorExt.ParseHtmlColor(sword.ShieldColor, default(Color));
        _shieldImage.color = color;
        if (_progress != null)
            _progress.fillAmount = XpUtils.SwordProgressFromXp(xp);
    }
}
