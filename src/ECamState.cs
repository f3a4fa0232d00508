public enum ECamState
{
    Follow,
    Path,
    CarPres,
    TransCut,
    End,
    Respawn,
    Rear
}
