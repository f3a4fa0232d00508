/// <summary>
/// An AI's driving, numbered in the race's AI manager.
/// </summary>
public class RcVirtualController : RcController
{
    public int AIIndex { get; set; }

    public bool IsDrivingEnabled { get; private set; }

    public void SetDrivingEnabled(bool enabled)
    {
        IsDrivingEnabled = enabled;
    }
}
