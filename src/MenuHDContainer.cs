using UnityEngine;

/// <summary>
/// Serializable enum-keyed array of page resources, indexed by PAGE.
/// </summary>
[System.Serializable]
public class MenuArray : Galnovo.EnumArray<PAGE, Galnovo.UIPageResource> { };

/// <summary>
/// Base for page containers: it routes each player's controller actions to its menus and handles
/// next/previous page requests.
/// </summary>
public abstract class MenuHDContainer : Galnovo.UIPageBase
{
    /// <summary>
    /// Shared by all containers; SetCameras must be called before any Init that reads them.
    /// </summary>
    protected static Camera s_mainCamera;
    protected static Camera[] s_cameras;

    //Each menu contains a main menu. This can be a normal menu (Pause menu),
    //a split menu (Kart Settings), or a HUD menu (Race HUD).
    //For popups and HUDs, the children are enabled at start or deactivated to save
    //performance.
    [SerializeField]
    protected AbstractMenuHD m_mainMenu;

    [SerializeField]
    protected bool m_useLastSelections = true;
    /// <summary>
    /// Set from outside and used by OrderPreviousMenu when going back.
    /// </summary>
    protected PAGE m_previousPage;

    public abstract void Enter(bool previous = false);
    public abstract void Exit();

    public abstract void OnSubmitAction(int playerId);
    public abstract void OnCancelAction(int playerId);
    public abstract void OnSecondaryAction(int playerId);
    public abstract void OnTertiaryAction(int playerId);
    public abstract void OnPauseAction(int playerId);

    protected abstract void OnAskNextMenu(PAGE nextPage, AbstractMenuHD askingMenu);
    protected abstract void OnAskPreviousMenu(AbstractMenuHD askingMenu);

    public static void SetCameras(Camera mainCamera, Camera[] cameras)
    {
        s_mainCamera = mainCamera;
        s_cameras = cameras;
    }

    public PAGE PreviousPage { get { return m_previousPage; } set { m_previousPage = value; } }
    public bool UseLastSelections { get { return m_useLastSelections; } }

    public virtual void Init()
    {
        // The listener is removed in OnDestroy, so the two calls stay paired.
        RegisterStateListener(OnPageStateChange, true);

        // Every container starts hidden until it is entered.
        Show(false);
    }

    protected virtual void OnDestroy()
    {
        RegisterStateListener(OnPageStateChange, false);
    }

    protected virtual void OnPageStateChange(Galnovo.UIPageBase page)
    {
    }

    protected void InitMainMenu()
    {
        m_mainMenu.Init(0, s_mainCamera);
        m_mainMenu.AskNextMenu += OnAskNextMenu;
        m_mainMenu.AskPreviousMenu += OnAskPreviousMenu;
    }

    /// <summary>
    /// Scratch buffer for up to four players, shared across all containers.
    /// </summary>
    protected static PlayerSelection[] s_tmpSelections = new PlayerSelection[4];
}
