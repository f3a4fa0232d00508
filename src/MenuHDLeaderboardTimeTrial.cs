/*
 * Shows the time-trial leaderboard for one track of one cup, as either world or friends ranking,
 * and caches each board's rows so revisiting a board costs no request. Tab toggles pick the cup,
 * left/right moves pick the track, and the secondary action swaps the filter; each path ends in
 * UpdateLeaderboardDisplay. That method clears the rows, records the awaited board and serves it
 * from cache or starts a debounced request. Requests are throttled by m_callsDelayRemaining, one
 * entry per call in the last minute, which Update counts down and the response callbacks start.
 */
using Galnovo;
using Rewired;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuHDLeaderboardTimeTrial : AbstractMenuHD
{
	private enum RANKING_FILTER
	{
		WORLD,
		FRIENDS
	}

	private enum TAB
	{
		CUP_ONE,
		CUP_TWO,
		CUP_THREE,
		CUP_FOUR
	}

	/// <summary>
	/// Tab toggles indexed by the integer value of TAB.
	/// </summary>
	[System.Serializable]
	private class TabsArray : EnumArray<TAB, BetterToggle>
	{
	}

	private const int NB_TRACK_PER_CUP = 4;
	/// <summary>
	/// Extra height added to each mask on top of its whole rows.
	/// </summary>
	private const float BONUS_SIZE_MASK = 1f;
	/// <summary>
	/// Placeholder delay for a call still in flight; Update does not count it down, and
	/// StartUpdatingDelays replaces it with DELAY_SECONDS once the response arrives.
	/// </summary>
	private const float FIXED_DELAY = 999f;
	private const float DELAY_SECONDS = 60f;
	private const int MAX_CALL_PER_MINUTE = 20;
	private const float SMALL_DELAY = 0.5f;
	private const float DELAY_BEFORE_CALLING_LEADERBOARD = 0.75f;

	[SerializeField]
	private TabsArray m_tabs;

	[SerializeField]
	private TextMeshProUGUI m_selectedCupTrackText;

	[SerializeField]
	private RectTransform m_maskTopPlayers;

	[SerializeField]
	private RectTransform m_maskLastPlayers;

	[SerializeField]
	private RectTransform m_separatorTop;

	[SerializeField]
	private RectTransform m_separatorLast;

	[SerializeField]
	private GameObject m_loadingAnim;

	[Header("Content")]
	[SerializeField]
	private LeaderboardTimeTrialItem[] m_items = new LeaderboardTimeTrialItem[7];

	[Header("Bottom")]
	[SerializeField]
	private InfoBox m_infoBox;

	[SerializeField]
	private TextMeshProUGUI m_rankingFilterButtonText;

	[Header("Xbox")]
	[SerializeField]
	private InputBarButton m_showGamerCardButton;

	private TAB m_selectedGrandPrix;

	private int m_selectedTrackIndex;

	private float m_itemHeight;

	private RANKING_FILTER m_currentRankingFilter;

	private Coroutine m_waitBeforeUpdatingLeaderboardRows;

	/// <summary>
	/// Board id of the current selection; responses for any other board are cached but not drawn.
	/// </summary>
	private uint m_awaitingBoard;

	/// <summary>
	/// Per-board caches indexed by the board id from GkLeaderboardManager.GetBoard; a null list
	/// means not fetched yet for that filter.
	/// </summary>
	private LeaderboardManager.LeaderboardRow[] m_savedPlayerLeaderboardRows = new LeaderboardManager.LeaderboardRow[16];

	private List<LeaderboardManager.LeaderboardRow>[] m_savedWorldLeaderboardRows = new List<LeaderboardManager.LeaderboardRow>[16];

	private List<LeaderboardManager.LeaderboardRow>[] m_savedFriendLeaderboardRows = new List<LeaderboardManager.LeaderboardRow>[16];

	/// <summary>
	/// Sliding window of request costs: one entry per call, oldest first.
	/// </summary>
	private List<float> m_callsDelayRemaining = new List<float>(MAX_CALL_PER_MINUTE);

	public override void Init(int playerId, Camera cam)
	{
		base.Init(playerId, cam);
		// Each handler acts only when its toggle turns on, so the toggle turned off in the same
		// change does nothing.
		m_tabs[(int)TAB.CUP_ONE].onValueChanged.AddListener(OnValueChangedTabOne);
		m_tabs[(int)TAB.CUP_TWO].onValueChanged.AddListener(OnValueChangedTabTwo);
		m_tabs[(int)TAB.CUP_THREE].onValueChanged.AddListener(OnValueChangedTabThree);
		m_tabs[(int)TAB.CUP_FOUR].onValueChanged.AddListener(OnValueChangedTabFour);
	}

	public override void Enter(bool useLastSelection)
	{
		base.Enter(useLastSelection);
		m_showGamerCardButton.gameObject.SetActive(false);
		// Built as a delegate and run at once with true; it resets the caches and the rate window
		// before selecting cup one, track zero and the world filter.
		System.Action<bool> action = delegate(bool result)
		{
			m_callsDelayRemaining.Clear();
			for (int i = 0; i < m_savedWorldLeaderboardRows.Length; i++)
			{
				m_savedPlayerLeaderboardRows[i] = default(LeaderboardManager.LeaderboardRow);
				m_savedWorldLeaderboardRows[i] = null;
				m_savedFriendLeaderboardRows[i] = null;
			}
			m_selectedGrandPrix = TAB.CUP_ONE;
			m_selectedTrackIndex = 0;
			Singleton<GameConfigurator>.Instance.SetChampionshipData(PlayerGameEntities.ChampionShipDataList[(int)m_selectedGrandPrix], false);
			// Row height is read from the first item and used to size the masks over whole rows.
			m_itemHeight = m_items[0].GetComponent<RectTransform>().sizeDelta.y;
			// The filter is set without refreshing, since no board has been chosen yet.
			SetRankingFilter(RANKING_FILTER.WORLD, false);
			GkInputModule.Instance.PrimaryMove += OnPrimaryMove;
			SelectTabOnEnter(m_tabs[(int)TAB.CUP_ONE], useLastSelection);
		};
		// Registered before the reset so a lost connection during entry still opens the error
		// popup.
		GkLeaderboardManager.RegisterEventListener(OnNetworkEventLB, true);
		action.Invoke(obj: true);
	}

	public override void Exit()
	{
		base.Exit();
		// Undoes both subscriptions made in Enter so a closed menu no longer reacts to moves or
		// network events.
		GkLeaderboardManager.RegisterEventListener(OnNetworkEventLB, false);
		GkInputModule.Instance.PrimaryMove -= OnPrimaryMove;
	}

	public override void OnCancelAction()
	{
		AskPreviousMenu(this);
	}

	public override void OnSecondaryAction()
	{
		ChangeRankingFilter();
	}

	private void Update()
	{
		int endIndexOfRemoveRange = -1;
		// Counts down only up to the first placeholder, then drops everything up to the last
		// expired entry. Example: [0.01, 30, 999] with a 0.02 s frame becomes [-0.01, 29.98, 999],
		// so index 0 is removed, leaving [29.98, 999].
		for (int i = 0; i < m_callsDelayRemaining.Count; i++)
		{
			if (m_callsDelayRemaining[i] == FIXED_DELAY)
			{
				break;
			}
			m_callsDelayRemaining[i] -= Time.deltaTime;
			if (m_callsDelayRemaining[i] < 0f)
			{
				endIndexOfRemoveRange = i;
			}
		}
		if (endIndexOfRemoveRange >= 0)
		{
			m_callsDelayRemaining.RemoveRange(0, endIndexOfRemoveRange + 1);
		}
	}

	private void OnSelectCup(TAB cup)
	{
		m_selectedGrandPrix = cup;
		// A new cup always starts on its first track.
		m_selectedTrackIndex = 0;
		Singleton<GameConfigurator>.Instance.SetChampionshipData(PlayerGameEntities.ChampionShipDataList[(int)m_selectedGrandPrix], false);
		UpdateLeaderboardDisplay();
	}

	private void OnValueChangedTabOne(bool value)
	{
		if (value)
		{
			OnSelectCup(TAB.CUP_ONE);
		}
	}

	private void OnValueChangedTabTwo(bool value)
	{
		if (value)
		{
			OnSelectCup(TAB.CUP_TWO);
		}
	}

	private void OnValueChangedTabThree(bool value)
	{
		if (value)
		{
			OnSelectCup(TAB.CUP_THREE);
		}
	}

	private void OnValueChangedTabFour(bool value)
	{
		if (value)
		{
			OnSelectCup(TAB.CUP_FOUR);
		}
	}

	private void ClearDisplay()
	{
		m_maskTopPlayers.gameObject.SetActive(false);
		m_maskLastPlayers.gameObject.SetActive(false);
		m_separatorTop.gameObject.SetActive(false);
		m_separatorLast.gameObject.SetActive(false);
		// Moves both separators after the item rows so a later SetSiblingIndex puts them back
		// between the right items.
		m_separatorTop.SetAsLastSibling();
		m_separatorLast.SetAsLastSibling();
		m_loadingAnim.SetActive(false);
		for (int i = 0; i < m_items.Length; i++)
		{
			m_items[i].Reset();
		}
		m_selectedCupTrackText.text = "";
	}

	private void UpdateLeaderboardDisplay()
	{
		ClearDisplay();
		m_selectedCupTrackText.text = Singleton<GameConfigurator>.Instance.ChampionShipData.ChampionShipName + " - " + Singleton<GameConfigurator>.Instance.ChampionShipData.TracksName[m_selectedTrackIndex];
		// Set before the cache check so a reply for an older selection is not drawn over this one.
		m_awaitingBoard = GkLeaderboardManager.GetBoard((int)m_selectedGrandPrix, m_selectedTrackIndex);
		CheckCacheAndUpdateLeaderboardRows((int)m_selectedGrandPrix, m_selectedTrackIndex, m_currentRankingFilter);
	}

	private void OnPrimaryMove(int playerId, AxisEventData axisEventData)
	{
		// Moves are ignored while this player's button input is locked.
		if (GkEventSystem.Current.IsButtonInputLocked(playerId))
		{
			return;
		}
		if (axisEventData.moveDir == MoveDirection.Left)
		{
			// Moving left from the first track wraps to the last (index 3).
			if (m_selectedTrackIndex == 0)
			{
				m_selectedTrackIndex = (m_selectedTrackIndex = 3);
			}
			else
			{
				m_selectedTrackIndex--;
			}
			UpdateLeaderboardDisplay();
		}
		else if (axisEventData.moveDir == MoveDirection.Right)
		{
			// Moving right wraps too: from track 3, (3 + 1) % 4 gives 0.
			m_selectedTrackIndex = (m_selectedTrackIndex + 1) % NB_TRACK_PER_CUP;
			UpdateLeaderboardDisplay();
		}
	}

	private void CheckCacheAndUpdateLeaderboardRows(int selectedGrandPrix, int selectedTrackIndex, RANKING_FILTER filter)
	{
		uint board = GkLeaderboardManager.GetBoard(selectedGrandPrix, selectedTrackIndex);
		// A non-zero filter means FRIENDS.
		List<LeaderboardManager.LeaderboardRow>[] savedRows = ((filter != 0) ? m_savedFriendLeaderboardRows : m_savedWorldLeaderboardRows);
		if (savedRows[board] != null)
		{
			OnGettingLeaderboardRows(m_savedPlayerLeaderboardRows[board], savedRows[board]);
			return;
		}
		// Restarting the wait on each change means fast scrolling sends only one request, for the
		// track the player stops on.
		if (m_waitBeforeUpdatingLeaderboardRows != null)
		{
			StopCoroutine(m_waitBeforeUpdatingLeaderboardRows);
		}
		m_waitBeforeUpdatingLeaderboardRows = StartCoroutine(WaitBeforeUpdatingLeaderboardRows(selectedGrandPrix, selectedTrackIndex, filter));
	}

	private void UpdateLeaderboardRows(int selectedGrandPrix, int selectedTrackIndex, RANKING_FILTER filter)
	{
		// A world fetch costs two calls, a friends fetch one. The check leaves room for all of
		// them: world needs fewer than 19 entries, friends fewer than 20.
		int callCount = ((filter == RANKING_FILTER.WORLD) ? 2 : 1);
		if (m_callsDelayRemaining.Count < MAX_CALL_PER_MINUTE - (callCount - 1))
		{
			if (filter == RANKING_FILTER.WORLD)
			{
				m_callsDelayRemaining.Add(FIXED_DELAY);
				m_callsDelayRemaining.Add(FIXED_DELAY);
				GkLeaderboardManager.GetWorldLeaderboardRows(selectedGrandPrix, selectedTrackIndex, OnGettingWorldLeaderboardRows);
			}
			else
			{
				m_callsDelayRemaining.Add(FIXED_DELAY);
				GkLeaderboardManager.GetFriendLeaderboardRows(selectedGrandPrix, selectedTrackIndex, OnGettingFriendLeaderboardRows);
			}
		}
		else
		{
			// Otherwise waits until the callCount-th oldest call expires, plus 0.5 s, then retries
			// through OnCloseTimerPopup.
			PopupManager.OpenPopup(Localization.instance.Get("NETWORK_WAITING_SERVER"), PopupHD.POPUP_TYPE.TIMER, PopupHD.POPUP_PRIORITY.NETWORK, null, OnCloseTimerPopup, m_callsDelayRemaining[callCount - 1] + SMALL_DELAY);
		}
	}

	private void OnGettingWorldLeaderboardRows(uint board, LeaderboardManager.LeaderboardRow playerRow, List<LeaderboardManager.LeaderboardRow> rows)
	{
		// Starts the countdown of the two placeholders added for this world request, even when
		// rows is null.
		StartUpdatingDelays(2);
		if (rows != null)
		{
			m_savedPlayerLeaderboardRows[board] = playerRow;
			m_savedWorldLeaderboardRows[board] = rows;
			if (m_awaitingBoard == board && m_currentRankingFilter == RANKING_FILTER.WORLD)
			{
				OnGettingLeaderboardRows(playerRow, rows);
			}
		}
	}

	/// <summary>
	/// Friends replies carry no player row, so a default row is passed when drawing.
	/// </summary>
	private void OnGettingFriendLeaderboardRows(uint board, List<LeaderboardManager.LeaderboardRow> rows)
	{
		StartUpdatingDelays(1);
		if (rows != null)
		{
			m_savedFriendLeaderboardRows[board] = rows;
			if (m_awaitingBoard == board && m_currentRankingFilter == RANKING_FILTER.FRIENDS)
			{
				OnGettingLeaderboardRows(default(LeaderboardManager.LeaderboardRow), rows);
			}
		}
	}

	private void OnGettingLeaderboardRows(LeaderboardManager.LeaderboardRow playerRow, List<LeaderboardManager.LeaderboardRow> rows)
	{
		m_loadingAnim.SetActive(false);
		// Ranks from the rows are 1-based and stored 0-based. Starting previousRank from the first
		// raw rank makes the first row differ by exactly 1, so it never counts as a gap.
		int previousRank = ((rows.Count > 0) ? ((int)rows[0].rank) : 0);
		bool beforeFirstGap = true;
		LeaderboardTimeTrialInfo info = default(LeaderboardTimeTrialInfo);
		for (int i = 0; i < rows.Count; i++)
		{
			info.rowIndex = i;
			info.rank = (int)rows[i].rank - 1;
			info.nickname = rows[i].player;
			info.onlineId = rows[i].playerUniqueId;
			info.bestTime = (int)rows[i].data;
			info.UpdateCombination(rows[i].secondaryData);
			info.isPlayer = rows[i].rank == playerRow.rank && rows[i].player == playerRow.player;
			// A jump of more than one rank starts a gap. Example: ranks 1, 2, 3, 57 give 0, 1, 2,
			// 56; at i = 3 the top mask spans three rows plus one and the top separator takes item
			// 3's place. A later gap sizes the bottom mask over the items from i to the end.
			if (Mathf.Abs(previousRank - info.rank) > 1)
			{
				if (beforeFirstGap)
				{
					m_maskTopPlayers.gameObject.SetActive(true);
					m_maskTopPlayers.sizeDelta = new Vector2(m_maskTopPlayers.sizeDelta.x, m_itemHeight * i + BONUS_SIZE_MASK);
					m_separatorTop.gameObject.SetActive(true);
					m_separatorTop.SetSiblingIndex(m_items[i].transform.GetSiblingIndex());
					beforeFirstGap = false;
				}
				else
				{
					float rowsBelow = m_items.Length - i;
					m_maskLastPlayers.gameObject.SetActive(true);
					m_maskLastPlayers.sizeDelta = new Vector2(m_maskLastPlayers.sizeDelta.x, m_itemHeight * rowsBelow + BONUS_SIZE_MASK);
					m_separatorLast.gameObject.SetActive(true);
					m_separatorLast.SetSiblingIndex(m_items[i].transform.GetSiblingIndex());
				}
			}
			previousRank = info.rank;
			m_items[i].UpdateInfo(info);
		}
	}

	private void StartUpdatingDelays(int nbDelayToStartUpdating)
	{
		// Turns the oldest placeholders into 60 s countdowns, stopping after the requested count.
		for (int i = 0; i < m_callsDelayRemaining.Count && nbDelayToStartUpdating > 0; i++)
		{
			if (m_callsDelayRemaining[i] == FIXED_DELAY)
			{
				m_callsDelayRemaining[i] = DELAY_SECONDS;
				nbDelayToStartUpdating--;
			}
		}
	}

	private void ChangeRankingFilter()
	{
		switch (m_currentRankingFilter)
		{
		case RANKING_FILTER.WORLD:
			SetRankingFilter(RANKING_FILTER.FRIENDS);
			break;
		case RANKING_FILTER.FRIENDS:
			SetRankingFilter(RANKING_FILTER.WORLD);
			break;
		}
	}

	/// <summary>
	/// The button label names the filter the next press switches to, not the current one.
	/// </summary>
	private void SetRankingFilter(RANKING_FILTER filter, bool updateLeaderboard = true)
	{
		m_currentRankingFilter = filter;
		switch (m_currentRankingFilter)
		{
		case RANKING_FILTER.WORLD:
			m_infoBox.SetText(Localization.instance.Get("MENU_LEADERBOARD_TIME_TRIAL_WORLD_RANKING"));
			m_rankingFilterButtonText.text = Localization.instance.Get("MENU_INPUTBAR_FRIENDS");
			break;
		case RANKING_FILTER.FRIENDS:
			m_infoBox.SetText(Localization.instance.Get("MENU_LEADERBOARD_TIME_TRIAL_FRIENDS_RANKING"));
			m_rankingFilterButtonText.text = Localization.instance.Get("MENU_INPUTBAR_WORLD");
			break;
		}
		if (updateLeaderboard)
		{
			UpdateLeaderboardDisplay();
		}
	}

	private IEnumerator WaitBeforeUpdatingLeaderboardRows(int selectedGrandPrix, int selectedTrackIndex, RANKING_FILTER rankFilter)
	{
		// The loading animation stays on until rows are drawn or the display is cleared.
		m_loadingAnim.SetActive(true);
		yield return new WaitForSeconds(DELAY_BEFORE_CALLING_LEADERBOARD);
		UpdateLeaderboardRows(selectedGrandPrix, selectedTrackIndex, rankFilter);
		// Cleared so CheckCacheAndUpdateLeaderboardRows does not stop a coroutine that has
		// finished.
		m_waitBeforeUpdatingLeaderboardRows = null;
	}

	private void OnCloseTimerPopup(PopupHD.CLOSE_REASON reason)
	{
		if (reason == PopupHD.CLOSE_REASON.TIMER)
		{
			// Retries with the current selection, which may differ from the one that hit the
			// limit. Any other close reason leaves the menu.
			UpdateLeaderboardRows((int)m_selectedGrandPrix, m_selectedTrackIndex, m_currentRankingFilter);
		}
		else
		{
			AskPreviousMenu(this);
		}
	}

	private void OnCloseConnectionLostPopup(PopupHD.CLOSE_REASON reason)
	{
		AskPreviousMenu(this);
	}

	protected void OnNetworkEventLB(GkLeaderboardManager.Event evt)
	{
		if (evt == GkLeaderboardManager.Event.CONNECTION_LOST)
		{
			// Closing this error popup, for any reason, returns to the previous menu.
			PopupManager.OpenPopup(Localization.instance.Get("MENU_POPUP_ERROR_FAIL_CONNECTION"), PopupHD.POPUP_TYPE.ERROR, PopupHD.POPUP_PRIORITY.NETWORK, null, OnCloseConnectionLostPopup, 0f);
		}
	}
}
