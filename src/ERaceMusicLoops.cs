public enum ERaceMusicLoops
{
    TrackPresentation,
    InterRace
}
