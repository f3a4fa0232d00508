public enum E_GameModeType
{
    SINGLE,
    CHAMPIONSHIP,
    TIME_TRIAL,
    TUTORIAL
}
