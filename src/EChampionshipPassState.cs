public enum EChampionshipPassState
{
    NONE,
    UNLOCKED
}
