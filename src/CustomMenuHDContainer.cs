/*
 * Runs a single menu on a camera chosen in the inspector. Init uses the assigned main menu, or one
 * found on the same object, and binds it to player 0 and the camera picked by playerCameraId. It
 * also subscribes to the menu's next and previous requests. Enter activates that camera, shows the
 * page and enters the menu, and Exit undoes these steps in reverse order. Every input action goes
 * to the main menu whatever the player id.
 */
using UnityEngine;

public class CustomMenuHDContainer : MenuHDContainer
{
    [SerializeField]
    [Tooltip("0 = main camera, 1 = player1 camera, 2 = player2 camera, etc.")]
    protected int playerCameraId;

    public override void Init()
    {
        base.Init();

        if (m_mainMenu == null)
        {
            m_mainMenu = GetComponent<AbstractMenuHD>();
        }
        m_mainMenu.Init(0, GetCurrentCamera());
        m_mainMenu.AskNextMenu += OnAskNextMenu;
        m_mainMenu.AskPreviousMenu += OnAskPreviousMenu;
    }

    public override void Enter(bool previous)
    {
        GetCurrentCamera().gameObject.SetActive(true);
        Show(true);
        // Earlier selections are restored only when re-entering from a previous page and
        // UseLastSelections is set.
        m_mainMenu.Enter(previous && UseLastSelections);
    }

    public override void Exit()
    {
        m_mainMenu.Exit();
        Show(false);
        GetCurrentCamera().gameObject.SetActive(false);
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

    private Camera GetCurrentCamera()
    {
        // Id 0 returns the static main camera, and any other id n reads s_cameras[n-1], so id 2
        // gives s_cameras[1]; both statics are set through SetCameras, which must run before Init
        // or Enter.
        if (playerCameraId == 0)
        {
            return s_mainCamera;
        }
        else
        {
            return s_cameras[playerCameraId-1];
        }
    }
}
