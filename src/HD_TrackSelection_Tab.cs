using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cup tab of the track selection. Turning it on makes its cup the current championship; a cup
/// not yet unlocked at the current difficulty cannot be turned on.
/// </summary>
[RequireComponent(typeof(Toggle))]
public class HD_TrackSelection_Tab : MonoBehaviour
{
    [SerializeField]
    private MenuHDTrackSelection.TAB m_cup;

    private Toggle m_toggle;
    private MenuHDTrackSelection m_menu;

    public void Init()
    {
        m_toggle = GetComponent<Toggle>();
        // The page is still hidden while its menus are initialised.
        m_menu = GetComponentsInParent<MenuHDTrackSelection>(true)[0];
        m_toggle.onValueChanged.AddListener(OnValueChanged);
    }

    /// <summary>
    /// Cups unlock in order, so the first AvailableChampionships() cups are open; the random cup
    /// is open once one is.
    /// </summary>
    public bool IsLocked
    {
        get
        {
            int available = m_menu.AvailableChampionships();
            return m_cup == MenuHDTrackSelection.TAB.RANDOMCUP ? available == 0 : (int)m_cup >= available;
        }
    }

    private void OnEnable()
    {
        if (m_menu != null)
        {
            m_toggle.interactable = !IsLocked;
        }
    }

    private void OnValueChanged(bool isOn)
    {
        if (!isOn)
        {
            return;
        }
        if (IsLocked)
        {
            m_toggle.isOn = false;
            return;
        }
        // The tab moved to by LB/RB becomes player 0's tab and the one before it is turned off.
        if (GkEventSystem.Current.Selections[0].tab != m_toggle)
        {
            GkEventSystem.Current.SelectTab(m_toggle, 0);
        }

        m_menu.IsRandomChampionship = m_cup == MenuHDTrackSelection.TAB.RANDOMCUP;
        if (m_menu.IsRandomChampionship)
        {
            m_menu.ChampionshipCup.SetRandomBackground();
            m_menu.ChampionshipCup.ChangeRarity(-1, (int)m_cup);
        }
        else
        {
            int cup = (int)m_cup;
            m_menu.OnSelectChampionship(cup);
            m_menu.UpdateRacesButtons(cup);
            m_menu.ChampionshipCup.ChangeBackground(UISprites.GrandPrixBackGround[cup]);
            m_menu.RefreshRarityCup(cup);
        }
        m_menu.SetChampionshipInfoText(m_cup);
    }
}
