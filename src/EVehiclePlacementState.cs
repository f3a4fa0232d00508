public enum EVehiclePlacementState
{
    Moving,
    ReadyToStart
}
