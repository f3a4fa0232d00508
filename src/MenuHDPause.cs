/*
 * Pause menu used during a race and on the results and podium states. Init wires each button's
 * click to its handler and builds vertical navigation that wraps between Resume and Quit. Enter
 * turns off every local player's input, hides all buttons and writes localized labels. It then
 * shows the subset for the current game state: the race state pauses time and kart sounds when
 * offline, while results and podium unpause. Restart, change track, change character and quit call
 * ExitRace on the race HUD and then Unpause before they change scene or menu.
 */
using Galnovo;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

public class MenuHDPause : AbstractMenuHD
{
	#region Unity Editor references
	[SerializeField] TextMeshProUGUI m_pauseLabel;
	[SerializeField] ButtonsArray m_buttons;
	[SerializeField] ButtonsTextsArray m_buttonsLabels;

	[SerializeField] UnityEngine.UI.Image m_garfieldPause;
	[SerializeField] UnityEngine.UI.Image m_garfieldNext;
	[SerializeField] InputBarButton m_backButton;
	[SerializeField] CommonMenuHeaderInfos m_header;

	#endregion

	#region MenuPauseButtons
	
	/// <summary>
	/// These values index m_buttons and m_buttonsLabels; Init also wires buttons by the raw numbers
	/// 0 to 7 in this order, so reordering the enum changes which handler each button gets.
	/// </summary>
	private enum BUTTON : int
	{
		RESUME, RESTART, CHANGE_TRACK, CHANGE_CHARACTER, TUTORIAL, OPTIONS, NEXT_RACE, QUIT
	}

	public void OnSubmitResume()
	{
		// Time is resumed here only when the network manager reports disconnected; the resume
		// sound and the return to the previous menu happen in every case.
		if (GkNetMgr.Instance.IsDisconnected)
		{
			Unpause();
		}

		Singleton<GameManager>.Instance.SoundManager.PlaySound(ERaceSounds.Pause);
		AskPreviousMenu.Invoke(this);
	}

	public void OnSubmitRestart()
	{
		HUDInGameHD.RaceHUD.ExitRace();
		Unpause();
		
		Singleton<GameConfigurator>.Instance.RankingManager.RestartRace();
		// Reloads the active scene's name up to its first underscore; a scene named A_B reloads
		// level A, and a name without an underscore reloads itself.
		string sceneName = SceneManager.GetActiveScene().name.Split('_')[0];
		LoadingManager.LoadLevel(sceneName);
		MenuManager.OrderPreviousMenu(PAGE.NONE);
	}

	public void OnSubmitChangeTrack()
	{
		HUDInGameHD.RaceHUD.ExitRace();
		Unpause();
		MenuManager.GoToMenuFromRace(PAGE.TRACKSELECTION_MENU, "MenuRoot");
	}

	public void OnSubmitChangeCharacter()
	{
		HUDInGameHD.RaceHUD.ExitRace();
		Unpause();
		// Goes back to whichever kart selection page the menu manager reports as current.
		MenuManager.GoToMenuFromRace(MenuManager.GetCurrentKartSelection(), "MenuRoot");
	}

	public void OnSubmitOptions()
	{
		AskNextMenu(PAGE.OPTIONS, this);
	}

	public void OnSubmitTutorial()
	{
		AskNextMenu(PAGE.TUTORIAL, this);
	}

	public void OnSubmitNextRace()
	{
		// Closes this page before the next championship race is started.
		AskNextMenu(PAGE.NONE, this);
		GameManager.StartNextChampionshipRace();
	}

	public void OnSubmitQuit()
	{
		HUDInGameHD.RaceHUD.ExitRace();
		Unpause();
		// Disconnects before leaving; one local player goes to the main menu, several go to the
		// game mode menu.
		GkNetMgr.Instance.Disconnect();
		
		if (Singleton<GameConfigurator>.Instance.NbLocalPlayers == 1)
		{
			MenuManager.GoToMenuFromRace(PAGE.MAIN_MENU, "MenuRoot");
		}
		else
		{
			MenuManager.GoToMenuFromRace(PAGE.GAMEMODE_MENU, "MenuRoot");
		}
	}
	#endregion

	public override void Init(int playerId, Camera cam)
	{
		base.Init(playerId, cam);
		m_buttons[0].onClick.AddListener(OnSubmitResume);
		m_buttons[1].onClick.AddListener(OnSubmitRestart);
		m_buttons[2].onClick.AddListener(OnSubmitChangeTrack);
		m_buttons[3].onClick.AddListener(OnSubmitChangeCharacter);
		m_buttons[5].onClick.AddListener(OnSubmitOptions);
		m_buttons[4].onClick.AddListener(OnSubmitTutorial);
		m_buttons[6].onClick.AddListener(OnSubmitNextRace);
		m_buttons[7].onClick.AddListener(OnSubmitQuit);

		// Navigation is computed per button from the raw array. InitCycleNavigation then overrides
		// Resume's up and Quit's down, so it must run after this loop.
		for (int i = 0, j = m_buttons.Length; i < j; i++)
		{
			m_buttons[i].navigation = GetSelectableNavigation(m_buttons.RawArray, i);
		}

		InitCycleNavigation();
	}

