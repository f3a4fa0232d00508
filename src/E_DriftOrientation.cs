/// <summary>
/// The side a kart drifts to.
/// </summary>
public enum E_DriftOrientation
{
    NONE,
    LEFT,
    RIGHT
}
