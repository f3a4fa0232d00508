namespace Galnovo
{
    public partial class CustomUpdateManager
    {
        /// <summary>
        /// Opaque registration made by CreateCustomUpdate and passed back to Register and
        /// UnregisterCustomUpdate.
        /// </summary>
        public interface ICustomUpdateHandle
        {
        }
    }
}
