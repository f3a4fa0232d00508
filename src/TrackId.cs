/// <summary>
/// The tracks: four championships of four tracks, in championship order.
/// </summary>
public enum TrackId
{
    TRACK_01,
    TRACK_02,
    TRACK_03,
    TRACK_04,
    TRACK_05,
    TRACK_06,
    TRACK_07,
    TRACK_08,
    TRACK_09,
    TRACK_10,
    TRACK_11,
    TRACK_12,
    TRACK_13,
    TRACK_14,
    TRACK_15,
    TRACK_16,
    COUNT,
    NONE
}
