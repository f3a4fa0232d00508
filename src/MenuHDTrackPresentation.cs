using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The track presentation page: the track's name and puzzle pieces, its "start race" button and,
/// online, the timer before the start.
/// </summary>
public class MenuHDTrackPresentation : AbstractMenuHD
{
    [SerializeField] private TextMeshProUGUI m_trackNameLabel = null;
    [SerializeField] private Image[] m_puzzlePieces = new Image[3];
    [SerializeField] private GameObject m_startRaceButton = null;
    [SerializeField] private TextMeshProUGUI m_timerLabel = null;

    private Action m_startRaceButtonClick;

    /// <summary>
    /// One image per puzzle piece of the track: the full piece once it is in the save, its empty
    /// slot otherwise. Time trial has no pieces to take, so they are hidden.
    /// </summary>
    public static void InitPuzzlePieces(Image[] images, string sceneName, bool isTimeTrial)
    {
        for (int i = 0; i < images.Length; i++)
        {
            images[i].gameObject.SetActive(!isTimeTrial);
            bool unlocked = Galnovo.Singleton<GameSaveManager>.Instance.IsPuzzlePieceUnlocked(sceneName + "_" + i);
            images[i].sprite = unlocked ? UISprites.PuzzlePieceIcon : UISprites.PuzzlePieceSlotIcon;
        }
    }

    public override void Init(int playerId, Camera cam)
    {
        base.Init(playerId, cam);
        HUDInGameHD.TrackPresentation = this;
    }

    public override void Enter(bool useLastSelection)
    {
        base.Enter(useLastSelection);
        GameConfigurator configurator = Galnovo.Singleton<GameConfigurator>.Instance;
        m_trackNameLabel.text = configurator.ChampionShipData != null ? configurator.ChampionShipData.TracksName[configurator.CurrentTrackIndex] : configurator.StartScene;
        InitPuzzlePieces(m_puzzlePieces, configurator.StartScene, configurator.GameModeType == E_GameModeType.TIME_TRIAL);
        m_timerLabel.gameObject.SetActive(false);
    }

    public override void OnSubmitAction()
    {
        if (m_startRaceButton.activeSelf)
        {
            m_startRaceButtonClick?.Invoke();
        }
    }

    public void RegisterStartRaceButtonClick(Action callback, bool register)
    {
        if (register)
        {
            m_startRaceButtonClick += callback;
        }
        else
        {
            m_startRaceButtonClick -= callback;
        }
    }

    public void ShowStartRaceButton(bool show)
    {
        m_startRaceButton.SetActive(show);
    }

    public void SetTimer(int seconds)
    {
        m_timerLabel.gameObject.SetActive(true);
        m_timerLabel.text = seconds.ToString();
    }
}
