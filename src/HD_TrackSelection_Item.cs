using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One track button of the track selection: its picture, the puzzle pieces found or the best time
/// on it, and online the track it stands for and the votes it has.
/// </summary>
public class HD_TrackSelection_Item : MonoBehaviour
{
    [SerializeField]
    private Image m_background;
    [SerializeField]
    private GameObject m_puzzles;
    [SerializeField]
    private TextMeshProUGUI m_puzzleText;
    [SerializeField]
    private GameObject m_timeTrial;
    [SerializeField]
    private TextMeshProUGUI m_timeTrialText;
    [SerializeField]
    private GameObject m_vote;
    [SerializeField]
    private TextMeshProUGUI m_voteText;
    [SerializeField]
    private int m_maxPuzzleNumber = 3;

    public TrackId TrackId { get; private set; } = TrackId.NONE;
    public int ChampionShipIndex { get; private set; }
    public int TrackIndex { get; private set; }

    public void ChangeBackground(Sprite background)
    {
        m_background.sprite = background;
    }

    public void UpdatePuzzleText(int nbPuzzleUnlocked)
    {
        m_puzzleText.text = nbPuzzleUnlocked + "/" + m_maxPuzzleNumber;
    }

    /// <summary>
    /// The saved best time on the track, or nothing when it has not been raced.
    /// </summary>
    public void UpdateTimeTrialText(string trackName)
    {
        int timeMs = 0;
        Galnovo.Singleton<GameSaveManager>.Instance.GetTimeTrialRecord(trackName, ref timeMs);
        m_timeTrialText.text = timeMs > 0 ? TimeSpan.FromMilliseconds(timeMs).FormatRaceTime() : "-";
    }

    public void ManageShowPuzzlesAndDeactivateTimeTrial()
    {
        m_puzzles.SetActive(true);
        m_timeTrial.SetActive(false);
    }

    public void ManageShowTimeTrialAndDeactivatePuzzles()
    {
        m_puzzles.SetActive(false);
        m_timeTrial.SetActive(true);
    }

    public void SetTrackIdChampionShipIndexTrackIndex(TrackId trackId, int championShipIndex, int trackIndex)
    {
        TrackId = trackId;
        ChampionShipIndex = championShipIndex;
        TrackIndex = trackIndex;
    }

    public void ShowVote(bool show)
    {
        m_vote.SetActive(show);
    }

    public void SetVote(int nbVotes)
    {
        m_voteText.text = nbVotes.ToString();
    }
}
