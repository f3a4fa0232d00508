using Galnovo;

/// <summary>
/// What one local player drives: character, kart, hat and kart custom, and the player's handle.
/// </summary>
public class PlayerConfig
{
    public ECharacter Character = ECharacter.NONE;
    public ECharacter Kart = ECharacter.NONE;
    public BonusCustom m_oHat;
    public KartCustom m_oKartCustom;

    public PlayerConfig(BasePlayerHandle.PlayerId playerId)
    {
        PlayerId = playerId;
        PlayerHandle = new PlayerHandle(playerId);
        PlayerHandle.Init();
    }

    public BasePlayerHandle.PlayerId PlayerId { get; private set; }

    public PlayerHandle PlayerHandle { get; private set; }
}
