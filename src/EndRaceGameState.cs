/*
 * Handles the finish of a race. Enter puts each local player's HUD and the common HUD into finish
 * mode, and Exit takes them out. Offline, pressing the results button moves to the Result state.
 * Online, the HUD shows that it waits for other players, and the move happens on the network event
 * MUST_GO_TO_RESULTS. Update starts the inter-race music loop.
 */
using UnityEngine;

public class EndRaceGameState : GameState
{
    public override void Enter()
    {
        for (int lLocalDriverIndex = 0; lLocalDriverIndex < GameConfigurator.Instance.NbLocalPlayers; ++lLocalDriverIndex)
            GameManager.Instance.GameMode.GetLocalHumanDriver(lLocalDriverIndex).Hud.EnterFinishRace();

        HUDInGameHD.CommonHUD.EnterFinishRace();

        // USE BUTTON AS CONTROLE FLOW 
        if (GkNetMgr.Instance.IsDisconnected)
            HUDInGameHD.CommonHUD.RegisterToResultsButtonPressed(GoToResults, true);

        HUDInGameHD.CommonHUD.WaitForOtherPlayers = GkNetMgr.Instance.IsConnected;
        GkNetMgr.Instance.RegisterEventListener(OnNetworkEvent, true);
    }

    public override void Exit()
    {
        for (int lLocalDriverIndex = 0; lLocalDriverIndex < GameConfigurator.Instance.NbLocalPlayers; ++lLocalDriverIndex)
            GameManager.Instance.GameMode.GetLocalHumanDriver(lLocalDriverIndex).Hud.ExitFinishRace();

        // Unregistered even when Enter did not register it, which covers both the offline and
        // online paths.
        HUDInGameHD.CommonHUD.RegisterToResultsButtonPressed(GoToResults, false);

        GkNetMgr.Instance.RegisterEventListener(OnNetworkEvent, false);
    }
    
    // Go to Result page when the results button is pressed
    public void GoToResults()
    {
        GameMode.SetGameState(E_GameState.Result);
    }

    //---------------------------------------------------
    // PRIVATE
    //---------------------------------------------------
    public override void Update()
    {
        // Music starts only once slots 3 and 4 of SoundsList are both silent; the check repeats
        // every frame while this state is active.
        if (!GameManager.Instance.SoundManager.SoundsList[3].isPlaying && !GameManager.Instance.SoundManager.SoundsList[4].isPlaying)
        {
            GameManager.Instance.SoundManager.SetMusic(ERaceMusicLoops.InterRace);
            GameManager.Instance.SoundManager.PlayMusic();
        }
    }

    void OnNetworkEvent(GkNetMgr.Event evt)
    {
        if (evt == GkNetMgr.Event.MUST_GO_TO_RESULTS)
            GoToResults();
    }
}
