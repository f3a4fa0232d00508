public enum EWeight
{
    LIGHT,
    MEDIUM,
    HEAVY
}
