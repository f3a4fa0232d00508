using System;
using Galnovo;

/// <summary>
/// State of the game that corresponds to the track and car presentation when a raced is loaded.
/// </summary>
public class TrackPresentationGameState : GameState
{
	/// <summary>
	/// Time in seconds before starting of the game
	/// </summary>
	private const int TIME_LIMIT = 3;

	/// <summary>
	/// Start displaying timer when 10 sec remaining
	/// </summary>
	private const int DISPLAY_TIMER_LIMIT = 10;

	/// <summary>
	/// Elapsed time since the loading has finished
	/// </summary>
	private float m_elapsedTime;

	/// <summary>
	/// Remaining time before the players that haven't sent
	/// their build configs are kicked
	/// </summary>
	private float m_buildConfigsTimer;

	/// <summary>
	/// Indicates if all the needed driver configs have been received, which leads
	/// to the READY_TO_INSTANTIATE_DRIVERS synchronization
	/// </summary>
	private bool m_receivedAllNeededConfigs = false;

	/// <summary>
	/// Indicates if all the drivers have been instantiated/synchronized by Unity
	/// </summary>
	private bool m_haveAllDriversBeenBuilt = false;

	/// <summary>
	/// Flags that the local bonus particle effects has been loaded
	/// </summary>
	private bool m_areLocalBonusEffectsLoaded = false;

	/// <summary>
	/// Flag that all the particle effects of all the players have been
	/// loaded successfully on all players
	/// </summary>
	private bool m_areAllBonusEffectsLoaded = false;


	public override void Enter()
	{
		InitCamera();

		// Load the page & Launch the next one with a delay
		MenuManager.OrderNextMenu(PAGE.TRACK_PRESENTATION);

		// Stop menu music and start inGame music.
		Singleton<GameManager>.Instance.GameMode.MainMusic.Stop();
		Singleton<GameManager>.Instance.SoundManager.PlayMusic(ERaceMusicLoops.TrackPresentation);

		if (GkNetMgr.Instance.IsConnected)
		{
			// Offline, the scene is started directly below, so the drivers count as built at once.
			m_haveAllDriversBeenBuilt = false;
			// Only the master client uses this timer, to kick clients whose build config has not
			// arrived.
			m_buildConfigsTimer = GkNetMgr.Instance.MaxWaitTimeAtSynchroPoint;

			// In case some drivers, after the scene has loaded, have disconnected without us receiving an event/packet
			foreach (var driver in m_pGameMode.Drivers.Values)
			{
				// Players already gone are handled before the listener is registered, so no
				// departure falls in between.
				if (driver.IsHuman && driver.IsRemote && !GkNetMgr.Instance.Players.ContainsKey(driver.Id))
				{
					OnRoomPlayersChanged(driver.Id, false);
				}
			}

			GkNetMgr.Instance.RegisterRoomPlayersListener(OnRoomPlayersChanged, true);
			GkNetMgr.Instance.RegisterSynchronizationEndedListener(OnSynchronizationEnded, true);
			GkNetMgr.Instance.StartSynchronization(GkNetMgr.SynchroPoint.REACHED_TRACK_PRESENTATION);
			MenuManager.ShowPage(PAGE.MULTIPLAYER_ROOM, true);
		}
		else
		{
			m_haveAllDriversBeenBuilt = true;
			this.GameMode.StartScene();
			HUDInGameHD.TrackPresentation.RegisterStartRaceButtonClick(SwitchToCarPresentation, true);
		}

		// The button starts hidden. Offline, it appears only after the local bonus effects have
		// loaded.
		ShowStartRaceButton(false);
	}

	public override void Exit()
	{
		// Unregister changes in the model
		HUDInGameHD.TrackPresentation.RegisterStartRaceButtonClick(SwitchToCarPresentation, false);
		GkNetMgr.Instance.RegisterSynchronizationEndedListener(OnSynchronizationEnded, false);
		GkNetMgr.Instance.RegisterRoomPlayersListener(OnRoomPlayersChanged, false);
		MenuManager.ShowPage(PAGE.MULTIPLAYER_ROOM, false);
	}
	
