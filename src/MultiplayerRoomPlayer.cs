/*
 * Slot in a multiplayer room that shows one player's nickname, background colour and a ready
 * marker. The ready marker follows the player's network synchro point. It is recomputed whenever
 * Player is assigned and on each SYNCHRO_POINT_UPDATED event from GkNetMgr. The slot registers for
 * those events in Start and unregisters in OnDestroy.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class MultiplayerRoomPlayer : MonoBehaviour
{
    [SerializeField] private Image m_backgroundImage = null;
    [FormerlySerializedAs("m_pseudoLabel")] [SerializeField] private TextMeshProUGUI m_nicknameLabel = null;
    [SerializeField] private Image m_readyImage = null;

    [SerializeField] private Animator m_anim = null;

    private bool m_ready;
    /// <summary>
    /// Set once the player reaches one of the track presentation synchro points, so that a later
    /// NONE keeps the slot ready instead of clearing it.
    /// </summary>
    private bool m_isTrackPresentation;
    private GkNetMgr.Player m_player;

    public int Index { get; set; } = -1;
    public string PlayerUniqueId = "";
    public int RoomUserId { get; set; } = -1;
    public GkNetMgr.Player Player
    {
        get => m_player;
        set
        {
            m_player = value;
            UpdateReady();
        }
    }
    public bool Ready
    {
        get => m_ready;
        set
        {
            m_ready = value;
            m_readyImage.gameObject.SetActive(m_ready);
        }
    }

    public void SetBackgroundColor(Color color)
    {
        m_backgroundImage.color = color;
    }

    public void SetNickname(string pseudo)
    {
        m_nicknameLabel.text = pseudo;
    }

    public void ShowSelected(bool value)
    {
        m_anim.SetBool("Selected", value);
    }

    private void Start()
    {
        GkNetMgr.Instance.RegisterEventListener(OnNetworkEvent, true);
    }

    private void OnDestroy()
    {
        // The null-conditional guards against the manager instance being null when this object is
        // destroyed.
        GkNetMgr.Instance?.RegisterEventListener(OnNetworkEvent, false);
    }

    private void OnNetworkEvent(GkNetMgr.Event evt)
    {
        if (evt == GkNetMgr.Event.SYNCHRO_POINT_UPDATED)
        {
            UpdateReady();
        }
    }

    private void UpdateReady()
    {
        if (m_player == null)
        {
            Ready = false;
            return;
        }

        // During the track presentation phase a reset to NONE is ignored and Ready stays as it
        // was. Any other point clears the flag and is evaluated below.
        if (m_isTrackPresentation && m_player.SynchroPoint == GkNetMgr.SynchroPoint.NONE)
        {
            return;
        }

        m_isTrackPresentation = false;

        // Any of these three points counts as ready and marks the presentation phase. Otherwise
        // only READY_TO_GO counts as ready.
        if (m_player.SynchroPoint == GkNetMgr.SynchroPoint.REACHED_TRACK_PRESENTATION ||
            m_player.SynchroPoint == GkNetMgr.SynchroPoint.READY_TO_INSTANTIATE_DRIVERS ||
            m_player.SynchroPoint == GkNetMgr.SynchroPoint.BONUS_EFFECTS_LOADED)
        {
            Ready = true;
            m_isTrackPresentation = true;
            return;
        }

        Ready = m_player.SynchroPoint == GkNetMgr.SynchroPoint.READY_TO_GO;
    }
}
