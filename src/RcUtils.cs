/// <summary>
/// Unit conversions of the vehicle code.
/// </summary>
public static class RcUtils
{
    public static float KphToMs(float kph)
    {
        return kph / 3.6f;
    }
}