	public override void Enter(bool useLastSelection)
	{
		base.Enter(useLastSelection);
		for (int i = 0; i < Singleton<GameConfigurator>.Instance.NbLocalPlayers; i++)
		{
			// The race HUD's Enter turns these inputs back on.
			Singleton<InputManager>.Instance.SetPlayerInputsEnabled(i, false);
		}

		for (int i = 0; i < m_buttons.Length; i++)
		{
			// Every button starts hidden; the state-specific method below shows only the ones that
			// state needs.
			m_buttons[i].gameObject.SetActive(false);
		}
		if (m_header) m_header.InitHeaderInfos(CommonMenuHeaderInfos.MENU_DEPTH.GRAND_PRIX);

		SetLocalizationTexts();

		// With no game mode the state counts as Race, so the default layout is used.
		E_GameState gameState = Singleton<GameManager>.Instance.GameMode != null ? Singleton<GameManager>.Instance.GameMode.GameState : E_GameState.Race;

		if (gameState == E_GameState.Result)
		{
			ResultsEnter();
		}
		else if (gameState == E_GameState.Podium)
		{
			PodiumEnter();
		}
		else
		{
			DefaultEnter();
		}

		// Without a remembered selection a default is picked from the raw array; otherwise Resume
		// is selected.
		if (!useLastSelection)
		{
			EnterDefaultSelection(m_buttons.RawArray, null);
		}
		else
		{
			SelectButtonOnEnter(m_buttons[(int)BUTTON.RESUME], true);
		}
	}

	public override void OnPauseAction()
	{
		// Pause and cancel act as Resume only when Resume is visible, which is only in the default
		// layout; results and podium never show it.
		if (!m_buttons[(int)BUTTON.RESUME].gameObject.activeInHierarchy) return;
		OnSubmitResume();
	}

	public override void OnCancelAction()
	{
		if (!m_buttons[(int)BUTTON.RESUME].gameObject.activeInHierarchy) return;
		OnSubmitResume();
	}

	private void InitCycleNavigation()
	{
		// Navigation is a struct, so it is copied out, changed and assigned back; changing the
		// copy alone would not affect the button.
		var nav = m_buttons[(int)BUTTON.RESUME].navigation;
		nav.selectOnUp = m_buttons[(int)BUTTON.QUIT];
		m_buttons[(int)BUTTON.RESUME].navigation = nav;

		nav = m_buttons[(int)BUTTON.QUIT].navigation;
		nav.selectOnDown = m_buttons[(int)BUTTON.RESUME];
		m_buttons[(int)BUTTON.QUIT].navigation = nav;
	}

	private void DefaultEnter()
	{
		bool isOffline = !Singleton<GameConfigurator>.Instance.IsNetworkGame;

		// Only offline games stop time and kart sounds; in network games time keeps running behind
		// the menu.
		if (isOffline) Pause();

		m_garfieldNext.gameObject.SetActive(false);
		m_garfieldPause.gameObject.SetActive(true);

		m_backButton.gameObject.SetActive(true);

		m_buttons[(int)BUTTON.RESUME].gameObject.SetActive(true);
		m_buttons[(int)BUTTON.TUTORIAL].gameObject.SetActive(true);
		m_buttons[(int)BUTTON.OPTIONS].gameObject.SetActive(true);
		m_buttons[(int)BUTTON.QUIT].gameObject.SetActive(true);

		// Restart, change track and change character appear only outside championship mode and
		// offline.
		if (Singleton<GameConfigurator>.Instance.GameModeType != E_GameModeType.CHAMPIONSHIP && isOffline)
		{
			m_buttons[(int)BUTTON.RESTART].gameObject.SetActive(true);
			m_buttons[(int)BUTTON.CHANGE_TRACK].gameObject.SetActive(true);
			m_buttons[(int)BUTTON.CHANGE_CHARACTER].gameObject.SetActive(true);
		}
	}

