/*
 * Split-screen kart selection with a live 3D preview per player. Each player menu gets a preview
 * camera and a preview builder instantiated from prefabs and placed on the layer "PlayerN", so
 * each camera renders only its own player's kart. Enter activates these for the NbPlayers local
 * players read from GameConfigurator and passes that count to the input module. Exit destroys the
 * previews and resets the input module to one player. A submit request from a player menu toggles
 * that player's ready state, and the first time all active players are ready the race starts once.
 */
using Galnovo;
using UnityEngine;

public class KartSelectionMenuHDContainer : SplitMenuHDContainer
{
    [SerializeField]
    protected GameObject m_previewCameraPrefab;
    [SerializeField]
    protected GameObject m_previewBuilderPrefab;

    protected Camera[] m_previewCameras;
    protected KartPreviewBuilder[] m_previewBuilders;

    protected bool m_startingRace;

    public override void Init()
    {
        base.Init();

        // Arrays are sized by all player menus rather than NbPlayers, so any player count chosen
        // later in Enter can index them.
        m_previewCameras = new Camera[m_playersMenus.Count];
        m_previewBuilders = new KartPreviewBuilder[m_playersMenus.Count];
        for (int i=0; i<m_previewCameras.Length; i++)
        {
            int _layer = GetPlayerLayer(i);
            m_previewCameras[i] = Instantiate(m_previewCameraPrefab, transform).GetComponent<Camera>();
            // Bitmask of the single player layer, for example layer 9 gives 512, so the camera
            // draws nothing outside that layer.
            m_previewCameras[i].cullingMask = 1 << _layer;
            m_previewCameras[i].enabled = true;
            // The camera component stays enabled but the object is inactive until Enter activates
            // it for an active player.
            m_previewCameras[i].gameObject.SetActive(false);

            m_previewBuilders[i] = Instantiate(m_previewBuilderPrefab, transform).GetComponent<KartPreviewBuilder>();
            m_previewBuilders[i].gameObject.SetLayerInHierarchy(_layer);
            m_previewBuilders[i].gameObject.SetActive(false);
            
            MenuHDKartSelection _menu = (MenuHDKartSelection)m_playersMenus[i];
            _menu.gameObject.SetLayerInHierarchy(_layer);
            _menu.Container = this;
        }

        // Viewports are laid out once for the total number of preview cameras, not for the active
        // player count.
        UpdateCameras(m_previewCameras.Length, m_previewCameras);

        for (int i=0; i<m_playersMenus.Count; i++)
        {
            // Only player menus are subscribed here, so navigation requests come from each
            // player's own menu.
            m_playersMenus[i].AskNextMenu += OnAskNextMenu;
            m_playersMenus[i].AskPreviousMenu += OnAskPreviousMenu;
        }
    }

    public override void Enter(bool previous)
    {
        m_startingRace = false;

        NbPlayers = Singleton<GameConfigurator>.Instance.NbLocalPlayers;
        GkInputModule.Instance.NbLocalPlayers = NbPlayers;

        for (int i=0; i<NbPlayers; i++)
        {
            // The builder is activated before Init so it initialises as an active object for
            // player i.
            m_previewBuilders[i].gameObject.SetActive(true);
            m_previewBuilders[i].Init(i);

            m_previewCameras[i].gameObject.SetActive(true);
        }

        // base.Enter also enters the first NbPlayers menus and lays out the shared s_cameras
        // viewports.
        base.Enter(previous);

        //Set the camera transition to garage or normal.
        for (int i=0; i<NbPlayers; i++)
        {
            // The "Garage" animator flag is copied from the static MenuHDKartSelection.Garage on
            // every Enter, after the menus have been entered.
            m_previewCameras[i].GetComponent<Animator>().SetBool("Garage", MenuHDKartSelection.Garage);
        }
    }

