/// <summary>
/// An AI's driving, numbered in the race's AI manager: while driving is on, it steers its vehicle
/// each frame by the steer it wants.
/// </summary>
public class RcVirtualController : RcController
{
    protected float m_fWantedSteer;

    public int AIIndex { get; set; }

    public bool IsDrivingEnabled { get; private set; }

    public void SetDrivingEnabled(bool enabled)
    {
        IsDrivingEnabled = enabled;
    }

    public virtual void Turn()
    {
        GetVehicle().Turn(m_fWantedSteer, false);
    }

    private void Update()
    {
        if (IsDrivingEnabled)
        {
            Turn();
        }
    }
}
