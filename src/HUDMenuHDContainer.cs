/*
 * Container for the split-screen race HUD. Init registers it in the HUDInGameHD slot for solo, duo
 * or multi, chosen from the number of player menus. SelectHUD then publishes the HUD page, the
 * common HUD and each player HUD to HUDInGameHD and sets NbPlayers from the game configurator. The
 * m_inPause flag is set when the main menu asks for the PAUSE page. While it is set, Show only
 * toggles the canvases instead of taking the base Show path. Input from any player goes to the
 * main menu.
 */
using Galnovo;
using UnityEngine;

public class HUDMenuHDContainer : SplitMenuHDContainer
{
    protected bool m_inPause;

    //Called from the main menu.
    public void SelectHUD()
    {
        PAGE _HUDPage;
        // One player menu gives the solo page and two give the duo page; any other count,
        // including 3 or 4, gives the multi page.
        if (m_playersMenus.Count == 1)
        {
            _HUDPage = PAGE.RACE_HUD_SOLO;
        }
        else if (m_playersMenus.Count == 2)
        {
            _HUDPage = PAGE.RACE_HUD_SPLIT_DUO;
        }
        else
        {
            _HUDPage = PAGE.RACE_HUD_SPLIT_MULTI;
        }
        HUDInGameHD.HUDPage = _HUDPage;
        HUDInGameHD.RaceHUD = this;
        // These casts require the main menu to be a MenuHDCommonRaceHUD and every player menu a
        // MenuHDPlayerRaceHUD, otherwise an InvalidCastException is thrown.
        HUDInGameHD.CommonHUD = (MenuHDCommonRaceHUD)m_mainMenu;

        for (int i=0; i<m_playersMenus.Count; i++)
        {
            HUDInGameHD.PlayersHUD_split[i] = (MenuHDPlayerRaceHUD)m_playersMenus[i];
        }
        NbPlayers = Singleton<GameConfigurator>.Instance.NbLocalPlayers;
    }

    //Called when race is done and exiting pause is impossible.
    public void ExitRace()
    {
        if (!m_inPause)
            return;

        // While still flagged as paused, Show(true) only enables the main and active player
        // canvases; once the flag is cleared, Show(false) goes through the base path.
        Show(true);

        m_inPause = false;

        Show(false);
    }

    public override void Init()
    {
        if (m_playersMenus.Count == 1)
        {
            HUDInGameHD.SoloHUDContainer = this;
        }
        else if (m_playersMenus.Count == 2)
        {
            HUDInGameHD.DuoHUDContainer = this;
        }
        else
        {
            HUDInGameHD.MultiHUDContainer = this;
        }
        // Registration happens before base.Init, which hides the page through this class's Show
        // while m_inPause is still false.
        base.Init();

        m_mainMenu.AskNextMenu += OnAskNextMenu;
        m_mainMenu.AskPreviousMenu += OnAskPreviousMenu;
    }

    public override void Enter(bool previous)
    {
        base.Enter(previous);
        // The flag is cleared only after base.Enter, so the Show(true) inside it still sees a
        // pause flag left over from before.
        m_inPause = false;
    }

    public override void OnSubmitAction(int playerId)
    {
        m_mainMenu.OnSubmitAction();
    }

    public override void OnCancelAction(int playerId)
    {
        m_mainMenu.OnCancelAction();
    }

    public override void OnSecondaryAction(int playerId)
    {
        m_mainMenu.OnSecondaryAction();
    }

    public override void OnTertiaryAction(int playerId)
    {
        m_mainMenu.OnTertiaryAction();
    }

    public override void OnPauseAction(int playerId)
    {
        m_mainMenu.OnPauseAction();
    }

    //Only show the pause panel, not the rest of the HUD.
    public override void Show(bool value)
    {
        if (!m_inPause)
        {
            base.Show(value);
            return;
        }
        m_mainMenu.MenuCanvas.enabled = value;
        // Only the first NbPlayers player canvases are toggled; unused player menus are left as
        // they are.
        for (int i=0; i<NbPlayers; i++)
        {
            m_playersMenus[i].MenuCanvas.enabled = value;
        }
    }

    protected override void OnAskNextMenu(PAGE nextPage, AbstractMenuHD askingMenu)
    {
        // Any page other than PAUSE clears the flag, so the next Show takes the base path.
        m_inPause = nextPage == PAGE.PAUSE;

        MenuManager.OrderNextMenu(nextPage);
    }

    protected override void OnAskPreviousMenu(AbstractMenuHD askingMenu)
    {
        MenuManager.OrderPreviousMenu(m_previousPage);
    }
}
