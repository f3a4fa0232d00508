/// <summary>
/// A race alone against the clock: no AI on the grid.
/// </summary>
public class TimeTrialGameMode : CommonRaceGameMode
{
    public override int NbLocalAisToCreate
    {
        get { return 0; }
    }
}
