using System;
using UnityEngine;

namespace ElviTro.MassiveVegetation
{
    /// <summary>
    /// One part of the billboard atlas: its sprite, where it lies in the atlas texture (UVs in
    /// [0, 1]) and how billboards using it are sized.
    /// </summary>
    [Serializable]
    public class SpriteInfo
    {
        public Sprite Sprite;
        public bool Enabled = true;
        public Vector2 DefaultWorldSize = new Vector2(1f, 1f);
        [Tooltip("Fraction of the default size a billboard may grow or shrink by, e.g. 0.2 for +/-20%.")]
        public float AllowedWorldSizeVariation = 0.2f;
        public bool AllowSpriteFlip = true;

        public Vector2 UVTopLeft { get; private set; }
        public Vector2 UVBottomRight { get; private set; }
        public float XCenter01 { get; private set; } = 0.5f;
        public float YCenter01 { get; private set; } = 0.5f;

        /// <summary>
        /// Width over height of the sprite, or of the default size when there is no sprite.
        /// </summary>
        public float Aspect
        {
            get
            {
                if (Sprite != null && Sprite.rect.height > 0f)
                {
                    return Sprite.rect.width / Sprite.rect.height;
                }
                return DefaultWorldSize.y != 0f ? DefaultWorldSize.x / DefaultWorldSize.y : 1f;
            }
        }

        /// <summary>
        /// Works out the UVs and the pivot (as a fraction of the sprite's size) from the sprite.
        /// </summary>
        public void CalcPivotCenter()
        {
            if (Sprite == null || Sprite.texture == null || Sprite.rect.width <= 0f || Sprite.rect.height <= 0f)
            {
                return;
            }
            Rect rect = Sprite.rect;
            float width = Sprite.texture.width;
            float height = Sprite.texture.height;
            UVTopLeft = new Vector2(rect.xMin / width, rect.yMax / height);
            UVBottomRight = new Vector2(rect.xMax / width, rect.yMin / height);
            XCenter01 = Sprite.pivot.x / rect.width;
            YCenter01 = Sprite.pivot.y / rect.height;
        }
    }
}
