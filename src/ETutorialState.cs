/// <summary>
/// The steps of the in-race tutorial; End is the last and shows no panel.
/// </summary>
public enum ETutorialState
{
    Acceleration,
    Direction,
    Direction_Gyro,
    Direction_Tact,
    ChooseControl,
    Drift,
    Drift_Perfect,
    Drift_NotBad,
    Drift_TryAgain,
    End
}
