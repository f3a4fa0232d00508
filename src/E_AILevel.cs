public enum E_AILevel
{
    GOOD,
    AVERAGE,
    BAD
}
