/*
 * Runs the pre-race presentation, while karts move onto the track before the countdown. Enter
 * places drivers and portals, starts engine sounds, switches human cameras to presentation view
 * and plays the countdown jingle. Update then runs a timer down until EndPresentation fires. The
 * master client sends the CountDown RPC to all with a start time one second past network time, and
 * a disconnected game calls CountDown locally. CountDown gives that time to StartGameState and
 * switches to the Start state.
 */
using UnityEngine;
using Photon.Pun;
using Galnovo;

public class CarPresentationGameState : GameState, IGkNetRpc
{
    // Phase that represent the part where the karts are starting and are moving onto 
    // the track. They will change state to start for real and start moving when the
    // countdown is over.

    float m_presentationTimer = 3.0f;
    /// <summary>
    /// Set once the countdown is requested, so later timer expiry or submit presses do not send it
    /// again.
    /// </summary>
    bool m_endingPresentation;

    public override void Enter()
    {
        MenuManager.OrderNextMenu(PAGE.NONE);

        GkInputModule gkInputModule = GkInputModule.Instance;
        gkInputModule.SubmitAction += OnSubmitAction;
        m_endingPresentation = false;
        m_presentationTimer = 3.0f;

        ((InGameGameMode)Singleton<GameManager>.Instance.GameMode).SetupDriversAndPortalsForRaceStart();
        Singleton<GameManager>.Instance.SoundManager.StopMusic();

        foreach (var item in m_pGameMode.Drivers.Values)
        {
            Kart currentKart = item.Kart;
            currentKart.KartSound.StartMotorSound();
            if (currentKart.GetControlType() == RcVehicle.ControlType.Human)
                currentKart.AttachedCamera.GetComponent<CameraBase>().SwitchCamera(ECamState.CarPres, ECamState.TransCut);
        }

        Singleton<GameManager>.Instance.SoundManager.PlaySound(ERaceSounds.JingleCountdown);
        // Time trial skips the wait: a zero timer goes negative on the first Update and ends the
        // presentation at once.
        if (GameConfigurator.Instance.GameModeType == E_GameModeType.TIME_TRIAL)
            m_presentationTimer = 0.0f;

        // Registered here and removed in Exit, like the submit handler, so both listen only while
        // this state is active.
        GkNetMgr.Instance.RegisterEventListener(OnNetworkEvent, true);
    }

    public override void Exit()
    {
        GkInputModule gkInputModule = GkInputModule.Instance;
        gkInputModule.SubmitAction -= OnSubmitAction;

        GkNetMgr.Instance.RegisterEventListener(OnNetworkEvent, false);
    }

    public override void Update()
    {
        m_presentationTimer -= Time.deltaTime;

        if( m_presentationTimer < 0.0f)
            EndPresentation();
    }

    [PunRPC]
    public void CountDown(double timeToStartCountdown)
    {
        GameMode.gameObject.GetComponent<StartGameState>().TimeToStartCountdown = timeToStartCountdown;
        GameMode.SetGameState(E_GameState.Start);
    }

    public bool OnRpc(byte rpcId, object[] p)
    {
        if (rpcId == GkNetRpc.GetRpcId("CountDown"))
        {
            // The first argument must be the double start time sent by EndPresentation.
            CountDown((double)p[0]);
            return true;
        }

        return false;
    }

    //---------------------------------------------------
    // PRIVATE
    //---------------------------------------------------
    void OnSubmitAction(int playerId, UnityEngine.EventSystems.BaseEventData eventData)
    {
        // Skipping the presentation with submit only works when disconnected.
        if (GkNetMgr.Instance.IsDisconnected)
            EndPresentation();
    }

    void EndPresentation()
    {
        if (m_endingPresentation)
            return;

        m_endingPresentation = true;

        double startTime = GkNetMgr.Instance.GetNetworkTime() + 1.0;

        if (GkNetMgr.Instance.IsMasterClient)
            GkNetMgr.Instance.Rpc(this, "CountDown", RpcTarget.All, startTime);
        else if (GkNetMgr.Instance.IsDisconnected) 
            CountDown(startTime);
    }

    void OnNetworkEvent(GkNetMgr.Event evt)
    {
        // If this client became master after the ending began, the earlier master's RPC may not
        // have gone out, so the guard is cleared and the countdown sent again.
        if (evt == GkNetMgr.Event.MASTER_CLIENT_SWITCHED && GkNetMgr.Instance.IsMasterClient && m_endingPresentation)
        {
            m_endingPresentation = false;
            EndPresentation();
        }
    }
}
