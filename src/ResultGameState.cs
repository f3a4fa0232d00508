using Galnovo;

/// <summary>
/// Results state for Singleplayer/Multiplayer
/// Tells the manager that a race has been
/// completed and it can do something.
/// </summary>
public class ResultGameState : GameState
{
	public override void Enter()
	{
		// Offline, or on the master client, scores are computed here. Other clients show results
		// only after the RESULTS_RECEIVED synchronization ends.
		if (GkNetMgr.Instance.IsDisconnectedOrMasterClient)
		{
			// Before printing the results on the screen,
			// we need to update the results
			((InGameGameMode)(m_pGameMode)).UpdateScores();
		}

		if (GkNetMgr.Instance.IsConnected)
		{
			GkNetMgr.Instance.RegisterSynchronizationEndedListener(OnNetworkSynchro, true);
			GkNetMgr.Instance.StartSynchronization(GkNetMgr.SynchroPoint.RESULTS_RECEIVED);
		}
		else
		{
			ShowResults();
			// Checked only in offline races.
			Galnovo.Singleton<GkAchievementChecker>.Instance.CheckUnlock(AllAchievements.ACHIEVEMENT14);
		}

	}

	public override void Exit()
	{
		// Also unregistered here in case the synchronization never ended while in this state.
		GkNetMgr.Instance.RegisterSynchronizationEndedListener(OnNetworkSynchro, false);
	}

	public override void Update()
	{
		// Checked on every frame. PlayMusic is called again whenever neither entry 3 nor entry 4
		// of SoundsList is playing.
		if (!Singleton<GameManager>.Instance.SoundManager.SoundsList[3].isPlaying &&
			!Singleton<GameManager>.Instance.SoundManager.SoundsList[4].isPlaying)
		{
			Singleton<GameManager>.Instance.SoundManager.PlayMusic(ERaceMusicLoops.InterRace);
		}
	}

	/// <summary>
	/// Draws the results page and orders next menu one race is over.
	/// </summary>
	private void ShowResults()
	{
		// Draw the results in the results menu
		((InGameGameMode)(m_pGameMode)).FillResults();

		// If we're currently in the pause menu, removes the shade
		if (MenuManager.CurrentPage == PAGE.PAUSE)
		{
			// Remove the shade from the backmenu
			HUDInGameHD.RaceHUD.ExitRace();
		}

		// Order next menu, so that we can charge it before directly launching the new game-
		if (Singleton<GameConfigurator>.Instance.GameModeType != E_GameModeType.TIME_TRIAL)
		{
			MenuManager.OrderNextMenu(PAGE.RACE_RESULTS);
		}
		else
		{
			MenuManager.OrderNextMenu(PAGE.TIME_TRIAL_RESULTS);
		}
	}

	private void OnNetworkSynchro(GkNetMgr.SynchroPoint point)
	{
		if (point != GkNetMgr.SynchroPoint.RESULTS_RECEIVED)
		{
			return;
		}

		// The handler removes itself so ShowResults runs only once per synchronization.
		GkNetMgr.Instance.RegisterSynchronizationEndedListener(OnNetworkSynchro, false);

		ShowResults();
	}
}
