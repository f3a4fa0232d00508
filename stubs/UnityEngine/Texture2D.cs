// Stand-in for UnityEngine's Texture2D: a 2D image asset; no pixel data ships here, so no texture is readable.
using System;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Color GetPixel(int x, int y)
        {
            throw new InvalidOperationException("Texture '" + name + "' is not readable.");
        }
    }
}
