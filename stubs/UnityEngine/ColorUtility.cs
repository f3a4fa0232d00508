// Stand-in for UnityEngine's ColorUtility: colours as HTML hex strings.
namespace UnityEngine
{
    public static class ColorUtility
    {
        // "RRGGBB" in upper-case hex, from the colour rounded to bytes.
        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return string.Format("{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
        }
    }
}
