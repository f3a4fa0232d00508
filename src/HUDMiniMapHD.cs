/*
 * Draws a vertical race-progress minimap. Each kart's cursor slides between a start and an end
 * marker according to how much of the race distance it has covered, is coloured by rank, and is
 * restacked so higher-priority cursors draw on top. StartRace must run first: it destroys old
 * cursors, spawns one cursor per driver indexed by LocalId, builds the vehicle list and the
 * progress trackers, and only then sets the flag that lets Update work. Race-end events fill the
 * podium, bonus events play a hit animation, and the secondary action toggles nicknames in online
 * play.
 */
using Galnovo;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class HUDMiniMapHD : MonoBehaviour
{
	/// <summary>
	/// Once a kart on lap 0 reports lap progress under this value, UpdateStartDisplay stops
	/// offsetting its cursor for good.
	/// </summary>
	private const float MAX_PROGRESS_BACKWARD = 0.92f;
	/// <summary>
	/// Added to a base of minus the rank. A human in 8th gets 12, which beats a net kart in 1st (9)
	/// and any AI kart (at most -1).
	/// </summary>
	private const int HUMAN_RENDER_PRIORITY = 20;
	private const int NET_RENDER_PRIORITY = 10;

	[Header("Mini Map objects")]
	[SerializeField] private GameObject m_miniMap;
	[SerializeField] private GameObject m_minimapPlayerContainer;
	[SerializeField] private GameObject m_rootSingle;
	[SerializeField] private GameObject m_rootSplit;
	[SerializeField] private RectTransform m_miniMapStart;
	[SerializeField] private RectTransform m_miniMapEnd;
	[SerializeField] private GameObject m_inputInfo;

	[Header("Players prefabs")]
	[SerializeField] private GameObject m_playerLeftPrefab;
	[SerializeField] private GameObject m_playerRightPrefab;

	[Header("Winners")]
	[SerializeField] private GameObject m_winnersContainer;
	/// <summary>
	/// Podium slots indexed by zero-based rank 0 to 2; the rank labels below use the same order.
	/// </summary>
	[SerializeField] private Image[] m_winnersCharacters = new Image[3];
	[SerializeField] private TextMeshProUGUI[] m_winnersRankLabels = new TextMeshProUGUI[3];

	private struct VehicleData
	{
		public int vehicleIndex;
		public RcVehicleRaceStats stats;
		public int localHumanId;
		public bool isHuman;

		public VehicleData(int vehicleIndex, RcVehicleRaceStats stats, int localHumanId, bool isHuman)
		{
			this.vehicleIndex = vehicleIndex;
			this.stats = stats;
			this.localHumanId = localHumanId;
			this.isHuman = isHuman;
		}
	}

	/// <summary>
	/// Counts lap wraps from frame-to-frame jumps in lap progress, so the minimap can tell when a
	/// kart has not yet properly crossed the start.
	/// </summary>
	private class PlayerRaceProgress
	{
		public Galnovo.Math.SmoothDamp SmoothDampPos { get; } = new Galnovo.Math.SmoothDamp(0.1f, Mathf.Infinity);
		private float m_lastLapProgress;
		private bool m_disableStartDisplay;

		public int LapNumber { get; set; }
		public float MiniMapPos { get; set; }
		public bool StartDisplay { get; set; } = true;

		public void UpdateStartDisplay(float newLapProgress)
		{
			if (m_disableStartDisplay)
			{
				return;
			}

			// A jump of more than half a lap is treated as a wrap. Going from 0.95 to 0.02 adds a
			// lap, and going from 0.02 to 0.95 removes one, never below 0.
			if (Mathf.Abs(m_lastLapProgress - newLapProgress) > 0.5f)
			{
				if (newLapProgress < m_lastLapProgress)
				{
					++LapNumber;
				}
				else
				{
					LapNumber = Mathf.Max(LapNumber - 1, 0);
				}
			}

			// Latches: once set, it stays set for the life of this tracker, and StartRace creates
			// fresh trackers for each race.
			bool disableOnNextTurn = (newLapProgress < MAX_PROGRESS_BACKWARD && LapNumber == 0);
			m_disableStartDisplay |= disableOnNextTurn;
			StartDisplay = LapNumber == 0 && !m_disableStartDisplay;
			m_lastLapProgress = newLapProgress;
		}
	}

	/// <summary>
	/// Indexed by driver LocalId; slots for unused ids stay null.
	/// </summary>
	private MiniMapPlayer[] m_players = new MiniMapPlayer[8];
	/// <summary>
	/// With a value of 1, Update refreshes every frame.
	/// </summary>
	private int m_updateRate = 1;

	private List<VehicleData> m_vehicles;
	private bool m_hasRaceStarted;
	private RcMultiPath m_idealPath;
	private float m_raceLength;
	private PlayerRaceProgress[] m_playersProgress = new PlayerRaceProgress[8];
	private int m_update;
	private List<MiniMapPlayer> m_sortedPlayers;
	private bool m_showNickname;

	/// <summary>
	/// Only hides the cursor; Update keeps positioning it.
	/// </summary>
	public void RemovePlayer(Kart kart)
	{
		m_players[kart.Driver.LocalId].Hide();
	}

	public void Hide()
	{
		gameObject.SetActive(false);

		if (GkNetMgr.Instance.IsConnected)
		{
			GkInputModule.Instance.SecondaryAction -= OnSecondaryAction;
		}
	}

	public void UpdateLocalization()
	{
		m_winnersRankLabels[0].text = Localization.instance.Get("HUD_MINI_MAP_RANK_FIRST");
		m_winnersRankLabels[1].text = Localization.instance.Get("HUD_MINI_MAP_RANK_SECOND");
		m_winnersRankLabels[2].text = Localization.instance.Get("HUD_MINI_MAP_RANK_THIRD");
	}

	/// <summary>
	/// Time trials hide the minimap and skip all setup.
	/// </summary>
	public void StartRace()
	{
		bool isTimeTrial = Singleton<GameConfigurator>.Instance.GameModeType == E_GameModeType.TIME_TRIAL;
		gameObject.SetActive(!isTimeTrial);
		if (isTimeTrial)
		{
			return;
		}

		ResetMiniMap();
		UpdateLocalization();
		m_idealPath = RcMultiPath.GetIdealPath();
		m_raceLength = m_idealPath.TotalLength;
		m_vehicles = new List<VehicleData>();

		bool isSplit = Singleton<GameConfigurator>.Instance.NbLocalPlayers > 1;

		// AI cursors alternate sides, starting on the left in solo and on the right in split
		// screen. Offline humans alternate starting on the right in solo and on the left in split.
		// Online humans are always on the right.
		bool isLeft = true;
		bool isLeftHumanPlayer = false; // Only for non-multi-splitscreen

		if (isSplit)
		{
			m_miniMap.transform.SetParent(m_rootSplit.transform);
			isLeft = false; // In split, players displayed right
			isLeftHumanPlayer = true;
		}
		else
		{
			m_miniMap.transform.SetParent(m_rootSingle.transform);
		}

		m_miniMap.transform.localPosition = Vector3.zero;
		m_showNickname = false;

		if (GkNetMgr.Instance.IsConnected)
		{
			m_inputInfo.SetActive(true);
		}
		else
		{
			m_inputInfo.SetActive(false);
		}

		foreach (Driver driver in Singleton<GameManager>.Instance.GameMode.Drivers.Values)
		{
			Kart kart = driver.Kart;;
			int index = driver.LocalId;
			kart.OnRaceEnded += OnVehicleRaceEnded;

			ECharacter playerCharacter = driver.GetComponentInChildren<CharacterCarac>().Owner;
			m_vehicles.Add(new VehicleData(index, driver.Kart.RaceStats, driver.LocalHumanId, driver.IsHuman));

			bool isLeftCharacter;
			if (driver.IsHuman)
			{
				if (GkNetMgr.Instance.IsConnected)
				{
					isLeftCharacter = false;
				}
				else
				{
					isLeftCharacter = isLeftHumanPlayer;
					isLeftHumanPlayer = !isLeftHumanPlayer;
				}
			}
			else
			{
				isLeftCharacter = isLeft;
				isLeft = !isLeft;
			}

			GameObject rootObject = isLeftCharacter ? m_playerLeftPrefab : m_playerRightPrefab;
			m_players[index] = Instantiate(rootObject, m_minimapPlayerContainer.transform).GetComponent<MiniMapPlayer>();
			// The face sprite is looked up by the character enum's integer value.
			m_players[index].CharacterFace.sprite = UISprites.CharactersFaces[(int)playerCharacter];

			InitHumanPlayerHighlight(driver);
			// Initial priority only; Update recomputes it from rank.
			if (kart.GetControlType() == RcVehicle.ControlType.Human)
			{
				m_players[index].RenderPriority = HUMAN_RENDER_PRIORITY;
			}
		}

		// Copies the array's current entries; this list is reordered every refresh without
		// touching m_players.
		m_sortedPlayers = new List<MiniMapPlayer>(m_players);

		for (int i = 0; i < m_playersProgress.Length; i++)
		{
			m_playersProgress[i] = new PlayerRaceProgress();
		}

		// Set last so Update never runs on half-built state.
		m_hasRaceStarted = true;
	}

	private void Start()
	{
		UpsideDownBonusEffect.OnLaunch += OnPlayerTouched;
		SpinBonusEffect.OnLaunch += OnPlayerTouched;
		GkInputModule.Instance.SecondaryAction += OnSecondaryAction;
	}

	private void OnDestroy()
	{
		UpsideDownBonusEffect.OnLaunch -= OnPlayerTouched;
		SpinBonusEffect.OnLaunch -= OnPlayerTouched;
		GkInputModule.Instance.SecondaryAction -= OnSecondaryAction;
	}

	private void Update()
	{
		// Pre-increments the frame counter before the modulo test. The null checks stop Update
		// from running before cursors and stats exist.
		if (m_hasRaceStarted && ++m_update % m_updateRate == 0 && m_players[0] != null && m_vehicles[0].stats != null)
		{
			for (int i = 0; i < m_vehicles.Count; i++)
			{
				VehicleData vehicleData = m_vehicles[i];
				MiniMapPlayer player = m_players[i];
				RcVehicleRaceStats vehicleStats = vehicleData.stats;

				// Rank
				int rank = vehicleStats.GetRank() + 1;

				if (Singleton<GameConfigurator>.Instance.NbLocalPlayers == 1)
				{
					UpdatePlayerRankSinglePlayer(player, rank);
				}
				else
				{
					UpdatePlayerRankSplitScreen(player, vehicleData, rank);
				}
				float miniMapPosition = GetMiniMapPosition(vehicleStats, m_playersProgress[i]);
				m_players[i].ChangeMiniMapPosition(miniMapPosition);

				RcVehicle.ControlType controlType = vehicleStats.GetVehicle().m_eControlType;
				// Lower ranks give higher priority; for example, an AI kart in 3rd gets -3 and a
				// human in 3rd gets 17.
				int renderPriority = -rank;
				switch (controlType)
				{
					case RcVehicle.ControlType.Human:
						renderPriority += HUMAN_RENDER_PRIORITY;
						break;
					case RcVehicle.ControlType.Net:
						renderPriority += NET_RENDER_PRIORITY;
						break;
					default:
						break;
				}
				// Names are shown only for humans, only online, and only while toggled on. Every
				// other case writes an empty string, so toggling off clears the names on the next
				// refresh.
				if (Singleton<GameManager>.Instance.GameMode.Drivers[vehicleStats.GetVehicle().GetVehicleId()].IsHuman
					&& GkNetMgr.Instance.IsConnected
					&& m_showNickname)
				{
					AddPlayerName(player, GkNetMgr.Instance.Players[vehicleStats.GetVehicle().GetVehicleId()].NickName);
				}
				else
				{
					AddPlayerName(player, "");
				}

				player.RenderPriority = renderPriority;
			}

			// Re-order sprites to render correct order
			m_sortedPlayers.Sort(ComparePlayersRenderPriority);

			for (int i = 0; i < m_sortedPlayers.Count; i++)
			{
				m_sortedPlayers[i].transform.SetSiblingIndex(i + 1); // +1 for the map in the parent container
			}
		}
	}

	/// <summary>
	/// Offline this does nothing; online, each press flips nickname display for every cursor.
	/// </summary>
	public void OnSecondaryAction(int playerId, BaseEventData eventData)
	{
		if (!GkNetMgr.Instance.IsConnected)
		{
			return;
		}

		m_showNickname = !m_showNickname;
	}

	private void InitHumanPlayerHighlight(Driver driver)
	{
		int index = driver.LocalId;

		if (driver.Kart.GetControlType() == RcVehicle.ControlType.Human)
		{
			m_players[index].HighlightHumanPlayer.enabled = true;
			// In split screen the highlight takes the local player's colour, otherwise black; the
			// alpha is kept from the prefab's highlight.
			Color playerColor = (Singleton<GameConfigurator>.Instance.NbLocalPlayers > 1) ? UIColors.Players[driver.LocalHumanId] : Color.black;
			playerColor = new Color(playerColor.r, playerColor.g, playerColor.b, m_players[index].HighlightHumanPlayer.color.a);
			m_players[index].HighlightHumanPlayer.color = playerColor;
		}
		else
		{
			m_players[index].HighlightHumanPlayer.enabled = false;
		}
	}

	/// <summary>
	/// Ranks 1 to 3 colour both the label and the cursor gold, silver or bronze; lower ranks get a
	/// dark label and a light cursor.
	/// </summary>
	private void UpdatePlayerRankSinglePlayer(MiniMapPlayer player, int rank)
	{
		player.RankLabel.text = rank.ToString();
		if (rank == 1)
		{
			player.RankLabel.color = UIColors.Gold;
			player.CursorColor.color = UIColors.Gold;
		}
		else if (rank == 2)
		{
			player.RankLabel.color = UIColors.Silver;
			player.CursorColor.color = UIColors.Silver;
		}
		else if (rank == 3)
		{
			player.RankLabel.color = UIColors.Bronze;
			player.CursorColor.color = UIColors.Bronze;
		}
		else
		{
			player.RankLabel.color = UIColors.OtherRankDark;
			player.CursorColor.color = UIColors.OtherRankLight;
		}
	}

	/// <summary>
	/// Only the label shows the medal colour here. The cursor colour identifies which local human
	/// the kart belongs to.
	/// </summary>
	private void UpdatePlayerRankSplitScreen(MiniMapPlayer player, VehicleData vehicleData, int rank)
	{
		player.RankLabel.text = rank.ToString();
		if (rank == 1)
		{
			player.RankLabel.color = UIColors.Gold;
		}
		else if (rank == 2)
		{
			player.RankLabel.color = UIColors.Silver;
		}
		else if (rank == 3)
		{
			player.RankLabel.color = UIColors.Bronze;
		}
		else
		{
			player.RankLabel.color = UIColors.OtherRankDark;
		}

		if (vehicleData.isHuman)
		{
			player.CursorColor.color = UIColors.GetPlayerColor(vehicleData.localHumanId);
		}
		else
		{
			player.CursorColor.color = UIColors.OtherRankLight;
		}
	}

	public void AddPlayerName(MiniMapPlayer player, string playerName)
	{
		player.NameLabel.text = playerName;
	}

	/// <summary>
	/// Vehicles that are not Karts are ignored. The zero-based rank read at finish time makes the
	/// winner reveal the podium and places the top three faces in their slots.
	/// </summary>
	private void OnVehicleRaceEnded(RcVehicle vehicle)
	{
		Kart kart = vehicle as Kart;
		if(kart == null)
		{
			return;
		}

		int playerIndex = kart.Driver.LocalId;
		m_players[playerIndex].OnFinishRace();

		int rank = m_vehicles[playerIndex].stats.GetRank();
		if (rank == 0)
		{
			m_winnersContainer.SetActive(true);
		}
		if (rank < 3)
		{
			m_winnersCharacters[rank].transform.parent.gameObject.SetActive(true);
			m_winnersCharacters[rank].sprite = m_players[playerIndex].CharacterFace.sprite;
		}
	}

	/// <summary>
	/// Hides the podium and destroys the previous race's cursors before new ones are spawned.
	/// </summary>
	private void ResetMiniMap()
	{
		m_winnersContainer.SetActive(false);
		for (int i = 0; i < m_winnersCharacters.Length; i++)
		{
			m_winnersCharacters[i].transform.parent.gameObject.SetActive(false);
		}

		for (int i = 0; i < m_players.Length; i++)
		{
			if (m_players[i] != null)
			{
				Destroy(m_players[i].gameObject);
			}
		}
	}

	private int ComparePlayersRenderPriority(MiniMapPlayer p1, MiniMapPlayer p2)
	{
		return p1.RenderPriority.CompareTo(p2.RenderPriority);
	}

	private float GetMiniMapPosition(RcVehicleRaceStats vehicleStats, PlayerRaceProgress playerProgress)
	{
		// For example, a race length of 1000 with 250 left to the end line gives 0.75; the result
		// is clamped to 0..1.
		float lapProgress = Mathf.Clamp01((m_raceLength - vehicleStats.GetDistToEndLine()) / m_raceLength);

		float miniMapPos = Mathf.Lerp(m_miniMapStart.position.y, m_miniMapEnd.position.y, lapProgress);
		playerProgress.UpdateStartDisplay(lapProgress);
		if (playerProgress.StartDisplay)
		{
			// Shifts the cursor down by the full map span. With start y 100, end y 500 and
			// progress 0.95, the position goes from 480 to 80, just below the start marker instead
			// of near the top.
			miniMapPos -= m_miniMapEnd.position.y - m_miniMapStart.position.y;
		}
		// Eases from the last stored position, which is 0 on the first frame, toward the new
		// target, then stores the result for the next frame.
		miniMapPos = playerProgress.SmoothDampPos.Compute(playerProgress.MiniMapPos, miniMapPos, Time.deltaTime);
		playerProgress.MiniMapPos = miniMapPos;
		return miniMapPos;
	}

	/// <summary>
	/// Plays the hit animation on the cursor whose slot matches the driver's LocalId.
	/// </summary>
	private void OnPlayerTouched(Driver driver)
	{
		m_players[driver.LocalId].PlayTouchedAnim();
	}
}
