using UnityEngine;
using Galnovo;

/// <summary>
/// Corresponds to the actual race
/// Starts after the countdown and the bonus are over.
/// The vehicles can finish the race here.
/// </summary>
public class RaceGameState : GameState
{
	/// <summary>
	/// How many human drivers on this device are still racing?
	/// </summary>
	private int m_iNbLocalPlayersInRace;

	/// <summary>
	/// Looked up by name in Awake; Enter calls StartRace on it without a null check, so the scene
	/// needs an object named "Race" with an RcRace.
	/// </summary>
	private RcRace m_pRace;
	/// <summary>
	/// Zero means the split-screen countdown is not running. It is armed only while it is exactly
	/// zero, and Update counts it down only while it is positive.
	/// </summary>
	private float m_endRaceSplitScreenCountdownTimer;
	
	public void Awake()
	{
		GameObject raceObject = GameObject.Find("Race");
		if (raceObject != null)
		{
			m_pRace = raceObject.GetComponent<RcRace>();
		}
	}

	public override void Enter()
	{
        foreach (var driver in m_pGameMode.Drivers.Values)
        {
            var kart = driver.Kart;
            kart.SetLocked(false);
            kart.StartRace();
            if (driver.IsAi && driver.IsLocal)
            {
                driver.GetComponentInChildren<RcVirtualController>().SetDrivingEnabled(true);
            }
        }

        // Every kart is unlocked and started before the race itself is started.
        m_pRace.StartRace();

        // Initialize the number of players driving on this device
        m_iNbLocalPlayersInRace = 0;

        foreach (var driver in m_pGameMode.Drivers.Values)
        {
            var kart = driver.Kart;
            if (kart.m_eControlType == RcVehicle.ControlType.Human)
            {
                // Only human-controlled karts subscribe, so the counter below counts the human
                // drivers on this device.
                kart.OnRaceEnded += OnLocalHumanDriverRaceEnded;
                kart.Hud?.Radar.OnEnterRaceGameState();
                m_iNbLocalPlayersInRace++;
            }
		}
		
		// Reset so a timer left from an earlier race cannot end this one.
		m_endRaceSplitScreenCountdownTimer = 0.0f;

		if (GkNetMgr.Instance.IsConnected)
		{
			GkNetMgr.Instance.RegisterEventListener(OnNetworkEvent, true);

			// In case some players, after the scene has loaded, have disconnected without us receiving an eventcode
			foreach (var driver in m_pGameMode.Drivers.Values)
			{
				// Drivers already gone from the room are handed to the AI before the listener is
				// registered, so no disconnection is missed in between.
				if (driver.IsHuman && driver.IsRemote && !GkNetMgr.Instance.Players.ContainsKey(driver.Id))
				{
					OnRoomPlayersChanged(driver.Id, false);
				}
			}

			GkNetMgr.Instance.RegisterRoomPlayersListener(OnRoomPlayersChanged, true);
		}

		Singleton<GameManager>.Instance.GameMode.MainMusic.Play();
	}

	public override void Exit()
	{
		// Unregistered even when offline, where nothing was registered.
		GkNetMgr.Instance.RegisterEventListener(OnNetworkEvent, false);
		GkNetMgr.Instance.RegisterRoomPlayersListener(OnRoomPlayersChanged, false);

		// Stop all controllers
		foreach (var driver in GameMode.Drivers.Values)
		{
			var controller = driver.GetComponentInChildren<RcHumanController>();
			if (controller != null)
			{
				controller.OnVehicleRaceEnded(driver.Kart);
			}
		}
	}

	public override void Update()
	{
		if (m_endRaceSplitScreenCountdownTimer > 0.0f)
		{
			m_endRaceSplitScreenCountdownTimer -= Time.deltaTime;

			// Send to all local players (splitscreen) the amount of time before switching to result page
			for (int playerIndex = 0; playerIndex < Singleton<GameConfigurator>.Instance.NbLocalPlayers; playerIndex++)
			{
				HUDInGameHD.PlayersHUD_split[playerIndex].SplitscreenEndRaceTimer(m_endRaceSplitScreenCountdownTimer);
			}

			// Runs once, on the frame the timer crosses zero. After that the outer check is false.
			if (m_endRaceSplitScreenCountdownTimer <= 0.0f)
			{
				GoToEndRace();
			}
		}
	}

	/// <summary>
	/// Event handler called when a local human vehicle has finished the race
	/// </summary>
	/// <param name="pVehicle"></param>
	protected void OnLocalHumanDriverRaceEnded(RcVehicle pVehicle)
	{
		// If this is called due to network synchro (meaning we received the RESULTS_RECEIVED state),
		// we do nothing to avoid going back to ResultGameState
		if (GameMode.GameState == E_GameState.Result)
		{
			return;
		}

		if (GkNetMgr.Instance.IsConnected)
		{
			// Online, the first local finisher ends the race for this device without waiting for
			// the others.
			GoToEndRace();
		}
		else
		{
			// if counter reaches 0, all the local players have finished the race
			if (--m_iNbLocalPlayersInRace == 0)
			{
				// This is in split screen mode, directly go to the End Menu.
				for (int playerIndex = 0; playerIndex < Singleton<GameConfigurator>.Instance.NbLocalPlayers; playerIndex++)
				{
					HUDInGameHD.PlayersHUD_split[playerIndex].SplitscreenEndRaceTimer(0.0f);
				}

				// Go to end race.
				GoToEndRace();
			}
			else
			{
				// Show the you-win message on this player screen
				var pKart = pVehicle as Kart;
				pKart.Driver.Hud.EnterFinishRace();

				// trigger the timeout for finishing the race
				StartEndOfSplitScreenRaceCountdown();
			}
		}

		// Switch the attached camera of the driver into the END mode
		pVehicle.AttachedCamera.GetComponent<CameraBase>().SwitchCamera(ECamState.End, ECamState.TransCut);

		Singleton<GameManager>.Instance.GameMode.MainMusic.Stop();
	}
    
