/*
 * Click handler added to locked buttons. A premium save simply unlocks through the owning Locker;
 * otherwise a paywall popup is shown. Pay, which also grants coins, and AlreadyPaid both ignore
 * their parameter, mark the save premium and unlock through the Locker with a return to the main
 * menu. Under the locker named MENU_PRINCIPAL, they also hide the first child button named
 * ButtonPayWall.
 */
using Galnovo;
using UnityEngine;

public class UILockButton : MonoBehaviour
{
    public MenuEntryPoint m_pMenuEntryPoint;
    public Locker m_pLockerManager;
    private GameSaveManager m_pGameSaveManager;

    public void Start()
    {
        m_pGameSaveManager = Singleton<GameSaveManager>.Instance;

        // Falls back to a scene object named MenuEntryPoint when none is assigned, since
        // Locker.LockButton does not set this field.
        if (m_pMenuEntryPoint == null)
        {
            m_pMenuEntryPoint = GameObject.Find("MenuEntryPoint").GetComponent<MenuEntryPoint>();
        }
    }

    public void OnClick()
    {
        if (m_pGameSaveManager.GetIsPremium())
        {
            m_pLockerManager.Unlock(false);
        }
        else
        {
            Popup3Choices lPopup = ( Popup3Choices )m_pMenuEntryPoint.ShowPopup( EPopUps.POPUP_PAYWALL, false);
            if (lPopup)
            {
                lPopup.Show( "MENU_POPUP_RATING", null, null, null, null, "MENU_POPUP_NEVER_RATE", "MENU_POPUP_RATE_LATER", "MENU_POPUP_RATE" );
            }
        }
    }

    public void Pay( object param )
    {
        GameSaveManager lGameSave = Singleton<GameSaveManager>.Instance;
        lGameSave.EarnCoins( 800, false, true );
        Unlock();
    }

    public void AlreadyPaid( object param )
    {
        Unlock();        
    }

    private void Unlock()
    {
        GameSaveManager lGameSave = Singleton<GameSaveManager>.Instance;
        lGameSave.SetPremium( true, true );

        m_pLockerManager.Unlock(true);

        //RIPTIDELOCKER NAME IS MENU_PRINCIPAL
        if (m_pLockerManager.name == "MENU_PRINCIPAL")
        {
            UILockButton[] buttonArray = m_pLockerManager.GetComponentsInChildren<UILockButton>();
            foreach (UILockButton button in buttonArray)
            {
                if (button.name == "ButtonPayWall")
                {
                    button.gameObject.SetActive(false);
                    return;
                }
            }
        }
    }
}
