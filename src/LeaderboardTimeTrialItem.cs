using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One line of the time-trial ranking screen: rank, name, time, character and kart, and a mark on
/// the player's own line.
/// </summary>
public class LeaderboardTimeTrialItem : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_rankLabel = null;
    [SerializeField] private TextMeshProUGUI m_nicknameLabel = null;
    [SerializeField] private TextMeshProUGUI m_timeLabel = null;
    [SerializeField] private Image m_characterImage = null;
    [SerializeField] private Image m_kartImage = null;
    [SerializeField] private GameObject m_playerHighlight = null;

    public void Reset()
    {
        m_rankLabel.text = "";
        m_nicknameLabel.text = "";
        m_timeLabel.text = "";
        m_characterImage.enabled = false;
        m_kartImage.enabled = false;
        m_playerHighlight.SetActive(false);
    }

    /// <summary>
    /// info.rank is 0-based; the line shows it from 1.
    /// </summary>
    public void UpdateInfo(LeaderboardTimeTrialInfo info)
    {
        m_rankLabel.text = (info.rank + 1).ToString();
        m_nicknameLabel.text = info.nickname;
        m_timeLabel.text = TimeSpan.FromMilliseconds(info.bestTime).FormatRaceTime();
        m_characterImage.sprite = UISprites.CharactersFaces[(int)info.character];
        m_kartImage.sprite = UISprites.KartIcons[(int)info.kart];
        m_characterImage.enabled = true;
        m_kartImage.enabled = true;
        m_playerHighlight.SetActive(info.isPlayer);
    }
}
