public enum ECharacter
{
    GARFIELD,
    JON,
    NONE
}
