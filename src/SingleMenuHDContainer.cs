/*
 * Hosts one full-screen menu. Init hides the page, falls back to a menu on the same object if none
 * is assigned, then InitMainMenu binds it to player 0 and the static main camera and subscribes to
 * its navigation requests. Enter shows and then enters the menu, and Exit exits and then hides it.
 * Input from any player goes to that menu. Next requests go to MenuManager, and back requests
 * return to m_previousPage.
 */
using UnityEngine;

public class SingleMenuHDContainer : MenuHDContainer
{
    public override void Init()
    {
        base.Init();

        if (m_mainMenu == null)
        {
            m_mainMenu = GetComponent<AbstractMenuHD>();
        }
        // This must come after the fallback, because InitMainMenu uses m_mainMenu directly.
        InitMainMenu();
    }

    public override void Enter(bool previous)
    {
        Show(true);
        m_mainMenu.Enter(previous && UseLastSelections);
    }

    public override void Exit()
    {
        m_mainMenu.Exit();
        Show(false);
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

    protected override void OnAskNextMenu(PAGE nextPage, AbstractMenuHD askingMenu)
    {
        MenuManager.OrderNextMenu(nextPage);
    }

    protected override void OnAskPreviousMenu(AbstractMenuHD askingMenu)
    {
        MenuManager.OrderPreviousMenu(m_previousPage);
    }
}
