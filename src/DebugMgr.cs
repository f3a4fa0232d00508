using System;
using Galnovo;
using UnityEngine;

/// <summary>
/// Developer settings for opening a track directly: the player to race with.
/// </summary>
public class DebugMgr : Singleton<DebugMgr>
{
    [Serializable]
    public class DebugData
    {
        public bool RandomPlayer;
        public ECharacter DefaultCharacter;
        public ECharacter DefaultKart;
    }

    public DebugData dbgData = new DebugData();

    /// <summary>
    /// The default player of the debug settings, as local player playerIndex.
    /// </summary>
    public void LoadDefaultPlayer(int playerIndex, GameMode gameMode)
    {
        gameMode.CreatePlayer(dbgData.DefaultCharacter, dbgData.DefaultKart, "", "", 0, playerIndex, playerIndex, false, false, E_AILevel.AVERAGE);
    }
}
