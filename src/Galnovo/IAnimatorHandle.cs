namespace Galnovo
{
    /// <summary>
    /// Marks an AnimatorHandle whatever its parameter and state types.
    /// </summary>
    public interface IAnimatorHandle
    {
    }
}
