public enum Difficulty
{
    EASY,
    NORMAL,
    HARD
}
