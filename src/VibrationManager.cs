/// <summary>
/// The rumbles of one local player's controller: a short one per event, or one held until it is
/// stopped (UFO). There is no controller to rumble here.
/// </summary>
public class VibrationManager
{
    public enum Vibration
    {
        COUNTDOWN,
        LANDING,
        COLLISION,
        UFO,
        PUZZLEPICKUP
    }

    /// <summary>
    /// playerId is the local player's index, -1 for none.
    /// </summary>
    public VibrationManager(int playerId)
    {
    }

    public void Play(Vibration vibration)
    {
    }

    public void Stop(Vibration vibration)
    {
    }
}