	private void ResultsEnter()
	{
		Unpause();

		if (Singleton<GameConfigurator>.Instance.GameModeType == E_GameModeType.CHAMPIONSHIP
		    && Singleton<GameConfigurator>.Instance.CurrentTrackIndex == 3)
		{
			OnSubmitNextRace();
			return;
		}

		m_garfieldNext.gameObject.SetActive(true);
		m_garfieldPause.gameObject.SetActive(false);

		m_backButton.gameObject.SetActive(false);

		if (Singleton<GameConfigurator>.Instance.GameModeType == E_GameModeType.CHAMPIONSHIP)
		{
			m_buttons[(int)BUTTON.NEXT_RACE].gameObject.SetActive(true);
			m_buttons[(int)BUTTON.QUIT].gameObject.SetActive(true);
		}
		else
		{
			// Outside championship mode, restart and change character appear only when
			// disconnected, while change track and quit always appear.
			bool isDisconnected = GkNetMgr.Instance.IsDisconnected;
			m_buttons[(int)BUTTON.RESTART].gameObject.SetActive(isDisconnected);
			m_buttons[(int)BUTTON.CHANGE_TRACK].gameObject.SetActive(true);
			m_buttons[(int)BUTTON.CHANGE_CHARACTER].gameObject.SetActive(isDisconnected);
			m_buttons[(int)BUTTON.QUIT].gameObject.SetActive(true);
		}

	}

	private void PodiumEnter()
	{
		Unpause();

		m_garfieldNext.gameObject.SetActive(true);
		m_garfieldPause.gameObject.SetActive(false);

		m_backButton.gameObject.SetActive(false);

		m_buttons[(int)BUTTON.CHANGE_TRACK].gameObject.SetActive(true);
		m_buttons[(int)BUTTON.QUIT].gameObject.SetActive(true);
		// Relabels the change-track button for the podium; the next Enter restores the normal
		// label because SetLocalizationTexts runs before the state-specific method.
		m_buttonsLabels[(int)BUTTON.CHANGE_TRACK].text = Localization.instance.Get("HUD_PAUSE_NEXT_GRAND_PRIX");
	}

	private void Pause()
	{
		TimeManager.Pause();
		m_pauseLabel.transform.parent.gameObject.SetActive(true);

		// The braceless if covers the whole foreach, so with no game mode no kart sound is
		// touched.
		if (Singleton<GameManager>.Instance.GameMode != null)
		foreach (Driver driver in Singleton<GameManager>.Instance.GameMode.Drivers.Values)
		{
			Kart kart = driver.Kart;
			if (Singleton<GameManager>.Instance.SoundManager
			    && kart)
			{
				KartSound kartSound = kart.KartSound;

				if (kartSound) kartSound.PauseSounds(true);
			}
		}
	}

	private void Unpause()
	{
		TimeManager.Unpause();
		m_pauseLabel.transform.parent.gameObject.SetActive(false);
		E_GameState gameState = Singleton<GameManager>.Instance.GameMode != null ? Singleton<GameManager>.Instance.GameMode.GameState : E_GameState.Race;

		// Kart sounds stay paused on the podium; in every other state with a game mode they are
		// resumed.
		if (gameState != E_GameState.Podium && Singleton<GameManager>.Instance.GameMode != null)
		{
			// Resume KartSound except if podium state is active
			foreach (Driver driver in Singleton<GameManager>.Instance.GameMode.Drivers.Values)
			{
				Kart kart = driver.Kart;
				if (Singleton<GameManager>.Instance.SoundManager
				    && kart)
				{
					KartSound kartSound = kart.KartSound;

					if (kartSound) kartSound.PauseSounds(false);
				}
			}
		}
	}

	private void SetLocalizationTexts()
	{
		Localization loc = Localization.instance;
		// With no localization instance every label keeps its previous text.
		if (loc == null) return;

		m_pauseLabel.text = loc.Get("MENU_TUTO_PAUSE");
		m_buttonsLabels[(int)BUTTON.RESUME].text = loc.Get("HUD_PAUSE_RESUME");
		m_buttonsLabels[(int)BUTTON.RESTART].text = loc.Get("HUD_QUITCHAMPIONSHIP_RECOMMENCER");
		m_buttonsLabels[(int)BUTTON.CHANGE_TRACK].text = loc.Get("HUD_QUITRACE_CHANGECIRCUIT");
		m_buttonsLabels[(int)BUTTON.CHANGE_CHARACTER].text = loc.Get("HUD_QUITRACE_CHANGEPERSONAGE");
		m_buttonsLabels[(int)BUTTON.TUTORIAL].text = loc.Get("MENU_BT_TUTO");
		m_buttonsLabels[(int)BUTTON.OPTIONS].text = loc.Get("HUD_PAUSE_OPTIONS");
		m_buttonsLabels[(int)BUTTON.NEXT_RACE].text = loc.Get("HUD_QUITCHAMPIONSHIP_CIRCUITSUIVANT");
		m_buttonsLabels[(int)BUTTON.QUIT].text = loc.Get("HUD_PAUSE_QUIT");
	}

	#region Ser class

	[System.Serializable]
	private class ButtonsArray : EnumArray<BUTTON, Button> { }

	[System.Serializable]
	private class ButtonsTextsArray : EnumArray<BUTTON, TextMeshProUGUI> { }

	#endregion
}
