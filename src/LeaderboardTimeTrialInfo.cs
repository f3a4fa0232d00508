/// <summary>
/// One row of a time-trial leaderboard as the ranking screen shows it.
/// </summary>
public struct LeaderboardTimeTrialInfo
{
    public int rowIndex;
    public int rank;
    public string nickname;
    public string onlineId;
    public int bestTime;
    public bool isPlayer;
    public ECharacter character;
    public ECharacter kart;

    /// <summary>
    /// The character and kart the time was made with: the low byte and the next one of the
    /// leaderboard row's secondary data.
    /// </summary>
    public void UpdateCombination(ulong combination)
    {
        character = (ECharacter)(combination & 0xFF);
        kart = (ECharacter)((combination >> 8) & 0xFF);
    }
}
