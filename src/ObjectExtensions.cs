/// <summary>
/// Null-tolerant ToString that returns the text "null" instead of throwing.
/// </summary>
public static class ObjectExtensions
{
    public static string SafeToString(this object reference)
    {
        if (reference == null)
            return "null";
        return reference.ToString();
    }
}
