using UnityEngine;

namespace ElviTro.MassiveVegetation
{
    /// <summary>
    /// One billboard: its local position, its size in world units and the atlas part it shows. A
    /// negative width shows the sprite flipped.
    /// </summary>
    public class BillBoardUnit
    {
        public Vector3 Position { get; set; }
        public Vector2 WorldSize { get; private set; }
        public int AtlasPartIdx { get; set; }

        public BillBoardUnit(Vector3 position, Vector2 worldSize, int atlasPartIdx)
        {
            Position = position;
            WorldSize = worldSize;
            AtlasPartIdx = atlasPartIdx;
        }

        /// <summary>
        /// Scales the default size by a random factor within 1 +/- allowedVariation. Without
        /// allowAspectChange the width follows the height by aspect (width / height); with it the
        /// width gets its own factor. With allowSpriteFlip, one billboard in two is flipped.
        /// </summary>
        public void RandomizeSize(Vector2 defaultWorldSize, float allowedVariation, float aspect, bool allowAspectChange, bool allowSpriteFlip)
        {
            float height = defaultWorldSize.y * (1f + Random.Range(-allowedVariation, allowedVariation));
            float width = allowAspectChange
                ? defaultWorldSize.x * (1f + Random.Range(-allowedVariation, allowedVariation))
                : height * aspect;
            if (allowSpriteFlip && Random.value < 0.5f)
            {
                width = -width;
            }
            WorldSize = new Vector2(width, height);
        }
    }
}
