/*
 * Race HUD menu. On Enter it refreshes the minimap text and turns input back on for each local
 * player. Submit fires the results relay unless WaitForOtherPlayers is set, and pause opens the
 * pause page. StartRace clears the relay's listeners and hides the next button. EnterFinishRace
 * relabels that button and, only when not network-connected, hides the minimap and shows the
 * button.
 */
using System;
using Galnovo;
using Galnovo.Relays;
using TMPro;
using UnityEngine;

public class MenuHDCommonRaceHUD : AbstractMenuHD
{
    [SerializeField] private HUDMiniMapHD m_miniMap;
    [SerializeField] private GameObject m_nextButtonContainer;
    [SerializeField] private TextMeshProUGUI m_nextButtonLabel;
    private Relay m_toResultsButtonPressedRelay = new Relay(1);
    public bool WaitForOtherPlayers { get; set; }


    public override void Enter(bool useLastSelection)
    {
        base.Enter(useLastSelection);
        m_miniMap.UpdateLocalization();

        // The pause menu turns these inputs off on its Enter; this loop turns them on again for
        // each local player when the race HUD is entered.
        for (int i = 0;i < Singleton<GameConfigurator>.Instance.NbLocalPlayers; ++i)
        {
            Singleton<InputManager>.Instance.SetPlayerInputsEnabled(i, true);
        }
    }

    public override void OnSubmitAction()
    {
        if(WaitForOtherPlayers) return;
        m_toResultsButtonPressedRelay.Dispatch();
    }

    public override void OnPauseAction()
    {
        AskNextMenu(PAGE.PAUSE, this);
    }

    public void StartRace()
    {
        // Listeners added during an earlier race are dropped, so one press does not call stale
        // callbacks.
        m_toResultsButtonPressedRelay.RemoveAll();
        m_nextButtonContainer.SetActive(false);
        m_miniMap.StartRace();
    }

    public void EnterFinishRace()
    {
        m_nextButtonLabel.text = Localization.instance.Get("HUD_QUITCHAMPIONSHIP_RESULTS");

        // In a connected game the minimap stays and the button is not shown here, although its
        // label is still updated.
        if (!GkNetMgr.Instance.IsConnected)
        {
            m_miniMap.Hide();
            m_nextButtonContainer.SetActive(true);
        }
    }
    
    public void RegisterToResultsButtonPressed(Action callback, bool register)
    {
        m_toResultsButtonPressedRelay.RegisterListener(callback, register);
    }
}
