/*
 * Main menu: routes each of eight buttons to a menu page or quits the application. Init wires
 * clicks and builds a vertical navigation that wraps from Quit back to Play. Enter resets to one
 * local player, selects Play and fills the labels; Exit removes the secondary-action handler that
 * Enter added.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rewired;
using Galnovo;
using TMPro;

public class MenuHDMain : AbstractMenuHD {
	[System.Serializable]
	private class ButtonsArray : EnumArray<BUTTON, Button> { }
	[System.Serializable]
	private class ButtonTextsArray : EnumArray<BUTTON, TextMeshProUGUI> { }
	
	
	private enum BUTTON {
		PLAY,
		GARAGE,
		RANKING,
		GALLERY,
		TUTORIAL,
		OPTIONS,
		CREDITS,
		QUIT,
	}

	[SerializeField] private ButtonsArray m_buttons;

	[SerializeField] private ButtonTextsArray m_buttonsLabels;
	
		
	public void OnSubmitPlay() {
		AskNextMenu(PAGE.GAMETYPE_MENU, this);
	}

	
	public void OnSubmitGarage() {
		// Sets the static flag before asking for the solo kart selection page, so that page sees
		// it when it opens.
		MenuHDKartSelection.Garage = true;
		AskNextMenu(PAGE.KART_SELECTION_SOLO, this);
	}


	public void OnSubmitRanking() {
		AskNextMenu(PAGE.LEADERBOARD_TIME_TRIAL, this);
	}


	public void OnSubmitGallery() {
		AskNextMenu(PAGE.GALLERY, this);
	}


	public void OnSubmitTutorial() {
		AskNextMenu(PAGE.TUTORIAL, this);
	}


	public void OnSubmitOptions() {
		AskNextMenu(PAGE.OPTIONS, this);
	}


	public void OnSubmitCredits() {
		AskNextMenu(PAGE.CREDITS, this);
	}


	public void OnSubmitQuit() {
		// Application.Quit has no effect inside the Unity editor.
		Application.Quit();
	}

	public override void Init(int playerId, Camera cam) {
		base.Init(playerId, cam);

		m_buttons[(int)BUTTON.PLAY].onClick.AddListener(OnSubmitPlay);
		m_buttons[(int)BUTTON.GARAGE].onClick.AddListener(OnSubmitGarage);
		m_buttons[(int)BUTTON.RANKING].onClick.AddListener(OnSubmitRanking);
		m_buttons[(int)BUTTON.GALLERY].onClick.AddListener(OnSubmitGallery);
		m_buttons[(int)BUTTON.TUTORIAL].onClick.AddListener(OnSubmitTutorial);
		m_buttons[(int)BUTTON.OPTIONS].onClick.AddListener(OnSubmitOptions);
		m_buttons[(int)BUTTON.CREDITS].onClick.AddListener(OnSubmitCredits);
		m_buttons[(int)BUTTON.QUIT].onClick.AddListener(OnSubmitQuit);

		for (int i = 0; i < m_buttons.Length; i++) {
			m_buttons[i].navigation = GetSelectableNavigation<Button>(m_buttons.RawArray, i);
		}
		
		// Navigation is a struct, so it is copied, changed and assigned back; this links Play
		// upward to Quit, and the next block links Quit downward to Play.
		var playNav = m_buttons[(int) BUTTON.PLAY].navigation;
		playNav.selectOnUp = m_buttons[(int) BUTTON.QUIT];
		m_buttons[(int) BUTTON.PLAY].navigation = playNav;

		var quitNav = m_buttons[(int) BUTTON.QUIT].navigation;
		quitNav.selectOnDown = m_buttons[(int) BUTTON.PLAY];
		m_buttons[(int) BUTTON.QUIT].navigation = quitNav;
	}

	public override void Enter(bool useLastSelection) {
		
		base.Enter(useLastSelection);
		
		GkInputModule.Instance.SecondaryAction += OnSecondary;
		// The main menu always resets to a single local player and clears player input.
		Singleton<GameConfigurator>.Instance.NbLocalPlayers = 1;
		InputManager.ResetPlayerInput();
		// Only runs when a ControllerManager instance exists.
		if (Galnovo.Singleton<Galnovo.ControllerManager>.Instance != null) {
			Galnovo.Singleton<Galnovo.ControllerManager>.Instance.EnableSingleModeForSwitchApplet = true;
		}
		
		SelectButtonOnEnter(m_buttons[(int)BUTTON.PLAY], useLastSelection);

		SetLocalizationTexts();
	}

	public override void Exit() {
		base.Exit();
		GkInputModule.Instance.SecondaryAction -= OnSecondary;
	}

	private void SetLocalizationTexts() {
		var loc = Localization.instance;
		// Without a Localization instance the labels keep their current text.
		if (loc == null) {
			return;
		}

		m_buttonsLabels[(int) BUTTON.PLAY].text = loc.Get("MENU_MAIN_PLAY");
		m_buttonsLabels[(int) BUTTON.GARAGE].text = loc.Get("MENU_MAIN_GARAGE");
		m_buttonsLabels[(int) BUTTON.RANKING].text = loc.Get("MENU_MAIN_RANKING");
		m_buttonsLabels[(int) BUTTON.GALLERY].text = loc.Get("MENU_MAIN_GALLERY");
		m_buttonsLabels[(int) BUTTON.TUTORIAL].text = loc.Get("MENU_MAIN_TUTO");
		m_buttonsLabels[(int) BUTTON.OPTIONS].text = loc.Get("MENU_MAIN_OPTIONS");
		m_buttonsLabels[(int) BUTTON.CREDITS].text = loc.Get("MENU_MAIN_CREDITS");
		m_buttonsLabels[(int) BUTTON.QUIT].text = loc.Get("MENU_MAIN_QUIT");
	}


	void OnSecondary(int playerId, BaseEventData eventData) {
		var menuPage = MenuManager.CurrentPage;
	}
}
