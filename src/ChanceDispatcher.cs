using System;

/// <summary>
/// Hands each created player's data to the race's listeners.
/// </summary>
public class ChanceDispatcher
{
    public event Action<PlayerData> OnCreatePlayer;

    public void DispatchCreatePlayer(PlayerData playerData)
    {
        OnCreatePlayer?.Invoke(playerData);
    }
}