	private void GoToEndRace()
	{
		GameMode.SetGameState(E_GameState.End);
	}

	private void StartEndOfSplitScreenRaceCountdown()
	{
		// If countdown is not already started...
		if (m_endRaceSplitScreenCountdownTimer == 0.0f)
		{
			// A later finisher does not restart a countdown that is already running.
			m_endRaceSplitScreenCountdownTimer = m_pRace.GetEndOfSplitScreenRaceTimeout();
		}
	}

	/// <summary>
	/// Called each time a network event is received.
	/// </summary>
	/// <param name="evt">The event code that was received</param>
	private void OnNetworkEvent(GkNetMgr.Event evt)
	{
		switch (evt)
		{
			case GkNetMgr.Event.MUST_GO_TO_RESULTS:
				// Result state also makes OnLocalHumanDriverRaceEnded return early, so a late
				// finish cannot leave results.
				GameMode.SetGameState(E_GameState.Result);
				break;

			case GkNetMgr.Event.MASTER_CLIENT_SWITCHED:
				TransferAisAndBonusesToNewMasterClient();
				break;
		}
	}

	/// <summary>
	/// Called each time a player connects (enteredRoom = true) or disconnects (enteredRoom = false) during a race.
	/// </summary>
	private void OnRoomPlayersChanged(int disconnectedDriverId, bool enteredRoom)
	{
		if (enteredRoom)
		{
			// This should theoretically not happen because the master client
			// should deny any new client from joining during a race
			Galnovo.Log.Error("A new player entered the room during a race. This shouldn't be possible. Ignoring.");
		}
		else
		{
			// Change the driver into an AI who will continue driving
			// for that driver during the rest of the race
			ChangeDriverIntoAi(disconnectedDriverId);

			// Make the master client driving this AI
			GiveControlOfAiToMasterClient(disconnectedDriverId);
		}
	}

	private void ChangeDriverIntoAi(int driverId)
	{
		// The indexer throws KeyNotFoundException for an id that has no driver.
		var driver = Singleton<GameManager>.Instance.GameMode.Drivers[driverId];
		// Converts only once, so repeated disconnect notices for the same driver do nothing more.
		if (driver.IsAi == false)
		{
			driver.IsAi = true;
			driver.AiLevel = E_AILevel.AVERAGE;
			Singleton<GameConfigurator>.Instance.RankingManager.GetScoreData(driver.Id).IsAI = true;
			((InGameGameMode)GameMode).OnPlayerDisconnected(driver.Kart);
		}
	}

	/// <summary>
	/// When the original driver is disconnected, ownership of its AI is transferred to the master client
	/// so that AI keeps driving instead of leaving the track.
	/// </summary>
	private void GiveControlOfAiToMasterClient(int driverId)
	{
		var driver = Singleton<GameManager>.Instance.GameMode.Drivers[driverId];
		if (driver.IsAi)
		{
			// We need to immediatly set the new owner to stay consistent in the case
			// several players are successsively disconnected
			GkNetMgr.Instance.TransferOwnership(driver.gameObject, GkNetMgr.Instance.MasterClientRoomId);

			// If the master client is the new owner, we enable its AI controller
			if (GkNetMgr.Instance.IsMasterClient)
			{
				// Only the master client turns the kart into a locally driven autopilot AI. Other
				// clients only record the new owner.
				driver.IsLocal = true;
				Kart kart = driver.Kart;
				kart.SetControlType(RcVehicle.ControlType.AI);
				kart.SetAutoPilot(true);
				kart.GetVehiclePhysic().InitNetworkPhysics();
				var virtualController = driver.GetComponentInChildren<RcVirtualController>();
				virtualController.SetDrivingEnabled(true);
				((InGameGameMode)GameMode).AIManager.AIs[virtualController.AIIndex].Level = driver.AiLevel;
			}
		}
	}

	private void TransferAisAndBonusesToNewMasterClient()
	{
		// Transfer ownership of AIs
		foreach (var driver in Singleton<GameManager>.Instance.GameMode.Drivers.Values)
		{
			if (driver.IsAi)
			{
				// Every AI driver is reassigned, including the ones that were AI from the start.
				GiveControlOfAiToMasterClient(driver.Id);
			}
		}

		// Transfer ownership of bonuses. To have minimum synchronization lag,
		// it is recommended for the new master client to launch its own bonuses
		foreach (var driverId in Singleton<BonusMgr>.Instance.LaunchedBonuses.Keys)
		{
			foreach (var bonus in Singleton<BonusMgr>.Instance.LaunchedBonuses[driverId])
			{
				// Each bonus listed for every driver in LaunchedBonuses is reassigned to the new
				// master.
				GkNetMgr.Instance.TransferOwnership(bonus.gameObject, GkNetMgr.Instance.MasterClientRoomId);
			}
		}
	}
}
