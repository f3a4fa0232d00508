namespace ElviTro.MassiveVegetation
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Null or destroyed, as Unity's == null says.
        /// </summary>
        public static bool IsNull(this UnityEngine.Object obj)
        {
            return obj == null;
        }
    }
}
