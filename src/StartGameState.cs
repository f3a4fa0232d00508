using UnityEngine;
using Galnovo;

/// <summary>
/// State of the game that corresponds to the countdown before the race
/// Transits when clock is done to the Race state.
/// </summary>
public class StartGameState : GameState
{
	/// <summary>
	/// The time to start countdown as received by the master client in multiplayer
	/// </summary>
	public double TimeToStartCountdown { get; set; }

	public override void Enter()
	{
		// First, show race Hud then menu, to pass to less image during transition (time-trial mode)
		HUDInGameHD.CommonHUD.StartRace();

		// Don't show menu, only set next menu
		MenuManager.OrderNextMenu(HUDInGameHD.HUDPage);

		// Start countdown
		StartCountdown();

		// Loop on the players to activate the local one and initialize the begin of race
		for (int playerIndex = 0; playerIndex < Singleton<GameConfigurator>.Instance.NbLocalPlayers; playerIndex++)
		{
			// Each local player index up to NbLocalPlayers must resolve to a driver with a kart
			// and an attached camera.
			var kart = Singleton<GameManager>.Instance.GameMode.GetLocalHumanDriver(playerIndex).Kart;

			var camera = kart.AttachedCamera.GetComponent<CameraBase>();
			camera.gameObject.SetActive(true);
			camera.SetViewportSize(playerIndex);
			if (camera.CurrentState != ECamState.Follow)
			{
				camera.SwitchCamera(ECamState.Follow, ECamState.TransCut);
			}
			kart.Hud?.StartRace();
		}

		// Start engine sound manager
		foreach (var driver in m_pGameMode.Drivers.Values)
		{
			var kartSound = driver.Kart.KartSound;
			if (kartSound != null)
			{
				kartSound.StartVoices();
			}
		}

        // Only player 0's countdown HUD moves the game to the Race state. m_startCounter does not
        // trigger it.
        Singleton<GameManager>.Instance.GameMode.GetLocalHumanDriver(0).Hud.Countdown.OnFinishCountdown.AddListener(StartRaceGameState);
    }

    public override void Exit()
    {
        Singleton<GameManager>.Instance.GameMode.GetLocalHumanDriver(0).Hud.Countdown.OnFinishCountdown.RemoveListener(StartRaceGameState);
    }

	/// <summary>
	/// This will calculate the countdown timer and start animations.
	/// </summary>
	public void StartCountdown()
	{
		// The timer holds the seconds left until the shared start time. With 2.5 s left, the timer
		// is 2.5 and the counter 4. If the start was 0.3 s ago, the timer becomes 0.7 and the
		// counter 3.
		m_startTimer = (float)(TimeToStartCountdown - GkNetMgr.Instance.GetNetworkTime());
		m_startCounter = 4;

		// At most one step is skipped. A client 1.5 s late gets -0.5, which is clamped below, and
		// still starts at counter 3.
		if (m_startTimer <= 0)
		{
			m_startTimer++;
			m_startCounter--;
		}

		// 0 = disable in the player's Brain
		if (m_startTimer <= 0)
		{
			m_startTimer = 0.01f;
		}
	}

	public override void Update()
	{
		float deltaTime = Time.deltaTime;

		// Each time the timer reaches zero, one second is added and the counter drops. The HUD
		// gets 3, 2, 1 and 0, and updates stop at 0.
		if (m_startCounter > 0)
		{
			m_startTimer -= deltaTime;

			UpdateStartBoostTime();
			// Reached end of countdown?
			if (m_startTimer <= 0)
			{
				m_startTimer++;
				m_startCounter--;

				// Countdown is calculated in seconds
				for (int playerIndex = 0; playerIndex < Singleton<GameConfigurator>.Instance.NbLocalPlayers; playerIndex++)
				{
					Singleton<GameManager>.Instance.GameMode.GetLocalHumanDriver(playerIndex).Kart?.Hud?.Countdown?.SetCountdown(m_startCounter);
				}
			}
		}
	}

	/// <summary>
	/// Updates the local driver's acceleration boost timer. This timer is known by the countdown HUD part
	/// and given to the Brain, which receives it by the value of Boost start (timer value when activated).
	/// If we're too late/early when activating it, we fail the boost, because we miss the precision.
	/// </summary>
	private void UpdateStartBoostTime()
	{
		for (int playerIndex = 0; playerIndex < Singleton<GameConfigurator>.Instance.NbLocalPlayers; playerIndex++)
		{
			// First, we get the local player driver and kart
			var kart = Singleton<GameManager>.Instance.GameMode.GetLocalHumanDriver(playerIndex).Kart;

			// Determine at which second it is with countdown.
			float timer = kart.Hud.Countdown.RealTimer;

			// Update boost timer with it.
			var brain = kart.transform.parent.GetComponentInChildren<KartHumanController>() ;
			if (brain != null)
			{
				brain.UpdateBoostStart(timer);
			}
		}
	}

	private void StartRaceGameState()
	{
		this.GameMode.SetGameState(E_GameState.Race);
	}

	/// <summary>
	/// The timer for every countdown (main + every driver)
	/// </summary>
	private float m_startTimer = 1.0f;

	/// <summary>
	/// Start countdown
	/// </summary>
	private int m_startCounter = 4;
}