    public override void Exit()
    {
        base.Exit();
        for (int i=0; i<NbPlayers; i++)
        {
            m_previewCameras[i].gameObject.SetActive(false);
            m_previewBuilders[i].DestroyKartPreview();
            m_previewBuilders[i].gameObject.SetActive(false);
        }
        // The input module is returned to a single local player once this page is left.
        GkInputModule.Instance.NbLocalPlayers = 1;
    }

    public override void OnSubmitAction(int playerId)
    {
        // Input from a player index at or beyond NbPlayers is dropped; for example, with 2
        // players, input from playerId 3 is ignored.
        if (playerId < NbPlayers)
        {
            m_playersMenus[playerId].OnSubmitAction();
        }
    }
    public override void OnCancelAction(int playerId)
    {
        if (playerId < NbPlayers)
        {
            m_playersMenus[playerId].OnCancelAction();
        }
    }
    public override void OnSecondaryAction(int playerId)
    {
        if (playerId < NbPlayers)
        {
            m_playersMenus[playerId].OnSecondaryAction();
        }
    }
    public override void OnTertiaryAction(int playerId)
    {
        if (playerId < NbPlayers)
        {
            m_playersMenus[playerId].OnTertiaryAction();
        }
    }
    public override void OnPauseAction(int playerId)
    {
        if (playerId < NbPlayers)
        {
            m_playersMenus[playerId].OnPauseAction();
        }
    }

    public void OnChangeSelectedItem(int playerId, MenuHDKartSelection.KartSelectionCarac caracs)
    {
        //Refresh, edit the preview
        m_previewBuilders[playerId].Build(caracs.character.Owner,
                                          caracs.kart.Owner,
                                          caracs.custom.name,
                                          caracs.hat.name);

        // The layer is set again after Build so every object in the preview, including any objects
        // Build added, is on the layer the player's camera culls to.
        m_previewBuilders[playerId].gameObject.SetLayerInHierarchy(GetPlayerLayer(playerId));
    }

    public void SetAllPlayersReady()
    {
        for (int i=0; i<NbPlayers; i++)
        {
            ((MenuHDKartSelection)m_playersMenus[i]).PressStartRaceButton();
        }
    }

    protected int GetPlayerLayer(int playerId)
    {
        // Player index 0 maps to the layer named "Player1", 1 to "Player2", and so on.
        return LayerMask.NameToLayer("Player" + (playerId+1));
    }

    protected override void OnAskNextMenu(PAGE nextPage, AbstractMenuHD askingMenu)
    {
        if (askingMenu.PlayerId >= NbPlayers)
            return;

        MenuHDKartSelection _kartSelection = (MenuHDKartSelection)askingMenu;

        // A second request from a player who is already ready acts as a toggle and unreadies them.
        if (_kartSelection.Ready)
        {
            ((MenuHDKartSelection)askingMenu).SetReadyState(false);
            return;
        }

        _kartSelection.SetReadyState(true);
        if (AreAllPlayersReady())
        {
            // m_startingRace is reset only in Enter, so the race is started at most once per visit
            // even if ready requests keep arriving.
            if (m_startingRace)
                return;
            m_startingRace = true;

            // Only the menu of the player who readied last hides its ready image.
            _kartSelection.DontShowReadyImage();

            GameManager.StartFirstRace();
        }
    }

    protected override void OnAskPreviousMenu(AbstractMenuHD askingMenu)
    {
        if (askingMenu.PlayerId >= NbPlayers)
            return;

        // Only player 0 can take the page back; a back request from another active player is
        // ignored.
        if (askingMenu.PlayerId == 0)
        {
            MenuManager.OrderPreviousMenu(m_previousPage);
        }
    }

    protected bool AreAllPlayersReady()
    {
        // Only the first NbPlayers menus are checked; with NbPlayers 0 the loop is skipped and the
        // method returns true.
        for (int i=0; i<NbPlayers; i++)
        {
            if (!((MenuHDKartSelection)m_playersMenus[i]).Ready)
                return false;
        }
        return true;
    }
}
