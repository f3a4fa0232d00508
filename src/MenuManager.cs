/*
 * Drives the menu pages: it keeps the current page, switches forward or back, and routes menu
 * input to the open popup or the current page. Awake hands the cameras to MenuHDContainer and
 * loads page indices 0 to Count-1 one after another, initializing each container found. It then
 * enters the serialized starting page and releases the loading wait. Static relays let other code
 * listen to forward, backward and any page change. ChangeMenu is where the current page,
 * selection, inputs and background camera are updated. Returning from a race goes through
 * LoadingManager, entering NONE while loading and the stored page once loading stops.
 */
using System;
using System.Collections;
using Galnovo;
using Galnovo.Relays;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class MenuManager : UIManagerBase<PAGE, MenuArray>
{
  //*** Constructors
  private static Relay<PAGE> s_nextMenuRelay = new Relay<PAGE>();
  private static Relay<PAGE> s_previousMenuRelay = new Relay<PAGE>();
  private static Relay<PAGE> s_changeMenuRelay = new Relay<PAGE>();


  //*** Attributes
  [SerializeField] private PAGE m_currentPage = PAGE.MAIN_MENU;
  [Header("Menus & UI")]
  [SerializeField, Tooltip("Main camera used to display UI. Take the whole screen.")] private Camera m_mainCamera = null;
  [SerializeField, Tooltip("Other cameras used to display UI in splitscreen. Take only a portion of the screen.")] private Camera[] m_cameras = null;
  [Header("Other")]
  [SerializeField] private Camera m_backgroundCamera = null;
  [Header("Popups")]
  [SerializeField] private PopupManager m_popupManager = null;
  private GkInputModule m_inputModule = null;
  private GkEventSystem m_eventSystem = null;

  // Misc
  private static PAGE s_pageToOpen = PAGE.NONE;


  //*** Properties
  public static PAGE CurrentPage
  {
    get { return Instance.m_currentPage; }
  }


  //*** Public methods
  public static void OrderNextMenu(PAGE nextPage) { Instance.NextMenu(nextPage); }
  public static void OrderPreviousMenu(PAGE previousPage) { Instance.PreviousMenu(previousPage); }

  public static void RegisterOnNextMenu(Action<PAGE> callback, bool value)
  {
    s_nextMenuRelay.RegisterListener(callback, value);
  }
  public static void RegisterOnPreviousMenu(Action<PAGE> callback, bool value)
  {
    s_previousMenuRelay.RegisterListener(callback, value);
  }
  public static void RegisterOnChangeMenu(Action<PAGE> callback, bool value)
  {
    s_changeMenuRelay.RegisterListener(callback, value);
  }

  /// <summary>
  /// The three race HUD pages count as HUD; PopupManager uses this to decide whether to open the
  /// pause page.
  /// </summary>
  public static bool IsHUD()
  {
    return CurrentPage == PAGE.RACE_HUD_SOLO || CurrentPage == PAGE.RACE_HUD_SPLIT_DUO || CurrentPage == PAGE.RACE_HUD_SPLIT_MULTI;
  }

  public static PAGE GetCurrentKartSelection()
  {
    // Example: 1 local player gives the solo page, 2 the duo page, and any other count, such as 0
    // or 4, the multi page.
    int localPlayersNb = GameConfigurator.Instance.NbLocalPlayers;
    if (localPlayersNb == 1) { return PAGE.KART_SELECTION_SOLO; }
    if (localPlayersNb == 2) { return PAGE.KART_SELECTION_SPLIT_DUO; }
    return PAGE.KART_SELECTION_SPLIT_MULTI;
  }

  public static void ShowPage(PAGE page, bool state)
  {
    MenuHDContainer popupHDContainer = Instance.GetPage<MenuHDContainer>(page);
    // False is the same forward entry NextMenu uses, but the page's PreviousPage is not set here.
    if (state) { popupHDContainer.Enter(false); }
    else { popupHDContainer.Exit(); }
  }

  public static void ShowSplitCamera(int playerId, bool show)
  {
    // The playerId must be a valid index into m_cameras, one entry per split-screen player.
    Camera cam = Instance.m_cameras[playerId];
    // The object is only toggled when its state differs, so repeated calls with the same value do
    // nothing.
    if (show && !cam.gameObject.activeSelf)
    {
      cam.gameObject.SetActive(true);
    }
    else if (!show && cam.gameObject.activeSelf)
    {
      cam.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// From menu in MenuRoot
  /// </summary>
  public static void GoToMenuFromRace(PAGE page, string sceneToLoad = "MenuRoot")
  {
    // The static s_pageToOpen survives the scene load, so OnStopLoading can open this page once
    // loading finishes.
    s_pageToOpen = page;
    LoadingManager.LoadLevel(sceneToLoad, false, OnStartLoading, OnStopLoading);
  }

  //*** Private and protected methods
  private static MenuManager Instance { get { return (MenuManager)Galnovo.Singleton<UIManagerBase<PAGE, MenuArray>>.Instance; } }
  private MenuHDContainer CurrentMenu { get; set; } = null;
  
  /// <summary>
  /// Going to NONE while loading also turns off the background camera through
  /// UpdateBackgroundCamera.
  /// </summary>
  private static void OnStartLoading() { OrderPreviousMenu(PAGE.NONE); }
  private static void OnStopLoading() { OrderPreviousMenu(s_pageToOpen); }
  private void NextMenu(PAGE nextPage)
  {
    // The old page is captured before ChangeMenu overwrites m_currentPage, so the new page can
    // record where it came from.
    PAGE oldPage = m_currentPage;
    // The old page must exit before CurrentMenu is replaced, and the new one enters only after
    // ChangeMenu has cleared selection and inputs.
    CurrentMenu.Exit();
    ChangeMenu(nextPage);
    CurrentMenu.Enter(false);
    CurrentMenu.PreviousPage = oldPage;
    // Listeners get this after the new page has entered, and after s_changeMenuRelay has already
    // fired inside ChangeMenu.
    s_nextMenuRelay.Dispatch(nextPage);
  }
  private void PreviousMenu(PAGE previousPage)
  {
    // Unlike NextMenu, the new page enters with true and its PreviousPage is left unchanged.
    CurrentMenu.Exit();

    ChangeMenu(previousPage);
    CurrentMenu.Enter(true);
    s_previousMenuRelay.Dispatch(previousPage);
  }

  
  protected override void Awake()
  {
    base.Awake();

    // Cameras are set before any page is loaded or initialized.
    MenuHDContainer.SetCameras(m_mainCamera, m_cameras);

    StartCoroutine(LoadAllPages());
  }

  private IEnumerator LoadAllPages()
  {
    // Indices are cast straight to PAGE, so PAGE values must run from 0 to Count-1; each load
    // completes before the next starts.
    for (int idxPage = 0; idxPage < Count; ++idxPage)
    {
      PAGE page = (PAGE)idxPage;
      yield return StartCoroutine(Load(page));

      MenuHDContainer popupHDContainer = GetPage<MenuHDContainer>(page);
      // Pages that load without a MenuHDContainer are skipped.
      if (popupHDContainer != null)
      {
        popupHDContainer.gameObject.SetActive(true);
        popupHDContainer.Init();
      }
    }

    // ChangeMenu must run first, because CurrentMenu is null until it is set there.
    ChangeMenu(m_currentPage);
    CurrentMenu.Enter(false);
    // The menu is ready: the first load's screen may go.
    LoadingManager.MustWait(false);
  }

  private void Start()
  {
    // ChangeMenu uses both m_inputModule and m_eventSystem, which are assigned here.
    m_inputModule = GkInputModule.Instance;
    m_inputModule.SubmitAction += OnSubmitAction;
    m_inputModule.CancelAction += OnCancelAction;
    m_inputModule.SecondaryAction += OnSecondaryAction;
    m_inputModule.TertiaryAction += OnTertiaryAction;
    m_inputModule.PauseAction += OnPauseAction;
    m_eventSystem = GkEventSystem.Current;
  }

  private void ChangeMenu(PAGE page)
  {
    m_currentPage = page;
    CurrentMenu = GetPage<MenuHDContainer>(m_currentPage);
    // The new page starts with no selected element and no pending input.
    m_eventSystem.DeselectAll();
    m_inputModule.ResetInputs();
    UpdateBackgroundCamera(page);

    s_changeMenuRelay.Dispatch(page);
  }

  private void OnSubmitAction(int playerId, BaseEventData eventData)
  {
    // Input already marked used is ignored, and while a popup is open the page underneath receives
    // none of the five actions.
    if (eventData.used) { return; }

    // FOR POPUPS (High priority)
    if (m_popupManager.PopupActive)
    {
      m_popupManager.OnSubmitAction(playerId);
      return;
    }

    // FOR MENU
    CurrentMenu?.OnSubmitAction(playerId);
  }

  private void OnCancelAction(int playerId, BaseEventData eventData)
  {
    if (eventData.used) { return; }

    // FOR POPUPS (High priority)
    if (m_popupManager.PopupActive)
    {
      m_popupManager.OnCancelAction(playerId);
      return;
    }

    // FOR MENU
    CurrentMenu?.OnCancelAction(playerId);
  }

  private void OnSecondaryAction(int playerId, BaseEventData eventData)
  {
    if (eventData.used) { return; }

    // FOR POPUPS (High priority)
    if (m_popupManager.PopupActive)
    {
      m_popupManager.OnSecondaryAction(playerId);
      return;
    }

    // FOR MENU
    CurrentMenu?.OnSecondaryAction(playerId);
  }
  private void OnTertiaryAction(int playerId, BaseEventData eventData)
  {
    if (eventData.used) { return; }

    // FOR POPUPS (High priority)
    if (m_popupManager.PopupActive)
    {
      m_popupManager.OnTertiaryAction(playerId);
      return;
    }
    // FOR MENU
    CurrentMenu?.OnTertiaryAction(playerId);
  }

  private void OnPauseAction(int playerId, BaseEventData eventData)
  {
    if (eventData.used) { return; }

    // FOR POPUPS (High priority)
    if (m_popupManager.PopupActive)
    {
      m_popupManager.OnPauseAction(playerId);
      return;
    }

    // FOR MENU
    CurrentMenu?.OnPauseAction(playerId);
  }

  private void UpdateBackgroundCamera(PAGE page)
  {
    // Example: RACE_VICTORY_DETAILS, NONE during loading, or any page while the game mode is an
    // InGameGameMode turns the background camera off.
    bool isVictory = page == PAGE.RACE_VICTORY_DETAILS || page == PAGE.RACE_VICTORY_LEADERBOARD || page == PAGE.RACE_VICTORY_KART_MOVIE;
    bool isGame = Singleton<GameManager>.Instance.GameMode is InGameGameMode;
    bool isLoading = page == PAGE.NONE;

    m_backgroundCamera.gameObject.SetActive(!isVictory && !isGame && !isLoading);
  }
}
