using UnityEngine;
using UnityEngine.UI;

namespace Temple
{
    public static class UIExt
    {
        /// <summary>
        /// Shows the texture at its own pixel size.
        /// </summary>
        public static void SetNativeTexture(this RawImage image, Texture2D texture)
        {
            image.texture = texture;
            image.rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
        }
    }
}
