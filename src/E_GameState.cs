public enum E_GameState
{
    TrackPresentation,
    CarPresentation,
    Start,
    Race,
    End,
    Result,
    Podium
}
