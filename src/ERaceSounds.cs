public enum ERaceSounds
{
    Countdown,
    CountdownGo,
    JingleCountdown,
    Win,
    Lose,
    NewLap,
    LastLap,
    WrongWay,
    TakePuzzle,
    FullPuzzle,
    NapUsed,
    Pause
}
