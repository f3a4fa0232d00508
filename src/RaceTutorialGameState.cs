using Galnovo;
using UnityEngine;

/// <summary>
/// State of the game that corresponds to the actual race in tutorial mode
/// </summary>
public class RaceTutorialGameState : GameState
{
	private float m_fStartTime;
	
	private RcRace m_pRace;

	public void Awake()
	{
		// The start time is taken in Awake, not Enter, so Timer counts from when the component
		// woke.
		m_fStartTime = Time.time;

		GameObject raceObject = GameObject.Find("Race");
		if (raceObject != null)
		{
			m_pRace = raceObject.GetComponent<RcRace>();
		}
	}

	public override void Enter()
	{
		// Loop on all inGame players to find which one is local.
		foreach (var driver in m_pGameMode.Drivers.Values)
		{
			var kart = driver.Kart;
			if (kart)
			{
				if (kart.GetControlType() == RcVehicle.ControlType.Human)
				{
					// Set the good camera for the local player
					kart.AttachedCamera?.GetComponent<CameraBase>().SwitchCamera(ECamState.Respawn, ECamState.TransCut);
					kart.Hud?.StartRace();
				}

				kart.KartSound?.StartVoices();
			}
		}

		// Karts are started only after every local camera and HUD has been switched for the race.
		foreach (var driver in m_pGameMode.Drivers.Values)
		{
			var kart = driver.Kart;
			if (kart != null)
			{
				kart.StartRace();
			}
		}

		if (m_pRace != null)
		{
			m_pRace.StartRace();
		}

		//set IG music
		Singleton<GameManager>.Instance.GameMode.MainMusic.Play();
	}

	public override void Exit()
	{
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public override void Update()
	{
		EVehiclePlacementState placementState = ((InGameGameMode)(m_pGameMode)).VehiclesPlacementState;

		if (placementState == EVehiclePlacementState.Moving)
		{
			// It's during loading so set that all player is ready to play to send driver to path for animations and wait the message from the network class
			((InGameGameMode)(m_pGameMode)).SetLocalPlayersReadyToRace();
		}
		else if (placementState == EVehiclePlacementState.ReadyToStart)
		{
			Camera.main.GetComponent<CameraBase>().SwitchCamera(ECamState.Follow, ECamState.TransCut);
		}

		// One second after Awake, FirstPanel is called on every frame until the tutorial mode
		// reports Launched.
		if (!((TutorialGameMode)m_pGameMode).Launched && Timer < (Time.time - m_fStartTime))
		{
			((TutorialGameMode)m_pGameMode).FirstPanel();
		}
	}

	float Timer = 1;
}
