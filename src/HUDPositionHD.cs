/*
 * Runs one player's race HUD: the lap counter, rank icon, wrong-way warning, puzzle-piece icons
 * and, in time trial, a race timer, a lap timer and the gap to a target time. StartRace subscribes
 * to the kart's lap and race-end events and resets the per-race state, and EndRace unsubscribes.
 * Between them, Update feeds the kart's race stats to DisplayRaceStats each frame until
 * OnRaceEnded makes one last refresh and stops it. Lap events update the counter and sounds, and
 * in time trial they freeze the lap timer for a few seconds beside the gap. Enter and Exit save
 * and restore the wrong-way state while the HUD is hidden.
 */
using System.Collections.Generic;
using Galnovo;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HUDPositionHD : MonoBehaviour
{
	[SerializeField] private GameObject m_wrongWay = null;
	[SerializeField] private TextMeshProUGUI m_wrongWayLabel = null;
	/// <summary>
	/// Once true, DisplayRaceStats keeps showing m_RaceTimeMs instead of the live race time.
	/// </summary>
	[SerializeField] private bool m_stopTimer = false;
	/// <summary>
	/// Added to the main music pitch when a lap event reports the final lap.
	/// </summary>
	[SerializeField] private float m_lastLapPitchGain = 0.1f;

	[SerializeField] protected GameObject m_rankContainer = null;
	[SerializeField] protected Image m_rank = null;
	[SerializeField] protected List<Sprite> m_rankSprites = new();

	[SerializeField] private GameObject m_lapCounterRoot = null;

	[Header("Timer")]
	[SerializeField] protected GameObject m_rootTime = null;
	[SerializeField] protected TextMeshProUGUI m_labelLap = null;
	[SerializeField] protected TextMeshProUGUI m_raceTimeLabel = null;

	[SerializeField] protected GameObject m_rootLapTime = null;
	[SerializeField] protected TextMeshProUGUI m_lapTimeLabel = null;
	/// <summary>
	/// Seconds the finished lap time stays frozen with the gap visible, counted with Time.deltaTime
	/// in UpdateLapTime.
	/// </summary>
	[SerializeField] protected float m_frozenLapTimeMaxDuration = 3;
	/// <summary>
	/// Sets the TextMeshPro &lt;mspace&gt; width so timer digits keep a fixed width. Invariant
	/// culture keeps a dot as the separator, so 2.5 gives "&lt;mspace=2.5em&gt;".
	/// </summary>
	[SerializeField, EditorUnit("em")] private float m_timerMonospacing = 2.5f;
	[SerializeField] private Color m_frozenTimerColor = Color.blue;
	[SerializeField] private Color m_badDifferenceColor = Color.red;
	[SerializeField] private Color m_goodDifferenceColor = Color.green;
	[SerializeField] protected TextMeshProUGUI m_timeDifferenceLabel = null;

	[Header("Time To Beat")]
	[SerializeField] private TextMeshProUGUI m_timeToBeatTitleLabel = null;
	[SerializeField] private Image m_timeToBeatMedal = null;
	[SerializeField] private TextMeshProUGUI m_timeToBeatTimeLabel = null;

	[Header("Puzzle")]
	[SerializeField] private GameObject m_puzzlePiecesRoot = null;
	[SerializeField] private List<GameObject> m_puzzleGO = new();
    [SerializeField] protected List<Image> m_puzzleImages = new ();
	[SerializeField] protected Sprite m_puzzleFillSprite = null;
	[SerializeField] protected List<Animation> m_puzzlesAnimation = new();

	/// <summary>
	/// Milliseconds shown by the race timer: the live race time, or the value kept by StopTimerAt.
	/// </summary>
	protected int m_RaceTimeMs = 0;

	/// <summary>
	/// Starts at -1 so the first DisplayRaceStats outside time trial always sets the rank sprite.
	/// </summary>
	private int m_currentRank = -1;
	private int m_currentLap = -1;
	/// <summary>
	/// Lap total shown in the label until the first lap event reports the real one.
	/// </summary>
	private int m_lastLapCount = 3;

	/// <summary>
	/// Wrong-way state saved by Exit and restored by Enter.
	/// </summary>
	private bool m_oldWrongWay = false;
	/// <summary>
	/// The getter reads the warning's active state. The setter also starts or stops the wrong-way
	/// sound, so every assignment of false issues a StopSound.
	/// </summary>
	public bool WrongWay
	{
		get
		{
			return m_wrongWay.activeSelf;
		}
		set
		{
			m_wrongWay?.SetActive(value);
			if(value)
			{
				Singleton<GameManager>.Instance.SoundManager.PlaySound(ERaceSounds.WrongWay);
			}
			else
			{
				Singleton<GameManager>.Instance.SoundManager.StopSound(ERaceSounds.WrongWay);
			}
		}
	}

	private bool m_raceEnded = false;

	private int m_raceTimeToBeat = 0;
	private int m_lapTimeToBeat = 0;

	/// <summary>
	/// While true, the lap label holds the lap time taken at the last lap event instead of counting
	/// live.
	/// </summary>
	private bool m_frozenLapTime = false;
	private float m_frozenLapTimeDuration = 0;
	/// <summary>
	/// Cached in InitTimeTrial, so it is only set in time trial.
	/// </summary>
	private GameObject m_timeDifferenceParent = null;

	/// <summary>
	/// Counts pieces filled while a LogManager instance exists.
	/// </summary>
	private int m_iLogPuzzle = 0;
	public int LogPuzzle
    {
        get
        {
			return m_iLogPuzzle;
        }
    }

	public Driver Driver { get; set; } = null;

	/// <summary>
	/// Driver must be set first. EndRace must be called to remove these handlers from the kart.
	/// </summary>
	public void StartRace()
	{
		Driver.Kart.OnLapEnded += UpdateRaceLaps;
		Driver.Kart.OnRaceEnded += OnRaceEnded;

		m_lapCounterRoot.SetActive(true);
		// Puzzle pieces appear only for a single local player who is not connected online.
		m_puzzlePiecesRoot.SetActive(Singleton<GameConfigurator>.Instance.NbLocalPlayers == 1 && !GkNetMgr.Instance.IsConnected);
		m_rootLapTime.SetActive(false);

		WrongWay = false;
		m_oldWrongWay = false;

		m_raceEnded = false;

		// Lap 0 keeps UpdateLapTime idle until the first lap event arrives.
		m_currentLap = 0;
		m_lastLapCount = 3;

		UpdateLocalization();

		var currentGameMode = Singleton<GameConfigurator>.Instance.GameModeType;
		m_rank.gameObject.SetActive(currentGameMode != E_GameModeType.TIME_TRIAL);

		m_rootTime.SetActive(currentGameMode == E_GameModeType.TIME_TRIAL);
		m_labelLap.gameObject.SetActive(true);

		if (currentGameMode == E_GameModeType.TIME_TRIAL)
			InitTimeTrial();

		MenuHDTrackPresentation.InitPuzzlePieces(
				m_puzzleImages.ToArray(),
                Singleton<GameConfigurator>.Instance.StartScene,
				Singleton<GameConfigurator>.Instance.GameModeType == E_GameModeType.TIME_TRIAL);
	}

	public void EndRace()
	{
		Driver.Kart.OnLapEnded -= UpdateRaceLaps;
		Driver.Kart.OnRaceEnded -= OnRaceEnded;

		m_lapCounterRoot.SetActive(false);
		m_puzzlePiecesRoot.SetActive(false);
		m_rootLapTime.SetActive(false);

		WrongWay = false;
	}

	public void Enter()
	{
		UpdateLocalization();

		WrongWay = m_oldWrongWay;
	}

	public void Exit()
	{
		// The state is stored before it is cleared, so Enter can show the warning again and
		// restart its sound.
		m_oldWrongWay = WrongWay;

		WrongWay = false;
	}

	public void Update()
	{
		// Stops after OnRaceEnded so the final values it displayed stay on screen.
		if (this.Driver != null && !m_raceEnded)
			DisplayRaceStats(this.Driver.Kart.RaceStats);
	}

	public void TakePuzzlePiece(int iIndex)
	{
		// Indexes outside m_puzzleGO are ignored. The images and animations lists are indexed with
		// the same value.
		if (iIndex >= 0 && iIndex < m_puzzleGO.Count)
		{
			bool bTakePuzzles = true;
			// If every other piece is already unlocked, all pieces flip together; otherwise only
			// the taken piece flips.
			for (int iOtherPiece = 0; iOtherPiece < 3; ++iOtherPiece)
			{
                if (iOtherPiece != iIndex)
                {
                    // Saved key is the start scene, an underscore and the piece index, so piece 2
                    // of scene S gives "S_2". Only pieces 0 to 2 are checked.
                    string sKey = Singleton<GameConfigurator>.Instance.StartScene + "_" + iOtherPiece;
                    if (!Singleton<GameSaveManager>.Instance.IsPuzzlePieceUnlocked(sKey))
                    {
                        bTakePuzzles = false;
                        break;
                    }
                }
            }
			if (bTakePuzzles)
			{
                foreach (Animation anim in m_puzzlesAnimation)
                {
                    anim.Play("PuzzlePiece_Turn");
                }
            }
			else if (m_puzzlesAnimation[iIndex] != null)
			{
				m_puzzlesAnimation[iIndex].Play("PuzzlePiece_Turn");
			}

            // The filled sprite is set whichever animation branch ran.
            if (m_puzzleImages[iIndex] != null)
            {
                m_puzzleImages[iIndex].sprite = m_puzzleFillSprite;
				if(LogManager.Instance != null)
					m_iLogPuzzle++;
            }
        }
    }

	public void StopTimerAt(int raceTime)
	{
		// Only the first call takes effect, because it sets m_stopTimer.
		if (!m_stopTimer)
		{
			m_RaceTimeMs = raceTime;
			m_stopTimer = true;
		}
	}

	/// <summary>
	/// In time trial it hides the rank and updates the timers. Otherwise it swaps the rank sprite
	/// only when the rank changes, using the rank as a direct index into UISprites.RankIcons.
	/// Timers and rank update only while this GameObject itself is active.
	/// </summary>
	public void DisplayRaceStats(RcVehicleRaceStats stats)
	{
		int rank = stats.GetRank();

		bool timeTrialMode = Singleton<GameConfigurator>.Instance.GameModeType == E_GameModeType.TIME_TRIAL;

		m_rankContainer.SetActive(!timeTrialMode);

		if (gameObject.activeSelf)
		{
			if (timeTrialMode)
			{
				if (!m_stopTimer)
					m_RaceTimeMs = stats.GetRaceTime();
				System.TimeSpan time = System.TimeSpan.FromMilliseconds(m_RaceTimeMs);
				m_raceTimeLabel.text = "<mspace=" + m_timerMonospacing.ToString(CultureInfo.InvariantCulture) + "em>" + time.FormatRaceTime();

				UpdateLapTime(stats);
			}
			else
			{
				if (m_currentRank != rank)
				{
					m_rank.sprite = UISprites.RankIcons[rank];
					m_currentRank = rank;
				}
			}
		}
	}

	/// <summary>
	/// Handler for the kart's lap events. Lap 1 plays no sound. With 3 laps, lap 2 plays NewLap,
	/// and lap 3 plays LastLap and raises the music pitch by m_lastLapPitchGain.
	/// </summary>
	public void UpdateRaceLaps(int currentLap, int nbTotalLaps)
	{
		m_currentLap = currentLap;
		m_lastLapCount = nbTotalLaps;
		m_labelLap.text = Localization.instance.Get("HUD_INGAME_LAP") + " : " + m_currentLap + " / " + m_lastLapCount;

		if (Singleton<GameManager>.Instance.SoundManager && m_currentLap > 1)
		{
			if (m_currentLap < nbTotalLaps)
				Singleton<GameManager>.Instance.SoundManager.PlaySound(ERaceSounds.NewLap);
			else
			{
				Singleton<GameManager>.Instance.SoundManager.PlaySound(ERaceSounds.LastLap);
				Singleton<GameManager>.Instance.GameMode.MainMusic.pitch += m_lastLapPitchGain;
			}
		}

		if (Singleton<GameConfigurator>.Instance.GameModeType == E_GameModeType.TIME_TRIAL)
			UpdateTimeTrialLap(currentLap);
	}

	private void UpdateLocalization()
	{
		m_wrongWayLabel.text = Localization.instance.Get("HUD_WRONG_WAY");
		m_labelLap.text = Localization.instance.Get("HUD_INGAME_LAP") + " : " + m_currentLap + " / " + m_lastLapCount;
	}

	void EarnCoins(int pTotalCoins)
	{
	}

	/// <summary>
	/// The target is the time of the medal one above the saved one. When the saved medal is
	/// Platinium, the saved track record is used instead. For example, Silver makes Gold the
	/// target.
	/// </summary>
	private void InitTimeTrial()
	{
		m_timeDifferenceParent = m_timeDifferenceLabel.transform.parent.gameObject;
		m_timeDifferenceParent.SetActive(false);

		string trackName = Singleton<GameConfigurator>.Instance.StartScene;
		E_TimeTrialMedal medal = Singleton<GameSaveManager>.Instance.GetMedal(trackName, true);		
		if(medal != E_TimeTrialMedal.Platinium)
        {
			TimeTrialConfig medalTimes = TimeTrialConfigsContainer.GetTimeToBeatFromTrack(trackName);

            switch (medal)
            {
				case E_TimeTrialMedal.None:
                    m_raceTimeToBeat = medalTimes.Bronze;
					break;
				case E_TimeTrialMedal.Bronze:
                    m_raceTimeToBeat = medalTimes.Silver;
                    break;
				case E_TimeTrialMedal.Silver:
                    m_raceTimeToBeat = medalTimes.Gold;
                    break;
				case E_TimeTrialMedal.Gold:
                    m_raceTimeToBeat = medalTimes.Platinium;
                    break;
			}
		}
		else
		{
			Singleton<GameSaveManager>.Instance.GetTimeTrialRecord(trackName, ref m_raceTimeToBeat);
		}

		// Per-lap target is a third of the race target, so 90000 ms gives 30000 ms per lap.
		m_lapTimeToBeat = m_raceTimeToBeat / 3;

		// Shows the icon one past the current medal's enum value, capped at index 4 for Platinium.
		int medalIconIndex = (medal == E_TimeTrialMedal.Platinium ? 4 : (int)medal + 1);
		m_timeToBeatMedal.sprite = UISprites.MedalIcons[medalIconIndex];

		m_timeToBeatTitleLabel.text = Localization.instance.Get("TIME_TRIAL_TIME_TO_BEAT");
		m_timeToBeatTimeLabel.text = System.TimeSpan.FromMilliseconds(m_raceTimeToBeat).FormatRaceTime();
	}

	/// <summary>
	/// Lap 1 only reveals the lap timer. Later laps freeze the lap label and show the race time
	/// minus the per-lap target times the laps done. At the lap 3 event with a 30000 ms lap target,
	/// 61000 ms gives "+" and 1000 ms in the bad colour, and 58000 ms gives "-" and 2000 ms in the
	/// good colour.
	/// </summary>
	private void UpdateTimeTrialLap(int currentLap)
	{
		if (currentLap == 1)
			m_rootLapTime.SetActive(true);

		if (currentLap <= 1)
			return;

		m_frozenLapTime = true;
		m_frozenLapTimeDuration = 0;

		string lapTime = System.TimeSpan.FromMilliseconds(this.Driver.Kart.RaceStats.GetCurrentLapTime()).FormatRaceTime();
		m_lapTimeLabel.text = GetMonospaceTag() + lapTime;
		m_lapTimeLabel.color = m_frozenTimerColor;

		m_timeDifferenceParent.SetActive(true);
		int raceTimeDifference = this.Driver.Kart.RaceStats.GetRaceTime() - m_lapTimeToBeat * (m_currentLap - 1);

		string timeSign = "";
		// A gap of exactly zero counts as good.
		if (raceTimeDifference <= 0)
		{
			m_timeDifferenceLabel.color = m_goodDifferenceColor;
			timeSign = "-";
			raceTimeDifference = -raceTimeDifference;
		}
		else
		{
			m_timeDifferenceLabel.color = m_badDifferenceColor;
			timeSign = "+";
		}

		m_timeDifferenceLabel.text = GetMonospaceTag() + timeSign + System.TimeSpan.FromMilliseconds(raceTimeDifference).FormatRaceTime();
	}

	/// <summary>
	/// Runs only from lap 1 to the last lap. Unfrozen, it shows the live lap time in white. Frozen,
	/// it counts time and, after m_frozenLapTimeMaxDuration, returns to live and hides the gap.
	/// </summary>
	private void UpdateLapTime(RcVehicleRaceStats stats)
	{
		if (m_currentLap > 0 && m_currentLap <= m_lastLapCount)
		{
			if (!m_frozenLapTime)
			{
				System.TimeSpan currentLapTime = System.TimeSpan.FromMilliseconds(stats.GetCurrentLapTime());
				m_lapTimeLabel.text = GetMonospaceTag() + currentLapTime.FormatRaceTime();
				m_lapTimeLabel.color = Color.white;
			}
			else
			{
				m_frozenLapTimeDuration += Time.deltaTime;
				if (m_frozenLapTimeDuration > m_frozenLapTimeMaxDuration)
				{
					m_frozenLapTime = false;
					m_timeDifferenceParent.SetActive(false);
				}
			}
		}
	}

	private void OnRaceEnded(RcVehicle vehicle)
	{
		Kart kart = vehicle as Kart;

		// Ignores vehicles that are not a Kart or that belong to another driver.
		if (kart == null || kart.Driver != this.Driver)
			return;

		m_raceEnded = true;
		// One last refresh is needed because Update stops once m_raceEnded is set.
		DisplayRaceStats(kart.RaceStats);
	}

	private string GetMonospaceTag()
	{
		return "<mspace=" + m_timerMonospacing.ToString(CultureInfo.InvariantCulture) + "em>";
	}
}