	public override void Update()
	{
		if (GkNetMgr.Instance.IsConnected && !m_receivedAllNeededConfigs)
		{
			if (GkNetMgr.Instance.IsMasterClient)
			{
				int nbLocalAisToCreate = (GameMode as InGameGameMode).NbLocalAisToCreate;
				int nbConfigsReceived = GkNetMgr.Instance.GetReceivedBuildConfigsCount();
				// The master waits until local players, AIs still to create and received configs
				// add up to exactly 8. For example, 1 + 5 + 2 = 8.
				int nbMax = Singleton<GameConfigurator>.Instance.NbLocalPlayers + nbLocalAisToCreate + nbConfigsReceived;
				if (nbMax == 8) // 8 max racers
				{
					// All needed configs have been received. The master client can now send an event
					// to inform all players that whe can instantiate the drivers
					m_receivedAllNeededConfigs = true;

					// The pending REACHED_TRACK_PRESENTATION synchronization is cancelled before
					// the next one starts.
					GkNetMgr.Instance.CancelSynchronization();
					GkNetMgr.Instance.StartSynchronization(GkNetMgr.SynchroPoint.READY_TO_INSTANTIATE_DRIVERS);
				}
				else
				{
					// The timer runs down only while configs are missing. On expiry it kicks the
					// late players and is rearmed for another full wait.
					m_buildConfigsTimer -= UnityEngine.Time.deltaTime;
					if (m_buildConfigsTimer <= 0.0f)
					{
						// The master client must disconnect the players who haven't sent their configs in time,
						// in order to ask for a reconnection
						GkNetMgr.Instance.KickPlayersThatHaveNotSentTheirBuildConfig();

						// Restart the timer for setting disconnected players having lost the race
						m_buildConfigsTimer = GkNetMgr.Instance.MaxWaitTimeAtSynchroPoint;
					}
				}
			}
			else
			{
				GkNetMgr.Player masterPlayerData;
				// Other clients follow once the master's own synchro point reaches
				// READY_TO_INSTANTIATE_DRIVERS.
				if (GkNetMgr.Instance.Players.TryGetValue(GkNetMgr.Instance.MasterClientRoomId, out masterPlayerData)
					&& masterPlayerData.SynchroPoint == GkNetMgr.SynchroPoint.READY_TO_INSTANTIATE_DRIVERS)
				{
					m_receivedAllNeededConfigs = true;

					GkNetMgr.Instance.CancelSynchronization();
					GkNetMgr.Instance.StartSynchronization(GkNetMgr.SynchroPoint.READY_TO_INSTANTIATE_DRIVERS);
				}
			}
		}

		// Polled on every frame until every local driver's bonus effects report loaded. After that
		// it runs no more.
		if (m_haveAllDriversBeenBuilt && !m_areLocalBonusEffectsLoaded)
		{
			// Determine if all the local drivers's bonus effects have been loaded
			bool allEffectsLoaded = true;
			foreach (var driver in GameMode.Drivers.Values)
			{
				if (driver.IsLocal && !driver.Kart.GetBonusMgr().GetBonusEffectMgr().AreEffectsLoaded)
				{
					allEffectsLoaded = false;
					break;
				}
			}

			m_areLocalBonusEffectsLoaded = allEffectsLoaded;
			if (m_areLocalBonusEffectsLoaded)
			{
				if (GkNetMgr.Instance.IsDisconnected)
				{
					ShowStartRaceButton(true);
				}
				else
				{
					GkNetMgr.Instance.StartSynchronization(GkNetMgr.SynchroPoint.BONUS_EFFECTS_LOADED);
				}
			}
		}

		// The countdown to the car presentation starts only after every client has loaded its
		// bonus effects.
		if (GkNetMgr.Instance.IsConnected && m_areAllBonusEffectsLoaded)
		{
			UpdateMultiplayerTimer();
		}
	}

	private void InitCamera()
	{
		CameraBase camera = Singleton<GameManager>.Instance.GameMode.GetLocalHumanDriver(0).Kart.AttachedCamera.GetComponent<CameraBase>();
		camera.SwitchCamera(ECamState.Path, ECamState.TransCut);
		// The loading screen is released only when the transition to the Path camera has finished.
		camera.RegisterTransitionFinishedOnce(OnCameraTransitionFinished);
	}

	private void OnCameraTransitionFinished(ECamState state)
	{
		if (state == ECamState.Path)
		{
			LoadingManager.MustWait(false);
		}
	}

	/// <summary>
	/// Called when all players have reached a synchronization point.
	/// </summary>
	private void OnSynchronizationEnded(GkNetMgr.SynchroPoint point)
	{
		switch (point)
		{
			case GkNetMgr.SynchroPoint.READY_TO_INSTANTIATE_DRIVERS:
				// Let the GkNetMgr class instantiate the newly received GameObjects,
				// then start the scene so that the drivers are instantiated.
				GkNetMgr.Instance.InstantiateNewSceneGameObjects();
				this.GameMode.StartScene();
				m_haveAllDriversBeenBuilt = true;
				break;

			case GkNetMgr.SynchroPoint.BONUS_EFFECTS_LOADED:
				m_areAllBonusEffectsLoaded = true;
				break;
		}
	}

	private void OnRoomPlayersChanged(int disconnectedPlayerId, bool enteredRoom)
	{
		if (enteredRoom)
		{
			return;
		}

		// Once all configs are in, a departing player is left to the race-time handover.
		if (m_receivedAllNeededConfigs)
		{
			// Too late to ask for reconnecting
			return;
		}

		// Remove the driver config if this player is not already instantiated
		GkNetMgr.Instance.DeleteDriverConfigsFromDriverId(disconnectedPlayerId);

		// The config is removed on every client, but only the master recreates AIs.
		if (!GkNetMgr.Instance.IsMasterClient)
		{
			return;
		}

		// Recreate the AIs newly added by master client (because we already deleted its driver config)
		int nbLocalAisToCreate = (GameMode as InGameGameMode).NbLocalAisToCreate;
		int nbAis = 0;
		foreach (var driver in GameMode.Drivers.Values)
		{
			if (driver.IsAi)
			{
				++nbAis;
			}
		}

		// AIs are created to fill the gap. With 4 to create and 3 existing, one is added.
		nbLocalAisToCreate -= nbAis;
		while (nbLocalAisToCreate-- != 0)
		{
			(GameMode as InGameGameMode).CreateLocalAiDriver();
		}
	}

	private void UpdateMultiplayerTimer()
	{
		m_elapsedTime += UnityEngine.Time.deltaTime;
		if (m_elapsedTime > -7.0f)
		{
			// The timer shows 3, 2, 1 as whole seconds, so an elapsed time of 1.4 shows 2. It
			// switches once 3 s have passed.
			HUDInGameHD.TrackPresentation.SetTimer(TIME_LIMIT - (int)m_elapsedTime);
			if (m_elapsedTime >= TIME_LIMIT)
			{
				SwitchToCarPresentation();
			}
		}
	}

	private void SwitchToCarPresentation()
	{
		this.GameMode.SetGameState(E_GameState.CarPresentation);
	}

	private void ShowStartRaceButton(bool value) 
	{ 
		HUDInGameHD.TrackPresentation.ShowStartRaceButton(value);
	}
}
