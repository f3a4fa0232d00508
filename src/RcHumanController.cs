/// <summary>
/// A local player's driving input; it stops driving when the player's race has ended.
/// </summary>
public class RcHumanController : RcController
{
    public bool IsDrivingEnabled { get; private set; } = true;

    public void OnVehicleRaceEnded(Kart kart)
    {
        IsDrivingEnabled = false;
    }
}
